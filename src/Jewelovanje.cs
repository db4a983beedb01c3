/*
 * On each press in edit mode, unless the GUI took the click, casts a ray from the camera up to 500
 * units into one layer mask. A hit on a filled jewel opens its edit commands, and anything else
 * hides them. The picked object is remembered so that RemoveJewel empties that slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Jewelovanje : MonoBehaviour
{
    public static bool isInJewelMode = false;
    public Camera kamera;
    private RaycastHit pogodak;
    private GameObject jewel;
    private Vector3 prethodnaPozicija = Vector3.zero;

    void Start()
    {
    } 
    void Update()
    {
        if (!GlobalVariables.isInEditMode || GlobalVariables.clickedOnGUI)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            prethodnaPozicija = Input.mousePosition;
            this.jewel = this.PronadjiJewel(Input.mousePosition);
            if (this.jewel != null && this.jewel.GetComponent<Jewel>().GetJewel() != null)
                this.ShowJewelEditCommandHolder(this.jewel);
            else
                SC.menuManager.jewelEditComandHolder.SetActive(false);
        }
    }

    GameObject PronadjiJewel(Vector3 rayVector)
    {
        // The mask limits the ray to the layers its bits select, so colliders on other layers are
        // ignored.
        int layerMask = 1 << 16;
        if (!Physics.Raycast(this.kamera.ScreenPointToRay(rayVector), out this.pogodak, 500f, layerMask))
            return null;
        else
            return this.pogodak.collider.gameObject;
    }

    public void ShowJewelEditCommandHolder(GameObject tempJewel)
    {
        this.jewel = tempJewel;
        SC.menuManager.ShowJewelEditCommandHolder(tempJewel);
    }

    /// <summary>
    /// Needs a jewel picked by Update or set through ShowJewelEditCommandHolder first, because the
    /// jewel field starts null.
    /// </summary>
    public void RemoveJewel()
    {
        this.jewel.GetComponent<Jewel>().RemoveJewel();
    }
}
