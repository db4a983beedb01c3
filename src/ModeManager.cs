/*
 * Tracks the active shop category in static fields that every instance shares, and fills the item
 * list for that category from Parser. Start seeds Parser's first items before the first list
 * fetch. Restart returns to the "LAKOVI" category with painting mode on. The animation helpers
 * stop or query four named clips on this object's Animation component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModeManager : MonoBehaviour
{
    public static string mode = "LAKOVI";

    public static List<object> listCurrentModeItems;
    public void SetListCurrentModeItems(string cat)
    {
        listCurrentModeItems = Parser.GetCategoryShop(cat);
        Debug.Log("LakItems " + cat + ".conut = " + listCurrentModeItems.Count);
    }

    private string lastCategory = "null";
    private void Start()
    {
        Parser.SetFirstItemsFromDictionary();
        SetListCurrentModeItems(mode);
    }

    public void Restart()
    {
        // Does nothing when the mode is already "LAKOVI", so the list is not refetched and the
        // edit flags keep their current values.
        if (mode != "LAKOVI")
        {
            mode = "LAKOVI";
            SetListCurrentModeItems(mode);
            DisableAllFlagsForEdit();
            Farbanje.isInFarbanjeMode = true;
        }
    }

    private void DisableAllFlagsForEdit()
    {
        // Turns both edit modes off; Restart then turns painting mode back on, which leaves
        // painting as the only active mode.
        Farbanje.isInFarbanjeMode = false;
        Stikerovanje.isInStikerovanjeMode = false;
    }

    public void StopAllAnimation()
    {
        GetComponent<Animation>().Stop("Cirkon kategorija");
        GetComponent<Animation>().Stop("jewels kategorija");
        GetComponent<Animation>().Stop("Polisher kategorija");
        GetComponent<Animation>().Stop("Sticker kategorija");
    }

    public bool isAnyAnimationPlay()
    {
        return GetComponent<Animation>().IsPlaying("Cirkon kategorija")
            || GetComponent<Animation>().IsPlaying("jewels kategorija") 
            || GetComponent<Animation>().IsPlaying("Polisher kategorija")
            || GetComponent<Animation>().IsPlaying("Sticker kategorija");
    }

}
