/*
 * Keeps the player's money, user name and update markers in static fields that are mirrored to
 * PlayerPrefs. SetPlayer either seeds first-run defaults or reloads the saved values. AddMoney and
 * SpentMoney change the balance and go through SetMyMoney to persist it, then play a sound. The
 * SetMyUser, SetMyDataUpdateParse and SetMyDataUpdateAt methods queue their PlayerPrefs writes on
 * DoOnMainThread.ExecuteOnMainThread, so they run later rather than during the call.
 */
using UnityEngine;

public static class MyPlayer {
    public static int     isFirstStart;
    public static bool    isInPhotoMode;
    public static int     myMoney;
    public static string  myUser;
    public static string  myDataUpdateParseList;
    public static string  myDataUpdateAt;
    public static GameObject moneyText = null;
    public static bool    isUnlockAll = false;

    public static void SetPlayer() {
        // Loads nothing unless the "MENI prvi" object is in the scene.
        if (GameObject.Find("MENI prvi") == null) {
            return;
        }
        isFirstStart = PlayerPrefs.GetInt("isFirstStartPlayer");

        // A missing "isFirstStartPlayer" key reads as 0, so a fresh install starts with 1000 money
        // and the "guest" user; myDataUpdateAt is not set in this branch.
        if (isFirstStart == 0) {
                myMoney = 1000;
                myUser = "guest";
                myDataUpdateParseList = "clear";

            PlayerPrefs.SetInt("isFirstStartPlayer", 1);
            PlayerPrefs.SetString("dataUpdateParse" + myUser, "clear");
            PlayerPrefs.SetString("user", "guest");
            PlayerPrefs.SetString("dataUpdate_" + myUser, "-");
            PlayerPrefs.Save();
        } else {
            myMoney = PlayerPrefs.GetInt("myMoney");
            myUser = PlayerPrefs.GetString("user");
            myDataUpdateParseList = PlayerPrefs.GetString("dataUpdateParse" + myUser);
            myDataUpdateAt = PlayerPrefs.GetString("dataUpdate_" + myUser);
            Parser.SetFreeItems();

            Debug.Log("START-------------------------------------------- !!!" + myUser + " !!! "+ myDataUpdateParseList);
        }
        // Passing 0 writes the loaded or seeded balance to the "myMoney" key; on first start this
        // is the first time 1000 is stored.
        SetMyMoney(0);
    }

    public static void SetUpUnlockAll() {
        PlayerPrefs.SetInt("unlockAll", 1);
        PlayerPrefs.Save();

        isUnlockAll = true;
        Parser.SetFreeItems();


        GameObject go = GameObject.Find("Money");
        if (go != null) {
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, 10f, go.transform.localPosition.z);
        }
    }
    public static void SetMyMoney(int pare) {
        Debug.Log("Pauza");

        PlayerPrefs.SetInt("myMoney", myMoney);
        PlayerPrefs.Save();

        // The text is refreshed only outside the "MENI prvi" scene and only when pare is 0, so
        // AddMoney and SpentMoney with a nonzero amount save the balance without touching
        // moneyText.
        if ((GameObject.Find("MENI prvi") == null) && (pare == 0)) {
            moneyText.GetComponent<TextMesh>().text = myMoney.ToString();
        }
    }

    public static void AddMoney(int pare) {
        myMoney += pare;
        MyPlayer.SetMyMoney(pare);
        SoundManager.Instance.PlayAddMoney();
    }

    public static void SpentMoney(int pare) {
        myMoney -= pare;
        MyPlayer.SetMyMoney(-pare);
        SoundManager.Instance.PlayBuy();
    }

    public static bool isEnoughMoney(int pare) {
        // Example: with 300 money, a cost of 300 gives true and a cost of 301 gives false.
        return (myMoney - pare >= 0);
    }

    public static void SetMyUser() {
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() => {
            Debug.Log(".............................................................SetMyUser : " + myUser);
            PlayerPrefs.SetString("user", myUser);
            PlayerPrefs.Save();
        });
    }

    public static void SetMyDataUpdateParse() {
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() => {
            // The key uses myUser as it is when the queued action runs, not as it was when the
            // action was queued.
            PlayerPrefs.SetString("dataUpdateParse" + myUser, myDataUpdateParseList);
            PlayerPrefs.Save();
            Debug.Log("-------------------------------------------- !!!" + myUser + " !!! " + myDataUpdateParseList);
        });

    }

    public static void SetMyDataUpdateAt() {
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() => {
            PlayerPrefs.SetString("dataUpdate_" + myUser, myDataUpdateAt);
            PlayerPrefs.Save();
            Debug.Log("dataUpdate_-------------------------------------------- !!!" + myUser + " !!! " + myDataUpdateAt);
        });

    }
}
