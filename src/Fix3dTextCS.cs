/*
 * On start, reshapes the inspector text with ArabicFixer, using the diacritic and Hindu-numeral
 * options, and writes it into the attached TextMesh.
 */
using UnityEngine;

public class Fix3dTextCS : MonoBehaviour
{

	public string text;
	public bool tashkeel=true;
	public bool hinduNumbers=true;

	// Use this for initialization
	void Start ()
	{

		gameObject.GetComponent<TextMesh>().text=ArabicSupport.ArabicFixer.Fix(text,tashkeel,hinduNumbers);

	}
	
	// Update is called once per frame
	void Update (){
	}
}
