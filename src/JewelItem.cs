/*
 * Data for one jewel: ring mesh name, three material names, price and rhinestones; the list starts
 * empty, never null.
 */
using UnityEngine;
using System.Collections.Generic;

public class JewelItem
{
	public string idJewel;
	public string mesh;
	public int price;
	public string materialDragulj0;
	public string materialDragulj1;
	public string materialDragulj2;
	public List<CirkonItem> listCirkon;

	public JewelItem ()
	{
		price=0;
		listCirkon = new List<CirkonItem>();
	}

}
