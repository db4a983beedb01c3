/*
 * Holds one flag that records whether this native ad's impression was logged.
 */
using UnityEngine;

public class FbNativeAd : MonoBehaviour {

	public bool logedImpresion = false;
}
