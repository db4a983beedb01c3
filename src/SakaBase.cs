/*
 * Controls the hand and its five nails: it applies nail shape and skin colour, loads and saves
 * whole designs, and captures save thumbnails. The static sakaItem holds the current design and is
 * shared with other code. Fingers are fetched by number 1 to 5 through Parser.getSakaObject, and
 * listNokti index i-1 belongs to finger i. On start it either builds a default hand or loads the
 * design in Parser.saveItemPressed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

public class SakaBase : MonoBehaviour {
    public static SakaItem sakaItem;

    GameObject holderNoktiMesh;

    string dataPathScreenshoot;

    Camera thumbCamera;
    Camera mainCamera;
    bool isSetFirstTime = false;

    RenderTexture thumbRenderTex;

    void Awake()
    {
        dataPathScreenshoot = Application.persistentDataPath;
        holderNoktiMesh = GameObject.Find("HolderNoktiMesh");
        sakaItem = new SakaItem();
        thumbCamera = GameObject.Find("ThumbCamera").GetComponent<Camera>();
        thumbCamera.enabled = false;
        mainCamera = GameObject.Find("CanvasCamera").GetComponent<Camera>();

        // The thumbnail camera renders off screen into a screen-sized texture with a 24-bit depth
        // buffer, and it is enabled only while a save captures it.
        thumbRenderTex = new RenderTexture(Screen.width, Screen.height, 24);
        thumbCamera.targetTexture = thumbRenderTex;
    }

	void Start () {
        if (Parser.saveItemPressed == null)
        {
            SetShape("New1");
            SetBojaKoze(0);
        }
        else
            LoadDesign(Parser.saveItemPressed);
            
    }

	void Update () {
	
	}

    /// <summary>
    /// Returns false and changes nothing when the shape is unchanged, except on the first call,
    /// which always applies so the default shape reaches the meshes.
    /// </summary>
    public bool SetShape(string shape)
    {
        if (sakaItem.noktiShape == shape && isSetFirstTime)
        {
            Debug.Log("Isti oblik nokta");
			return false;
        }else
        {
            isSetFirstTime = true;
            sakaItem.noktiShape = shape;
            for (int i = 1; i <= 5; i++)
            {
                GameObject saka = Parser.getSakaObject(i);
                // Both the visible mesh and the MeshCollider take the mesh of the holder child
                // named after the shape, so raycasts follow the new outline.
                saka.GetComponent<MeshFilter>().mesh = holderNoktiMesh.transform.Find(sakaItem.noktiShape).GetComponent<MeshFilter>().mesh;
                saka.GetComponent<MeshCollider>().sharedMesh = holderNoktiMesh.transform.Find(sakaItem.noktiShape).GetComponent<MeshFilter>().mesh;
                // Only the child named after the shape stays active under each finger's first
                // child.
                foreach (Transform child in saka.transform.GetChild(0))
                {
                    child.gameObject.SetActive(false);
                }
                saka.transform.GetChild(0).Find(sakaItem.noktiShape).gameObject.SetActive(true);
            }
            return true;
        }
    }

    public void SetBojaKoze(int kozaIndex)
    {
        sakaItem.bojaKozeIndex = kozaIndex;
        gameObject.GetComponent<Renderer>().material.SetColor("_Color", Parser.getSakaColor(kozaIndex));
    }

    public void SetSaka(SakaItem saka)
    {
        sakaItem = saka;
        SetShape(sakaItem.noktiShape);
        SetBojaKoze(sakaItem.bojaKozeIndex);

        for (int i = 1; i <= 5; i++)
        {
            GameObject currentObj = Parser.getSakaObject(i);
            // The list needs at least five NokatItems, one per finger.
            currentObj.GetComponent<NokatBase>().SetNokat(sakaItem.listNokti[i - 1], false);
        }
    }

    public void CopyFromTo(int from, int to)
    {
        RefreshListNokti(true);
        GameObject toObj = Parser.getSakaObject(to);
        // Finger numbers are 1-based. The list is refreshed first with copy true, so entry from-1
        // holds the source nail's current state.
        toObj.GetComponent<NokatBase>().SetNokat(sakaItem.listNokti[from-1], true);
        SC.farbanje.LoadTextureFromHand();
    }

    public void LoadDesign(SaveItem save)
    {
        string path = string.Empty;
        Debug.Log("LoadDesign : " + save.indexName.ToString());
        string result;
        // Indexes 0 and 1 are built-in designs read from Resources, and all other indexes come
        // from Save/XML under the data path.
        if (save.indexName == 0 || save.indexName == 1)
        {
            var asset = Resources.Load("XML/SakaSave" + save.indexName) as TextAsset;
            result = asset.ToString();
        }
        else
        {
            path = Path.Combine(Parser.GetDataPath(), "Save/XML/SakaSave" + save.indexName + ".xml");
            using (StreamReader sr = new StreamReader(path))
            {
                result = sr.ReadToEnd();
            }
        }

        Debug.Log("result: " + result);
        Debug.Log("path: " + path);
        SakaItem loadedItem = Parser.ReadXMLsakaDesign(result);

        // A design that fails to parse leaves the hand unchanged. Built-in designs reload the
        // painting texture after a 3-second Invoke delay.
        if (loadedItem != null)
        {
            SetSaka(loadedItem);
            LoadTextureNokti(save.indexName);
            if (save.indexName == 0 || save.indexName == 1)
                SC.farbanje.Invoke("LoadTextureFromHand", 3);
            else
                SC.farbanje.LoadTextureFromHand();
        }
    }

    IEnumerator SaveDesign()
    {
        // The save index is set first because the XML, the nail textures and the thumbnail file
        // name all use it.
        Parser.SetSaveIndex();
        RefreshListNokti(false);
        Parser.SaveXMLsakaDesign(sakaItem);
        SaveTextureNokti();
        Parser.AddSaveItemXML();
        thumbCamera.enabled = true;

        
        // Waiting for the end of the frame lets the enabled thumbnail camera render into
        // thumbRenderTex before ReadPixels copies from the active render texture.
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);

        RenderTexture.active = thumbRenderTex;
        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);

        texture.Apply();

        yield return new WaitForEndOfFrame();

        // Scales the capture to a quarter per side before PNG encoding, so 1080x1920 becomes
        // 270x480.
        TextureScale.Bilinear(texture, Screen.width / 4, Screen.height / 4);

        yield return new WaitForEndOfFrame();

        byte[] bytes = texture.EncodeToPNG();
        File.WriteAllBytes(Parser.GetDataPath() + "/thumbScreenShoot" + Parser.saveIndex.ToString() + ".png", bytes);
        Destroy(texture);

        Debug.Log("CaptureScreenshot : " + Parser.GetDataPath() + "/thumbScreenShoot" + Parser.saveIndex.ToString() + ".png");

        thumbCamera.enabled = false;

        Parser.ShowAd("Save");
    }

    void RefreshListNokti(bool copy)
    {
        // Rebuilds the list in finger order 1 to 5 from each nail's current state.
        sakaItem.listNokti.Clear();
        for (int i = 1; i <= 5; i++)
        {
            GameObject nokat = Parser.getSakaObject(i);
            sakaItem.listNokti.Add(nokat.GetComponent<NokatBase>().GetNokatItem(copy));
        }
    }

    void SaveTextureNokti()
    {
        for (int i = 1; i <= 5; i++)
        {
            GameObject nokat = Parser.getSakaObject(i);
            nokat.GetComponent<NokatBase>().SaveTexture(Parser.saveIndex.ToString());
        }
    }


    void LoadTextureNokti(int loadIndex)
    {
        for (int i = 1; i <= 5; i++)
        {
            GameObject nokat = Parser.getSakaObject(i);
            nokat.GetComponent<NokatBase>().LoadTexture(loadIndex.ToString());
        }
    }

}


public class SakaItem
{
    public int bojaKozeIndex;
    public string noktiShape;
    public List<NokatItem> listNokti;

    public SakaItem()
    {
        listNokti = new List<NokatItem>();
    }
}

public class SaveItem
{
    public int indexName;
    public string userName;
    public DateTime date;
    public SaveItem()
    {
        date = new DateTime(2000,1,1);
    }
}
