/*
 * Drives one popup menu whose text, Ok and Cancel buttons and Facebook image are set per message,
 * and idOfMessage both indexes LanguageManager.messages and tells ClickedOk and ClosePopUp what to
 * do. Each Show method first stops all coroutines so an earlier five-second auto-close cannot hide
 * the new message. The login and posting messages then start their own auto-close. Message 2 is
 * special: Ok saves the design, and closing through ClosePopUp(bool) or ClosePopUp() then loads
 * the main menu scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopUpManager : MonoBehaviour {
	public Menu popUpMenu;
	public Text popUpText;
	public GameObject facebookImage;
	public GameObject ok;
	public GameObject cancel;
	/// <summary>
	/// 0 is change nail, 2 is save before finish, 4 is logged in and 6 is image posted; for any
	/// other value ClickedOk only closes the popup.
	/// </summary>
	int idOfMessage = 0;


	void Awake()
	{
		popUpText.text = string.Empty;
		popUpMenu.IsOpen = false;
	}

        void ClosePopUp(bool imidiate)
        {
            if (idOfMessage == 2)
            {
                popUpMenu.IsOpen = false;
                SC.menuManager.LoadMainMenuScene();
            }else
            {
                popUpMenu.IsOpen = false;
            }
            StopAllCoroutines();

        }




              IEnumerator ClosePopUpAfterSec(float sec, bool imidiate)
        {
            yield return new WaitForSeconds(sec);
            ClosePopUp(imidiate);
        }


    public void ShowMessageChangeNail()
    {
        StopAllCoroutines();
        idOfMessage = 0;
        ok.SetActive(true);
        cancel.SetActive(true);
        popUpMenu.gameObject.SetActive(true);
        popUpMenu.IsOpen = true;
        string message = LanguageManager.messages[idOfMessage];
        facebookImage.SetActive(false);


        popUpMenu.IsOpen = true;
        popUpText.text = message;
    }
    

   
    /// <summary>
    /// Runs the action for the current message, then closes through ClosePopUp(bool), which for
    /// message 2 also leaves for the main menu after saving.
    /// </summary>
    public void ClickedOk()
    {
        switch(idOfMessage)
        {
            case 0:
                {
                    SC.menuManager.ChangeTypeOfNail();
                    break;
                }
            case 2:
                {
                    SC.menuManager.SaveDesign();
                    break;
                }
        }
        ClosePopUp(true);
        StopAllCoroutines();
    }


    public void LogInFinsihed()
    {
        StopAllCoroutines();
        idOfMessage = 4;
        ok.SetActive(true);
        cancel.SetActive(false);
        facebookImage.SetActive(true);
        popUpMenu.IsOpen = true;
        popUpMenu.gameObject.SetActive(true);
        popUpText.text = LanguageManager.messages[idOfMessage];
        // The float argument selects the IEnumerator overload, which only hides the menu after
        // five seconds and skips the message 2 scene change.
        StartCoroutine(ClosePopUp(5f));
    }


    public void ImagePosted()
    {
        StopAllCoroutines();
        idOfMessage = 6;
        ok.SetActive(true);
        cancel.SetActive(false);
        facebookImage.SetActive(true);
        popUpMenu.gameObject.SetActive(true);
        popUpText.text = LanguageManager.messages[idOfMessage];
        popUpMenu.IsOpen = true;
        StartCoroutine(ClosePopUp(5f));
    }

    public void SaveBeforeFinish()
    {
        if (AdManager.instance != null) AdManager.instance.GameEnd();
        StopAllCoroutines();
        idOfMessage = 2;
        ok.SetActive(true);
        cancel.SetActive(true);
        facebookImage.SetActive(false);
        popUpMenu.gameObject.SetActive(true);
        popUpText.text = LanguageManager.messages[idOfMessage];
        popUpMenu.IsOpen = true;
    }

    public void ClosePopUp()
    {
        if (idOfMessage == 2) SC.menuManager.LoadMainMenuScene();
                 popUpMenu.IsOpen = false;
                StopAllCoroutines();
    }


    IEnumerator ClosePopUp(float sec)
    {
        yield return new WaitForSeconds(sec);
        popUpMenu.IsOpen = false;
    }



}
