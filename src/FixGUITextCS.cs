/*
 * Reshapes the inspector text with ArabicFixer once at start and shows it in the object's GUIText
 * component.
 */
using UnityEngine;

public class FixGUITextCS : MonoBehaviour
{

	public string text;
	public bool tashkeel=true;
	public bool hinduNumbers=true;

	// Use this for initialization
	void Start ()
	{

		gameObject.GetComponent<GUIText>().text=ArabicSupport.ArabicFixer.Fix(text,tashkeel,hinduNumbers);

	}
	
	// Update is called once per frame
	void Update (){
	}
}
