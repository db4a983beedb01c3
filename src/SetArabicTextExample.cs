/*
 * On start, writes the raw text and then ArabicFixer.Fix's result into this object's GUIText, so
 * the two displays can be compared.
 */
using UnityEngine;
using ArabicSupport;

public class SetArabicTextExample : MonoBehaviour
{

    public string text;

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<GUIText>().text =
        "This sentence (wrong display):\n" + text + "\n\nWill appear correctly as:\n" +
        ArabicFixer.Fix(text, false, false);

    }

    // Update is called once per frame
    void Update()
    {

    }
}
