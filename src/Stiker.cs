/*
 * Shows one sticker, chosen from SC.menuManager.listOfStickers by a column and row index, either
 * as a UI Image sprite or as an atlas cell on a 3D mesh material. Every SetStiker overload ends in
 * the index version, and GetDataItem writes the current local transform back into the StikerItem
 * before returning it.
 */
using UnityEngine;

public class Stiker : MonoBehaviour {

    public StikerItem dataItem;

    int pozicijaStikeraX;
    int pozicijaStikeraY;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetStiker(StikerItem data)
    {
        dataItem = data;
        SetStiker(dataItem.texOffsetX,dataItem.texOffsetY);
    }

    public void SetStikerXML(StikerItem data)
    {
        dataItem = data;
        SetStiker(dataItem.localPosition, dataItem.localScale, dataItem.localRotation, dataItem.texOffsetX, dataItem.texOffsetY);
    }

    public void SetStiker(Vector3 pos, Vector3 scale,Vector3 angles, int indexTexX, int indexTexY)
    {
        transform.localScale = scale;
        transform.localEulerAngles = angles;
        transform.localPosition = pos;
        SetStiker(indexTexX, indexTexY);
    }

    /// <summary>
    /// The sheet is treated as square: numberOfX is the square root of the sticker count, and the
    /// mesh shows an eighth of the texture per axis. With 64 stickers and index (2, 1), the Image
    /// gets sprite 1*8+2 = 10 and the mesh offset is (0.25, 0.125*(8-1-1)) = (0.25, 0.75), because
    /// rows are counted from the top.
    /// </summary>
    public void SetStiker(int indexTexX, int indexTexY)
    {
        pozicijaStikeraX = indexTexX;
        pozicijaStikeraY = indexTexY;
		int numberOfX = (int)Mathf.Sqrt(SC.menuManager.listOfStickers.Count);
        if (GetComponent<UnityEngine.UI.Image>() != null) // jel ovo stiker u menu lajsni
        {
			GetComponent<UnityEngine.UI.Image>().sprite = SC.menuManager.listOfStickers[pozicijaStikeraY * numberOfX + pozicijaStikeraX];
        }
        else // ovo je stiker u 3d sceni
        {
            GetComponent<MeshRenderer>().material.SetTextureScale("_node_2", new Vector2(0.125f, 0.125f));
			GetComponent<MeshRenderer>().material.SetTextureOffset("_node_2", new Vector2(0.125f * pozicijaStikeraX, 0.125f * (numberOfX - pozicijaStikeraY - 1)));
        }
    }

    public StikerItem GetDataItem()
    {
        dataItem.localPosition = transform.localPosition;
        dataItem.localRotation = transform.localEulerAngles;
        dataItem.localScale = transform.localScale;

        return dataItem;
    }
}

/// <summary>
/// Plain data for one sticker: atlas cell, price and local transform. GetCopy gives each placed
/// sticker its own item, so changing one item's fields leaves the other's unchanged.
/// </summary>
public class StikerItem
{
    public string idStiker;
    public string materialTextura;
    public int texOffsetX;
    public int texOffsetY;
    public int price;
    public Vector3 localPosition;
    public Vector3 localScale;
    public Vector3 localRotation;

    public StikerItem()
    {
    }

    public StikerItem GetCopy()
    {
        return new StikerItem
        {
            materialTextura = this.materialTextura,
            texOffsetX = this.texOffsetX,
            texOffsetY = this.texOffsetY,
            price = this.price,
            localPosition = localPosition,
            localScale = localScale,
            localRotation = localRotation
        };
    }
}
