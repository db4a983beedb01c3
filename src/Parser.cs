/*
 * Serves as a static hub for a 3D scene: it lazily caches scene objects, meshes, camera positions
 * and field-of-view values looked up by index or name, loads a shop catalogue from an XML text
 * asset into per-category lists, and records purchases in PlayerPrefs. The catalogue lists hold
 * shared item objects, so SetFreeItems, SetListPaternColor and SetFirstItemsFromDictionary all
 * read or change the same items and need readXMLShopItems to have run first. A design is written
 * to and read from one XML file per save slot, and a separate index file lists the slots. Static
 * fields such as lastPrstPresed, lastCirkonPresed and isZoomOut carry the last selection between
 * calls, and ClearAll drops the scene-bound caches so they are searched for again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

public class Parser
{
    /// <summary>
    /// Index last accepted by getInterfaceChangePlaceVector; -1 means none yet, and ClearAll
    /// restores that value.
    /// </summary>
    public static int lastCirkonPresed = -1;
    /// <summary>
    /// Last index from 1 to 5 that getCameraVector focused on; ClearAll resets it to 1.
    /// </summary>
    public static int lastPrstPresed = 1;
    /// <summary>
    /// Set true by getCameraVector(0) and by ClearAll, false once getCameraVector moves to an index
    /// from 1 to 5; indexes 6 and 7 leave it unchanged.
    /// </summary>
    public static bool isZoomOut = true;
    public static bool isFirstStart = true;
    /// <summary>
    /// Save slot number used to name SakaSave files and new index entries; SetSaveIndex overwrites
    /// this initial 2 with the stored counter.
    /// </summary>
    public static int saveIndex = 2;
    public static SaveItem saveItemPressed=null;
    public static int semafor = 0;
    public static int semaforLimit = 1;

    public static string serverDateTime = "----";
    /// <summary>
    /// 24 * 60 * 60 = 86400, the number of seconds in a day.
    /// </summary>
    public static int durationMultiPlicator = 24 * 60 * 60;

    /// <summary>
    /// Order matters: GetUrlDownloadInstall returns the first entry that has no PlayerPrefs key of
    /// the same text.
    /// </summary>
    private static string[] arrDownloadInstall = { "https://play.google.com/store/apps/details?id=com.Fashion.Teen.Girls.DressUp.Game",
                                                    "https://play.google.com/store/apps/details?id=com.Sweets.Mania.Space.Quest",
                                                    "https://play.google.com/store/apps/details?id=com.Robotico.Robot.Run.Jump",
                                                    "https://play.google.com/store/apps/details?id=com.Cute.Girl.Collages.Photo.Booth",
                                                    "https://play.google.com/store/apps/details?id=com.Write.Pictures.App",
                                                    "https://play.google.com/store/apps/details?id=com.DressUpGameForGirls"
                                                 };

    #region Nails
    /// <summary>
    /// Camera positions for getCameraVector, built on the first call and not cleared by ClearAll.
    /// </summary>
    private static List<Vector3> listCameraMove;

    /// <summary>
    /// Hand and nail objects found by name on the first getSakaObject call; ClearAll drops them so
    /// a reloaded scene is searched again.
    /// </summary>
    private static List<GameObject> listSakaObject;

    /// <summary>
    /// Interface positions for getInterfaceChangePlaceVector; the set is chosen once from the
    /// screen aspect ratio and kept, ClearAll included.
    /// </summary>
    private static List<Vector3> listInterfaceChangePlace;



    /// <summary>
    /// Cap meshes for getMeshPoklopca, stored 0-based for 1-based requests.
    /// </summary>
    private static List<Mesh> listMeshPoklopci;

    private static List<Color> listSakaColor;


    /// <summary>
    /// Shop catalogue keyed by category name, filled by readXMLShopItems; each list holds items of
    /// one concrete type that callers cast back.
    /// </summary>
    private static Dictionary<string, List<object>> dicCategoryShop;

    /// <summary>
    /// Keyed by the group names under the parent object All Polishes2; filled on first use and set
    /// back to null by ClearAll.
    /// </summary>
    private static Dictionary<string, Mesh> dicMeshStaklo;
    private static Dictionary<string, Mesh> dicMeshLak;
    /// <summary>
    /// Field of view per shape, computed once from the aspect ratio at the first call and then
    /// kept.
    /// </summary>
    private static Dictionary<string, float> dicFieldOfView;

    private static int updateCount = 0;

    /// <summary>
    /// true gives the Resources folder under Application.dataPath, false the writable persistent
    /// data folder; GetDataPath() with no argument matches the false case.
    /// </summary>
    public static string GetDataPath(bool fromResources)
    {
        string dataPath = string.Empty;
        if (fromResources)
        {
            dataPath = Path.Combine(Application.dataPath, "Resources");
        }
        else
        {
            dataPath = Application.persistentDataPath;
        }
        return dataPath;
    }

    /// <summary>
    /// Returns the parsed root element, or null when the file or asset is absent; a present but
    /// malformed file throws from XElement.Parse. With fromResources and otherFolder it reads a
    /// path under Application.dataPath from disk, with fromResources alone it uses Resources.Load
    /// with a name relative to a Resources folder and without extension, and otherwise it reads
    /// from persistent data. otherFolder is ignored when fromResources is false.
    /// </summary>
    public static XElement GetRootXElementFromFile(string nameOfFIle, bool fromResources, bool otherFolder)
    {
        XElement result = null;
        if (fromResources)
        {
            if (otherFolder)
            {
                string filePath = Path.Combine(Application.dataPath, nameOfFIle);
                if (File.Exists(filePath))
                {
                    string XMLString = "";
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        // Read the entire XML
                        XMLString = reader.ReadToEnd();
                    }
                    result = XElement.Parse(XMLString);
                }
                // Logged whether or not the file was found.
                Debug.Log("filePath " + filePath);
            }
            else
            {
                // A missing asset, or one that is not a TextAsset, becomes null through the
                // as-cast, so the method returns null.
                TextAsset configFile = Resources.Load(nameOfFIle) as TextAsset;
                if (configFile != null)
                {
                    result = XElement.Parse(configFile.ToString());
                }
            }

        }
        else
        {
            string dataPath = GetDataPath(false);
            // Plain concatenation adds no separator, so nameOfFIle must begin with one, such as
            // "/x.xml"; without it the name is glued onto the last folder name.
            string filePath = dataPath + nameOfFIle;
            if (File.Exists(filePath))
            {
                string XMLString = "";
                using (StreamReader reader = new StreamReader(filePath))
                {
                    // Read the entire XML
                    XMLString = reader.ReadToEnd();
                }
                result = XElement.Parse(XMLString);
            }
        }
        return result;
    }

    /// <summary>
    /// Copies the channels straight across, r, g, b, a to x, y, z, w; Vec4ToColor is the exact
    /// inverse.
    /// </summary>
    public static Vector4 ColorToVec4(Color col)
    {
        Vector4 vec;
        vec.x = col.r;
        vec.y = col.g;
        vec.z = col.b;
        vec.w = col.a;
        return vec;
    }

    public static Color Vec4ToColor(Vector4 vec)
    {
        Color col;
        col.r = vec.x;
        col.g = vec.y;
        col.b = vec.z;
        col.a = vec.w;
        return col;
    }

    /// <summary>
    /// Copies the four components unchanged, with no normalisation.
    /// </summary>
    public static Vector4 QuaternionToVector4(Quaternion q)
    {
        Vector4 temp;
        temp.x = q.x;
        temp.y = q.y;
        temp.z = q.z;
        temp.w = q.w;
        return temp;
    }

    /// <summary>
    /// Returns the angle from v1 to v2 in degrees, signed by which side of the plane with normal n
    /// their cross product falls, then shifts negative turns up by 360. Example: v1 = (1,0,0), v2 =
    /// (0,0,1), n = (0,1,0): the cross product is (0,-1,0), its dot with n is -1, so 90 becomes -90
    /// and then 270.
    /// </summary>
    public static float Angle360(Vector3 v1, Vector3 v2, Vector3 n)
    {
        float angle = Vector3.Angle(v1, v2);
        float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(v1, v2)));
        float signed_angle = angle * sign;
        // Mathf.Sign gives 1 for zero, so parallel vectors yield 0, which fails the > 0 test and
        // comes back as 360; the result range is therefore above 0 and up to 360.
        return (signed_angle > 0) ? signed_angle : (360 + signed_angle);
    }

    public static string GetInAppHolderName()
    {
        return "IN App Holder levi";
    }

    /// <summary>
    /// Walks the array in order and returns the first entry with no PlayerPrefs key of the same
    /// text; when every entry has a key it returns the text "null", not a null reference, so
    /// callers must compare strings.
    /// </summary>
    public static string GetUrlDownloadInstall()
    {
        foreach (string strUrl in arrDownloadInstall)
        {
            if (!PlayerPrefs.HasKey(strUrl))
            {
                return strUrl;
            }
        }

        return "null";

    }

    /// <summary>
    /// Drops the scene-bound caches (hand and nail objects, cap meshes, both mesh dictionaries) so
    /// the next getter call searches the scene again, and resets the selection state. The camera,
    /// interface, colour, field-of-view and shop caches are kept.
    /// </summary>
    public static void ClearAll()
    {
        if (listSakaObject != null)
        {
            listSakaObject.Clear();
            listSakaObject = null;
        }
        if (listMeshPoklopci != null)
        {
            listMeshPoklopci.Clear();
            listMeshPoklopci = null;
        }

        if (dicMeshStaklo != null)
        {
            dicMeshStaklo.Clear();
            dicMeshStaklo = null;
        }

        if (dicMeshLak != null)
        {
            dicMeshLak.Clear();
            dicMeshLak = null;
        }
        lastCirkonPresed = -1;
        lastPrstPresed = 1;
        isZoomOut = true;
    }




    /// <summary>
    /// Four fixed colours built on the first call; any index outside 0 to 3 gives Color.white.
    /// </summary>
    public static Color getSakaColor(int index)
    {
        if (listSakaColor == null)
        {
            listSakaColor = new List<Color>();
            listSakaColor.Add(new Color(0.7490196f, 0.7490196f, 0.7490196f));
            listSakaColor.Add(new Color(0.654902f, 0.6431373f, 0.6313726f));
            listSakaColor.Add(new Color(0.6980392f, 0.6745098f, 0.5686275f));
            listSakaColor.Add(new Color(0.3372549f, 0.3294118f, 0.3215686f));
        }
        if (index >= 0 && index < listSakaColor.Count)
        {
            return listSakaColor[index];
        }
        else
        {
            return Color.white;
        }
    }

    public static float getFieldOfView(string shape)
    {
        if (dicFieldOfView == null)
        {
            dicFieldOfView = new Dictionary<string, float>();
            // Height over width: a 1080x1920 portrait screen gives 1.78 and adds 4, so "New4" maps
            // to 45; a 1920x1080 landscape screen gives 0.5625, adds 0, and "New4" stays 41.
            float ratio = (float)Screen.height / Screen.width;
            float addNumberByRatio = 0;
            if (ratio > 0.7f)
            {
                addNumberByRatio = 4;
            }

            dicFieldOfView.Add("saka", 27+ addNumberByRatio);
            dicFieldOfView.Add("New1", 27 + addNumberByRatio);
            dicFieldOfView.Add("New2", 30 + addNumberByRatio);
            dicFieldOfView.Add("New3", 31 + addNumberByRatio);
            dicFieldOfView.Add("New4", 41 + addNumberByRatio);
            dicFieldOfView.Add("New5", 33 + addNumberByRatio);
            dicFieldOfView.Add("New6", 30 + addNumberByRatio);
            dicFieldOfView.Add("New7", 26 + addNumberByRatio);
            dicFieldOfView.Add("New8", 18 + addNumberByRatio);
            dicFieldOfView.Add("New9", 24 + addNumberByRatio);
            dicFieldOfView.Add("New10", 24 + addNumberByRatio);
            dicFieldOfView.Add("New11", 33 + addNumberByRatio);
        }
        // Unknown shapes fall back to 27 with no ratio adjustment, even when the stored entries
        // were shifted by 4.
        if (dicFieldOfView.ContainsKey(shape))
        {
            return dicFieldOfView[shape];
        }

        return 27;
    }


    /// <summary>
    /// Indexes 0, 3 and every unlisted value share the default of 0.
    /// </summary>
    public static float GetCameraRotation(int index)
    {
        switch (index)
        {
            case 1:
                return 2;
            case 2:
                return 9.96f;
            case 4:
                return -12;
            case 5:
                return -27;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the camera position for a slot and updates selection state as a side effect; an
    /// out-of-range index logs and returns Vector3.zero without touching that state.
    /// </summary>
    public static Vector3 getCameraVector(int index)
    {
        if (listCameraMove == null)
        {
            listCameraMove = new List<Vector3>();
            listCameraMove.Add(new Vector3(-4.798257f, 0, -17.00039f));//Reset
            listCameraMove.Add(new Vector3(-2.613155f, -1.362409f, -7.556581f));//Palac
            listCameraMove.Add(new Vector3(-1.739086f, 0.8391604f, -9.83996f));
            listCameraMove.Add(new Vector3(-0.568215f, 1.287473f, -10.95169f));
            listCameraMove.Add(new Vector3(1.04478f, 0.9587517f, -10.58823f));
            listCameraMove.Add(new Vector3(2.203501f, 0.2333763f, -10.2975f));
            listCameraMove.Add(new Vector3(-3.743857f, 2.5488129f, -14.65161f));
            listCameraMove.Add(new Vector3(-3.98f, 0.77f, -15.81f));
        }
        if (index >= 0 && index < listCameraMove.Count)
        {
            // Slot 0 only sets the zoom flag; the nail selection is left as it was.
            if (index == 0)
            {
                isZoomOut = true;
            }
            else if (index != 6 && index != 7)
            {
                // Throws NullReferenceException if that nail object was not found by name when the
                // cache was built.
                StikerManager.currentNail = getSakaObject(index).transform;
                lastPrstPresed = index;
                isZoomOut = false;
            }
            return listCameraMove[index];

        }
        else
        {
            Debug.Log("return ZERO");
            return Vector3.zero;

        }

    }

    /// <summary>
    /// lastCirkonPresed is recorded only for an index inside the list; entries 0 and 3 hold the
    /// same position in both layouts.
    /// </summary>
    public static Vector3 getInterfaceChangePlaceVector(int index)
    {
        Debug.Log("getInterfaceChangePlaceVector:" + index);
        if (listInterfaceChangePlace == null)
        {
            listInterfaceChangePlace = new List<Vector3>();
            // Chosen once: a 2048x1536 screen (ratio 0.75) takes the first set, a 1920x1080 screen
            // (0.5625) the second; later changes of screen size do not rebuild the list.
            if ((float)Screen.height / Screen.width > 0.66f)
            {
                listInterfaceChangePlace.Add(new Vector3(-161.6667f, 6.279693f, 23.3724f));
                listInterfaceChangePlace.Add(new Vector3(-161.2549f, 4.941108f, 23.3724f));
                listInterfaceChangePlace.Add(new Vector3(-160.6998f, 3.689374f, 23.3724f));
                listInterfaceChangePlace.Add(new Vector3(-161.6667f, 6.279693f, 23.3724f));
                listInterfaceChangePlace.Add(new Vector3(-162.09f, 4.67305f, 23.3724f));
            }
            else
            {
                listInterfaceChangePlace.Add(new Vector3(-160.7f, 6.13f, 23.37244f));
                listInterfaceChangePlace.Add(new Vector3(-160.22f, 5.385882f, 23.37244f));
                listInterfaceChangePlace.Add(new Vector3(-158.94f, 3.740857f, 23.37244f));
                listInterfaceChangePlace.Add(new Vector3(-160.7f, 6.13f, 23.37244f));
                listInterfaceChangePlace.Add(new Vector3(-160.7f, 5.084932f, 23.37244f));
            }
        }
        if (index >= 0 && index < listInterfaceChangePlace.Count)
        {
            lastCirkonPresed = index;
            return listInterfaceChangePlace[index];

        }
        else
        {
            Debug.Log("return ZERO");
            return Vector3.zero;

        }
    }

    /// <summary>
    /// Index 0 is the hand, 1 to 5 the nail objects; GameObject.Find returns null for a missing or
    /// inactive object, and that null stays cached until ClearAll.
    /// </summary>
    public static GameObject getSakaObject(int index = 0)
    {
        if (listSakaObject == null)
        {
            listSakaObject = new List<GameObject>();
            listSakaObject.Add(GameObject.Find("femaleHand"));
            listSakaObject.Add(GameObject.Find("1ThumbEdgeNAIL_OBJ"));
            listSakaObject.Add(GameObject.Find("2IndexEdgeNAIL_OBJ"));
            listSakaObject.Add(GameObject.Find("3MiddleEdgeNAIL_OBJ"));
            listSakaObject.Add(GameObject.Find("4RingEdgeNAIL_OBJ"));
            listSakaObject.Add(GameObject.Find("5PinkyEdgeNAIL_OBJ"));
        }
        if (index >= 0 && index < listSakaObject.Count)
        {
            return listSakaObject[index];
        }
        else
        {
            Debug.Log("return ZERO");
            return null;

        }
    }

    /// <summary>
    /// Takes a 1-based index: 1 returns the mesh of poklopac_1 at list position 0, while 0 or
    /// anything above 11 logs and returns null.
    /// </summary>
    public static Mesh getMeshPoklopca(int index)
    {
        if (listMeshPoklopci == null)
        {
            listMeshPoklopci = new List<Mesh>();
            // Any missing object throws here; the field is already assigned, so a later call skips
            // the build and works from the partly filled list.
            listMeshPoklopci.Add(GameObject.Find("poklopac_1").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_2").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_3").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_4").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_5").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_6").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_7").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_8").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_9").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_10").GetComponent<MeshFilter>().mesh);
            listMeshPoklopci.Add(GameObject.Find("poklopac_11").GetComponent<MeshFilter>().mesh);

        }
        // Shifts from the caller's 1-based numbering to the list's 0-based positions.
        index = index - 1;
        if (index >= 0 && index < listMeshPoklopci.Count)
        {
            return listMeshPoklopci[index];
        }
        else
        {
            Debug.Log("return ZERO");
            return null;

        }
    }

    /// <summary>
    /// Maps each group name to the mesh of its child whose name ends in Staklo (LStaklo for the
    /// last two groups); unknown names return null.
    /// </summary>
    public static Mesh GetMeshStaklo(string name)
    {
        if (dicMeshStaklo == null)
        {
            // A missing parent fails here with NullReferenceException before the dictionary is
            // assigned, so the cache stays null and the next call tries again; a failure on a
            // later line leaves a partly filled dictionary that is not rebuilt.
            Transform allPolishTransforms = GameObject.Find("All Polishes2").transform;
            dicMeshStaklo = new Dictionary<string, Mesh>();
            dicMeshStaklo.Add("ChinaGlaze", allPolishTransforms.Find("ChinaGlaze").Find("ChinaGlazeStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("DeborahLippmann", allPolishTransforms.Find("DeborahLippmann").Find("DeborahLippmannStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("Essie", allPolishTransforms.Find("Essie").Find("EssieStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("MAC", allPolishTransforms.Find("MAC").Find("MACStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("Maybeline", allPolishTransforms.Find("Maybeline").Find("MaybelineStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("OPI", allPolishTransforms.Find("OPI").Find("OPIStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("Rescue", allPolishTransforms.Find("Rescue").Find("RescueStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("Rimmel", allPolishTransforms.Find("Rimmel").Find("RimmelStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("Zoya", allPolishTransforms.Find("Zoya").Find("ZoyaStaklo").GetComponent<MeshFilter>().mesh);
            // The last two groups both use a child named LStaklo; Transform.Find searches only
            // direct children, so each resolves under its own parent.
            dicMeshStaklo.Add("LorealPolish_1", allPolishTransforms.Find("LorealPolish_1").Find("LStaklo").GetComponent<MeshFilter>().mesh);
            dicMeshStaklo.Add("LorealPolish_2", allPolishTransforms.Find("LorealPolish_2").Find("LStaklo").GetComponent<MeshFilter>().mesh);
        }
        if (dicMeshStaklo.ContainsKey(name))
        {
            return dicMeshStaklo[name];
        }

        return null;
    }

    /// <summary>
    /// Same pattern as GetMeshStaklo, taking each group's child whose name ends in Lak (LLak for
    /// the last two).
    /// </summary>
    public static Mesh GetMeshLak(string name)
    {
        if (dicMeshLak == null)
        {
            Transform allPolishTransforms = GameObject.Find("All Polishes2").transform;
            dicMeshLak = new Dictionary<string, Mesh>();
            dicMeshLak.Add("ChinaGlaze", allPolishTransforms.Find("ChinaGlaze").Find("ChinaGlazeLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("DeborahLippmann", allPolishTransforms.Find("DeborahLippmann").Find("DeborahLippmannLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("Essie", allPolishTransforms.Find("Essie").Find("EssieLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("MAC", allPolishTransforms.Find("MAC").Find("MACLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("Maybeline", allPolishTransforms.Find("Maybeline").Find("MaybelineLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("OPI", allPolishTransforms.Find("OPI").Find("OPILak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("Rescue", allPolishTransforms.Find("Rescue").Find("RescueLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("Rimmel", allPolishTransforms.Find("Rimmel").Find("RimmelLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("Zoya", allPolishTransforms.Find("Zoya").Find("ZoyaLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("LorealPolish_1", allPolishTransforms.Find("LorealPolish_1").Find("LLak").GetComponent<MeshFilter>().mesh);
            dicMeshLak.Add("LorealPolish_2", allPolishTransforms.Find("LorealPolish_2").Find("LLak").GetComponent<MeshFilter>().mesh);
        }
        if (dicMeshLak.ContainsKey(name))
        {
            return dicMeshLak[name];
        }

        return null;
    }

    /// <summary>
    /// Same folder as GetDataPath(false); the save methods below build their paths from it.
    /// </summary>
    public static string GetDataPath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so the first call sets saveIndex to 0 and
    /// stores 1; each call hands out the stored value and advances it, giving 0, 1, 2 and so on.
    /// </summary>
    public static void SetSaveIndex()
    {
        saveIndex = PlayerPrefs.GetInt("SaveIndex");
        PlayerPrefs.SetInt("SaveIndex", saveIndex + 1);
    }

    /// <summary>
    /// Needs readXMLShopItems to have filled the catalogue; a missing category makes
    /// GetCategoryShop return null and its foreach throw. In each category it zeroes the price of
    /// items the current user owns, found by the key id + "_" + MyPlayer.myUser that buyItem
    /// writes, or of all items when MyPlayer.isUnlockAll is set.
    /// </summary>
    public static void SetFreeItems()
    {
        Debug.Log("SetFreeItems");
        //LAKOVI
        List<object> lakoviShop = GetCategoryShop("LAKOVI");
        // The foreach casts each object to LakItem, so the list must hold only that type, as
        // readXMLShopItems builds it.
        foreach (LakItem item in lakoviShop)
        {
            if (PlayerPrefs.HasKey(item.idLak + "_" + MyPlayer.myUser) || MyPlayer.isUnlockAll)
            {
                item.price = 0;
            }
        }
        List<object> cirkoniShop = GetCategoryShop("CIRKONI");
        foreach (CirkonItem item in cirkoniShop)
        {
            if (PlayerPrefs.HasKey(item.idCirkon + "_" + MyPlayer.myUser) || MyPlayer.isUnlockAll)
            {
                item.price = 0;
            }
        }

        List<object> stikeriShop = GetCategoryShop("STICKERS");
        foreach (StikerItem item in stikeriShop)
        {
            if (PlayerPrefs.HasKey(item.idStiker + "_" + MyPlayer.myUser) || MyPlayer.isUnlockAll)
            {
                item.price = 0;
            }
        }

        List<object> paterniShop = GetCategoryShop("PATERNS");
        foreach (PaternItem item in paterniShop)
        {
            if (PlayerPrefs.HasKey(item.idPatern + "_" + MyPlayer.myUser) || MyPlayer.isUnlockAll)
            {
                item.price = 0;
            }
        }

        List<object> jewelsShop = GetCategoryShop("JEWELS");
        foreach (JewelItem item in jewelsShop)
        {
            if (PlayerPrefs.HasKey(item.idJewel + "_" + MyPlayer.myUser) || MyPlayer.isUnlockAll)
            {
                item.price = 0;
            }
        }
    }

    /// <summary>
    /// Returns false with nothing changed for a null id or when MyPlayer.isEnoughMoney rejects the
    /// price. On success it charges the money, stores the ownership key id + "_" + MyPlayer.myUser,
    /// appends the id to MyPlayer.myDataUpdateParseList and flushes PlayerPrefs; it does not change
    /// the item's price, which SetFreeItems zeroes on its next run.
    /// </summary>
    public static bool buyItem(string idItem, int priceItem)
    {
        Debug.Log("buyItem = " + idItem + " price: " + priceItem);
        if (idItem == null)
        {
            return false;
        }
        if (MyPlayer.isEnoughMoney(priceItem))
        {
            MyPlayer.SpentMoney(priceItem);

            PlayerPrefs.SetInt(idItem + "_" + MyPlayer.myUser, 1);
            // "clear" marks an empty list: starting from it, buying lak3 gives "lak3", and then
            // buying cirk1 gives "lak3#cirk1".
            if (MyPlayer.myDataUpdateParseList == "clear")
            {
                MyPlayer.myDataUpdateParseList = idItem;
            }
            else
            {
                MyPlayer.myDataUpdateParseList = MyPlayer.myDataUpdateParseList + "#" + idItem;
            }

            MyPlayer.SetMyDataUpdateParse();
            Debug.Log("Save: " + idItem + "_" + MyPlayer.myUser);
            PlayerPrefs.SetInt(idItem + "_" + MyPlayer.myUser, 1);
            // Writes PlayerPrefs to disk now instead of leaving it for application quit.
            PlayerPrefs.Save();
            return true;

        }
        return false;
    }

    /// <summary>
    /// Fills the interface with starting items from the catalogue, so readXMLShopItems must run
    /// first. It uses entries 0, 1 and 3 (skipping 2) for the three rhinestone, sticker and ring
    /// buttons, which needs at least four entries in CIRKONI, STICKERS and JEWELS, two in PATERNS
    /// and one in LAKOVI, or the indexing throws.
    /// </summary>
    public static void SetFirstItemsFromDictionary()
    {
        //LAKOVI
        List<object> lakoviShop = GetCategoryShop("LAKOVI");

        LakItem lakoviItem = ((LakItem)lakoviShop[0]);
        // The material follows the item type, so type "regular" loads Material/Lak_regular;
        // Resources.Load gives null when no such asset exists.
        Material material = Resources.Load("Material/Lak_" + lakoviItem.type) as Material;

        Material lakMaterial;
        // Only the exact text "regular" gets the regular cap material; every other type gets the
        // glitter one.
        if (lakoviItem.type == "regular")
        {
            lakMaterial = Resources.Load("Material/lorealpoklopac_regular_11") as Material;
        }
        else
        {
            lakMaterial = Resources.Load("Material/lorealpoklopac_glitter") as Material;
        }
        // Bottle meshes and materials are set first, then the colour for the same item and type.
        SC.farbanjeManager.ChangeMeshBocica(lakoviItem, material, null, lakMaterial);
        SC.farbanjeManager.ChangeColor(lakoviItem.mainColor, lakoviItem.type);
        //-------------

        List<object> cirkoniShop = GetCategoryShop("CIRKONI");
        SC.menuManager.rhinestoneBtn1.GetComponent<Cirkon>().SetCirkon((CirkonItem)cirkoniShop[0]);
        SC.menuManager.rhinestoneBtn2.GetComponent<Cirkon>().SetCirkon((CirkonItem)cirkoniShop[1]);
        SC.menuManager.rhinestoneBtn3.GetComponent<Cirkon>().SetCirkon((CirkonItem)cirkoniShop[3]);

        List<object> stikeriShop = GetCategoryShop("STICKERS");
        SC.menuManager.stickerBtn1.GetComponent<Stiker>().SetStiker((StikerItem)stikeriShop[0]);
        SC.menuManager.stickerBtn2.GetComponent<Stiker>().SetStiker((StikerItem)stikeriShop[1]);
        SC.menuManager.stickerBtn3.GetComponent<Stiker>().SetStiker((StikerItem)stikeriShop[3]);

        List<object> paterniShop = GetCategoryShop("PATERNS");
        SC.menuManager.patternTopBtn.GetComponent<Patern>().SetPatern((PaternItem)paterniShop[0]);
        SC.menuManager.patternBottomBtn.GetComponent<Patern>().SetPatern((PaternItem)paterniShop[1]);

        List<object> jewelsShop = GetCategoryShop("JEWELS");
        SC.menuManager.ring1.GetComponent<Jewel>().SetJewel((JewelItem)jewelsShop[0]);
        SC.menuManager.ring2.GetComponent<Jewel>().SetJewel((JewelItem)jewelsShop[1]);
        SC.menuManager.ring3.GetComponent<Jewel>().SetJewel((JewelItem)jewelsShop[3]);
    }


    /// <summary>
    /// Rebuilds dicCategoryShop from the text asset XML/Shop on every call, dropping earlier item
    /// objects and any prices zeroed by SetFreeItems, so SetFreeItems must run again afterwards. A
    /// missing asset or attribute throws NullReferenceException, a bad number throws
    /// FormatException, and a repeated category name throws from Dictionary.Add. Unknown category
    /// names are skipped.
    /// </summary>
    public static void readXMLShopItems()
    {
        // Opaque black, given to every pattern until SetListPaternColor sets another colour.
        Color firstColor = new Color(0, 0, 0, 1);

        TextAsset configFile = Resources.Load("XML/Shop") as TextAsset;
        XElement root = XElement.Parse(configFile.ToString());
        IEnumerable<XElement> elements = root.Elements("category");
        dicCategoryShop = new Dictionary<string, List<object>>();
        foreach (XElement category in elements)
        {
            string nameCategory = category.Attribute("name").Value;
            switch (nameCategory)
            {
                case "LAKOVI":
                    {
                        List<object> temp = new List<object>();
                        // Elements on the whole sequence collects children with this category's
                        // name from every category element, in document order.
                        IEnumerable<XElement> categoryElements = elements.Elements(nameCategory);
                        foreach (var currentElement in categoryElements)
                        {
                            LakItem lakItem = new LakItem();
                            lakItem.idLak = currentElement.Attribute("id").Value;
                            lakItem.meshPoklopac = currentElement.Attribute("meshPoklopac").Value;
                            lakItem.meshBocica = currentElement.Attribute("meshBocica").Value;
                            lakItem.type = currentElement.Attribute("type").Value;
                            // This check uses the bare id, while buyItem and SetFreeItems use id +
                            // "_" + user.
                            if (PlayerPrefs.HasKey(lakItem.idLak))
                            {
                                lakItem.price = 0;
                            }
                            else
                            {
                                lakItem.price = int.Parse(currentElement.Attribute("price").Value);
                            }

                            float r = float.Parse(currentElement.Attribute("red").Value, CultureInfo.InvariantCulture);
                            float g = float.Parse(currentElement.Attribute("green").Value, CultureInfo.InvariantCulture);
                            float b = float.Parse(currentElement.Attribute("blue").Value, CultureInfo.InvariantCulture);
                            float a = float.Parse(currentElement.Attribute("alpha").Value, CultureInfo.InvariantCulture);
                            // All four channels are 0 to 255 in the file, so red 255 and alpha 128
                            // give 1 and about 0.502.
                            lakItem.mainColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
                            temp.Add(lakItem);
                        }
                        dicCategoryShop.Add(nameCategory, temp);
                    }

                    break;
                case "CIRKONI":
                    {
                        List<object> temp = new List<object>();
                        IEnumerable<XElement> categoryElements = elements.Elements(nameCategory);
                        foreach (var currentElement in categoryElements)
                        {
                            CirkonItem cirkonItem = new CirkonItem();
                            cirkonItem.idCirkon = currentElement.Attribute("id").Value;
                            cirkonItem.mesh = currentElement.Attribute("mesh").Value;
                            if (PlayerPrefs.HasKey(cirkonItem.idCirkon))
                            {
                                cirkonItem.price = 0;
                            }
                            else
                            {
                                cirkonItem.price = int.Parse(currentElement.Attribute("price").Value);
                            }

                            float r = float.Parse(currentElement.Attribute("red").Value, CultureInfo.InvariantCulture);
                            float g = float.Parse(currentElement.Attribute("green").Value, CultureInfo.InvariantCulture);
                            float b = float.Parse(currentElement.Attribute("blue").Value, CultureInfo.InvariantCulture);
                            float a = float.Parse(currentElement.Attribute("alpha").Value, CultureInfo.InvariantCulture);
                            // Only red decides the scale: red 0.5 keeps r, g and b as given, while
                            // red 200, green 100, blue 50 become about 0.784, 0.392 and 0.196.
                            // Alpha is taken as written in both branches.
                            if (r < 2)
                            {
                                cirkonItem.baseColor = new Color(r, g, b, a);
                            }
                            else
                            {
                                cirkonItem.baseColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
                            }


                            r = float.Parse(currentElement.Attribute("red2").Value, CultureInfo.InvariantCulture);
                            g = float.Parse(currentElement.Attribute("green2").Value, CultureInfo.InvariantCulture);
                            b = float.Parse(currentElement.Attribute("blue2").Value, CultureInfo.InvariantCulture);
                            a = float.Parse(currentElement.Attribute("alpha2").Value, CultureInfo.InvariantCulture);
                            // The second colour always reads r, g and b as 0 to 255, with alpha
                            // again taken as written.
                            cirkonItem.refractionColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
                            temp.Add(cirkonItem);
                        }
                        dicCategoryShop.Add(nameCategory, temp);
                    }

                    break;
                case "STICKERS":
                    {
                        List<object> temp = new List<object>();
                        IEnumerable<XElement> categoryElements = elements.Elements(nameCategory);
                        foreach (var currentElement in categoryElements)
                        {
                            StikerItem stikerItem = new StikerItem();
                            stikerItem.idStiker = currentElement.Attribute("id").Value;
                            stikerItem.materialTextura = currentElement.Attribute("materialTextura").Value;
                            stikerItem.texOffsetX = int.Parse(currentElement.Attribute("texOffsetX").Value);
                            stikerItem.texOffsetY = int.Parse(currentElement.Attribute("texOffsetY").Value);
                            if (PlayerPrefs.HasKey(stikerItem.idStiker))
                            {
                                stikerItem.price = 0;
                            }
                            else
                            {
                                stikerItem.price = int.Parse(currentElement.Attribute("price").Value);
                            }
                            temp.Add(stikerItem);
                        }
                        dicCategoryShop.Add(nameCategory, temp);
                    }

                    break;
                case "PATERNS":
                    {
                        List<object> temp = new List<object>();
                        IEnumerable<XElement> categoryElements = elements.Elements(nameCategory);
                        foreach (var currentElement in categoryElements)
                        {
                            PaternItem paternItem = new PaternItem();
                            paternItem.idPatern = currentElement.Attribute("id").Value;
                            paternItem.materialTextura = currentElement.Attribute("materialTextura").Value;
                            paternItem.texOffsetX = int.Parse(currentElement.Attribute("texOffsetX").Value);
                            paternItem.texOffsetY = int.Parse(currentElement.Attribute("texOffsetY").Value);
                            if (PlayerPrefs.HasKey(paternItem.idPatern))
                            {
                                paternItem.price = 0;
                            }
                            else
                            {
                                paternItem.price = int.Parse(currentElement.Attribute("price").Value);
                            }
                            // Every pattern starts with the same colour value set here.
                            paternItem.mainColor = firstColor;
                            temp.Add(paternItem);
                        }
                        dicCategoryShop.Add(nameCategory, temp);
                    }

                    break;
                case "JEWELS":
                    {
                        List<object> temp = new List<object>();
                        IEnumerable<XElement> categoryElements = elements.Elements(nameCategory);
                        foreach (var currentElement in categoryElements)
                        {
                            JewelItem item = new JewelItem();
                            item.idJewel = currentElement.Attribute("id").Value;
                            item.mesh = currentElement.Attribute("mesh").Value;
                            item.materialDragulj0 = currentElement.Attribute("materialDragulj0").Value;
                            item.materialDragulj1 = currentElement.Attribute("materialDragulj1").Value;
                            item.materialDragulj2 = currentElement.Attribute("materialDragulj2").Value;
                            if (PlayerPrefs.HasKey(item.idJewel))
                            {
                                item.price = 0;
                            }
                            else
                            {
                                item.price = int.Parse(currentElement.Attribute("price").Value);
                            }

                            // Each jewel carries its own stones as nested CIRKONI elements, parsed
                            // with the same red-based scale rule; they get no id or price.
                            IEnumerable<XElement> CIRKONIElements = currentElement.Elements("CIRKONI");
                            foreach (var CIRKON in CIRKONIElements)
                            {
                                CirkonItem cirkonItem = new CirkonItem();
                                cirkonItem.mesh = CIRKON.Attribute("mesh").Value;

                                float r = float.Parse(CIRKON.Attribute("red").Value, CultureInfo.InvariantCulture);
                                float g = float.Parse(CIRKON.Attribute("green").Value, CultureInfo.InvariantCulture);
                                float b = float.Parse(CIRKON.Attribute("blue").Value, CultureInfo.InvariantCulture);
                                float a = float.Parse(CIRKON.Attribute("alpha").Value, CultureInfo.InvariantCulture);
                                if (r < 2)
                                {
                                    cirkonItem.baseColor = new Color(r, g, b, a);
                                }
                                else
                                {
                                    cirkonItem.baseColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
                                }

                                r = float.Parse(CIRKON.Attribute("red2").Value, CultureInfo.InvariantCulture);
                                g = float.Parse(CIRKON.Attribute("green2").Value, CultureInfo.InvariantCulture);
                                b = float.Parse(CIRKON.Attribute("blue2").Value, CultureInfo.InvariantCulture);
                                a = float.Parse(CIRKON.Attribute("alpha2").Value, CultureInfo.InvariantCulture);
                                cirkonItem.refractionColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
                                item.listCirkon.Add(cirkonItem);

                            }

                            temp.Add(item);
                        }
                        dicCategoryShop.Add(nameCategory, temp);
                    }

                    break;
                default:
                    break;
            }

        }
    }


    /// <summary>
    /// Changes the items in place, so anything holding a PaternItem from the catalogue sees the new
    /// colour; does nothing when PATERNS is absent.
    /// </summary>
    public static void SetListPaternColor(Color color)
    {
        List<object> paterniShop = GetCategoryShop("PATERNS");
        if (paterniShop != null)
        {
            foreach (PaternItem item in paterniShop)
            {
                item.mainColor = color;
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, so callers that edit items edit the catalogue; unknown names
    /// give null. Throws NullReferenceException if readXMLShopItems has not run yet.
    /// </summary>
    public static List<object> GetCategoryShop(string category)
    {
        if (dicCategoryShop.ContainsKey(category))
        {
            return dicCategoryShop[category];
        }

        return null;
    }

    #endregion


    #region SaveLoad

    /// <summary>
    /// Builds a SakaItem from the text that SaveXMLsakaDesign writes; empty or malformed text
    /// throws from XElement.Parse, and a missing attribute throws NullReferenceException. Nails are
    /// numbered from 1 in document order, so three nokatItem elements give NokatItem(1), (2) and
    /// (3). Item ids are not restored, only the fields the save holds.
    /// </summary>
    public static SakaItem ReadXMLsakaDesign(string result)
    {
        XElement root = XElement.Parse(result);
        SakaItem saka = new SakaItem();

        saka.bojaKozeIndex = int.Parse(root.Attribute("bojaKozeIndex").Value);
        saka.noktiShape = root.Attribute("noktiShape").Value;

        int nokatIndex = 1;
        IEnumerable<XElement> nokatElements = root.Elements("nokatItem");
        foreach (var currentNokatElement in nokatElements)
        {
            NokatItem tempNokat = new NokatItem(nokatIndex);
            nokatIndex++;

            IEnumerable<XElement> stikerElemements = currentNokatElement.Elements("stikerItem");
            foreach (var currentStikerElement in stikerElemements)
            {
                StikerItem tempStiker = new StikerItem();
                tempStiker.materialTextura = currentStikerElement.Attribute("materialTextura").Value;
                tempStiker.texOffsetX = int.Parse(currentStikerElement.Attribute("texOffsetX").Value);
                tempStiker.texOffsetY = int.Parse(currentStikerElement.Attribute("texOffsetY").Value);
                tempStiker.price = int.Parse(currentStikerElement.Attribute("price").Value);

                float x = float.Parse(currentStikerElement.Attribute("localPositionX").Value, CultureInfo.InvariantCulture);
                float y = float.Parse(currentStikerElement.Attribute("localPositionY").Value, CultureInfo.InvariantCulture);
                float z = float.Parse(currentStikerElement.Attribute("localPositionZ").Value, CultureInfo.InvariantCulture);
                tempStiker.localPosition = new Vector3(x, y, z);

                x = float.Parse(currentStikerElement.Attribute("localScaleX").Value, CultureInfo.InvariantCulture);
                y = float.Parse(currentStikerElement.Attribute("localScaleY").Value, CultureInfo.InvariantCulture);
                z = float.Parse(currentStikerElement.Attribute("localScaleZ").Value, CultureInfo.InvariantCulture);
                tempStiker.localScale = new Vector3(x, y, z);


                x = float.Parse(currentStikerElement.Attribute("localRotationX").Value, CultureInfo.InvariantCulture);
                y = float.Parse(currentStikerElement.Attribute("localRotationY").Value, CultureInfo.InvariantCulture);
                z = float.Parse(currentStikerElement.Attribute("localRotationZ").Value, CultureInfo.InvariantCulture);
                tempStiker.localRotation = new Vector3(x, y, z);

                tempNokat.listStikeri.Add(tempStiker);
            }


            IEnumerable<XElement> cirkonElemements = currentNokatElement.Elements("cirkonItem");
            foreach (var currentCirkonElement in cirkonElemements)
            {
                CirkonItem tempCirkon = new CirkonItem();

                tempCirkon.mesh = currentCirkonElement.Attribute("mesh").Value;
                tempCirkon.price = int.Parse(currentCirkonElement.Attribute("price").Value);

                float r = float.Parse(currentCirkonElement.Attribute("baseColorR").Value, CultureInfo.InvariantCulture);
                float g = float.Parse(currentCirkonElement.Attribute("baseColorG").Value, CultureInfo.InvariantCulture);
                float b = float.Parse(currentCirkonElement.Attribute("baseColorB").Value, CultureInfo.InvariantCulture);
                float a = float.Parse(currentCirkonElement.Attribute("baseColorA").Value, CultureInfo.InvariantCulture);
                // Saved colours come from 0-1 Color fields, so they are used directly with no
                // scale test.
                tempCirkon.baseColor = new Color(r, g, b, a);

                r = float.Parse(currentCirkonElement.Attribute("refractionColorR").Value, CultureInfo.InvariantCulture);
                g = float.Parse(currentCirkonElement.Attribute("refractionColorG").Value, CultureInfo.InvariantCulture);
                b = float.Parse(currentCirkonElement.Attribute("refractionColorB").Value, CultureInfo.InvariantCulture);
                a = float.Parse(currentCirkonElement.Attribute("refractionColorA").Value, CultureInfo.InvariantCulture);
                tempCirkon.refractionColor = new Color(r, g, b, a);


                float x = float.Parse(currentCirkonElement.Attribute("localPositionX").Value, CultureInfo.InvariantCulture);
                float y = float.Parse(currentCirkonElement.Attribute("localPositionY").Value, CultureInfo.InvariantCulture);
                float z = float.Parse(currentCirkonElement.Attribute("localPositionZ").Value, CultureInfo.InvariantCulture);
                tempCirkon.localPosition = new Vector3(x, y, z);

                x = float.Parse(currentCirkonElement.Attribute("localScaleX").Value, CultureInfo.InvariantCulture);
                y = float.Parse(currentCirkonElement.Attribute("localScaleY").Value, CultureInfo.InvariantCulture);
                z = float.Parse(currentCirkonElement.Attribute("localScaleZ").Value, CultureInfo.InvariantCulture);
                tempCirkon.localScale = new Vector3(x, y, z);

                x = float.Parse(currentCirkonElement.Attribute("localRotationX").Value, CultureInfo.InvariantCulture);
                y = float.Parse(currentCirkonElement.Attribute("localRotationY").Value, CultureInfo.InvariantCulture);
                z = float.Parse(currentCirkonElement.Attribute("localRotationZ").Value, CultureInfo.InvariantCulture);
                tempCirkon.localRotation = new Vector3(x, y, z);

                tempNokat.listCirkoni.Add(tempCirkon);
            }


            IEnumerable<XElement> jewelElemements = currentNokatElement.Elements("jewelItem");
            foreach (var currentjewelElement in jewelElemements)
            {
                JewelItem tempJewel = new JewelItem();

                tempJewel.mesh = currentjewelElement.Attribute("mesh").Value;
                tempJewel.price = int.Parse(currentjewelElement.Attribute("price").Value);
                tempJewel.materialDragulj0 = currentjewelElement.Attribute("materialDragulj0").Value;
                tempJewel.materialDragulj1 = currentjewelElement.Attribute("materialDragulj1").Value;
                tempJewel.materialDragulj2 = currentjewelElement.Attribute("materialDragulj2").Value;

                IEnumerable<XElement> CIRKONIElements = currentjewelElement.Elements("CIRKONI");
                foreach (var CIRKON in CIRKONIElements)
                {
                    CirkonItem cirkonItem = new CirkonItem();
                    cirkonItem.mesh = CIRKON.Attribute("mesh").Value;

                    float r = float.Parse(CIRKON.Attribute("red").Value, CultureInfo.InvariantCulture);
                    float g = float.Parse(CIRKON.Attribute("green").Value, CultureInfo.InvariantCulture);
                    float b = float.Parse(CIRKON.Attribute("blue").Value, CultureInfo.InvariantCulture);
                    float a = float.Parse(CIRKON.Attribute("alpha").Value, CultureInfo.InvariantCulture);
                    // Saved jewel stones are written from 0-1 Color fields, so red stays below 2
                    // and the values are kept; a red of 2 or more takes the divide-by-255 branch.
                    if (r < 2)
                    {
                        cirkonItem.baseColor = new Color(r, g, b, a);
                    }
                    else
                    {
                        cirkonItem.baseColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
                    }

                    r = float.Parse(CIRKON.Attribute("red2").Value, CultureInfo.InvariantCulture);
                    g = float.Parse(CIRKON.Attribute("green2").Value, CultureInfo.InvariantCulture);
                    b = float.Parse(CIRKON.Attribute("blue2").Value, CultureInfo.InvariantCulture);
                    a = float.Parse(CIRKON.Attribute("alpha2").Value, CultureInfo.InvariantCulture);
                    if (r < 2)
                    {
                        cirkonItem.refractionColor = new Color(r, g, b, a);
                    }
                    else
                    {
                        cirkonItem.refractionColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
                    }
                    tempJewel.listCirkon.Add(cirkonItem);
                }

                // If a nail holds more than one jewelItem, each replaces the previous one and the
                // last is kept.
                tempNokat.jewel = tempJewel;
            }
            saka.listNokti.Add(tempNokat);
        }

        return saka;
    }

    /// <summary>
    /// Writes the design to Save/XML/SakaSave{saveIndex}.xml under persistent data, replacing any
    /// file of that slot; saveIndex 5 gives SakaSave5.xml. XElement.Save throws if the Save/XML
    /// folder does not exist. Attribute names match what ReadXMLsakaDesign reads, and floats use
    /// the invariant culture on both sides so a decimal comma never appears.
    /// </summary>
    public static void SaveXMLsakaDesign(SakaItem sakaItem)
    {
        string filePath = Path.Combine(GetDataPath(), "Save/XML/SakaSave" + saveIndex + ".xml");
        Debug.Log("filePath : " + filePath);
        XElement sakaElement = new XElement("saka");

        sakaElement.SetAttributeValue("bojaKozeIndex", "" + sakaItem.bojaKozeIndex);
        sakaElement.SetAttributeValue("noktiShape", sakaItem.noktiShape);

        foreach (NokatItem tempNokat in sakaItem.listNokti)
        {
            XElement nokatElement = new XElement("nokatItem");


            foreach (StikerItem stiker in tempNokat.listStikeri)
            {
                XElement stikerElement = new XElement("stikerItem");
                stikerElement.SetAttributeValue("materialTextura", stiker.materialTextura);
                stikerElement.SetAttributeValue("texOffsetX", stiker.texOffsetX.ToString());
                stikerElement.SetAttributeValue("texOffsetY", stiker.texOffsetY.ToString());
                stikerElement.SetAttributeValue("price", stiker.price.ToString());
                stikerElement.SetAttributeValue("localPositionX", stiker.localPosition.x.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localPositionY", stiker.localPosition.y.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localPositionZ", stiker.localPosition.z.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localScaleX", stiker.localScale.x.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localScaleY", stiker.localScale.y.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localScaleZ", stiker.localScale.z.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localRotationX", stiker.localRotation.x.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localRotationY", stiker.localRotation.y.ToString(CultureInfo.InvariantCulture));
                stikerElement.SetAttributeValue("localRotationZ", stiker.localRotation.z.ToString(CultureInfo.InvariantCulture));
                nokatElement.Add(stikerElement);
            }
            foreach (CirkonItem cirkon in tempNokat.listCirkoni)
            {
                XElement cirkonElement = new XElement("cirkonItem");
                cirkonElement.SetAttributeValue("mesh", cirkon.mesh);
                cirkonElement.SetAttributeValue("price", cirkon.price.ToString());
                cirkonElement.SetAttributeValue("baseColorR", cirkon.baseColor.r.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("baseColorG", cirkon.baseColor.g.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("baseColorB", cirkon.baseColor.b.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("baseColorA", cirkon.baseColor.a.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("refractionColorR", cirkon.refractionColor.r.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("refractionColorG", cirkon.refractionColor.g.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("refractionColorB", cirkon.refractionColor.b.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("refractionColorA", cirkon.refractionColor.a.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localPositionX", cirkon.localPosition.x.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localPositionY", cirkon.localPosition.y.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localPositionZ", cirkon.localPosition.z.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localScaleX", cirkon.localScale.x.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localScaleY", cirkon.localScale.y.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localScaleZ", cirkon.localScale.z.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localRotationX", cirkon.localRotation.x.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localRotationY", cirkon.localRotation.y.ToString(CultureInfo.InvariantCulture));
                cirkonElement.SetAttributeValue("localRotationZ", cirkon.localRotation.z.ToString(CultureInfo.InvariantCulture));
                nokatElement.Add(cirkonElement);
            }

            // A nail without a jewel writes no jewelItem element, and ReadXMLsakaDesign then
            // assigns no jewel to it.
            if (tempNokat.jewel != null)
            {
                Debug.Log("Save : tempNokat.jewel ==" + tempNokat.jewel.mesh);
                XElement jewelElement = new XElement("jewelItem");
                jewelElement.SetAttributeValue("mesh", tempNokat.jewel.mesh);
                jewelElement.SetAttributeValue("price", tempNokat.jewel.price.ToString());
                jewelElement.SetAttributeValue("materialDragulj0", tempNokat.jewel.materialDragulj0);
                jewelElement.SetAttributeValue("materialDragulj1", tempNokat.jewel.materialDragulj1);
                jewelElement.SetAttributeValue("materialDragulj2", tempNokat.jewel.materialDragulj2);
                foreach (CirkonItem cirkon in tempNokat.jewel.listCirkon)
                {
                    // Stones use the shop file's red and red2 attribute names, so the reader
                    // parses them with the same code as the catalogue stones.
                    XElement cirkonElement = new XElement("CIRKONI");
                    cirkonElement.SetAttributeValue("mesh", cirkon.mesh);
                    cirkonElement.SetAttributeValue("red", cirkon.baseColor.r.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("green", cirkon.baseColor.g.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("blue", cirkon.baseColor.b.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("alpha", cirkon.baseColor.a.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("red2", cirkon.refractionColor.r.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("green2", cirkon.refractionColor.g.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("blue2", cirkon.refractionColor.b.ToString(CultureInfo.InvariantCulture));
                    cirkonElement.SetAttributeValue("alpha2", cirkon.refractionColor.a.ToString(CultureInfo.InvariantCulture));
                    jewelElement.Add(cirkonElement);
                }
                nokatElement.Add(jewelElement);
            }
            else
            {
                Debug.Log("Save : tempNokat.jewel == null");
            }



            sakaElement.Add(nokatElement);
        }
        Debug.Log("Save : " + filePath);
        sakaElement.Save(filePath);
    }



    /// <summary>
    /// Index of save slots, filled by ReadXMLsavedDesign and written back whole by
    /// SaveXMLsavedDesign; null until the first read.
    /// </summary>
    public static List<SaveItem> listSaveItem;

    /// <summary>
    /// Replaces listSaveItem with the entries in the given text. A date of "-" leaves the item's
    /// date at its default; other dates go through DateTime.Parse with the current culture,
    /// matching how SaveXMLsavedDesign writes them with ToString().
    /// </summary>
    public static void ReadXMLsavedDesign(string result)
    {
        listSaveItem = new List<SaveItem>();
        XElement root = XElement.Parse(result);

        IEnumerable<XElement> saveElements = root.Elements("saveItem");
        foreach (var currentSaveElement in saveElements)
        {
            SaveItem tempSave = new SaveItem();
            tempSave.indexName = int.Parse(currentSaveElement.Attribute("indexName").Value);
            tempSave.userName = currentSaveElement.Attribute("userName").Value;
            string tempDate = currentSaveElement.Attribute("date").Value;
            if (tempDate != "-")
            {
                tempSave.date = DateTime.Parse(tempDate);
            }

            listSaveItem.Add(tempSave);
        }

    }

    /// <summary>
    /// Rewrites the whole index file from listSaveItem, so the list must be loaded first; it throws
    /// if listSaveItem is null.
    /// </summary>
    public static void SaveXMLsavedDesign()
    {
        string filePath = Path.Combine(GetDataPath(), "Save/XML/SavedItems.xml");

        XElement savesElement = new XElement("saves");

        foreach (SaveItem tempSave in listSaveItem)
        {
            XElement saveElement = new XElement("saveItem");

            saveElement.SetAttributeValue("indexName", tempSave.indexName.ToString());
            saveElement.SetAttributeValue("userName", tempSave.userName);
            // Year 2000 serves as the no-date marker: it is written as "-", which
            // ReadXMLsavedDesign then skips.
            if (tempSave.date.Year != 2000)
            {
                saveElement.SetAttributeValue("date", tempSave.date.ToString());
            }
            else
            {
                saveElement.SetAttributeValue("date", "-");
            }

            savesElement.Add(saveElement);
        }

        savesElement.Save(filePath);
    }

    /// <summary>
    /// Appends an entry for the current saveIndex and rewrites the index file at once; SetSaveIndex
    /// must run first so the number matches the SakaSave file. With saveIndex 5 the entry is named
    /// save_5 and stamped with the local time.
    /// </summary>
    public static void AddSaveItemXML()
    {
        SaveItem tempSave = new SaveItem();
        tempSave.indexName = saveIndex;
        tempSave.userName = "save_" + saveIndex;
        tempSave.date = DateTime.Now;
        listSaveItem.Add(tempSave);
        SaveXMLsavedDesign();
    }

    /// <summary>
    /// Rewrites the file only when the item was found in listSaveItem; the slot's SakaSave file on
    /// disk is left in place.
    /// </summary>
    public static void DeleteSaveItemXML(SaveItem tempSave)
    {
        if (listSaveItem.Remove(tempSave))
        {
            SaveXMLsavedDesign();
        }
        else
        {
            Debug.Log("Ovaj save item ne postoji u listSave");
        }
    }
    #endregion

    /// <summary>
    /// Passes the action name unchanged to StartCMSAction on the shared instance.
    /// </summary>
    public static void ShowAd(string akcija)
    {
        ZenvirixCMS.Instance.StartCMSAction(akcija);
    }

}
