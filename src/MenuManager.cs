/*
 * Runs the app's UI: a menu stack with back navigation, a queue of alert messages, zoom and camera
 * targets, and controls for brushes, poses, backgrounds, copying between fingers and placing
 * items, each handing the work to another manager. It also loads scenes and builds a screenshot
 * for sharing. Awake reads the saved-design XML and collects the manager components from the
 * ScriptsHolder object, and Start then opens the first menu. ShowMenu and ShowPreviousMenu share
 * currentMenu and menuHistory. SelectCategory writes currentCategory and ModeManager.mode, which
 * Place and CloseCopy read later, while Parser.lastCirkonPresed, set in OpenCloseChangePlaceBtns,
 * picks the item that Place and SetRingToFinger act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MenuManager : MonoBehaviour {

	#region PublicVar
	[Header("MENU")]
	public Menu mainMenu;			    
	public Menu textSareMenu;
	public Menu transitionMenu;
	public Menu coloringMenu;			
	public Menu screenshotMenu;
	public Menu scrollMenu;
	public Menu shareImageMenu;
	/// <summary>
	/// Objects deactivated once in Awake. A null array is skipped, but a null entry inside it would
	/// throw there.
	/// </summary>
	public GameObject[] disabledObjects;	
	/// <summary>
	/// The menu shown now. ShowMenu and ShowPreviousMenu close it before switching, and
	/// CloseCurrentMenu sets it to null.
	/// </summary>
	public Menu currentMenu;				
	public Menu firstMenuToShow;				
	/// <summary>
	/// Back stack of earlier menus, with the newest at the end. It never holds the same menu twice,
	/// never holds LoadMenu or TextShareMenu, and is cleared whenever MainMenu is shown.
	/// </summary>
	private List<Menu> menuHistory;	


	[Header("ALERT")]
	public Animator alertAnim;
	public Text textOfAlert;
	/// <summary>
	/// Message ids that wait to be shown. Each id pairs with the entry at the same index in
	/// listOfCommentsForAlert, so the two lists always grow and shrink together.
	/// </summary>
	private List<int> listOfMessagesForAlert;
	private List<string> listOfCommentsForAlert;
	/// <summary>
	/// Set when an alert is taken from the queue. Only StartAlert clears it, so no further alert is
	/// shown until StartAlert has been called.
	/// </summary>
	private bool stopAlert;
	public GameObject shareTextInputField;
	public List<GameObject> testBtns;

	[Header("NATIVE FB")]
	public GameObject fbNativePrefabType1;
	public List<GameObject> listOfFbHoldersType1;


	[Header("BTNS")]
	public GameObject restoreBtn;
	public GameObject removeAds;
	public GameObject cetkicaLarge;
	public GameObject cetkicaMedium;
	public GameObject cetkicaSmall;
	public GameObject cetkicaTackasta;
	public GameObject cetkicaSprej;
	public GameObject patternTopBtn;
	public GameObject patternBottomBtn;
	public GameObject bocica;
	public GameObject rhinestoneBtn1;
	public GameObject rhinestoneBtn2;
	public GameObject rhinestoneBtn3;
	public GameObject stickerBtn1;
	public GameObject stickerBtn2;
	public GameObject stickerBtn3;
	public GameObject ring1;
	public GameObject ring2;
	public GameObject ring3;

	[Header("OTHER")]
	public Animator languagesAnim;
	public List<Sprite> listOfStickers;
	public List<Sprite> listOfPatterns;
    public GameObject undoBtn;
    public GameObject copyBtn;
    public GameObject resetBtn;
    public GameObject resetAll;
    public List<GameObject> zoomBtns;
    /// <summary>
    /// Starts as true in Awake. Zoom flips it on every call, and its value decides the camera
    /// target and which buttons are visible.
    /// </summary>
    public bool zoomed;
    public Animator brushesAnimator;
    public Button scrollButtonBack;
    public Animator posesAnim;
    public Texture2D textureForShare;
    public Image imageForShare;

    private bool backgorundClicked;
    private bool posesClicked;

    /// <summary>
    /// Name of the last pose applied, so that pressing the same pose again does not retrigger the
    /// hand animation.
    /// </summary>
    private string lastPoza = "";
    /// <summary>
    /// Zero means no finger has been chosen as the copy source yet. Otherwise it holds the number
    /// parsed from the source button's name.
    /// </summary>
    public int copyActiveState;

    /// <summary>
    /// Shape id kept by SetNailShape so that ChangeTypeOfNail, which takes no argument, can apply
    /// it later.
    /// </summary>
    private string typeOfNail;
    /// <summary>
    /// The last chosen point-brush size button (Large, Medium or Small). Pressing Brush_3 again
    /// reuses it instead of falling back to Medium.
    /// </summary>
    public GameObject lastSize;
    /// <summary>
    /// Brush button whose animator is shown as selected. SetBrushSize replaces it only when both
    /// the old and the new button names contain "Brush".
    /// </summary>
    public GameObject currentBrushClicked;
    public GameObject currentChangePlaceBtn;


    /// <summary>
    /// Category that is open now. SelectCategory returns early when asked for the same value again,
    /// so callers reset it to empty to force a reopen.
    /// </summary>
    public string currentCategory = string.Empty;

    public Animator categoryAnimator;
    public GameObject copyBtnsHolder;
    public GameObject jewelEditComandHolder;
    public GameObject stickerEditComandHolder;

    public GameObject ringIndicators;

    #endregion
  

    // Use this for initialization
    void Awake () 
	{
        // The order matters here: the alert and history lists must exist before Start or any
        // button uses them, and GetScritps fills the SC fields that later handlers read. Zoomed
        // starts true, so the first Zoom call turns it to false.
        zoomed = true;

		// Runs first so that the saved designs and shop items are parsed before anything else in
		// the scene asks for them.
		ParseXMLS();
		// Keeps the screen awake and asks for 60 frames per second for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;

       

		listOfMessagesForAlert = new List<int>();
		listOfCommentsForAlert = new List<string>();
		menuHistory = new List<Menu>();

		if (disabledObjects != null) {
			for (int i = 0; i < disabledObjects.Length; i++) 
			{
				disabledObjects[i].SetActive (false);
			}
		}
			

        GetScritps();
        DisableButtons();

        if (resetAll != null)
            resetAll.SetActive(false);
        if (copyBtn != null)
            copyBtn.SetActive(false);
        if (ringIndicators != null)
            ringIndicators.SetActive(false);
        if (jewelEditComandHolder != null)
            jewelEditComandHolder.SetActive(false);
        // The parent of the copy buttons is hidden, not the holder itself. Copy shows it again and
        // CloseCopyPaste hides it.
        if (copyBtnsHolder != null)
            copyBtnsHolder.transform.parent.gameObject.SetActive(false);

    }
    
    public void ShowPosesBtns()
    {
        // The two flags act as a shared toggle. Opening poses clears the background flag, and a
        // second press fires "Open" and clears both.
        if(posesClicked == false)
        {
            posesAnim.SetTrigger("Poses");
            backgorundClicked = false;
            posesClicked = true;
        }
        else
        {
            posesAnim.SetTrigger("Open");
            backgorundClicked = false;
            posesClicked = false;
        }
       
    }


    public void ModZoomOutComand(bool isZoomOut)
    {
        // Both branches play the same clip, so the light's animation does not depend on isZoomOut.
        if(isZoomOut)
            GameObject.Find("Directional light").GetComponent<Animation>().Play("svetlo se rotira");
        else
            GameObject.Find("Directional light").GetComponent<Animation>().Play("svetlo se rotira");
    }


    public void CreatePhoto()
    {      
        GameObject.Find("Blic").GetComponent<Blic>().opaliBlic();
    }

 

    public IEnumerator CreatePhotoForShare()
    {

		// A second end-of-frame wait follows, so the frame rendered in between has the canvas
		// camera off and the watermark sprite on.
		yield return new WaitForEndOfFrame();

        GameObject.Find("CanvasCamera").GetComponent<Camera>().enabled = false;
        GameObject.Find("WatherMark").GetComponent<SpriteRenderer>().enabled = true;

        yield return new WaitForEndOfFrame();

        // These settings are restored before ReadPixels, but the frame that was just finished is
        // already in the buffer, so the capture still shows the watermark and no canvas UI.
        GameObject.Find("CanvasCamera").GetComponent<Camera>().enabled = true;
        GameObject.Find("WatherMark").GetComponent<SpriteRenderer>().enabled = false;

        // Makes a full-screen RGB24 texture without mipmaps. ReadPixels copies the current render
        // target into it starting at (0, 0), and Apply uploads it.
        textureForShare = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        textureForShare.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        textureForShare.Apply();


        // The sprite covers the whole texture, with its pivot at the bottom-left corner
        // (Vector2.zero).
        Sprite s = Sprite.Create(textureForShare, new Rect(0f, 0f, textureForShare.width, textureForShare.height), Vector2.zero); 

        imageForShare.sprite = s;
        imageForShare.preserveAspect = true;
        shareImageMenu.gameObject.SetActive(true);
        shareImageMenu.IsOpen = true;
        yield return new WaitForEndOfFrame();

        // Waits one frame after opening the share menu before the PNG is encoded and written as
        // SaveForShare.png under the data path, the same file that SaveImageToPhone passes on.
        byte[] bytes = textureForShare.EncodeToPNG();
		System.IO.File.WriteAllBytes(Parser.GetDataPath() + "/SaveForShare.png", bytes);

        yield return new WaitForEndOfFrame();
        GameObject.Find("CanvasCamera").GetComponent<Camera>().enabled = true;

        SaveImageToPhone();
      
        
    }

    public void SaveImageToPhone()
    {
        try
        {
            // Gets the current Android activity and calls its SaveToSD method with the saved PNG
            // path and a message text. The using blocks dispose of the Java references, and any
            // exception is caught and only logged.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
					jo.Call("SaveToSD", Parser.GetDataPath() + "/SaveForShare.png", "Image saved");
                }
            }
        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }

    public void ShowBackgroundsBtns()
    {
        if (backgorundClicked == false)
        {
            posesAnim.SetTrigger("Background");
            backgorundClicked = true;
            posesClicked = false;
        }
        else
        {
            posesAnim.SetTrigger("Open");
            backgorundClicked = false;
            posesClicked = false;
        }
    }

    public void SetPose(GameObject pose)
    {
        // A name that matches no case is still stored in lastPoza, so pressing that same object
        // again is logged and ignored.
        if(lastPoza != pose.name)
        {
            lastPoza = pose.name;
            switch (pose.name)
            {
                case "Pose_1":
                    GameObject.Find("3DHand").GetComponent<Animator>().SetTrigger("Poza1");
                    break;
                case "Pose_2":
                    GameObject.Find("3DHand").GetComponent<Animator>().SetTrigger("Poza2");
                    break;
                case "Pose_3":
                    GameObject.Find("3DHand").GetComponent<Animator>().SetTrigger("Poza3");
                    break;
                case "Pose_4":
                    GameObject.Find("3DHand").GetComponent<Animator>().SetTrigger("Poza4");
                    break;

            }
        }else
        {
            Debug.Log("Ista Poza");
        }
      
    }

    public void SetBackground(GameObject back)
    {
        // Grey 98/98/98 is the default wall tint. For example, Background_1 keeps it, while
        // Background_3 changes it to 73/24/35.
        Color wallColor = new Color(98f / 255f, 98f / 255f, 98f / 255f, 1f);
        Texture2D wallTexture = null;
        switch (back.name)
        {
            case "Background_1":
                wallTexture = (Texture2D)Resources.Load("Texture/back_Default");
                break;
            case "Background_2":
                wallTexture = (Texture2D)Resources.Load("Texture/back_Svetalca");
                wallColor = new Color(38f / 255f, 4f / 255f, 19f / 255f, 1f);
                break;
            case "Background_3":
                wallTexture = (Texture2D)Resources.Load("Texture/back_Towel");
                wallColor = new Color(73f / 255f, 24f / 255f, 35f / 255f, 1f);
                break;
            case "Background_4":
                wallTexture = (Texture2D)Resources.Load("Texture/back_WhiteSatin");
                wallColor = new Color(111f / 255f, 85f / 255f, 91f / 255f, 1f);
                break;
        }
        // An unknown background name leaves the old texture in place, but the tint below still
        // resets to the default grey.
        if(wallTexture != null)
            GameObject.Find("WorldSphere").GetComponent<Renderer>().material.SetTexture("_node_2", wallTexture);


        GameObject.Find("WorldSphere").GetComponent<Renderer>().material.SetColor("_node_41", wallColor);

    }

    void OnEnable()
    {
        // Registers in OnEnable and removes in OnDisable, so the handler only runs while this
        // component is enabled.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    public void SaveDesign()
    {
        GameObject currentSaka = Parser.getSakaObject();
		currentSaka.GetComponent<SakaBase>().StartCoroutine("SaveDesign");
    }

    void OnLevelFinishedLoading(Scene s, LoadSceneMode m)
    {
        // A value other than -1 means the scene was loaded through LoadSceneAfterTransition, which
        // sets it to 0 or 1. The value is not reset here.
        if (GlobalVariables.sceneToLoad != -1)
        {
            if (s.name == "Meni scena")
            {
                ShowMenu(transitionMenu);
                // The "Loading" object is looked up as a sibling of the transition menu, so the
                // transition is shown without it.
                transitionMenu.transform.parent.Find("Loading").gameObject.SetActive(false);

            }

			if (transitionMenu != null) {
				// The layer weights choose which animator layer of the transition menu plays:
				// layer 1 after a transition load, layer 0 otherwise.
				transitionMenu.GetComponent<Animator> ().SetLayerWeight (0, 0);
				transitionMenu.GetComponent<Animator> ().SetLayerWeight (1, 1);
			}
                
        }
        else
        if (transitionMenu != null)
        {
            transitionMenu.GetComponent<Animator>().SetLayerWeight(0, 1);
            transitionMenu.GetComponent<Animator>().SetLayerWeight(1, 0);
        }
    }
   
    public void ZoomIn()
    {
        // Zoom flips the flag, so setting it to true first leaves zoomed false afterwards. The
        // camera then targets index 2, the zoom buttons and reset button are shown, and resetAll
        // and copy are hidden.
        zoomed = true;
        Zoom();
    }

    public void ZoomOut()
    {
        // Setting false here lets Zoom flip it to true. The camera target goes back to 0 and the
        // zoom buttons are hidden.
        zoomed = false;
        Zoom();
    }

       
   
    //indexZumiranja - za koji se zumira - podrazumevani je 2
    public void Zoom(int index)
    {      
        // Flips the state and then applies it. For example, with zoomed false and index 2 the call
        // sets zoomed true and Target 0, and the next call sets zoomed false and Target 2.
        zoomed = !zoomed;
        ModZoomOutComand(zoomed);
        foreach (GameObject zoomBtn in zoomBtns)
        {
            zoomBtn.SetActive(!zoomed);
        }

        if (zoomed)
            GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = 0;
        else
            GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = index;  
        
        // resetAll and copy are visible only while zoomed, and the single reset button only while
        // not zoomed.
        resetAll.SetActive(zoomed);
        copyBtn.SetActive(zoomed);
        resetBtn.SetActive(!zoomed);
        

    }

    public void CopyFromFinger(GameObject clickedBtn)
    {
        
        // The buttons are siblings named with a number after the first underscore, such as X_2,
        // and int.Parse throws if that part is not a number. The first press picks the source; the
        // second press copies or cancels.
        if(copyActiveState == 0)
        {
            copyActiveState = int.Parse(clickedBtn.name.Split('_')[1]);
            foreach (Transform child in clickedBtn.transform.parent)
            {
                
                if (clickedBtn.name != child.name)
                {
                    // Every other button switches to its paste state and draws a line from itself
                    // to the chosen source button's position.
                    child.GetComponent<Animator>().SetBool("Paste", true);
                    child.Find("Paste").GetComponent<CopyDugme>().endPosition = clickedBtn.transform.position;
                    child.Find("Paste").GetComponent<LineRenderer>().enabled = true;
                }
                else
                {
                    child.GetComponent<Animator>().SetBool("Paste", false);
                }
            }
        }else
        {
            //copy from finger to finger
            if (clickedBtn.name.Split('_')[1] != copyActiveState.ToString())
            {
                GameObject currentSaka = Parser.getSakaObject();
                currentSaka.GetComponent<SakaBase>().CopyFromTo(copyActiveState, int.Parse(clickedBtn.name.Split('_')[1]));
            }

            copyActiveState = 0;
            // Both the copy and the cancel paths end here: every paste line is hidden and every
            // button leaves its paste state.
            foreach (Transform child in clickedBtn.transform.parent)
            {
                child.Find("Paste").GetComponent<LineRenderer>().enabled = false;
                child.GetComponent<Animator>().SetBool("Paste", false);
            }
        }


    }

    public void Zoom()
    {
        Zoom(2);
    }

    public void LoadDesignScene()
    {

        ShowMenu(transitionMenu);    
        // The scene index is stored in the shared static before the coroutine starts, because both
        // the load and OnLevelFinishedLoading read it.
        GlobalVariables.sceneToLoad = 1;         
        StartCoroutine(LoadSceneAfterTransition());
    }

    public void NewGame()
    {
        if (AdManager.instance != null)
        {
            AdManager.instance.GameStart();
        }
        Parser.saveItemPressed = null;        
        LoadDesignScene();
    }

    public void LoadMainMenuScene()
    {
        // Clears the parser's data before returning to scene 0.
        Parser.ClearAll();     
        ShowMenu(transitionMenu);
        GlobalVariables.sceneToLoad = 0;
        StartCoroutine(LoadSceneAfterTransition());
    }

    IEnumerator LoadSceneAfterTransition()
    {
        // The one-second wait gives the transition menu time to animate before the scene changes.
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(GlobalVariables.sceneToLoad);
    }


    public void SetSkinColor(int id)
    {
        GameObject currentSaka = Parser.getSakaObject();
        currentSaka.GetComponent<SakaBase>().SetBojaKoze(id);        
    }
    
    public void SetNailShape(string id)
    {
        typeOfNail = id;
        // Changing the shape is refused while rhinestones or stickers exist, and a popup is shown
        // instead. Otherwise a PlayerPrefs value of 1 for the id means the shape is unlocked and
        // is applied at once.
        if (SC.stikerManager.HaveCirkonStiker())
        {
            SC.popUpManager.ShowMessageChangeNail();

        }
        else
        {
            Debug.Log("下");
            if (PlayerPrefs.GetInt(id, 0) == 1)
            {
                ChangeTypeOfNail();
                
            }else
            {
                if (AdManager.instance != null)
                {
                    // A locked shape is handed to the ad manager along with its id. typeOfNail is
                    // already stored, so ChangeTypeOfNail can apply it later.
                    AdManager.instance.NailUnlock(id);
                }
            }
        }
        
    }

    public void ChangeTypeOfNail()
    {
        GameObject currentSaka = Parser.getSakaObject();
        // Stickers are cleared only when SetShape reports success.
        if (currentSaka.GetComponent<SakaBase>().SetShape(typeOfNail))
        {
            SC.stikerManager.ClearAll();
        }
    }

    public void SetBrushSize(GameObject clickedObj)
    {
        // Each name maps to one brush call on the brush manager. Brush_3 is the point brush, and
        // its sizes Large, Medium and Small map to full, half and quarter.
        if(clickedObj.name == "Brush_1")
        {
            SC.farbanjeManager.GetSmallBrush();

        }else
        if (clickedObj.name == "Brush_2")
        {
            SC.farbanjeManager.GetMediumBrush();
        }
        else
        if (clickedObj.name == "Brush_3")
        {
            // If a size was chosen before, the call reruns with that size button and returns, so
            // the remembered size is applied.
            if(lastSize != null)
            {
                SetBrushSize(lastSize);
                return;
            }
            SC.farbanjeManager.GetPointBrushHalf();
            // The first time, Medium is the default. Its first child, the selection mark, is
            // shown, every other size's mark is hidden, and Medium becomes lastSize.
            foreach (Transform child in clickedObj.transform.Find("Holder"))
            {
                if(child.name != "Medium")
                    child.GetChild(0).gameObject.SetActive(false);
                else
                {
                    lastSize = child.gameObject;
                    child.GetChild(0).gameObject.SetActive(true);
                }

            }
        }
        else
        if (clickedObj.name == "Brush_5")
        {
            SC.farbanjeManager.GetLargeBrush();
        }
        else
        if(clickedObj.name == "Brush_4")
        {
            SC.farbanjeManager.GetSprejCetkicu();
        }
        else
        if (clickedObj.name == "Large")
        {
            SC.farbanjeManager.GetPointBrushFull();
            // Marks only Large as selected among the sibling size buttons and remembers it.
            foreach (Transform child in clickedObj.transform.parent)
            {
                if (child.name != "Large")
                    child.GetChild(0).gameObject.SetActive(false);
                else
                {
                   
                    child.GetChild(0).gameObject.SetActive(true);
                }

            }
            lastSize = clickedObj;

        }
        else
        if (clickedObj.name == "Medium")
        {
            SC.farbanjeManager.GetPointBrushHalf();
            foreach (Transform child in clickedObj.transform.parent)
            {
                if (child.name != "Medium")
                    child.GetChild(0).gameObject.SetActive(false);
                else
                {

                    child.GetChild(0).gameObject.SetActive(true);
                }
            }
            lastSize = clickedObj;
        }
        else
        if (clickedObj.name == "Small")
        {
            SC.farbanjeManager.GetPointBrushQuater();
            foreach (Transform child in clickedObj.transform.parent)
            {
                if (child.name != "Small")
                    child.GetChild(0).gameObject.SetActive(false);
                else
                {

                    child.GetChild(0).gameObject.SetActive(true);
                }
            }
            lastSize = clickedObj;
        }

        // The brush animator hands over only when both the old and the new buttons are top-level
        // Brush buttons. The size panel's animator, found two levels above lastSize, is closed at
        // the same time.
        if(currentBrushClicked != null && currentBrushClicked.name.Contains("Brush") && clickedObj.name.Contains("Brush"))
        {
            currentBrushClicked.GetComponent<Animator>().SetBool("Clicked", false);        
            currentBrushClicked = clickedObj;

            if(lastSize != null)
                lastSize.transform.parent.parent.GetComponent<Animator>().SetBool("Clicked", false);
        }

        //prethodni nije bila cetkica ali mu je bio closeanimator medjutim sad se biram na jednoj od ta dva
        if (clickedObj != null && lastSize != null && !lastSize.name.Contains("Brush") && !clickedObj.name.Contains("Brush"))
        {
            clickedObj.transform.parent.parent.GetComponent<Animator>().SetBool("Clicked", true);
            currentBrushClicked.GetComponent<Animator>().SetBool("Clicked", false);
        }else
        //prethodni je bio niaoli ici u cetkice!
        if (currentBrushClicked != null && currentBrushClicked.name.Contains("Brush"))
        {
            currentBrushClicked.GetComponent<Animator>().SetBool("Clicked", true);
        }
    }

    public void OpenCloseChangePlaceBtns(GameObject tmpObj)
    {
        // Only one place button stays open: the previous one closes before the new one opens.
        if (currentChangePlaceBtn != null)
        {
            currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", false);
        }
        currentChangePlaceBtn = tmpObj;

        if (currentChangePlaceBtn != null)
        {
            currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", true);
        }

        // The number after the underscore in the button name becomes the shared index that Place
        // and SetRingToFinger use to find their item.
        Parser.lastCirkonPresed = int.Parse(tmpObj.name.Split('_')[1]);
    }

   

    void ParseXMLS()
    {
        string tmpXMLstring;
        //XML
        if (PlayerPrefs.HasKey("isFirstStart"))
        {
			string path = System.IO.Path.Combine(Parser.GetDataPath(), "Save/XML/SavedItems.xml");
			using (System.IO.StreamReader r = new System.IO.StreamReader(path))
			{
				tmpXMLstring = r.ReadToEnd();
			}
        }
        else
        {
            TextAsset XMLtext = (TextAsset)Resources.Load("XML/StartSave");
            tmpXMLstring = XMLtext.ToString();
			// The first run creates the Save, Save/XML and Save/Textures folders under the data
			// path.
			string path2 = System.IO.Path.Combine(Parser.GetDataPath(), "Save");
			System.IO.Directory.CreateDirectory(path2);

			path2 = System.IO.Path.Combine(Parser.GetDataPath(), "Save/XML");
			System.IO.Directory.CreateDirectory(path2);

			path2 = System.IO.Path.Combine(Parser.GetDataPath(), "Save/Textures");
			System.IO.Directory.CreateDirectory(path2);
        }

        Debug.Log("result: " + tmpXMLstring);

               
        Parser.ReadXMLsavedDesign(tmpXMLstring);
        // The key is set only after a successful parse. If reading throws, the next launch takes
        // the first-run path again.
        if (!PlayerPrefs.HasKey("isFirstStart")) //prvi put da si bio - ucitaj start save z citav ga u internu memoriju
        {
            PlayerPrefs.SetInt("isFirstStart", 1);
            // On the first run SaveIndex is set to 2 and the designs that were just parsed are
            // written out.
            PlayerPrefs.SetInt("SaveIndex", 2);
            Parser.SaveXMLsavedDesign();
        }
        
        Parser.readXMLShopItems();
    }


    public void ShowLanguages()
    {
        languagesAnim.SetBool("IsOpen", !languagesAnim.GetBool("IsOpen"));
    }

    public void HideLanguages()
    {
        if(languagesAnim != null)
            languagesAnim.SetBool("IsOpen", false);
    }

    void DisableButtons()
    {        
        if (removeAds != null)
        {
            // Both buttons are hidden whenever they are assigned.
            removeAds.SetActive(false);// ukini zasad skliniti dugme - jer se ne vidi vizuelno na stranici
        }

        if (restoreBtn != null)
        {
            restoreBtn.SetActive(false);// ukini zasad skliniti dugme - jer se ne vidi vizuelno na stranici
        }

        // Sets the global unlock flag to true on every Awake.
        GlobalVariables.unlockAll = true;
    }

    public void SetPrice(string price)
    {
    }

    void GetScritps()
    {
        // Only components found on ScriptsHolder are copied into SC. popUpManager and menuManager
        // are assigned without a check, so popUpManager can become null.
        GameObject tmp = GameObject.Find("ScriptsHolder").gameObject;

        if(tmp.GetComponent<StikerManager>() != null)
        {
            SC.stikerManager = tmp.GetComponent<StikerManager>();
        }
        if (tmp.GetComponent<Farbanje>() != null)
        {
            SC.farbanje = tmp.GetComponent<Farbanje>();
        }
        if (tmp.GetComponent<FarbanjeManager>() != null)
        {
            SC.farbanjeManager = tmp.GetComponent<FarbanjeManager>();
        }
        if (tmp.GetComponent<Jewelovanje>() != null)
        {
            SC.jewelovanje = tmp.GetComponent<Jewelovanje>();
        }
        if (tmp.GetComponent<Stikerovanje>() != null)
        {
            SC.stikerovanje = tmp.GetComponent<Stikerovanje>();
        }
        if (tmp.GetComponent<ModeManager>() != null)
        {
            SC.modeManager = tmp.GetComponent<ModeManager>();
        }
        if (tmp.GetComponent<ScrollManager>() != null)
        {
            SC.scrollManger = tmp.GetComponent<ScrollManager>();
        }

        SC.popUpManager = tmp.GetComponent<PopUpManager>();

        SC.menuManager = this;
    }



    public void OpenLastCategory()
    {
        categoryAnimator.SetTrigger(currentCategory);
    }

    public void SelectCategory(string cat)
    {
        // Asking for the current category again does nothing, which is why ShowColoringPanel
        // clears currentCategory first.
        if (currentCategory == cat)
            return;
        
        categoryAnimator.SetTrigger(cat);

        // Both mode flags are cleared before the switch, so each case turns on only its own mode
        // and an unknown category leaves both off.
        undoBtn.SetActive(false);
        Farbanje.isInFarbanjeMode = false;
        Stikerovanje.isInStikerovanjeMode = false;
        switch (cat)
        {
            case "CIRKONI":
                brushesAnimator.SetBool("IsOpen", false);      
                Stikerovanje.isInStikerovanjeMode = true;
                bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", false);
                break;
            case "JEWELS":
                // Entering JEWELS calls ZoomOut and entering LAKOVI calls ZoomIn. Each one sets
                // zoomed and the camera target through Zoom.
                ZoomOut();
                brushesAnimator.SetBool("IsOpen", false);
                bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", false);
                break;
            case "LAKOVI":
                Farbanje.isInFarbanjeMode = true;
                ZoomIn();
                brushesAnimator.SetBool("IsOpen", true);               
                bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", true);
                break;                
            case "STICKERS":
                Stikerovanje.isInStikerovanjeMode = true;
                brushesAnimator.SetBool("IsOpen",false);
                bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", false);
                break;

        }

        // ModeManager.mode mirrors the category, and Place chooses what to add from it.
        currentCategory = cat;
        ModeManager.mode = currentCategory;
    }

    public void Reset()
    {
        // Clears painting, stickers, and the jewel on StikerManager.currentNail. ResetAll also
        // resets the texture, clears every sticker and removes the jewels from all four rings.
        SC.farbanje.Clear();
        SC.stikerManager.Clear();
        StikerManager.currentNail.GetComponent<NokatBase>().ClearJewel();
    }

    public void Copy()
    {
        // The copy buttons' parent must be active before their "Open" animations can run. Camera
        // target 6 is used while copying.
        copyBtnsHolder.transform.parent.gameObject.SetActive(true);
        foreach (Transform child in copyBtnsHolder.transform)
        {            
            child.GetComponent<Animator>().SetBool("Open", true);
        }
        // Every copy session starts with no source finger chosen.
        copyActiveState = 0;
        GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = 6;
        categoryAnimator.SetTrigger("HIDE");
        brushesAnimator.SetBool("IsOpen", false);
        bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", false);
        
       
    }


    public void CloseCopy()
    {
        foreach (Transform child in copyBtnsHolder.transform)
        {
            child.GetComponent<Animator>().SetBool("Open", false);
        }
        copyActiveState = 0;
        GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = 0;
        // Reopens the panel of the current category. Brushes and the bottle panel return only for
        // LAKOVI.
        categoryAnimator.SetTrigger(currentCategory);
        if (currentCategory == "LAKOVI")
        {
            brushesAnimator.SetBool("IsOpen", true);
            bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", true);
        }

        StartCoroutine(CloseCopyPaste());
    }
    IEnumerator CloseCopyPaste()
    {
        // The 0.2 second delay lets the close animations play before the parent is deactivated.
        yield return new WaitForSeconds(0.2f);
        
        copyBtnsHolder.transform.parent.gameObject.SetActive(false);

    }

    //resetuje celu sliku na praznu - sve samo da je prazno
    public void ResetAll()
    {
        // Each of RingInstanca_0 to RingInstanca_3 must exist in the scene, or GameObject.Find
        // returns null and the call throws.
        SC.farbanje.Clear();
        SC.farbanje.ResetTexture();
        SC.stikerManager.ClearAll();
        GameObject.Find("RingInstanca_0").GetComponent<Jewel>().RemoveJewel();
        GameObject.Find("RingInstanca_1").GetComponent<Jewel>().RemoveJewel();
        GameObject.Find("RingInstanca_2").GetComponent<Jewel>().RemoveJewel();
        GameObject.Find("RingInstanca_3").GetComponent<Jewel>().RemoveJewel();
    }

    public void Undo()
    {
        SC.farbanje.UndoAction();
    }

    public void ShowColoringPanel()
    {
        // Edit mode is switched on and the brush selection is replayed before the category is
        // forced to LAKOVI. Clearing currentCategory beats the early return in SelectCategory.
        SC.modeManager.Restart();
        GlobalVariables.isInEditMode = true;
        ShowMenu(coloringMenu);
        SetBrushSize(currentBrushClicked);

        currentCategory = string.Empty;
        SelectCategory("LAKOVI");
    }

    public void DisableEditMode()
    {
        GlobalVariables.isInEditMode = false;
    }
 
    void Start()
    {
       
        if (firstMenuToShow != null)
        {
            // Runs after Awake, so menuHistory already exists when ShowMenu uses it.
            ShowMenu(firstMenuToShow);
        }

        ShowTestBtns(false);

		// The static flag outlives scene loads, so the CMS object is created only once per run of
		// the app.
		if (!GlobalVariables.dontLoaFbNative) {
			GameObject tmpObj = new GameObject ("ZenvirixCMS");
			tmpObj.AddComponent<ZenvirixCMS> ();
			GlobalVariables.dontLoaFbNative = true;
		}
		MyPlayer.SetPlayer();

    }

    public void ShowTestBtns(bool show)
    {
        foreach (GameObject btn in testBtns)
        {
            btn.SetActive(show);
        }
    }

    public void RateApp()
    {
        string rateUrl = GlobalVariables.rateUrlANDROID;
        StartCoroutine(OpenUrl(rateUrl));
    }

    IEnumerator OpenUrl(string url)
    {
        // The URL is fetched first and only opened if that request gave no error. With no
        // connection, nothing opens and the error is logged.
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            Application.OpenURL(url);

        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
    
    public void StartCmsAction(string action)
    {
        ZenvirixCMS.Instance.StartCMSAction(action);
    }

    public void LoadVideo()
    {
        ZenvirixCMS.Instance.IsActionLoaded("Reward");
    }
    public void LoadVideoInoke()
    {
        ZenvirixCMS.Instance.IsActionLoaded("Reward");
        // Calls itself again every 10 seconds until the object is destroyed or the invoke is
        // cancelled.
        Invoke("LoadVideoInoke", 10f);
    }
    void Update()
    {
        // Escape, which the Android back key also sends, goes back through the menu history.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowPreviousMenu();
        }

        UpdateAlert();
    }

    void UpdateAlert()
    {
        // Takes the newest queued alert, so alerts come out last-in first-out. For example,
        // queuing id 3 and then id 5 shows 5 first, and 3 follows only after StartAlert.
        if (listOfMessagesForAlert.Count != 0 && !stopAlert)
        {
            stopAlert = true;
            int id = listOfMessagesForAlert[listOfMessagesForAlert.Count - 1];
            string comment = listOfCommentsForAlert[listOfCommentsForAlert.Count - 1];
            listOfMessagesForAlert.RemoveAt(listOfMessagesForAlert.Count - 1);
            listOfCommentsForAlert.RemoveAt(listOfCommentsForAlert.Count - 1);
            // The message text comes from LanguageManager.messages at that id, with the comment
            // appended.
            textOfAlert.text = LanguageManager.messages[id] + comment;
            alertAnim.SetBool("Open", true);
           
            // The banner closes after 2 seconds, but stopAlert stays set until StartAlert is
            // called.
            StartCoroutine(CloseAlertAfterSec(2f));
        }
    }

    IEnumerator CloseAlertAfterSec(float sec)
    {
        yield return new WaitForSeconds(sec);
        alertAnim.SetBool("Open", false);
            
    }

    public void StartAlert()
    {
        stopAlert = false;
    }

    public void ShowAlertWithMessage(int idOfMessage)
    {
        ShowAlertWithMessageAndComment(idOfMessage, string.Empty);
    }

    public void ShowAlertWithMessageAndComment(int idOfMessage, string comment)
    {
        Debug.Log(comment);
        // A pair is skipped only when the comment and the id both already appear somewhere in
        // their lists. They need not be at the same index.
        if (!listOfCommentsForAlert.Contains(comment) || !listOfMessagesForAlert.Contains(idOfMessage))
        {
            listOfMessagesForAlert.Add(idOfMessage);
            listOfCommentsForAlert.Add(comment);
        }
    }

    public void ShowJewelEditCommandHolder(GameObject tempJewel)
    {
        Camera cameraObj = GameObject.Find("Main Camera").GetComponent<Camera>();
        // The jewel's world position goes through the main camera to screen space, and
        // SetJewelEditComandHolder maps that onto the canvas camera.
        SetJewelEditComandHolder(cameraObj.WorldToScreenPoint(tempJewel.transform.position));
        jewelEditComandHolder.SetActive(true);
    }

    public void SetJewelEditComandHolder(Vector3 screenPosition)
    {
        var cameraObj = GameObject.Find("CanvasCamera").GetComponent<Camera>();
        Vector3 vec = cameraObj.ScreenToWorldPoint(screenPosition);
        // z is forced to 0 so the holder lies on the canvas plane, whatever depth
        // ScreenToWorldPoint returned.
        vec.z = 0;
        jewelEditComandHolder.transform.position = vec;

    }

    public void SetStikerComandHolder(Vector3 screenPosition)
    {
        var cameraObj = GameObject.Find("CanvasCamera").GetComponent<Camera>();
        Vector3 vec = cameraObj.ScreenToWorldPoint(screenPosition);
        vec.z = 0;
        stickerEditComandHolder.transform.position = vec;
    }

    public void ShowStickerEditCommandHolder(GameObject tmpSticker)
    {
        Camera cameraObj = GameObject.Find("Main Camera").GetComponent<Camera>();
        SetStikerComandHolder(cameraObj.WorldToScreenPoint(tmpSticker.transform.position));

        stickerEditComandHolder.SetActive(true);
    }

    public void RotateStickerClickDown()
    {
        // These four handlers only set or clear global flags while the rotate or scale button is
        // held. Other code reads the flags.
        GlobalVariables.stickerRotateMode = true;
    }


    public void RotateStickerClickUp()
    {
        GlobalVariables.stickerRotateMode = false;
    }

    public void ScaleStickerClickDown()
    {       
        GlobalVariables.stickerScaleMode = true;
    }

    public void ScaleStickerClickUp()
    {
        GlobalVariables.stickerScaleMode = false;           
    }


    public void RemoveSticker()
    {
        SC.stikerovanje.RemoveStiker();
        stickerEditComandHolder.SetActive(false);
    }
    public void CopySticker()
    {
        SC.stikerovanje.CopyStiker();
    }

    public void RemoveJewel()
    {
        SC.jewelovanje.RemoveJewel();
        jewelEditComandHolder.SetActive(false);
    }

    public void CloseMenu(Menu m)
    {
        m.IsOpen = false;
    }

    public void ShowHolderJewelComand(bool show)
    {
        ringIndicators.gameObject.SetActive(show);
    }

    public void SetRingToFinger(int fingerId)
    {
        ShowHolderJewelComand(false);
        // Copies the dataItem of RingInterface_N, where N is the last pressed index, onto the ring
        // instance of the chosen finger, and hides the finger indicators first.
        GameObject.Find("RingInstanca_" + fingerId).GetComponent<Jewel>().SetJewel(GameObject.Find("RingInterface_"+ Parser.lastCirkonPresed).GetComponent<Jewel>().dataItem);
    }

    public void Place()
    {
        // When zoomed out, the camera moves to the last pressed finger. JEWELS is left out because
        // the finger is chosen later through the ring indicators.
        if (Parser.isZoomOut && ModeManager.mode != "JEWELS")
            GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = Parser.lastPrstPresed;

        if (ModeManager.mode == "CIRKONI")
        {
            // The item is found by name using the shared index. For example, index 3 in CIRKONI
            // mode adds the dataItem of Rhinestone_3.
            SC.stikerManager.AddCirkon(GameObject.Find("Rhinestone_" + Parser.lastCirkonPresed).GetComponent<Cirkon>().dataItem);
            
        }
        else if(ModeManager.mode == "STICKERS")
        {
            SC.stikerManager.AddSticker(GameObject.Find("StikerInterface_" + Parser.lastCirkonPresed).GetComponent<Stiker>().dataItem);       
        }
        else if (ModeManager.mode == "JEWELS")
        {
            ShowHolderJewelComand(true);
        }
        else  if (Parser.lastCirkonPresed == 0)
        {
            SC.farbanjeManager.SetPatern("TopPattern_0");
        }
        else
        {
            SC.farbanjeManager.SetPatern("BottomPattern_1");
        }
        Debug.Log("ModeManager.mode = " + ModeManager.mode);
        // Closes the change-place button that was opened last. This needs OpenCloseChangePlaceBtns
        // to have run before.
        currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen",false);
    }

    public void ShowMenu(Menu menu)
    {
        Debug.Log("MENU NAME " + menu.name);

        // Opening LoadMenu also reports a button click to the ad manager when one exists.
        if(menu.name == "LoadMenu")
        {
            if(AdManager.instance != null)
            {
                AdManager.instance.BtnClick();
            }
        }


        // Menus are compared by name, so showing the menu that is already current does nothing.
        if (menu != null && currentMenu != null && currentMenu.name == menu.name)
        {

            return;
        }

        if (menu != null)
        {
            if (currentMenu != null)
            {
                // Showing MainMenu clears the history, so back from MainMenu reaches the
                // empty-history branch. For example, Main, then A, then B leaves history [Main, A]
                // with B current.
                if (menu.name == "MainMenu")
                {
                    menuHistory.Clear();
                }
                else if (currentMenu.name != "LoadMenu" && currentMenu.name != "TextShareMenu")
                {
                    if (!menuHistory.Contains(currentMenu))
                        menuHistory.Add(currentMenu);
                }

                // The old menu is closed before the new one is activated and opened.
                currentMenu.IsOpen = false;
            }

            menu.gameObject.SetActive(true);
            currentMenu = menu;
            currentMenu.IsOpen = true;
        }
    }


    //show menu on top of the current one, without closing it
    public void ShowMenuOnTop(Menu menu)
    {
        // Keeps the same history rules as ShowMenu, but the old menu is not closed, so both stay
        // open.
        Debug.Log("MENU NAME " + menu.name);

        if (menu != null && currentMenu != null && currentMenu.name == menu.name)
        {
            return;
        }
        if (menu != null)
        {
            if (currentMenu != null)
            {
                if (menu.name == "MainMenu")
                {
                    menuHistory.Clear();
                }
                else if (currentMenu.name != "LoadMenu" && currentMenu.name != "TextShareMenu")
                {
                    if (!menuHistory.Contains(currentMenu))
                        menuHistory.Add(currentMenu);
                }
            }

            menu.gameObject.SetActive(true);
            currentMenu = menu;
            currentMenu.IsOpen = true;
        }
    }

    public void ShowPreviousMenu()
    {
        if (menuHistory.Count > 0)
        {
           
            SoundManager.Instance.ClickAudio();
			// Peeks at the newest history entry. The switch decides whether to return to it or
			// handle the back press some other way.
			Menu previousMenu = menuHistory [menuHistory.Count - 1];
			bool needToShowPreviousMenu = true;

			switch (previousMenu.name) {
			case "NailMenu":
				
					// From the nail menu, back first closes an open scroll menu, then undoes a
					// zoom-out through Zoom, and only after that leaves edit mode and goes back.
					if (scrollMenu.IsOpen ) {
						scrollMenu.IsOpen = false;
						needToShowPreviousMenu = false;
						OpenLastCategory ();

					}else if (!zoomed) {			
						Zoom ();
						needToShowPreviousMenu = false;
					} else {			
						DisableEditMode ();
					}               	

				
				break;
			case "ColoringMenu":
				// ShowColoringPanel calls ShowMenu, which pushes the current menu Y, giving [...,
				// X, ColoringMenu, Y]. Removing two entries then leaves [..., X]. If Y is LoadMenu
				// or TextShareMenu it is not pushed, and ColoringMenu and X are removed instead.
				needToShowPreviousMenu = false;
				ShowColoringPanel ();
				menuHistory.RemoveAt (menuHistory.Count - 1);
				menuHistory.RemoveAt (menuHistory.Count - 1);
				break;
			default:

				break;
			}
           
			if (needToShowPreviousMenu) {
                // A normal back pops the entry and makes it current. For example, history [Main,
                // A] with B current becomes [Main] with A current.
                menuHistory.RemoveAt(menuHistory.Count - 1);
				currentMenu.IsOpen = false;
				previousMenu.gameObject.SetActive (true);
				currentMenu = previousMenu;
                currentMenu.IsOpen = true;
                Debug.Log("COUNT OF HISTORY " + menuHistory.Count);


            }




        }
        else
        {
            //closing app
            if (currentMenu.name == "SkinColorMenu")            
                LoadMainMenuScene();            
            else
                StartCmsAction("Exit");
        }

    }

    public void StartNextCMSAction()
    {
    }

    public void StartBackCMSAction()
    {
    }

    public void ShowBanner()
    {
        ZenvirixCMS.Instance.ShowBanner("Banner");
    }

    public void HideBanner()
    {
        ZenvirixCMS.Instance.HideBanner();
    }


    public void OpenAnimator(Animator a)
    {
        // Flips the animator's "Open" bool, so the same button both opens and closes.
        a.SetBool("Open", !a.GetBool("Open"));
    }

    public void CloseCurrentMenu()
    {
        if (currentMenu != null)
        {
            currentMenu.IsOpen = false;
           
            // Setting it to null means the next ShowMenu closes nothing and adds nothing to the
            // history.
            currentMenu = null;
        }
    }

}
