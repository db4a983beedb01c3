/*
 * Displays one pattern swatch by tinting its Mask/Image child and picking that child's sprite from
 * a PaternItem.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Patern : MonoBehaviour {
    public PaternItem dataItem;
    void Awake () {
    }

	void Update () {
	
	}


    public void SetPatern(PaternItem data)
    {
        dataItem = data;
        SetColor(dataItem.mainColor);
        int s = (int)Mathf.Sqrt(SC.menuManager.listOfPatterns.Count);
        // The pattern list is read as an s-by-s grid with Y counted from the last row: 16 sprites,
        // X 1 and Y 0 give index 3*4+1 = 13.
        transform.Find("Mask/Image").GetComponent<Image>().sprite = SC.menuManager.listOfPatterns[((s - dataItem.texOffsetY - 1) * s) + dataItem.texOffsetX];
    }

    public void SetColor(Color color)
    {
        transform.Find("Mask/Image").GetComponent<Image>().color = color;
    }
}

public class PaternItem
{
    public string idPatern;
    public string materialTextura;
    public int texOffsetX;
    public int texOffsetY;
    public int price;
    public Color mainColor;
}
