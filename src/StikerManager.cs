/*
 * Creates, copies, restores and removes stickers and Cirkon objects on nails. Each one is cloned
 * from a template and parented under the nail's StikerHolder or CirkonHolder child. On the
 * interactive paths it is then handed to Stikerovanje.ShowStikerCommandHolder and dropped onto the
 * layer-9 collider behind it as seen from the Main Camera. Overloads taking a Stiker or Cirkon
 * duplicate a scene object, item-only overloads place a fresh one on currentNail, and overloads
 * taking a nail Transform rebuild saved placements without raycasting.
 */
using UnityEngine;

public class StikerManager : MonoBehaviour
{
    public GameObject stiker;
    public GameObject cirkon;
    private Vector3 startPosition;
    /// <summary>
    /// Static, so it is shared by every instance; the overloads without a nail argument and Clear
    /// act on it.
    /// </summary>
    public static Transform currentNail;
    int count = 0;

    // Use this for initialization
    void Start ()
    {
        currentNail = GameObject.Find("2IndexEdgeNAIL_OBJ").transform;
        startPosition = new Vector3(0.1082497f, 1.2429569f, 0.1245143f);
        stiker.transform.position = new Vector3(stiker.transform.position.x - 500, stiker.transform.position.y, stiker.transform.position.z);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(count<7)
            count++;
    }

    /// <summary>
    /// Duplicates a sticker already in the scene: its scale, local rotation and roll carry over,
    /// and the data is copied so the two stickers do not share one StikerItem.
    /// </summary>
    public void AddSticker(Stiker stikerGO)
    {
        GameObject Stiker = GameObject.Instantiate(stiker, startPosition, stiker.transform.rotation);
        Stiker.name = "Stiker";
        Stiker.transform.parent = currentNail.Find("StikerHolder").transform;
        // Assigning transform.parent keeps the world position from Instantiate, so the local
        // position is set afterward to startPosition in holder space, 0.1 less on z.
        Stiker.transform.localPosition = new Vector3(startPosition.x,startPosition.y,startPosition.z-0.1f);
        Stiker.transform.localScale = stikerGO.transform.localScale;
        Stiker.transform.localRotation = stikerGO.transform.localRotation;
        Stiker.GetComponent<LastRotation>().lastRotationPosZ = Stikerovanje.lastRotationPosZ;
        Stiker.GetComponent<Stiker>().SetStiker(stikerGO.dataItem.GetCopy());
        // The new copy becomes the selection, so the command holder follows it rather than the
        // source.
        gameObject.GetComponent<Stikerovanje>().ShowStikerCommandHolder(Stiker);

        // The new sticker's position is projected to the screen, and a ray is cast back through
        // that pixel against layer 9 only, up to 500 units. On a hit it sits 0.002 off the surface
        // along the normal, facing into it; on a miss it stays where it was put.
        int layerMask = 1 << 9; 
        Vector3 screenPos = GameObject.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(Stiker.transform.position);
        RaycastHit pogodak;
        if(Physics.Raycast(GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(screenPos), out pogodak, 500, layerMask))
        {
            Stiker.transform.position = pogodak.point + pogodak.normal * 0.002f;
            Stiker.transform.forward = -pogodak.normal;
        }
        // Setting forward resets the roll, so the z angle last stored by Stikerovanje is applied
        // again here.
        Stiker.transform.eulerAngles = new Vector3(Stiker.transform.eulerAngles.x, Stiker.transform.eulerAngles.y, Stikerovanje.lastRotationPosZ);   

    }

