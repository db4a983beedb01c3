/*
 * Holds one nail's decoration state (two paint textures, sticker and rhinestone lists, and an
 * optional jewel) in a NokatItem, and moves that state between the record and the scene. SetNokat
 * applies a record to the renderer material and rebuilds stickers, rhinestones and the jewel
 * through SC.stikerManager and a ring object. GetNokatItem reads them back from the child holders
 * and the ring. Textures are saved as PNGs under Parser.GetDataPath() and loaded from there, or
 * from StreamingAssets for the names "0" and "1".
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Data record for one nail; indexNokat is 1 to 5 for thumb to pinky, and 6 for any other object
/// name.
/// </summary>
public class NokatItem {
    public int indexNokat;
    public Texture2D texFarbanje = null;
    public Texture2D texMaskaSljokice = null;
    public List<CirkonItem> listCirkoni = null;
    public List<StikerItem> listStikeri = null;
    public JewelItem jewel = null;

    public NokatItem(int ind) {
        indexNokat = ind;
        listCirkoni = new List<CirkonItem>();
        listStikeri = new List<StikerItem>();
        jewel = null;
    }

    public void Clear() {
        texFarbanje = null;
        texMaskaSljokice = null;
        listCirkoni.Clear();
        listStikeri.Clear();
    }
}

public class NokatBase : MonoBehaviour
{
    NokatItem nokatItem;

    public Texture2D oldNokatItemTexFarbanje;
    public Texture2D oldNokatItemTexMaskaSljokice;

    // Use this for initialization
    void Start ()
    {

	}

    private void Awake() {
        // The index comes from the GameObject name, for example "3MiddleEdgeNAIL_OBJ" gives 3;
        // every later file path and ring lookup uses it.
        switch (gameObject.name) {
            case "1ThumbEdgeNAIL_OBJ":
                nokatItem = new NokatItem(1);
                break;
            case "2IndexEdgeNAIL_OBJ":
                nokatItem = new NokatItem(2);
                break;
            case "3MiddleEdgeNAIL_OBJ":
                nokatItem = new NokatItem(3);
                break;
            case "4RingEdgeNAIL_OBJ":
                nokatItem = new NokatItem(4);
                break;
            case "5PinkyEdgeNAIL_OBJ":
                nokatItem = new NokatItem(5);
                break;
            default:
                nokatItem = new NokatItem(6);
                break;
        }
        
    }

    /// <summary>
    /// Waits until the end of the frame, so the replaced textures are destroyed only after the
    /// material has switched to the new copies.
    /// </summary>
    IEnumerator ClearOldTexture() {
        yield return new WaitForEndOfFrame();

        Destroy(oldNokatItemTexFarbanje);
        Destroy(oldNokatItemTexMaskaSljokice);
    }

    public void SetNokat(NokatItem nokat, bool isCopy) {

        // Copying needs both source textures. In that case the current textures are kept for
        // delayed destruction and independent clones are made, so painting this nail does not
        // alter the source. Otherwise the same texture objects are shared; a null texture is
        // stored in the field but not pushed to the material.
        if (isCopy && (nokat.texFarbanje != null) && (nokat.texMaskaSljokice != null)) {
            oldNokatItemTexFarbanje = nokatItem.texFarbanje;
            oldNokatItemTexMaskaSljokice = nokatItem.texMaskaSljokice;
            StartCoroutine("ClearOldTexture");

            nokatItem.texFarbanje = Instantiate(nokat.texFarbanje);
            nokatItem.texMaskaSljokice = Instantiate(nokat.texMaskaSljokice);
        } else {
            nokatItem.texFarbanje = nokat.texFarbanje;
            nokatItem.texMaskaSljokice = nokat.texMaskaSljokice;
        }

        SC.stikerManager.Clear(this.gameObject);
        
        nokatItem.listCirkoni.Clear();
        // A new list keeps the record from sharing list instances with the source; the elements
        // themselves are the same references.
        nokatItem.listCirkoni = new List<CirkonItem>(nokat.listCirkoni);

        nokatItem.listStikeri.Clear();
        nokatItem.listStikeri = new List<StikerItem>(nokat.listStikeri);

        nokatItem.jewel = nokat.jewel;

        SetTexCrtanje(nokatItem.texFarbanje);
        SetTexMaskaSljokice(nokatItem.texMaskaSljokice);
        SetStikerList();
        SetCirkonList();
        SetJewel();

    }

    public Texture2D GetTexCrtanje() {
        return (Texture2D)gameObject.GetComponent<Renderer>().material.GetTexture("_zacrtanje");
    }

    public void SetTexCrtanje(Texture2D tex) {
        if (tex != null) {
            nokatItem.texFarbanje = tex;
            gameObject.GetComponent<Renderer>().material.SetTexture("_zacrtanje", tex);
        }
    }

    public Texture2D GetTexMaskaSljokice() {
        return (Texture2D)gameObject.GetComponent<Renderer>().material.GetTexture("_Maskazasljokice");
    }

    public void SetTexMaskaSljokice(Texture2D tex) {
        if (tex != null) {
            nokatItem.texMaskaSljokice = tex;
            gameObject.GetComponent<Renderer>().material.SetTexture("_Maskazasljokice", tex);
        }
    }

    public void SaveTexture(string name) {
        byte[] bytes = ((Texture2D)gameObject.GetComponent<Renderer>().material.GetTexture("_zacrtanje")).EncodeToPNG();
        // Files are named by kind, nail index and save name; for example, index 2 with name "a"
        // gives Save/Textures/TexCrtanje2_a.png.
        string filePath = Path.Combine(Parser.GetDataPath(), "Save/Textures/TexCrtanje" + nokatItem.indexNokat + "_" + name + ".png");
        using (var fileStream = File.Create(filePath)) {
            fileStream.Write(bytes, 0, bytes.Length);
        }

        bytes = ((Texture2D)gameObject.GetComponent<Renderer>().material.GetTexture("_Maskazasljokice")).EncodeToPNG();
        filePath = Path.Combine(Parser.GetDataPath(), "Save/Textures/TexMaskaSljokice" + nokatItem.indexNokat + "_" + name + ".png");
        using (var fileStream = File.Create(filePath)) {
            fileStream.Write(bytes, 0, bytes.Length);
        }
    }

    public void LoadTexture(string name) {
        // The names "0" and "1" load bundled textures asynchronously through LoadStartTexture,
        // which sets both textures itself, so the second check below skips the mask for them.
        if (name == "0" || name == "1") {
            StartCoroutine("LoadStartTexture", name);
        } else {
            string filePath = Path.Combine(Parser.GetDataPath(), "Save/Textures/TexCrtanje" + nokatItem.indexNokat + "_" + name + ".png");
            Texture2D tex = GetTextureFormPath(filePath);
            SetTexCrtanje(tex);
        }


        if (name == "0" || name == "1") {
            Debug.Log("Vec smo pozvali korutinu zabog mrtvog androida!!!");
        } else {
            string filePath = Path.Combine(Parser.GetDataPath(), "Save/Textures/TexMaskaSljokice" + nokatItem.indexNokat + "_" + name + ".png");
            Texture2D tex = GetTextureFormPath(filePath);
            SetTexMaskaSljokice(tex);
        }

    }

    private Texture2D GetTextureFormPath(string filePath) {
        Texture2D tex;

        if (File.Exists(filePath)) {
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                byte[] fileData = new byte[(int)stream.Length];

                int size = (int)stream.Length;
                int offset = 0;
                // Loops because Stream.Read may return fewer bytes than requested; a read of 0
                // stops early and leaves the rest of the buffer zeroed.
                while (size > 0) {
                    int readed = stream.Read(fileData, offset, size);
                    if (readed == 0) break;
                    offset += readed;
                    size -= readed;
                }
                

                // LoadImage replaces the 512x512 size with the dimensions of the decoded PNG.
                tex = new Texture2D(512, 512, TextureFormat.RGBA32, false);
                tex.LoadImage(fileData);
            }

        } else {
            Debug.Log("Ne postoji fajl na putanji : " + filePath);
            tex = null;
        }
        return tex;
    }

    public void SetStikerList() {
        foreach (StikerItem stiker in nokatItem.listStikeri) {
            SC.stikerManager.AddSticker(stiker, gameObject.transform);
        }
    }

    public void GetStikerList() {
        nokatItem.listStikeri.Clear();
        foreach (Transform stiker in gameObject.transform.Find("StikerHolder")) {
            nokatItem.listStikeri.Add(stiker.GetComponent<Stiker>().GetDataItem());
        }
    }

    public void SetCirkonList() {

        foreach (CirkonItem cirkon in nokatItem.listCirkoni) {
            SC.stikerManager.AddCirkon(cirkon, gameObject.transform);
        }

    }

    public void GetCirkonList() {
        nokatItem.listCirkoni.Clear();
        foreach (Transform stiker in gameObject.transform.Find("CirkonHolder")) {
            nokatItem.listCirkoni.Add(stiker.GetComponent<Cirkon>().GetDataItem());
        }
    }

    public void SetJewel() {
        if (nokatItem.jewel != null && gameObject.name != "1ThumbEdgeNAIL_OBJ") {
            // The ring is looked up three parents up by nail index minus 2; for example, index 2
            // finds "RingInstanca_0" and pinky 5 finds "RingInstanca_3". The thumb is skipped.
            gameObject.transform.parent.parent.parent.Find("RingInstanca_" + (nokatItem.indexNokat - 2).ToString()).GetComponent<Jewel>().SetJewel(nokatItem.jewel);
        }
    }

    public void GetJewel(bool copy) {
        // When copy is true, or on the thumb, the jewel is cleared, so the returned item carries
        // none.
        if (gameObject.name != "1ThumbEdgeNAIL_OBJ" && copy == false) {
            Debug.Log("Child to find: RingInstanca_" + (nokatItem.indexNokat - 2).ToString());
            nokatItem.jewel = gameObject.transform.parent.parent.parent.Find("RingInstanca_" + (nokatItem.indexNokat - 2).ToString()).GetComponent<Jewel>().GetJewel();
            if(nokatItem.jewel != null) {
                Debug.Log("nokatItem.jewel" + nokatItem.jewel.mesh.ToString());
            } else {
                Debug.Log("nokatItem.jewel je nularica");
            }
        } else {
            nokatItem.jewel = null;
        }
    }

    public void ClearJewel() {
        if (gameObject.name != "1ThumbEdgeNAIL_OBJ") {
            gameObject.transform.parent.parent.parent.Find("RingInstanca_" + (nokatItem.indexNokat - 2).ToString()).GetComponent<Jewel>().RemoveJewel();
        }
    }


    /// <summary>
    /// Refreshes stickers, rhinestones and jewel from the scene but not the textures, then returns
    /// the live record rather than a copy.
    /// </summary>
    public NokatItem GetNokatItem(bool copy) {

        GetStikerList();
        GetCirkonList();
        GetJewel(copy);
        return nokatItem;
    }


    /// <summary>
    /// Result slot shared by the two coroutines. LoadFromAssets writes it, and LoadStartTexture
    /// reads it after each awaited load. A failed load leaves the previous value, and the setters
    /// ignore it if it is null.
    /// </summary>
    Texture2D tex;

    IEnumerator LoadStartTexture(string name) {

        string filePath = Path.Combine(Application.streamingAssetsPath, "Save/Textures/TexCrtanje" + nokatItem.indexNokat + "_" + name + ".png");
        yield return StartCoroutine("LoadFromAssets", filePath);
        SetTexCrtanje(tex);

        filePath = Path.Combine(Application.streamingAssetsPath, "Save/Textures/TexMaskaSljokice" + nokatItem.indexNokat + "_" + name + ".png");
        yield return StartCoroutine("LoadFromAssets", filePath);
        SetTexMaskaSljokice(tex);

    }

    IEnumerator LoadFromAssets(string url) {
        if (!url.Contains("://")) {
            url = "file://" + url;
        }

        WWW www = new WWW(url);
        yield return www;

        if (www.error != null) {
            Debug.Log("--------------------------- " + www.error);
            Debug.Log("url = " + url);
            www.Dispose();
            yield break;
        }
        tex = www.texture;
        www.Dispose();
    }



}
