/*
 * Drives one button in the item and saved-design scrolls. A Set… method fills the button's preview
 * for one kind of item and stores it in the matching current field, and that field decides what
 * every later call does. SetForRewardAd and Unlock keep a per-item lock flag in PlayerPrefs, where
 * 1 means locked and 0 means unlocked. A click either asks AdManager to unlock the item by this
 * object's name, or applies the item to the design through the Parser selection state and the SC
 * managers and then fires the scroll's back button. Saved-design buttons instead load or delete
 * the files for their index.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollItem : MonoBehaviour
{
    /// <summary>
    /// The click and lock methods test these fields one by one and act on each one that is
    /// non-null.
    /// </summary>
    public SaveItem currentSaveItem;
    public LakItem currentLak;
    public JewelItem currentRing;
    public PaternItem currentPattern;
    public StikerItem currentSticker;
    public CirkonItem currentCirkon;

    /// <summary>
    /// True while the Reward overlay is shown; OnScrollItemClick then asks for an ad instead of
    /// applying the item.
    /// </summary>
    [HideInInspector]
    public bool rewardAd = false;

    /// <summary>
    /// Called first by every Set… method; a field it nulls no longer counts in the click and lock
    /// checks.
    /// </summary>
    void ClearScrollItem()
    {
        currentLak = null;
        currentSaveItem = null;
        currentRing = null;
        currentPattern = null;
        currentSticker = null;
        currentCirkon = null;
    }

    public void SetSaveItem(SaveItem item)
    {
        ClearScrollItem();

        currentSaveItem = item;

        // The label is the index, a dot and the date as month/day/year; the invariant culture
        // keeps the separators the same on every device locale.
        transform.Find("Date").GetComponent<Text>().text = item.indexName.ToString() +". "+item.date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);

        var pathScreenshoot = String.Empty;

        // Indexes 0 and 1 read their thumbnail from inside the application package through a
        // jar:file URL; every other index reads from persistentDataPath, the same folder
        // DeleteSavedDesign removes it from.
        if(item.indexName == 0 || item.indexName==1)
        {
            pathScreenshoot = Path.Combine("jar:file://" + Application.dataPath + "!/assets/", "Save/Screenshoot/thumbScreenShoot" + item.indexName + ".png");
        }
        else
        {
            pathScreenshoot = "file:///" + Application.persistentDataPath + "/thumbScreenShoot" + item.indexName.ToString() + ".png";
        }
            // Only the URL is handed over here; LazyLoadManager does the loading.
            GetComponent<LazyLoadManager>().SetPathForImage(pathScreenshoot);
    }

    public void LoadSavedDesign()
    {
        if (AdManager.instance != null)
        {
            AdManager.instance.BtnClick();
        }
        // The chosen save goes into a static Parser field before the scene change, because a
        // static field outlives the scene load.
        Parser.saveItemPressed = currentSaveItem;

        SC.menuManager.LoadDesignScene();
    }

    /// <summary>
    /// Removes every file tied to this save's index from persistentDataPath, then drops its record
    /// through Parser and rebuilds the load list. A missing file is only logged, so a save with
    /// some files absent still gets deleted.
    /// </summary>
    public void DeleteSavedDesign()
    {
        var path = Application.persistentDataPath + "/thumbScreenShoot" + currentSaveItem.indexName.ToString() + ".png";

        if (File.Exists(path))
        {
            File.Delete(path);
            Debug.Log("Delete file at : " + path);
        }
        else
        {
            Debug.Log("Nepostoji file at : " + path);
        }

        path = Application.persistentDataPath + "/Save/XML/SakaSave" + currentSaveItem.indexName.ToString() + ".xml";
        if (File.Exists(path))
        {
            File.Delete(path);
            Debug.Log("Delete file at : " + path);
        }
        else
        {
            Debug.Log("Nepostoji file at : " + path);
        }

        // Each save owns up to five texture pairs. For index 4, the loop checks TexCrtanje1_4.png
        // to TexCrtanje5_4.png and TexMaskaSljokice1_4.png to TexMaskaSljokice5_4.png under
        // Save/Textures.
        for (int i = 1; i <= 5; i++)
        {
            path = Application.persistentDataPath + "/Save/Textures/TexCrtanje" + i.ToString() + "_" + currentSaveItem.indexName.ToString() + ".png";
            if (File.Exists(path))
            {
                File.Delete(path);
                Debug.Log("Delete file at : " + path);
            }
            else
            {
                Debug.Log("Nepostoji file at : " + path);
            }

            path = Application.persistentDataPath + "/Save/Textures/TexMaskaSljokice" + i.ToString() + "_" + currentSaveItem.indexName.ToString() + ".png";
            if (File.Exists(path))
            {
                File.Delete(path);
                Debug.Log("Delete file at : " + path);
            }
            else
            {
                Debug.Log("Nepostoji file at : " + path);
            }
        }

        Parser.DeleteSaveItemXML(currentSaveItem);


        // Runs after the record is removed, so the list rebuilt from Parser.listSaveItem no longer
        // shows this save.
        SC.scrollManger.RefreshLoadScroll();

    }

    public void SetRing(JewelItem ring)
    {
        ClearScrollItem();

        currentRing = ring;


        transform.Find("Ring").gameObject.SetActive(true);
        var ringRef = transform.Find("Ring/RingInstanca").gameObject;


        // Resources.Load looks under a Resources/Material folder and returns null when no asset
        // has that name.
        var m0 = (Material)Resources.Load("Material/" + currentRing.materialDragulj0);
        var m1 = (Material)Resources.Load("Material/" + currentRing.materialDragulj1);
        var m2 = (Material)Resources.Load("Material/" + currentRing.materialDragulj2);

        var materialsAll = new Material[3] { m0, m1, m2};

        // The ring mesh is borrowed from the child of ringsMesh that the item names, so every mesh
        // name must match a child there.
        ringRef.transform.Find("RingWithStone").GetComponent<MeshFilter>().mesh = SC.scrollManger.ringsMesh.Find(currentRing.mesh).GetComponent<MeshFilter>().mesh;
        ringRef.transform.Find("RingWithStone").GetComponent<MeshRenderer>().materials = materialsAll;


        // Only the first stone in the ring's list is previewed. With an empty list the stone
        // renderer is hidden, so a reused preview shows no leftover stone.
        if (currentRing.listCirkon.Count > 0)
        {
            var item = currentRing.listCirkon[0];

            ringRef.transform.Find("Rhinestone").GetComponent<MeshFilter>().mesh = SC.scrollManger.rhinstoneMesh.Find(item.mesh).GetComponent<MeshFilter>().mesh;
            ringRef.transform.Find("Rhinestone").GetComponent<Renderer>().material.SetColor("_BaseColor", item.baseColor);
            ringRef.transform.Find("Rhinestone").GetComponent<Renderer>().enabled = true;

        }
        else
        {
            ringRef.transform.Find("Rhinestone").GetComponent<Renderer>().enabled = false;
        }

    }

    public void SetLakItem(LakItem newLak)
    {
        ClearScrollItem();

        currentLak = newLak;
        transform.Find("Lak").gameObject.SetActive(true);

        // The bottle material is picked by the item's type; for example, type regular loads
        // Material/Lak_regular.
        var mat2 = (Material)Resources.Load("Material/Lak_" + currentLak.type);

        var bocica_ref = transform.Find("Lak").GetChild(0).gameObject;
        bocica_ref.transform.Find("ChinaGlazeLak").GetComponent<MeshRenderer>().material = mat2;
        // The regular type gets its own cap material; every other type shares the glitter cap.
        if (currentLak.type == "regular")
        {

            Material mat1 = (Material)Resources.Load("Material/lorealpoklopac_regular_11");
            bocica_ref.transform.Find("poklopac").GetComponent<Renderer>().material = mat1;
        }
        else
        {
            Material mat1 = (Material)Resources.Load("Material/lorealpoklopac_glitter");
            bocica_ref.transform.Find("poklopac").GetComponent<Renderer>().material = mat1;
        }

        // The color is set after the material swap so it lands on the new material. Reading
        // Renderer.material makes a per-renderer copy, so each button keeps its own tint.
        bocica_ref.transform.Find("ChinaGlazeLak").GetComponent<Renderer>().material.SetColor("_BaseColor", currentLak.mainColor);
        bocica_ref.transform.Find("ChinaGlazeLak").GetComponent<MeshFilter>().mesh = Parser.GetMeshLak(currentLak.meshBocica);
        bocica_ref.transform.Find("ChinaGlazeStaklo").GetComponent<MeshFilter>().mesh = Parser.GetMeshStaklo(currentLak.meshBocica);
        // meshPoklopac is stored as text; int.Parse throws FormatException if it is not a whole
        // number.
        bocica_ref.transform.Find("poklopac").GetComponent<MeshFilter>().mesh = Parser.getMeshPoklopca(int.Parse(currentLak.meshPoklopac));
    }

    public void SetRhinestone(CirkonItem cirkon)
    {
        ClearScrollItem();

        currentCirkon = cirkon;

        transform.Find("Rhinestone").gameObject.SetActive(true);
        var cirkonRef = transform.Find("Rhinestone/RhinestonesInstanca").gameObject;

        // The mesh is borrowed from the rhinstoneMesh child named by the item, then tinted through
        // _BaseColor.
        cirkonRef.transform.Find("Rhinestone").GetComponent<MeshFilter>().mesh = SC.scrollManger.rhinstoneMesh.Find(currentCirkon.mesh).GetComponent<MeshFilter>().mesh;
        cirkonRef.transform.Find("Rhinestone").GetComponent<Renderer>().material.SetColor("_BaseColor", currentCirkon.baseColor);

    }

    public void SetSticker(StikerItem sticker)
    {

        ClearScrollItem();

        currentSticker = sticker;

        transform.Find("Sticker").gameObject.SetActive(true);

        // The sprites are treated as a square grid: the column count is the floored square root of
        // the count, and the index is row times columns plus column. With 16 sprites, texOffsetX 2
        // and texOffsetY 1 give 1*4+2 = 6.
        var colsNumber = (int)Mathf.Sqrt(SC.menuManager.listOfStickers.Count);

        transform.Find("Sticker").GetChild(0).GetComponent<Image>().sprite = SC.menuManager.listOfStickers[currentSticker.texOffsetY * colsNumber + currentSticker.texOffsetX];
    }

    public void SetPattern(PaternItem patern)
    {
        ClearScrollItem();

        currentPattern = patern;

        transform.Find("Pattern").gameObject.SetActive(true);

        var colsNumber = (int)Mathf.Sqrt(SC.menuManager.listOfPatterns.Count);

        // Unlike stickers, the row is counted from the last row. With 16 sprites, texOffsetX 2 and
        // texOffsetY 1 give (3-1)*4+2 = 10.
        transform.Find("Pattern/Mask/Image").GetComponent<Image>().sprite = SC.menuManager.listOfPatterns[((colsNumber - 1) - currentPattern.texOffsetY) * colsNumber + currentPattern.texOffsetX];
        transform.Find("Pattern/Mask/Image").GetComponent<Image>().color = currentPattern.mainColor;
    }

    /// <summary>
    /// Turns the button into a plain image. Destroying this component leaves the GameObject in
    /// place but removes all click and lock handling from it.
    /// </summary>
    public void SetForNative()
    {
        ClearScrollItem();
        transform.Find("Image").gameObject.SetActive(true);
        Destroy(this);
    }


    /// <summary>
    /// Marks every set item unlocked (0) and saves at once. It then hides the Reward overlay and
    /// clears rewardAd, so the next OnScrollItemClick applies the item instead of asking for an ad.
    /// </summary>
    public void ScrollItemCallBack()
    {
            if (currentLak != null)
            {
                PlayerPrefs.SetInt(currentLak.idLak, 0);
            }

            if (currentPattern != null)
            {
                PlayerPrefs.SetInt(currentPattern.idPatern, 0);
            }

            if (currentRing != null)
            {
                PlayerPrefs.SetInt(currentRing.idJewel, 0);
            }

            if (currentSticker != null)
            {
                PlayerPrefs.SetInt(currentSticker.idStiker, 0);
            }

            if (currentCirkon != null)
            {
                PlayerPrefs.SetInt(currentCirkon.idCirkon, 0);
            }
            PlayerPrefs.Save();

        transform.Find("Reward").gameObject.SetActive(false);
        rewardAd = false;
    }

    /// <summary>
    /// A missing key reads as 1, meaning locked. An item whose key already reads 0 returns early,
    /// leaving the overlay hidden and rewardAd false. Otherwise the key is written as 1, saved, and
    /// the overlay is shown.
    /// </summary>
    public void SetForRewardAd()
    {
        if (currentLak != null)
        {
            if(PlayerPrefs.GetInt(currentLak.idLak,1) == 0)
            {
                return;
            }

            PlayerPrefs.SetInt(currentLak.idLak, 1);
        }

        if (currentPattern != null)
        {
            Debug.Log(currentPattern.idPatern + "idPatern");
            if (PlayerPrefs.GetInt(currentPattern.idPatern, 1) == 0)
            {
                return;
            }

            PlayerPrefs.SetInt(currentPattern.idPatern, 1);
        }

        if (currentRing != null)
        {
            Debug.Log(currentRing.idJewel + "idJewel");

            if (PlayerPrefs.GetInt(currentRing.idJewel, 1) == 0)
            {
                return;
            }

            PlayerPrefs.SetInt(currentRing.idJewel, 1);
        }

        if (currentSticker != null)
        {
            if (PlayerPrefs.GetInt(currentSticker.idStiker, 1) == 0)
            {
                return;
            }

            PlayerPrefs.SetInt(currentSticker.idStiker, 1);
        }

        if (currentCirkon != null)
        {
            if (PlayerPrefs.GetInt(currentCirkon.idCirkon, 1) == 0)
            {
                return;
            }

            PlayerPrefs.SetInt(currentCirkon.idCirkon, 1);
        }

        PlayerPrefs.Save();


        transform.Find("Reward").gameObject.SetActive(true);
        rewardAd = true;
    }

    public void OnScrollItemClick()
    {
        // A locked button passes its object name (ITEM_n, set by ScrollManager) to AdManager and
        // applies nothing.
        if (rewardAd)
        {
            if (AdManager.instance != null)
            {
                AdManager.instance.ScrollItemUnlock(gameObject.name);
            }
            

            return;
        }
        SoundManager.Instance.ClickAudio();
        if (currentLak != null)
        {
            ClickedOnLak();
        }

        if (currentPattern != null)
        {
            ClickedOnPattern();
        }

        if (currentRing != null)
        {
            ClickedOnRing();
        }

        if (currentSticker != null)
        {
            ClickedOnSticker();
        }

        if (currentCirkon != null)
        {
            ClickedOnCirkon();
        }

        // Fires the back button's click listeners as if it were tapped.
        SC.menuManager.scrollButtonBack.onClick.Invoke();
    }

    /// <summary>
    /// Takes the same apply path as a click, but unlocks the item first and skips the rewardAd
    /// check.
    /// </summary>
    public void WatchedVideo()
    {
        Unlock();

        SoundManager.Instance.ClickAudio();
        if (currentLak != null)
        {
            ClickedOnLak();
        }

        if (currentPattern != null)
        {
            ClickedOnPattern();
        }

        if (currentRing != null)
        {
            ClickedOnRing();
        }

        if (currentSticker != null)
        {
            ClickedOnSticker();
        }

        if (currentCirkon != null)
        {
            ClickedOnCirkon();
        }

        SC.menuManager.scrollButtonBack.onClick.Invoke();
    }

    /// <summary>
    /// Writes 0 for every set item's key; ScrollManager calls this on the first three buttons of
    /// each list.
    /// </summary>
    public void Unlock()
    {
            if (currentLak != null)
            {
                PlayerPrefs.SetInt(currentLak.idLak, 0);
            }

            if (currentPattern != null)
            {
                PlayerPrefs.SetInt(currentPattern.idPatern, 0);
            }

            if (currentRing != null)
            {
                PlayerPrefs.SetInt(currentRing.idJewel, 0);
            }

            if (currentSticker != null)
            {
                PlayerPrefs.SetInt(currentSticker.idStiker, 0);
            }

            if (currentCirkon != null)
            {
                PlayerPrefs.SetInt(currentCirkon.idCirkon, 0);
            }
        PlayerPrefs.Save();
    }

    void ClickedOnCirkon()
    {
        // Parser.lastCirkonPresed picks the target object; for example, 2 finds Rhinestone_2. The
        // sticker and ring methods use the same index for their interface objects.
        GameObject.Find("Rhinestone_" + Parser.lastCirkonPresed).GetComponent<Cirkon>().SetCirkon(currentCirkon);
        // When zoomed out, the camera's AnimationSaka target is set to Parser.lastPrstPresed.
        if (Parser.isZoomOut)
        {
            GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = Parser.lastPrstPresed;
        }

        // The object is looked up again after SetCirkon, so AddCirkon receives the dataItem it now
        // holds.
        SC.stikerManager.AddCirkon(GameObject.Find("Rhinestone_" + Parser.lastCirkonPresed).GetComponent<Cirkon>().dataItem);
    }

    void ClickedOnSticker()
    {
        GameObject.Find("StikerInterface_" + Parser.lastCirkonPresed).GetComponent<Stiker>().SetStiker(currentSticker);
        if (Parser.isZoomOut)
        {
            GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = Parser.lastPrstPresed;
        }

        SC.stikerManager.AddSticker(GameObject.Find("StikerInterface_" + Parser.lastCirkonPresed).GetComponent<Stiker>().dataItem);

        // Closes the change-place button's animator after the sticker is applied.
        SC.menuManager.currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", false);
    }

    void ClickedOnRing()
    {
        GameObject.Find("RingInterface_" + Parser.lastCirkonPresed).GetComponent<Jewel>().SetJewel(currentRing);
    }

    void ClickedOnPattern()
    {


        // Index 0 selects the top pattern slot and any other value the bottom one. The same object
        // name is then passed to farbanjeManager, so both calls refer to one slot.
        if (Parser.lastCirkonPresed == 0)
        {
            GameObject.Find("TopPattern_0").GetComponent<Patern>().SetPatern(currentPattern);
        }
        else
        {
            GameObject.Find("BottomPattern_1").GetComponent<Patern>().SetPatern(currentPattern);
        }


         if (Parser.isZoomOut)
        {
            GameObject.Find("Main Camera").GetComponent<AnimationSaka>().Target = Parser.lastPrstPresed;
        }

        if (Parser.lastCirkonPresed == 0) {
            SC.farbanjeManager.SetPatern("TopPattern_0");
        }
        else
        {
            SC.farbanjeManager.SetPatern("BottomPattern_1");
        }
    }

    void ClickedOnLak()
    {
        // Passes this button's preview bottle materials along with the item, so the design's
        // bottle takes on the same look, color and type.
        var bocica_ref = transform.Find("Lak").GetChild(0).gameObject;

        SC.farbanjeManager.ChangeMeshBocica(currentLak, bocica_ref.transform.Find("ChinaGlazeLak").GetComponent<Renderer>().material, bocica_ref.transform.Find("ChinaGlazeStaklo").GetComponent<Renderer>().material, bocica_ref.transform.Find("poklopac").GetComponent<Renderer>().material);
        SC.farbanjeManager.ChangeColor(currentLak.mainColor, currentLak.type);
    }


}