    /// <summary>
    /// Adds a fresh sticker from item data and keeps the template's scale and rotation; unlike the
    /// copy path, it does not reapply the stored roll.
    /// </summary>
    public void AddSticker(StikerItem data)
    {
        GameObject Stiker = GameObject.Instantiate(stiker, startPosition, stiker.transform.rotation);
        Stiker.name = "Stiker";
        Stiker.transform.parent = currentNail.Find("StikerHolder").transform;
        Stiker.transform.localPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z - 0.1f);
        Stiker.GetComponent<Stiker>().SetStiker(data.GetCopy());
        gameObject.GetComponent<Stikerovanje>().ShowStikerCommandHolder(Stiker);
        int layerMask = 1 << 9;
        Vector3 screenPos = GameObject.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(Stiker.transform.position);
        RaycastHit pogodak;
        if (Physics.Raycast(GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(screenPos), out pogodak, 500, layerMask))
        {
            Stiker.transform.position = pogodak.point + pogodak.normal * 0.002f;
            Stiker.transform.forward = -pogodak.normal;
        }
    }

    /// <summary>
    /// Restores a saved sticker on the given nail: SetStikerXML applies the stored local position,
    /// scale and rotation, with no raycast or edit holder; its roll is kept for the first drag.
    /// </summary>
    public void AddSticker(StikerItem data, Transform nailObject)
    {
        GameObject Stiker = GameObject.Instantiate(stiker, startPosition, stiker.transform.rotation);
        Stiker.name = "Stiker";
        Stiker.transform.parent = nailObject.Find("StikerHolder").transform;
        Stiker.GetComponent<Stiker>().SetStikerXML(data.GetCopy());
        Stiker.GetComponent<LastRotation>().lastRotationPosZ = Stiker.transform.eulerAngles.z;
    }

    /// <summary>
    /// Same flow as the sticker copy, but under CirkonHolder and through SetCirkon. The clone keeps
    /// the name Instantiate gives it rather than "Stiker", which decides its size limits in
    /// Stikerovanje.ZoomStiker.
    /// </summary>
    public void AddCirkon(Cirkon cirkonGO)
    {
        GameObject Cirkon = GameObject.Instantiate(cirkon, startPosition, cirkon.transform.rotation);
        Cirkon.transform.parent = currentNail.Find("CirkonHolder").transform;
        Cirkon.transform.localPosition = startPosition;
        Cirkon.transform.localRotation= new Quaternion(0,0,0,0);
        Cirkon.transform.localScale = cirkonGO.transform.localScale;
        Cirkon.transform.localRotation = cirkonGO.transform.localRotation;
        Cirkon.GetComponent<LastRotation>().lastRotationPosZ = Stikerovanje.lastRotationPosZ;
        Cirkon.GetComponent<Cirkon>().SetCirkon(cirkonGO.dataItem.GetCopy());
        gameObject.GetComponent<Stikerovanje>().ShowStikerCommandHolder(Cirkon);
        int layerMask = 1 << 9;
        Vector3 screenPos = GameObject.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(Cirkon.transform.position);
        RaycastHit pogodak;
        if (Physics.Raycast(GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(screenPos), out pogodak, 500, layerMask))
        {
            Cirkon.transform.position = pogodak.point + pogodak.normal * 0.002f;
            Cirkon.transform.forward = -pogodak.normal;
        }
        Cirkon.transform.eulerAngles = new Vector3(Cirkon.transform.eulerAngles.x, Cirkon.transform.eulerAngles.y, Stikerovanje.lastRotationPosZ);
    }

    public void AddCirkon(CirkonItem data)
    {
        GameObject Cirkon = GameObject.Instantiate(cirkon, startPosition, cirkon.transform.rotation);
        Cirkon.transform.parent = currentNail.Find("CirkonHolder").transform;
        Cirkon.transform.localPosition = startPosition;
        Cirkon.transform.localRotation = Quaternion.identity;
        Cirkon.GetComponent<Cirkon>().SetCirkon(data.GetCopy());
        gameObject.GetComponent<Stikerovanje>().ShowStikerCommandHolder(Cirkon);
        int layerMask = 1 << 9;
        Vector3 screenPos = GameObject.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(Cirkon.transform.position);
        RaycastHit pogodak;
        if (Physics.Raycast(GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(screenPos), out pogodak, 500, layerMask))
        {
            Cirkon.transform.position = pogodak.point + pogodak.normal * 0.002f;
            Cirkon.transform.forward = -pogodak.normal;
        }
    }

    /// <summary>
    /// Restore path for saved Cirkon items, mirroring the sticker version.
    /// </summary>
    public void AddCirkon(CirkonItem data, Transform nailObject)
    {
        GameObject Cirkon = GameObject.Instantiate(cirkon, startPosition, cirkon.transform.rotation);
        Cirkon.transform.parent = nailObject.Find("CirkonHolder").transform;
        Cirkon.GetComponent<Cirkon>().SetCirkonXML(data.GetCopy());
        Cirkon.GetComponent<LastRotation>().lastRotationPosZ = Cirkon.transform.eulerAngles.z;
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so children can be enumerated while being
    /// destroyed, but childCount still includes them until then.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in currentNail.Find("CirkonHolder").transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in currentNail.Find("StikerHolder").transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void Clear(GameObject nokat)
    {
        foreach (Transform child in nokat.transform.Find("CirkonHolder").transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in nokat.transform.Find("StikerHolder").transform)
        {
            Destroy(child.gameObject);
        }
    }

 
    /// <summary>
    /// Empties both holders on the five objects that Parser.getSakaObject returns for indices 1 to
    /// 5.
    /// </summary>
    public void ClearAll()
    {
        for(int i = 1; i<=5; i++)
        {
            Transform nokat = Parser.getSakaObject(i).transform;
            foreach (Transform child in nokat.Find("CirkonHolder").transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in nokat.Find("StikerHolder").transform)
            {
                Destroy(child.gameObject);
            }
        }      
    }

    /// <summary>
    /// Returns true as soon as any of those five objects has a child under either holder, and false
    /// only when all are empty.
    /// </summary>
    public bool HaveCirkonStiker()
    {
        for (int i = 1; i <= 5; i++)
        {
            Transform nokat = Parser.getSakaObject(i).transform;
            if (nokat.Find("CirkonHolder").childCount > 0)
            {
                return true;
            }
            if(nokat.Find("StikerHolder").childCount > 0)
            {
                return true;
            }
        }
        return false;
    }
}
