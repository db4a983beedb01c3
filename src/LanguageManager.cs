/*
 * Gathers every UI Text under MainCanvas whose object name starts with an underscore and remembers
 * its original text and font. After each scene load, it translates those Texts from an XML
 * resource. LoadLanguage maps element names to strings: "message" elements go to messages and
 * "notification" goes to notificationText. ChangeFonts then gives each Text the string stored
 * under its object name and a font chosen per language. Everything lives in static fields, so
 * collection must run before a language is applied.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using ArabicSupport;
using UnityEngine.Events;

public class LanguageManager : MonoBehaviour
{
	public string chosenLanguage;

	public static List<Font> startFonts;

	public static Font koreanFont;

	public static Font callBackFont;
    public static string notificationText;

	public Image currentLangugeImage;

	public Image currentLangugeImageStartPanel;

	public Transform rootOfLanguages;

	public static List<UnityEngine.UI.Text> textForTranslation;

	public static Dictionary<string, string> stringsForTranslation;

	public static List<string> messages;

	private static List<string> defaultMessages;

	private static LanguageManager instance;
	public static string path = "XML/Languages/Language_";

	private List<string> keys;
	private List<string> values;

	/// <summary>
	/// Finds the scene's LanguageManager on first access and caches it; the getter returns null
	/// when none exists.
	/// </summary>
	public static LanguageManager Instance
	{
		get
		{
			if (instance == null)
				instance = UnityEngine.Object.FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
			return instance;
		}
	}

    void Awake()
    {
		Initialize();
	}
	public void SetTextMesh(GameObject a, string t)
	{
		Debug.Log("OBRISI POZIV OVE FUNKCIJE");
	}
	/// <summary>
	/// Resets all static collections, so a second manager waking up discards what the first
	/// collected. defaultMessages starts as a copy of the still-empty messages list.
	/// </summary>
	private static void Initialize()
	{
		startFonts = new List<Font>();
		textForTranslation = new List<UnityEngine.UI.Text>();
        notificationText = "New design available";
        stringsForTranslation = new Dictionary<string, string>();
		koreanFont = Resources.Load("Fonts/hline") as Font;
		callBackFont = Resources.Load("Fonts/ArialPitanja") as Font;
		messages = new List<string>();
		defaultMessages = new List<string>(messages);
	}

    /// <summary>
    /// Subscribing here and removing the handler in OnDisable keeps a disabled or destroyed manager
    /// from getting scene-loaded callbacks.
    /// </summary>
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene s, LoadSceneMode m)
    {
		// Texts must be collected before SetLanguage, because translation only touches what
		// GetTexts found in the new scene.
		GetTexts();
        if (PlayerPrefs.HasKey("ChosenLanguage"))
        {
            SetLanguage("zh");

        }
        else
        {
			SetLanguage("zh");
		}
        if (s.name == "loading" && !PlayerPrefs.HasKey("ChangedLanguage"))
        {
            PlayerPrefs.DeleteKey("ChosenLanguage");
        }
    }

    public void SubmitLanguage()
    {
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Clearing first drops Texts from the previous scene; if MainCanvas is missing, Find returns
    /// null and GetTextsRec throws.
    /// </summary>
    private void GetTexts()
	{
        startFonts.Clear();
        textForTranslation.Clear();
        stringsForTranslation.Clear();

        GetTextsRec(GameObject.Find("MainCanvas"));
	}
	
	/// <summary>
	/// Walks all descendants depth first. If two Texts share a name, both are collected but only
	/// the first one's text is stored, so two "_title" objects later get the same translation.
	/// </summary>
	private static void GetTextsRec(GameObject root)
	{
		foreach (Transform t in root.transform) 
		{
            if ((t.GetComponent<Text>() != null) && t.name[0] == '_')
            {
				textForTranslation.Add (t.GetComponent<Text>());
				startFonts.Add(t.GetComponent<Text>().font);
                if (!stringsForTranslation.ContainsKey(t.name))
                    stringsForTranslation.Add (t.name, t.GetComponent<Text>().text);
			}
			GetTextsRec(t.gameObject);
		}
	}

    /// <summary>
    /// Reads "XML/Languages/Language_" + lang from Resources, so "fr" loads Language_fr. In
    /// &lt;_title&gt;Hi&lt;/_title&gt; the key is "_title" and the value "Hi". Only XmlException is
    /// caught and returns false; a missing resource makes asset null, and that exception reaches
    /// the caller.
    /// </summary>
    public bool LoadLanguage(string lang)
    {
		try
        {
			stringsForTranslation.Clear();
			messages.Clear();
            TextAsset asset = (TextAsset)Resources.Load(LanguageManager.path + lang);
            XmlReader xmlReader = XmlReader.Create(new StringReader(asset.text));
            Debug.Log("LOAD LANG " + LanguageManager.path + lang);
            xmlReader.MoveToContent();
            while (xmlReader.Read())
            {
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string key = xmlReader.Name;
					xmlReader.Read ();
					string value = string.Empty;
					try
                    {
                        value = xmlReader.Value;
                        // Arabic text is reshaped with diacritics and Hindu numerals both off.
                        if (lang == "ar")
							value = ArabicFixer.Fix (value, false, false);
					}catch
                    {
						Debug.Log ("Elemenat " + key + " vec postoji.");
					}
					// Keys must be unique within a file: Add throws ArgumentException on a
					// repeated key, and the XmlException handler does not catch it.
					if (key == "message")
						messages.Add(value);
                    else if (key == "notification")
                        notificationText = value;
                    else
                        stringsForTranslation.Add (key, value);
				}
			}
            // If the file has no message elements, the defaults are added, skipping any already
            // present.
            if(messages.Count == 0)
            {
                foreach (string helperMessage in defaultMessages)
                {
                    if (!messages.Contains(helperMessage))
                        messages.Add(helperMessage);
                }
            }
            chosenLanguage = lang;
            PlayerPrefs.SetString("ChosenLanguage", lang);
        }
        catch (XmlException e)
        {
            Debug.Log(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The flag image is taken from the child of rootOfLanguages whose name equals the code, for
    /// example child "fr" for "fr". The language is then reloaded and the menu hidden through
    /// SC.menuManager.
    /// </summary>
    public void SetLanguage(string lan)
    {
        chosenLanguage = lan;

        if (rootOfLanguages != null)
        {
            foreach (Transform t in rootOfLanguages)
            {
                if ((t.name == lan) && (currentLangugeImage != null))
                    currentLangugeImage.sprite = t.GetComponent<Image>().sprite;
            }
        }
        UpdateTranslation();
        SC.menuManager.HideLanguages();
    }

    public void UpdateTranslation()
    {
        // Strings must load before ChangeFonts writes them into the Texts.
        LoadLanguage(chosenLanguage);
        ChangeFonts();
    }

    /// <summary>
    /// If a Text's name has no entry, the lookup throws KeyNotFoundException, which is caught and
    /// logged so the loop goes on. Korean gets koreanFont, the listed scripts get callBackFont, and
    /// other languages get the Text's original font from startFonts.
    /// </summary>
    public void ChangeFonts()
    {
        int i = 0;
        chosenLanguage = "zh";

        foreach (Text t in textForTranslation)
        {
            try
            {
                t.text = stringsForTranslation[t.name];
            if (chosenLanguage == "ko")
            {
                t.font = koreanFont;
            }
            else if (chosenLanguage == "zh")
            {
                t.font = callBackFont;
            }
            else if (chosenLanguage == "rs" || chosenLanguage == "ru" || chosenLanguage == "jp" || chosenLanguage == "el" || chosenLanguage == "ar" || chosenLanguage == "pl" || chosenLanguage == "tr")
            {
                t.font = callBackFont;
            }
            else
            {
                t.font = startFonts[i];
            }
            i++;
            }catch
            {
                
                if(t!= null)
                Debug.Log("Nema teksta za "+t.name);
            }

        }
    }

    private static List<UnityEngine.UI.Text> ReturnTextsWithName(string name)
	{
		List<UnityEngine.UI.Text> returnVal = new List<UnityEngine.UI.Text>();
		foreach (UnityEngine.UI.Text t in textForTranslation)
		{
            if (t.name == name)
				returnVal.Add(t);
		}
		return returnVal;
	}


    // Korisceno samo za razvojnog inzinjera!!!
    #region LANGUAGE EDITOR - USA to other

    public bool TMPLoadLanguage(string lang)
    {
        // Fills the keys and values lists in document order from one language file, with no Arabic
        // reshaping and no special handling of message keys.
        try
        {
            stringsForTranslation.Clear();
            messages.Clear();
            keys = new List<string>();
            values = new List<string>();
            TextAsset asset = (TextAsset)Resources.Load(LanguageManager.path + lang);
            XmlReader xmlReader = XmlReader.Create(new StringReader(asset.text));

            Debug.Log("LOAD LANG " + LanguageManager.path + lang);
            xmlReader.MoveToContent();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    string key = xmlReader.Name;
                    xmlReader.Read();
                    string value = xmlReader.Value;

                    values.Add(value);
                    keys.Add(key);

                }
            }

        }
        catch (XmlException e)
        {
            Debug.Log(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// For each code in allLanguages, deletes Language_&lt;code&gt;.xml under the data path's
    /// Languages folder and writes it anew. The new file uses the "usa" keys in order, with values
    /// taken by position from that language's own resource; an entry that it lacks keeps the
    /// "usa" value.
    /// </summary>
    public void CopyXmlKeysFromUsaToOtherLang()
    {
       
        TMPLoadLanguage("usa");

        // Copies are needed because each TMPLoadLanguage call replaces keys and values.
        List<string> _keys = new List<string>(keys);
        List<string> _values = new List<string>(values);

        foreach (string item in GlobalVariables.allLanguages)
        {

            string loadPath = System.IO.Path.Combine(Parser.GetDataPath(true), "Languages");
            
            // Ensure the folder exists
            if (!System.IO.Directory.Exists(loadPath)){
                System.IO.Directory.CreateDirectory(loadPath);
            }
            loadPath = System.IO.Path.Combine(loadPath, "Language_"+item+".xml");

            // If file already exists - get rid of it!!!!!
            if (File.Exists(loadPath))
            {
                File.Delete(loadPath);
            }


            XElement xeElement = new XElement("XML");
          
            TMPLoadLanguage(item);
            for (int i = 0; i < _keys.Count; i++)
            {
                // Value i comes from the current language's list, so a key gets the right value
                // only when that file lists its entries in the same order as "usa".
                xeElement.Add(new XElement(_keys[i], i < values.Count ? values[i] : _values[i]));
            }
            xeElement.Save(loadPath);
        }
    }

    #endregion

}
