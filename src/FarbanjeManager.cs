/*
 * Forwards painting UI actions to the shared painting component reached through SC.farbanje. Brush
 * buttons choose a parametric size, a textured point brush or a spray brush, and pattern buttons
 * pass a sprite texture with its offsets and tint. A chosen colour is first pushed to every place
 * that previews it: the bottle's lacquer, each brush icon, the pattern list and both pattern
 * buttons. Only after that does it reach the painting component. Start picks the large brush, so
 * painting has a brush before any button is pressed.
 */
using UnityEngine;

public class FarbanjeManager : MonoBehaviour {

	private GameObject bocica;  

	void Awake () {
	}

	void Start () {
		GetLargeBrush();
	}

	void Update () {
	}

  /// <summary>
  /// Looks the nail up by scene name on every call; if no active object has that name, Find returns
  /// null and the GetComponent call throws.
  /// </summary>
  private void SetNailForPaint(string name) {
  	GameObject nokat = GameObject.Find(name);
  	SC.farbanje.rendererTrenutnogNokta = nokat.GetComponent<Renderer>();
  }

  /// <summary>
  /// The tint comes from the button's Mask/Image child and the offsets from its Patern data item,
  /// so the painted pattern matches the button's preview.
  /// </summary>
  public void SetPatern(string paternName) {
    GameObject patern = GameObject.Find(paternName);
    UnityEngine.UI.Image image = patern.transform.Find("Mask").Find("Image").GetComponent<UnityEngine.UI.Image>();
    int texOffsetX = patern.GetComponent<Patern>().dataItem.texOffsetX;
    int texOffsetY = patern.GetComponent<Patern>().dataItem.texOffsetY;
    Color color = image.color;

    SC.farbanje.SetPatern(image.sprite.texture, texOffsetX, texOffsetY, color);
  }

	/// <summary>
	/// The small, medium and large buttons pass 7, 21 and 40 to the same SetParametarskuCetkicu
	/// call.
	/// </summary>
	public void GetSmallBrush () {
    SC.farbanje.SetParametarskuCetkicu(7);
	}

	public void GetMediumBrush() {
		SC.farbanje.SetParametarskuCetkicu(21);
	}

	public void GetLargeBrush() {
		SC.farbanje.SetParametarskuCetkicu(40);
	}

	/// <summary>
	/// The full, half and quarter point brushes pass 1, 2 and 4 to SetTeksturaCetkicu.
	/// </summary>
	public void GetPointBrushFull() {
		SC.farbanje.SetTeksturaCetkicu(1);
		Debug.Log("GetPointBrushFull()");
	}

	public void GetPointBrushHalf() {
		SC.farbanje.SetTeksturaCetkicu(2);
		Debug.Log("GetPointBrushHalf()");
	}

	public void GetPointBrushQuater() {
		SC.farbanje.SetTeksturaCetkicu(4);
		Debug.Log("GetPointBrushQuater()");
	}

	public void GetSprejCetkicu() {
    SC.farbanje.SetSprejCetkicu();
	}

	/// <summary>
	/// Writes the colour into the bottle material's "_BaseColor" shader property and into every
	/// brush icon's Color child, then stores the type string as lakType next to the brush colour.
	/// </summary>
	public void ChangeColor (Color32 color, string type) {

    SC.menuManager.bocica.transform.Find("OPILak").GetComponent<Renderer>().material.SetColor("_BaseColor", color);

    SC.menuManager.cetkicaLarge.transform.Find("Color").GetComponent<UnityEngine.UI.Image>().color = color;
    SC.menuManager.cetkicaMedium.transform.Find("Color").GetComponent<UnityEngine.UI.Image>().color = color;
    SC.menuManager.cetkicaSmall.transform.Find("Color").GetComponent<UnityEngine.UI.Image>().color = color;
    SC.menuManager.cetkicaTackasta.transform.Find("Color").GetComponent<UnityEngine.UI.Image>().color = color;
    SC.menuManager.cetkicaSprej.transform.Find("Color").GetComponent<UnityEngine.UI.Image>().color = color;

    SC.farbanje.SetBrush(color);
    SC.farbanje.lakType = type;

    Parser.SetListPaternColor(color);
    SC.menuManager.patternTopBtn.GetComponent<Patern>().SetColor(color);
    SC.menuManager.patternBottomBtn.GetComponent<Patern>().SetColor(color);
  }

  /// <summary>
  /// Bottle meshes are chosen by dataItem.meshBocica, and the cap by meshPoklopac, which must parse
  /// as an integer or int.Parse throws. The glass keeps its current material when matStaklo is
  /// null.
  /// </summary>
  public void ChangeMeshBocica(LakItem dataItem, Material matLak, Material matStaklo, Material matPoklopac) {
    SC.menuManager.bocica.transform.Find("OPILak").GetComponent<MeshFilter>().mesh = Parser.GetMeshLak(dataItem.meshBocica);
    SC.menuManager.bocica.transform.Find("OPIStaklo").GetComponent<MeshFilter>().mesh = Parser.GetMeshStaklo(dataItem.meshBocica);
    SC.menuManager.bocica.transform.Find("poklopac").GetComponent<MeshFilter>().mesh = Parser.getMeshPoklopca(int.Parse(dataItem.meshPoklopac));
    SC.menuManager.bocica.transform.Find("OPILak").GetComponent<Renderer>().material = matLak;
    SC.menuManager.bocica.transform.Find("poklopac").GetComponent<Renderer>().material = matPoklopac;
    if (matStaklo != null) {
      SC.menuManager.bocica.transform.Find("OPIStaklo").GetComponent<Renderer>().material = matStaklo;
    }
  }
}
