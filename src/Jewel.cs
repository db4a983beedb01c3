/*
 * Drives one jewel slot. SetJewel loads three materials by name, copies a ring mesh from the
 * RingsMesh library object and may show a rhinestone from the first cirkon entry. It then hands
 * the slot to SC.jewelovanje for editing. A slot counts as filled only while its RingWithStone
 * renderer is enabled, and RemoveJewel switches that renderer off.
 */
using UnityEngine;

public class Jewel : MonoBehaviour {

	public JewelItem dataItem;

	private Transform ringsMesh;

	/// <summary>
	/// Objects that carry a BoxCollider start empty. RingsMesh must exist in the scene at Awake, or
	/// Find returns null and reading .transform throws.
	/// </summary>
	void Awake() {
		if (GetComponent<BoxCollider>() != null){
			RemoveJewel();
		}
		ringsMesh = GameObject.Find("RingsMesh").transform;
  }

  public JewelItem GetJewel() {
    if (transform.Find("RingWithStone").GetComponent<Renderer>().enabled) {
      return dataItem;
    } else {
      return null;
    }
  }

  public void SetJewel(JewelItem data) {
    dataItem = data;

    Material m0 = (Material)Resources.Load("Material/" + dataItem.materialDragulj0);
    Material m1 = (Material)Resources.Load("Material/" + dataItem.materialDragulj1);
    Material m2 = (Material)Resources.Load("Material/" + dataItem.materialDragulj2);
    Material[] mats = { m0, m1, m2 };

    // Covers a SetJewel call made before Awake has cached the mesh library.
    if (ringsMesh == null){
      ringsMesh = GameObject.Find("RingsMesh").transform;
    }

    transform.Find("RingWithStone").GetComponent<MeshFilter>().mesh = ringsMesh.Find(dataItem.mesh).GetComponent<MeshFilter>().mesh;
    transform.Find("RingWithStone").GetComponent<MeshRenderer>().materials = mats;
    transform.Find("RingWithStone").GetComponent<MeshRenderer>().enabled = true;

    // Only the first cirkon entry is shown. With none, the rhinestone renderer is hidden, so a
    // previous jewel's stone does not stay visible.
    if (dataItem.listCirkon.Count > 0) {
      CirkonItem c = dataItem.listCirkon[0];
      transform.Find("Rhinestone").GetComponent<MeshFilter>().mesh = GameObject.Find("RhinestonesMesh").transform.Find(c.mesh).GetComponent<MeshFilter>().mesh;
      transform.Find("Rhinestone").GetComponent<MeshRenderer>().material.SetColor("_BaseColor", c.baseColor);
      transform.Find("Rhinestone").GetComponent<MeshRenderer>().enabled = true;
    } else {
      transform.Find("Rhinestone").GetComponent<MeshRenderer>().enabled = false;
    }
    
    SC.jewelovanje.ShowJewelEditCommandHolder(gameObject);
  }

  public void RemoveJewel() {
    Debug.Log("RemoveJewel "+transform.name);
    transform.Find("RingWithStone").GetComponent<Renderer>().enabled = false;
    transform.Find("Rhinestone").GetComponent<Renderer>().enabled = false;
  }

  /// <summary>
  /// Switches to the idle clip only when the appear clip's speed is -1, meaning it was set to play
  /// in reverse.
  /// </summary>
  public void StartEvent() {
    if (gameObject.GetComponent<Animation>()["Gem se pojavljuje"].speed == -1f) {
      gameObject.GetComponent<Animation>().Play("Idle Gems");
    }
  }
}
