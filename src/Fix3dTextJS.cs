/*
 * When the object starts, writes the text into the attached TextMesh after ArabicFixer has
 * reshaped it with the chosen options.
 */
using System;
using ArabicSupport;
using UnityEngine;


[Serializable]
public class Fix3dTextJS : MonoBehaviour
{
    public string text;
    public bool tashkeel;
    public bool hinduNumbers;

    /// <summary>
    /// The defaults are set here rather than in field initializers: empty text, with diacritics and
    /// Hindu numerals both on.
    /// </summary>
    public Fix3dTextJS()
    {
        text = string.Empty;
        tashkeel = true;
        hinduNumbers = true;
    }
    public virtual void Start()
    {
        gameObject.GetComponent<TextMesh>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
