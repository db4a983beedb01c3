/*
 * Shows one rhinestone (Cirkon), like Stiker does for stickers: SetCirkon takes the mesh that the
 * item names from the RhinestonesMesh library object and tints it through "_BaseColor".
 * SetCirkonXML first applies the stored local transform, and GetDataItem writes the current local
 * transform back into the CirkonItem before returning it.
 */
using UnityEngine;

public class Cirkon : MonoBehaviour {

    public CirkonItem dataItem;

    public void SetCirkon(CirkonItem data)
    {
        dataItem = data;
        GetComponent<MeshFilter>().mesh = GameObject.Find("RhinestonesMesh").transform.Find(dataItem.mesh).GetComponent<MeshFilter>().mesh;
        GetComponent<Renderer>().material.SetColor("_BaseColor", dataItem.baseColor);
    }

    public void SetCirkonXML(CirkonItem data)
    {
        transform.localScale = data.localScale;
        transform.localEulerAngles = data.localRotation;
        transform.localPosition = data.localPosition;
        SetCirkon(data);
    }

    public CirkonItem GetDataItem()
    {
        dataItem.localPosition = transform.localPosition;
        dataItem.localRotation = transform.localEulerAngles;
        dataItem.localScale = transform.localScale;

        return dataItem;
    }
}

/// <summary>
/// Plain data for one rhinestone: mesh name, price, base and refraction colours and local
/// transform. GetCopy gives each placed rhinestone its own item, as StikerItem.GetCopy does.
/// </summary>
public class CirkonItem
{
    public string idCirkon;
    public string mesh;
    public int price;
    public Color baseColor;
    public Color refractionColor;
    public Vector3 localPosition;
    public Vector3 localScale;
    public Vector3 localRotation;

    public CirkonItem()
    {
    }

    public CirkonItem GetCopy()
    {
        return new CirkonItem
        {
            mesh = this.mesh,
            price = this.price,
            baseColor = this.baseColor,
            refractionColor = this.refractionColor,
            localPosition = localPosition,
            localScale = localScale,
            localRotation = localRotation
        };
    }
}
