/*
 * Data for one polish: cap and bottle mesh names, type, price and main colour.
 */
using UnityEngine;

public class LakItem
{
	public string idLak;
	public string meshPoklopac;
	public string meshBocica;
	public string type;
	public int price;
	public Color mainColor;

	public LakItem ()
	{
	}
}
