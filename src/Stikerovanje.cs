/*
 * Handles pointer input for the selected sticker or Cirkon. A press picks an object on layer 10;
 * holding then drags it over layer-9 surfaces, or scales or rotates it in GlobalVariables' scale
 * or rotate mode. The field stiker is the shared selection, which StikerManager also sets through
 * ShowStikerCommandHolder, and the static lastRotationPosZ carries the latest roll over to new
 * objects.
 */
using UnityEngine;

public class Stikerovanje: MonoBehaviour {

    public static bool isInStikerovanjeMode = false;

    private Vector3 prethodnaPozicija = Vector3.zero;
    public Camera kamera;
    private RaycastHit pogodak;
    private GameObject stiker;
    public static float lastRotationPosZ = 0;

    int i = 0;

	// Use this for initialization
	void Start () {
        stiker = GameObject.Find("Stiker").gameObject;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Input is handled only when this mode and GlobalVariables.isInEditMode are both on and
        // the press did not land on a GUI element.
        if (isInStikerovanjeMode && GlobalVariables.isInEditMode && !GlobalVariables.clickedOnGUI) // bio je kliknut na GUI elemenat
        {

                if (Input.GetMouseButtonDown(0) && !GlobalVariables.stickerScaleMode && !GlobalVariables.stickerRotateMode)
                {
                    
                    prethodnaPozicija = Input.mousePosition;
                    stiker = PronadjiStiker(Input.mousePosition);
                    if (stiker != null)
                    {
                        ShowStikerCommandHolder(stiker);
                    }
                    else
                    {
                        SC.menuManager.stickerEditComandHolder.SetActive(false);
                    }

                }
                else if (Input.GetMouseButtonDown(0))
                {
                    prethodnaPozicija = Input.mousePosition;
                }
                else if ((Input.GetMouseButton(0)))
                {
                // Movement counts only once the pointer is more than Screen.width / 200 pixels
                // from the last processed position, using integer division, so 5 pixels on a
                // 1080-wide screen.
                if (stiker != null && Vector2.Distance(prethodnaPozicija, Input.mousePosition) > Screen.width / 200)
                {
                    if (GlobalVariables.stickerScaleMode)
                    {
                        // Only horizontal movement counts, divided by the camera aspect: 10 pixels
                        // right at 16:9 gives a speed of 5.625.
                        float speed = (Input.mousePosition.x - prethodnaPozicija.x) / kamera.aspect;
                        prethodnaPozicija = Input.mousePosition;
                        ZoomStiker(speed);
                    }
                    else if (GlobalVariables.stickerRotateMode)
                    {
                        float speed = (Input.mousePosition.x - prethodnaPozicija.x) / kamera.aspect;
                        prethodnaPozicija = Input.mousePosition;
                        RotateStiker(speed);
                    }
                    else
                    {
                        prethodnaPozicija = Input.mousePosition;
                        if (PronadjiTackuSudara(Input.mousePosition))
                        {
                        }
                    }
                }
                }

                
            }
        
	}

    /// <summary>
    /// Moves the selection to where the pointer ray hits layer 9, 0.002 above the surface and
    /// facing into it. It then restores the object's own roll, which setting forward reset, and
    /// copies that roll into lastRotationPosZ.
    /// </summary>
    bool PronadjiTackuSudara(Vector3 rayVector)
    {
        int layerMask = 1 << 9;
        if (Physics.Raycast(kamera.ScreenPointToRay(rayVector), out pogodak, 500,layerMask))
        {
            stiker.transform.position = pogodak.point + pogodak.normal * 0.002f;
            lastRotationPosZ = stiker.GetComponent<LastRotation>().lastRotationPosZ;
            stiker.transform.forward = -pogodak.normal;
            stiker.transform.eulerAngles = new Vector3(stiker.transform.eulerAngles.x, stiker.transform.eulerAngles.y, lastRotationPosZ);
            ShowStikerCommandHolder(stiker);
            return true;
        }
        return false;
    }

    GameObject PronadjiStiker(Vector3 rayVector)
    {
        int layerMask = 1 << 10;
        if (Physics.Raycast(kamera.ScreenPointToRay(rayVector), out pogodak, 500, layerMask))
        {
           return pogodak.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    public void ShowStikerCommandHolder(GameObject tempStiker)
    {
        stiker = tempStiker;
        SC.menuManager.ShowStickerEditCommandHolder(tempStiker);
    }

    public void CheckStikerCommandHolderPosition()
    {
        if (stiker != null)
        {
                SC.menuManager.ShowStickerEditCommandHolder(stiker);
            
        }
    }

    /// <summary>
    /// Quaternion.Euler(0, -90, 0).y is a quaternion component, about -0.7071, not an angle. The
    /// turn about local z is therefore speed * 5 * -0.7071 * 0.75 degrees, so a speed of 5.625
    /// turns about -14.9 degrees.
    /// </summary>
    public void RotateStiker(float speed)
    {
        speed *= 5;
        float eulerY = (Quaternion.Euler(0, -90, 0)).y;
        stiker.transform.Rotate(Vector3.forward, speed * eulerY * 0.75f, Space.Self);
        lastRotationPosZ = stiker.transform.eulerAngles.z;
        stiker.GetComponent<LastRotation>().lastRotationPosZ = lastRotationPosZ;
       
    }

    /// <summary>
    /// Objects named "Stiker" scale between 0.7 and 1.5, anything else between 0.12 and 0.38,
    /// judged on x. The factor is 1 - 0.012 * speed, so dragging right shrinks: speed 5.625 at
    /// scale 1.0 gives 0.9325. A step that would leave the range is skipped, not clamped.
    /// </summary>
    public void ZoomStiker(float speed)
    {
        float stickerBiggestSize=0.38f;
        float stickerSmallestSize = 0.12f;
        if (stiker.name == "Stiker")
        {
            stickerBiggestSize = 1.5f;
            stickerSmallestSize = 0.7f;
        }
        speed *= -0.012f;
        if (stiker.transform.localScale.x * (1 + speed) >= stickerSmallestSize)
        {
            if (stiker.transform.localScale.x * (1 + speed) <= stickerBiggestSize)
            {
                stiker.transform.localScale = new  Vector3(stiker.transform.localScale.x * (1 + speed), stiker.transform.localScale.y * (1 + speed), stiker.transform.localScale.z * (1 + speed));
            }
        }

    }

    public void RemoveStiker()
    {
        DestroyObject(stiker);
    }

    /// <summary>
    /// The parent holder's name decides whether the selection is duplicated as a sticker or as a
    /// Cirkon.
    /// </summary>
    public void CopyStiker()
    {
        if (stiker.transform.parent.name == "StikerHolder")
        {
            SC.stikerManager.AddSticker(stiker.GetComponent<Stiker>());
        }
        else
        {
            SC.stikerManager.AddCirkon(stiker.GetComponent<Cirkon>());
        }
    }

}
