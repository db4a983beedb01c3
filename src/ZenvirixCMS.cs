/*
 * Bridges the game and the Android host activity for ads, server values, server time and
 * purchases. Each outgoing request fetches UnityPlayer.currentActivity through AndroidJavaClass
 * and calls a named Java method, with a catch-all that only logs when the call fails. Incoming
 * results arrive as single string arguments, several packed with '#' separators. They are parsed
 * into static flags, placement IDs, the unlock-all state or the price label, or are only written
 * to the log through statusText. One scene object serves everything through the lazily found
 * Instance, and Awake can keep it alive across scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity adds an Input component to the object when this script is attached, if one is missing.
/// </summary>
[RequireComponent(typeof(Input))]

public class ZenvirixCMS : MonoBehaviour
{
    /// <summary>
    /// The three native ad placement IDs hold the literal string "null", not a null reference,
    /// until NativeAdsResults receives at least three parts.
    /// </summary>
    public static String nativePlacementID = "null";
    public static String nativePlacementIDGame = "null";
    public static String nativePlacementIDScroll = "null";

    // TEXT THAT CAN BE DISPLAYED IN SIMULATOR
    private string statusText;

    //For older versions of ZenvirixCMS
    String optionID, fieldID;

    //REFERENCED THIS SCRIPT FROM EVERYSCRIPT
    private static ZenvirixCMS instance;

    /// <summary>
    /// Static flags set by the onCMSReady and BannerAlert callbacks; bannerReady is only ever set
    /// to true here, never back to false.
    /// </summary>
    public static bool cmsReady = false;
    public static bool bannerReady = false;

    /// <summary>
    /// The item that receives WatchedVideo when a reward finishes; it is not cleared afterwards, so
    /// later rewards go to the same item until ForRewardScrollItem replaces it.
    /// </summary>
    private ScrollItem currentItem;

    public String pathToImageForShare;

    /// <summary>
    /// Read once in Awake; changing it later has no effect on the current object.
    /// </summary>
    public bool transferObjectsBetweenScenes = true;

    /// <summary>
    /// Overwritten with the store price text when PriceInApp receives an unlockAll message; the
    /// tier prices below are plain inspector values.
    /// </summary>
    public string price = "4.99$";
   
    //IAP PRICES
    public string smallPrice = "1.99$";
    public string mediumPrice = "4.99$";
    public string largePrice = "9.99$";
    public string gigaPrice = "49.99$";
    public string megaPrice = "19.99$";
    public string teraPrice = "99.99$";



    //PUBLIC ACCESS TO SCRIPT
    public static ZenvirixCMS Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed object as null, so after a scene load
            // that destroyed the old object the getter searches again; it returns null when no
            // ZenvirixCMS exists in the loaded scenes.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
            }

            return instance;
        }
    }

    void Awake()
    {

        // Renames the object to the class name, ZenvirixCMS, whatever it was called in the scene.
        gameObject.name = this.GetType().Name;

        // With the flag off, the object is destroyed on the next scene load like any other.
        if (transferObjectsBetweenScenes == true)
        {
            //TRANSFER THIS OBJECT BETWEEN SCENES
            DontDestroyOnLoad(gameObject);
        }

    }


    void Start()
    {
        // Requests the placement IDs as soon as the object starts.
        GetNativeID();
    }

    private void Logger(String text)
    {
        Debug.Log(text);
    }

    /// <summary>
    /// Only stores the item; RewardFinished later calls WatchedVideo on it.
    /// </summary>
    public void ForRewardScrollItem(ScrollItem scrollItem)
    {
       

            currentItem = scrollItem;

    }


    /// <summary>
    /// Accepts exactly "true" or "false"; any other message leaves cmsReady and statusText
    /// unchanged, so the log repeats the previous status text.
    /// </summary>
    private void onCMSReady(string msg)
    {
        switch (msg)
        {
            case "true":

                cmsReady = true;
                
                statusText = "CMS je inicijalizovan :)";

                break;

            case "false":

                statusText = "Doslo je do greske, CMS jos uvek nije inicijalizovan!";
                cmsReady = false;
                break;
        }

        Logger(statusText);
    }


    /// <summary>
    /// Handles only "unlockAll", storing the unlock both in PlayerPrefs, which persist between
    /// sessions, and in GlobalVariables.unlockAll for the running game; other messages are ignored.
    /// </summary>
    public void InAppPurchased(string message)
    {
        
            switch (message)
            {          
                case "unlockAll":

                     Debug.Log("UNLOCK ALL");

                   

                    PlayerPrefs.SetString("UnlockAll", "true");

                    GlobalVariables.unlockAll = true;



                    break;


            }
        }
    



	/// <summary>
	/// Both switches log and then forward to the static Input methods of the same name.
	/// </summary>
	public void TurnOffUserInteraction(){
		Logger("TurnOffUserInteraction");
		Input.TurnOffUserInteraction ();
	}

	public void TurnOnUserInteraction(){
		Logger("TurnOnUserInteraction");
		Input.TurnOnUserInteraction ();
	}


    /// <summary>
    /// Expects at least three '#'-separated parts, optionID#fieldID#value; for example "10#83#abc"
    /// gives option 10, field 83 and value abc, extra parts are ignored, and fewer parts make the
    /// indexing throw IndexOutOfRangeException.
    /// </summary>
    private void ValueFromServer(string msg)
    {
        // Format : optionID, fieldID, value
        String[] str = msg.Split('#');


        String opID = str[0];
        String fieldID = str[1];
        String val = str[2];

        statusText = "Procitana vrednost za option:"+ opID + " i field:" + fieldID + " sa servera je: " + val;
        
        Logger(statusText);

	}

    /// <summary>
    /// Only "Ready" and "Unavailable" are recognised; other messages log the previous status text.
    /// </summary>
    private void BannerAlert(string message)
    {
        switch(message)
        {
            case "Ready":
                statusText = "Banner ready!";
                bannerReady = true;
                break;
            case "Unavailable":
                statusText = "Banner unavailable!";
                break;
        }

        Logger(statusText);

    }

    /// <summary>
    /// Notifies AdManager first, then the stored item; amount only changes the log line.
    /// </summary>
    public void RewardFinished(string amount)
    {
        if (AdManager.instance != null) AdManager.instance.RewardFinished();

        if (currentItem != null)
        {
            currentItem.WatchedVideo();
        }

        // An empty amount logs "Reward finnished " with nothing after it, while a non-empty one
        // such as "50" appends "Nagrade : 50".
        string tmpS = String.Empty;

        if (amount != String.Empty)
        {
            tmpS = "Nagrade : " + amount;
        }

		statusText = "Reward finnished " + tmpS;

        Logger(statusText);

    }

    /// <summary>
    /// Expects parts in the order main#scroll#game, so "a#b#c" sets nativePlacementID to a, the
    /// scroll ID to b and the game ID to c; with two or fewer parts all three keep their previous
    /// values, and parts after the third are ignored.
    /// </summary>
    public void NativeAdsResults(string id)
    {
        String[] str = id.Split('#');

        if (str.Length > 2)
        {
            nativePlacementID = str[0];
            nativePlacementIDScroll = str[1];
            nativePlacementIDGame = str[2];
        }
    }

    public void SetPath(string path)
    {
        pathToImageForShare = path;
    }

    /// <summary>
    /// Expects status and name as "Ready#Name" or "NotReady#Name"; a message with no '#' throws on
    /// str[1], and any other status logs the previous text.
    /// </summary>
    private void isActionLoadedResult(string fullMessage)
    {
      
        String[] str = fullMessage.Split('#');

        String msg = str[0];
        String actionName = str[1];

        switch (msg)
        {
            case "Ready":
			statusText = "Action sa imenom: " + actionName + " je dostupan";
                break;	
		
            case "NotReady":
			statusText = "Action sa imenom: " + actionName + " nije dostupan";
                break;


        }
        Logger(statusText);
    }

    /// <summary>
    /// Parses the exact layout dd.MM.yyyy HH:mm:ss with the invariant culture; any other layout
    /// makes ParseExact throw FormatException, which is not caught here, and the parsed value is
    /// logged with the device's current culture formatting.
    /// </summary>
    private void CurrentTime(string date)
    {
		statusText = "Trenutno vreme na serveru je: " + DateTime.ParseExact(date,"dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture).ToString();
        Logger(statusText);
    }

	/// <summary>
	/// Each Android call below follows one pattern: get the UnityPlayer class, read its static
	/// currentActivity and call a named Java method on it, with the using blocks releasing both
	/// Java references afterwards. If the bridge cannot be reached, as happens off Android, the
	/// catch-all logs "Error Contacting Android!" and the request is dropped without retry.
	/// </summary>
	public void ShowBanner(String actionName){



		
		statusText = "Kliknut je ShowBanner";
        Logger(statusText);
        try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("showBanner", actionName);
                }
                    
			}
		}catch{
            Logger("Error Contacting Android!");
        }
	}

    public void HideBanner()
    {
        statusText = "Kliknut je HideBanner";
        Logger(statusText);
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("hideBanner");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// Only sends the request; nothing here waits for or returns a result.
    /// </summary>
    public void GetCurrentTimeFromServer()
    {

        statusText = "Kliknuto je GetCurrentTimeFromServer";
        Logger(statusText);
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getCurrentTimeFromServer");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }

    }

	public void StartCMSAction(String actionName){

		statusText = "Kliknut je StartCMSAction za " + actionName;
		Logger(statusText);
		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("startAction", actionName);
				}
			}
		}catch{
			Logger("Error Contacting Android!");
		}
	}

	public void GetNativeID(){

		Logger ("GetNativeID");

		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("getNativeId");
				}
			}
		}catch{
			Logger("Error Contacting Android!");
		}
	}

    /// <summary>
    /// Produces a random availability result without contacting Android: integer Random.Range(0, 2)
    /// yields 0 or 1, so each outcome has even odds, and Random.Range(2, 5) waits 2, 3 or 4 whole
    /// seconds before the string reaches isActionLoadedResult like a native reply. It has to run
    /// through StartCoroutine; calling it directly only creates the enumerator.
    /// </summary>
    IEnumerator HasVideo()
    {
        int rndHas = UnityEngine.Random.Range(0, 2);
        string tmpS = String.Empty;

        if (rndHas == 0)
        {
            tmpS = "Ready#Reward";
        }
        else
        {
            tmpS = "NotReady#Reward";
        }

        yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));

        isActionLoadedResult(tmpS);
    }


    /// <summary>
    /// The actionName.ToString() call sits inside the try, so a null actionName is caught and
    /// reported with the same Android error message.
    /// </summary>
    public void IsActionLoaded(String actionName){
			

		statusText = "Kliknut je isActionLoaded za ID " + actionName;
        Logger(statusText);


        try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					
                    jo.Call("isActionLoaded", actionName.ToString());
				}
                    
			}
		}catch{
            Logger("Error Contacting Android!");
        }
	}

	/// <summary>
	/// Both names are converted with ToString() before the try, so a null argument throws instead
	/// of being logged.
	/// </summary>
	public void GetValueFromServer(String optionName, String valueName)
	{
		statusText = "Kliknut je GetValueFromServer sa optionName-om: : " + optionName.ToString() + " valueName-om: " + valueName.ToString () ;
		Logger(statusText);
		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("getValue", optionName, valueName);
				}
			}
		}catch{
			Logger("Error Contacting Android!");
		}
	}

    public void RemoveADs(){
        
    }
    
    
	//DEPRCATED FUNCTIONS - NO MOE SUPPORT FOR THOSE FUNCTIONS
	[Obsolete]
	void VideoADAlert(string message)
	{
		// Deprecated handler that sets statusText for the five known messages and logs it; for
		// "NotReady" the second assignment replaces the first.
		switch (message) {
            case "Ready":
                statusText = "VIDEO IS READY";

 
                break;
		case "NotReady":
            statusText = "VIDEO IS NOT READY";
			statusText = "Video nije dostupan";

           

            break;
		case "Started":
		{
			statusText = "VIDEO AD STARTED";
            
           
                break;
		}
		case "Ended":
            {
              
                    statusText = "VIDEO AD ENDED";
            }
        	break;
		case "Reward":
            {
              

                    statusText = "Dobio si nagradu od XXX coin-a";
            }
                break;
		}
        Logger(statusText);
	}

    /// <summary>
    /// Expects "Ready#ID" or "NotReady#ID", with the same two-part requirement as
    /// isActionLoadedResult.
    /// </summary>
    [Obsolete]
	void InterstitialStatus(String fullMessage)
	{
		String[] str = fullMessage.Split('#');

		String message = str [0];

		String IDMessage = str [1];

		switch (message) {
		case "Ready":
			statusText = "Interstitial sa ID-jem: " + IDMessage + " je dostupan";
			break;
		case "NotReady":
			statusText = "Interstitial sa ID-jem: " + IDMessage + " nije dostupan";
			break;
		}
		Logger(statusText);
	}
			

    /// <summary>
    /// Expects msgText#optionID#fieldID, a different order from ValueFromServer; only the pairs
    /// 10/83, 10/102 and 12/100 build a status text, and the method never logs it.
    /// </summary>
    [Obsolete]
    void ReturnedValueFromServer (string msg)
	{
		// Format : msgText, optionID, fieldID
		String[] str = msg.Split('#');

		String msg1 = str [0];
		String opID = str [1];
		String fieldID = str [2];
	

		switch (opID) {
		case "10":

                switch (fieldID)
                {
                    case "83":

                        statusText = "Procitana vrednost 1 sa servera je: " + msg1 + " , za optionID: " + opID + " , za fieldID: " + fieldID;

                        break;

                    case "102":

                        statusText = "Procitana vrednost 2 sa servera je: " + msg1 + " , za optionID: " + opID + " , za fieldID: " + fieldID;

                        break;
                }

			break;

		case "12":

                switch (fieldID)
                {
                    case "100":

                        statusText = msg1 + " , optionID: " + opID + " , fieldID: " + fieldID;

                        break;
                }

                break;

		}


	}



    [Obsolete]
    public void ShowBanner(int ID)
    {
        statusText = "Kliknut je ShowBanner";
        

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
					jo.Call("showBanner");
                }

            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// SetOptionID and SetFieldID store the values read by the parameterless GetValueFromServer, so
    /// both must be called before it.
    /// </summary>
    [Obsolete]
	public void SetOptionID(int option_ID)
	{
		optionID = option_ID.ToString ();
	}

    [Obsolete]
    public void SetFieldID(int field_ID)
    {
        fieldID = field_ID.ToString();
    }

    [Obsolete]
    public void ShowVideoAd(int ID){

      
        
    }

    /// <summary>
    /// The deprecated checks send the integer ID to Java as a decimal string.
    /// </summary>
    [Obsolete]
    public void IsVideoReady(int ID){
		

		statusText = "Kliknut je isVideoReady za ID " + ID.ToString();

		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					
                    jo.Call("isVideoReady", ID.ToString());
				}
                    
			}
		}catch{
            Logger("Error Contacting Android!");
        }
	}
    
    [Obsolete]
    public void IsInterstitialReady(int ID)
    {
		statusText = "Kliknut je IsInterstitialReady za ID " + ID.ToString();
		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					
                        jo.Call("IsInterstitialReady", ID.ToString());
				}
                    
			}
		}catch{
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// Sends both integers as decimal strings to the Java getValueFromServer method, the same Java
    /// call the parameterless overload makes with the stored IDs.
    /// </summary>
    [Obsolete]
    public void GetValueFromServerWithValues(int option_ID, int field_ID)
    {

        statusText = "Kliknut je GetValueFromServer sa optionID-jem: " + option_ID.ToString() + " , i fieldID-jem: " + field_ID.ToString();
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getValueFromServer", option_ID.ToString(), field_ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    [Obsolete]
	public void GetValueFromServer()
	{
		// If SetOptionID or SetFieldID was never called, the matching field is null and its
		// ToString() throws before the try is reached.
		statusText = "Kliknut je GetValueFromServer sa optionID-jem: " + optionID.ToString() + " , i fieldID-jem: " + fieldID.ToString();
		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("getValueFromServer", optionID.ToString() , fieldID.ToString());
				}
			}
		}catch{
			Logger("Error Contacting Android!");
		}
	}

	[Obsolete]
	public void ShowZenvirixCMSInterstial(int ID)
	{
		statusText = "Kliknut je ShowInterstial/VideoAd sa ID-jem: " + ID.ToString();
		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					
					jo.Call("ShowZenvirixCMSInterstitial", ID.ToString());
				}
					
			}
		}catch{
            Logger("Error Contacting Android!");
        }
	}



    /// <summary>
    /// Expects "unlockAll#price"; for example "unlockAll#2.99$" sets price to 2.99$ and, in the
    /// scene named "Main scene", also writes it to the label under
    /// Canvas/OtherPartsOfMenu/BottomMenu/UnlockAllIOS/Price/Text.
    /// </summary>
    public void PriceInApp(string message)
    {
        string[] parsedMessage = message.Split(new string[] { "#" }, StringSplitOptions.None);


        if (parsedMessage.Length > 0)
        {
            //poruka za otkljucavanje 
            switch (parsedMessage[0])
            {
                case "unlockAll":
                    // Needs a second part; "unlockAll" alone throws IndexOutOfRangeException here.
                    price = parsedMessage[1];

                    // Outside that scene only the price field is updated.
                    if (SceneManager.GetActiveScene().name == "Main scene")
                    {

                        // Each Find step returns null when its child is missing, so the whole
                        // path, starting with an object named Canvas, must exist or this line
                        // throws NullReferenceException.
                        GameObject.Find("Canvas").transform.
                             Find("OtherPartsOfMenu").
                             Find("BottomMenu").
                             Find("UnlockAllIOS").
                             Find("Price").
                             Find("Text").
                             GetComponent<UnityEngine.UI.Text>().text = parsedMessage[1];
                    }

                    break;
            }
        }
    }


}
