/*
 * Keeps timing keys in PlayerPrefs and asks the Unity Android activity to schedule notifications.
 * On resume, OnApplicationPause(false) calls CheckAllNotification, which goes through
 * GetServerTime("checkAll") to CheckGiftLogic. That step writes the first-start and
 * first-daily-reward times only when they are missing, so later resumes keep the original values.
 * The same resume pays a pending install bonus, flagged by the "DownLoadInstall" key. Both
 * notification lookup tables are filled on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GiftLogic : MonoBehaviour
{

    private Dictionary<string, int> dicNotifikacijeID;
    private Dictionary<string, string> dicNotifikacijeText;
    private int[] dani = new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
    void Start()
    {
    }

    public void CheckGiftLogic()
    {
        // DateTime.ToString follows the device's current culture, so the stored text uses that
        // culture's date format.
        if (!PlayerPrefs.HasKey("LastStartTime"))
        {
            Debug.Log("+-------------------------------------------- Set________START_________LastStartTime: " + DateTime.Now.ToString());
            PlayerPrefs.SetString("LastStartTime", DateTime.Now.ToString());
        }

        if (!PlayerPrefs.HasKey("LastDailyRewards"))
        {
            DateTime temp = DateTime.Now;
            Debug.Log("+-------------------------------------------- Set________START_________LastDailyRewards: " + temp.ToString());
            PlayerPrefs.SetString("LastDailyRewards", temp.ToString());
        }
        CheckOnSale();
    }

    /// <summary>
    /// Calls the activity's "SendNotification" Java method with the display text, the delay in
    /// seconds and the id. Any exception inside the try, including from the Java bridge, is caught
    /// and only logged, so callers never see it.
    /// </summary>
    public void SendNotification(string text, int secDuration)
    {
        Debug.Log("......................................................SendNotification " + text + " : " + DateTime.Now.AddSeconds(secDuration).ToString());
        try
        {
            // The id must be looked up while text still holds the key, because the next line
            // replaces the key with the display text.
            int id = getId(text);
            text = getText(text);
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("SendNotification", new object[] { text, secDuration, id });
                }
            }
        }
        catch
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! ERROR Saljem notifikaciju: " + text + " - za period: " + secDuration + " s");
        }
    }

    /// <summary>
    /// Builds the key-to-id table on the first call; unknown keys get a fallback. For example,
    /// getId("backGame") gives 1112330 and getId("xyz") gives 1112334.
    /// </summary>
    private int getId(string text)
    {
        if (dicNotifikacijeID == null)
        {
            dicNotifikacijeID = new Dictionary<string, int>();
            dicNotifikacijeID.Add("backGame", 1112330);
            dicNotifikacijeID.Add("novaDreska", 1112331);
            dicNotifikacijeID.Add("nextOnSale", 1112332);

            dicNotifikacijeID.Add("dailyRewards", 1112333);
        }
        if (dicNotifikacijeID.ContainsKey(text))
            return dicNotifikacijeID[text];
        else
            return 1112334;
    }

    /// <summary>
    /// The table is rebuilt on every call and holds only "backGame", so every key, known or not,
    /// resolves to that one message.
    /// </summary>
    private string getText(string text)
    {
        if (dicNotifikacijeText == null)
            dicNotifikacijeText = new Dictionary<string, string>();
        else
            dicNotifikacijeText.Clear();
        dicNotifikacijeText.Add("backGame", "VRATI SE U IGRICU!");

        if (dicNotifikacijeText.ContainsKey(text))
            return dicNotifikacijeText[text];
        else
            return dicNotifikacijeText["backGame"];
    }

    void Update()
    {
    }

    private void CheckOnSale()
    {
    }

    /// <summary>
    /// Runs only when the app comes back to the foreground (pauseStatus false), not when it goes to
    /// the background.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            CheckAllNotification();

            // The flag is reset to 0 and saved at once, so the 300 bonus is not paid again on the
            // next resume or after a restart.
            if (PlayerPrefs.HasKey("DownLoadInstall") && PlayerPrefs.GetInt("DownLoadInstall") == 1)
            {
                MyPlayer.AddMoney(300);
                PlayerPrefs.SetInt("DownLoadInstall", 0);
                PlayerPrefs.Save();
            }
        }
    }

    IEnumerator WaitToAllLoad()
    {
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator WaitInterfaceNewDreske()
    {
        Debug.Log("oooooooooooooooooooooooooooooooooooooooooooooo-WaitInterfaceNewDreske");
        yield return null;
        yield return null;
    }

    IEnumerator ReciveNotification(int secDuration)
    {
        Debug.Log("=============================== Cekam notifikaciju: " + secDuration + " s");
        yield return new WaitForSeconds(secDuration);
        GetServerTime("checkDreske");
    }

    IEnumerator ReciveNotificationDailyRewards(int secDuration)
    {
        Debug.Log("=============================== Cekam ReciveNotificationDailyRewards: " + secDuration + " s");
        yield return new WaitForSeconds(secDuration);
        GetServerTime("checkDaily");
    }

    /// <summary>
    /// Returns the next given weekday strictly after today, at the current time of day. On a
    /// Wednesday (3), asking for Monday (1) makes d2 8, which is 5 days ahead; asking for Wednesday
    /// gives 7 days ahead.
    /// </summary>
    DateTime Next(DayOfWeek dayOfWeek)
    {
        int d1 = (int)System.DateTime.Now.DayOfWeek;
        int d2 = (int)dayOfWeek;

        if (d2 <= d1)
            d2 += 7;
        return System.DateTime.Now.AddDays(d2 - d1);
    }

    /// <summary>
    /// Only "checkAll", which reruns CheckGiftLogic, and "setDaily", which stamps LastDailyRewards
    /// with now, change anything; unknown strings fall through the switch.
    /// </summary>
    void GetServerTime(string mode)
    {
        switch (mode)
        {
            case "checkAll":
                CheckGiftLogic();
                break;
            case "checkDaily":
                break;
            case "setDaily":
                PlayerPrefs.SetString("LastDailyRewards", System.DateTime.Now.ToString());
                break;

            case "checkDreske":
                break;
            case "setDreske":
                break;
        }
    }

    public void CheckAllNotification()
    {
        Debug.Log("____________________________________________________________________________________________________CheckAllNotification()");
        GetServerTime("checkAll");
    }
}
