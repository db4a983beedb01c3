/*
 * Builds and clears the scrolling lists of ScrollItem buttons by cloning an inactive template. The
 * load list comes from Parser.listSaveItem; the item list comes from
 * ModeManager.listCurrentModeItems after SC.modeManager selects a category. Each item Refresh…
 * method resets the scroll position, fills one clone per entry, unlocks the first three and sends
 * the rest through SetForRewardAd. It then records the category in lastRefreshed and opens the
 * scroll menu through SC.menuManager. The Refresh… methods only add buttons; ClearScrolls removes
 * them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollManager : MonoBehaviour
{

    /// <summary>
    /// Parent of the saved-design buttons; its child RefBtn is the template and is skipped when
    /// clearing.
    /// </summary>
    public Transform refToLoadScroll;
    /// <summary>
    /// Template item button. Its parent holds all the clones and is the content that SetScrollToTop
    /// moves.
    /// </summary>
    public Transform refToScrollBtn;
    /// <summary>
    /// Containers whose children hold meshes that ScrollItem looks up by name.
    /// </summary>
    public Transform rhinstoneMesh;
    public Transform ringsMesh;
    public GameObject fbNativeLoadScroll;
    public GameObject fbNativeScrollItem;
    /// <summary>
    /// Name of the category last built, one of the strings passed to SetListCurrentModeItems;
    /// ClearScrolls sets it to a value that matches none of them.
    /// </summary>
    public string lastRefreshed;
    public GameObject nativeOne;
    public GameObject nativeTwo;
    public Transform nativeParent;
    int stepForNativeAdsInScroll = 4;


    /// <summary>
    /// Each lookup keeps the inspector value when no scene object has that name.
    /// </summary>
    void Awake()
    {
        if (GameObject.Find("RhinestonesMesh") != null)
        {
            rhinstoneMesh = GameObject.Find("RhinestonesMesh").transform;
        }

        if (GameObject.Find("RingsMesh") != null)
        {
            ringsMesh = GameObject.Find("RingsMesh").transform;
        }
    }

    public void RefreshLoadScroll()
    {
        // Only active children are destroyed; the template is skipped by name. Destroy takes
        // effect at frame end, so the loop still sees every child.
        foreach (Transform item in refToLoadScroll)
        {
            if (item.name != "RefBtn" && item.gameObject.activeSelf)
            {
                Destroy(item.gameObject);
            }
        }



        var refBtn = refToLoadScroll.Find("RefBtn").gameObject;
        var count = 1;
        foreach (SaveItem item in Parser.listSaveItem)
        {
            // Passing true keeps the template's world position when parenting. The clone starts
            // inactive like the template and is shown only after SetSaveItem has filled it.
            var newBtn = Instantiate(refBtn, refToLoadScroll.gameObject.transform, true);
            newBtn.GetComponent<ScrollItem>().SetSaveItem(item);
            // Child 2's label is the fixed prefix plus the 1-based list position, so the third
            // save shows the prefix followed by 3, whatever its indexName is.
            newBtn.transform.GetChild(2).gameObject.GetComponent<Text>().text = "设计" + count;
            newBtn.SetActive(true);
            count++;
        }
    }

    void SetFbNativeAdInScroll(int i)
    {
    }

    public void ReturnNativeToTherHolder() {
    }

    public void ClearScrolls()
    {
        lastRefreshed = "nista";
        ReturnNativeToTherHolder();
        // Iterates the template's parent, so every active clone of any category is destroyed while
        // the inactive template stays.
        foreach (Transform item in refToScrollBtn.parent)
        {
            if (item.name != "RefBtn" && item.gameObject.activeSelf)
            {
                Destroy(item.gameObject);
            }
        }
    }

    public void RefreshPolishes()
    {
        SetScrollToTop();
        SC.modeManager.SetListCurrentModeItems("LAKOVI");
        // SetLakItem must run before SetForRewardAd or Unlock, because both read the current field
        // it sets.
        for (var i = 0; i < ModeManager.listCurrentModeItems.Count; i++)
        {
            var newScrollItem = Instantiate(refToScrollBtn.gameObject, refToScrollBtn.parent, true);
            // A locked button hands the name ITEM_i to AdManager.ScrollItemUnlock.
            newScrollItem.name = "ITEM_" + i;
            newScrollItem.SetActive(true);
            newScrollItem.GetComponent<ScrollItem>().SetLakItem(ModeManager.listCurrentModeItems[i] as LakItem);
            // Every item from the fourth on is locked behind a video. With six polishes, ITEM_0 to
            // ITEM_2 are free, and ITEM_3 to ITEM_5 show the Reward overlay unless their key
            // already reads 0.
            if (i > 2)
            {
                newScrollItem.GetComponent<ScrollItem>().SetForRewardAd();
            }
            else
            {
                newScrollItem.GetComponent<ScrollItem>().Unlock();
            }

            SetFbNativeAdInScroll(i);
        }
        SC.menuManager.bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", false);
        lastRefreshed = "LAKOVI";
        SC.menuManager.categoryAnimator.SetTrigger("HIDE");
        SC.menuManager.scrollMenu.gameObject.SetActive(true);
        SC.menuManager.scrollMenu.IsOpen = true;
        SC.menuManager.HideBanner();
    }

    /// <summary>
    /// Zeroes only the content's local y, keeping x, so the content returns to its top position.
    /// </summary>
    void SetScrollToTop()
    {
        var currentPosistion = refToScrollBtn.parent.localPosition;
        currentPosistion.y = 0;
        refToScrollBtn.parent.localPosition = currentPosistion;
    }

    /// <summary>
    /// Same steps as RefreshPolishes with the JEWELS list, but it closes the change-place button
    /// first instead of the bottle panel.
    /// </summary>
    public void RefreshRings()
    {
        SetScrollToTop();
        SC.menuManager.currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", false);
        SC.modeManager.SetListCurrentModeItems("JEWELS");
        for (var i = 0; i < ModeManager.listCurrentModeItems.Count; i++)
        {
            var newScrollItem = Instantiate(refToScrollBtn.gameObject, refToScrollBtn.parent, true);
            newScrollItem.name = "ITEM_" + i;
            newScrollItem.SetActive(true);
            newScrollItem.GetComponent<ScrollItem>().SetRing(ModeManager.listCurrentModeItems[i] as JewelItem);
            if (i > 2)
            {
                newScrollItem.GetComponent<ScrollItem>().SetForRewardAd();
            }
            else
            {
                newScrollItem.GetComponent<ScrollItem>().Unlock();
            }

            SetFbNativeAdInScroll(i);
        }
        SC.menuManager.categoryAnimator.SetTrigger("HIDE");
        lastRefreshed = "JEWELS";
        SC.menuManager.scrollMenu.gameObject.SetActive(true);
        SC.menuManager.scrollMenu.IsOpen = true;
        SC.menuManager.HideBanner();
    }

    /// <summary>
    /// Same steps with the STICKERS list, filled through SetSticker.
    /// </summary>
    public void RefreshStickers()
    {
        SetScrollToTop();
        SC.menuManager.currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", false);
        SC.modeManager.SetListCurrentModeItems("STICKERS");
        for (var i = 0; i < ModeManager.listCurrentModeItems.Count; i++)
        {
            var newScrollItem = Instantiate(refToScrollBtn.gameObject, refToScrollBtn.parent, true);
            newScrollItem.name = "ITEM_" + i;
            newScrollItem.SetActive(true);
            newScrollItem.GetComponent<ScrollItem>().SetSticker(ModeManager.listCurrentModeItems[i] as StikerItem);
            if (i > 2)
            {
                newScrollItem.GetComponent<ScrollItem>().SetForRewardAd();
            }
            else
            {
                newScrollItem.GetComponent<ScrollItem>().Unlock();
            }
            SetFbNativeAdInScroll(i);
        }
        SC.menuManager.categoryAnimator.SetTrigger("HIDE");
        lastRefreshed = "STICKERS";
        SC.menuManager.scrollMenu.gameObject.SetActive(true);
        SC.menuManager.scrollMenu.IsOpen = true;
        SC.menuManager.HideBanner();
    }

    /// <summary>
    /// Same steps with the CIRKONI list, filled through SetRhinestone.
    /// </summary>
    public void RefreshRhinestones()
    {
        SetScrollToTop();
        SC.menuManager.currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", false);
        SC.modeManager.SetListCurrentModeItems("CIRKONI");
        for (var i = 0; i < ModeManager.listCurrentModeItems.Count; i++)
        {
            var newScrollItem = Instantiate(refToScrollBtn.gameObject, refToScrollBtn.parent, true);
            newScrollItem.name = "ITEM_" + i;
            newScrollItem.SetActive(true);
            newScrollItem.GetComponent<ScrollItem>().SetRhinestone(ModeManager.listCurrentModeItems[i] as CirkonItem);
            if (i > 2)
            {
                newScrollItem.GetComponent<ScrollItem>().SetForRewardAd();
            }
            else
            {
                newScrollItem.GetComponent<ScrollItem>().Unlock();
            }
            SetFbNativeAdInScroll(i);
        }
        SC.menuManager.categoryAnimator.SetTrigger("HIDE");
        lastRefreshed = "CIRKONI";
        SC.menuManager.scrollMenu.gameObject.SetActive(true);
        SC.menuManager.scrollMenu.IsOpen = true;
        SC.menuManager.HideBanner();
    }

    /// <summary>
    /// Same steps with the PATERNS list; both the change-place button and the bottle panel are
    /// closed.
    /// </summary>
    public void RefreshPatterns()
    {
        SetScrollToTop();
        SC.menuManager.currentChangePlaceBtn.GetComponent<Animator>().SetBool("IsOpen", false);
        SC.modeManager.SetListCurrentModeItems("PATERNS");
        for (var i = 0; i < ModeManager.listCurrentModeItems.Count; i++)
        {
            var newScrollItem = Instantiate(refToScrollBtn.gameObject, refToScrollBtn.parent, true);
            newScrollItem.name = "ITEM_" + i;
            newScrollItem.SetActive(true);
            newScrollItem.GetComponent<ScrollItem>().SetPattern(ModeManager.listCurrentModeItems[i] as PaternItem);
            if (i > 2)
            {
                newScrollItem.GetComponent<ScrollItem>().SetForRewardAd();
            }
            else
            {
                newScrollItem.GetComponent<ScrollItem>().Unlock();
            }
            SetFbNativeAdInScroll(i);
        }
        SC.menuManager.categoryAnimator.SetTrigger("HIDE");
        SC.menuManager.bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", false);
        lastRefreshed = "PATERNS";
        SC.menuManager.scrollMenu.gameObject.SetActive(true);
        SC.menuManager.scrollMenu.IsOpen = true;
        SC.menuManager.HideBanner();
    }
}
