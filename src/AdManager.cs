/*
 * Starts the CMS actions of the game's moments (GameStart, GameEnd, BtnClick) and the rewarded
 * video that unlocks items. A locked scroll item is handed to ZenvirixCMS, which applies it when
 * the reward comes. A locked nail shape waits here: when the reward comes, the shape is stored as
 * unlocked (PlayerPrefs id = 1) and the nail changes.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

    public static AdManager instance;

    private string nailToUnlock;

    void Awake()
    {
        instance = this;
    }

    public void GameStart()
    {
        ZenvirixCMS.Instance.StartCMSAction("GameStart");
    }

    public void GameEnd()
    {
        ZenvirixCMS.Instance.StartCMSAction("GameEnd");
    }

    public void BtnClick()
    {
        ZenvirixCMS.Instance.StartCMSAction("BtnClick");
    }

    public void ScrollItemUnlock(string scrollItemName)
    {
        ZenvirixCMS.Instance.ForRewardScrollItem(GameObject.Find(scrollItemName).GetComponent<ScrollItem>());
        ZenvirixCMS.Instance.StartCMSAction("Reward");
    }

    public void NailUnlock(string id)
    {
        nailToUnlock = id;
        ZenvirixCMS.Instance.ForRewardScrollItem(null);
        ZenvirixCMS.Instance.StartCMSAction("Reward");
    }

    public void RewardFinished()
    {
        if (nailToUnlock != null)
        {
            PlayerPrefs.SetInt(nailToUnlock, 1);
            PlayerPrefs.Save();
            nailToUnlock = null;
            SC.menuManager.ChangeTypeOfNail();
        }
    }
}
