/*
 * Lets the player spin the hand around its local up axis by dragging horizontally, but only when
 * the press began on a collider in physics layer 15 and not over the GUI. ResetRotate restores the
 * angles captured in Start.
 */
using UnityEngine;

public class RotacijaRuke : MonoBehaviour {

	public Camera mainCamera;
	Vector3 prethodnaPozicija = Vector3.zero;
	GameObject clickedItem;
	GameObject releasedItem;
	bool isRotating = false;
	Vector3 defaultRotacija;

	void Start () {
        defaultRotacija = transform.eulerAngles;
	}

	void Update () {
        if (GlobalVariables.clickedOnGUI) return;

        if (Input.GetMouseButtonDown(0))
        {
            prethodnaPozicija = Input.mousePosition;
            clickedItem = RaycastFunction(Input.mousePosition);
            if (clickedItem != null)
            {
                isRotating = true;
            }else
            {
                isRotating = false;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            releasedItem = RaycastFunction(Input.mousePosition);
            if (releasedItem != null && clickedItem != null)
            {
                Debug.Log("releasedItem.name " + releasedItem.name);
                if (clickedItem.name == releasedItem.name)
                {
                }
            }
        }
        else if (Input.GetMouseButton(0) && Vector2.Distance(prethodnaPozicija, Input.mousePosition) > Screen.width / 200 && isRotating)
        {
            float pomjeranje = (Input.mousePosition.x - prethodnaPozicija.x)/mainCamera.aspect;
            prethodnaPozicija = Input.mousePosition;
            RotateHand(pomjeranje);
        }

	}

    public void ResetRotate()
    {
        transform.eulerAngles = defaultRotacija; 
    }

	public void RotateHand(float speed)
	{
        speed *= 1f;
        // Quaternion.Euler(0, 90, 0).y is sin 45°, about 0.707, so a 20-pixel drag at aspect
        // 0.5625 turns 20 / 0.5625 * 0.707 * 0.75 ≈ 18.9 degrees.
        float rotationXRatio = Quaternion.Euler(0, 90, 0).y;
        gameObject.transform.Rotate(Vector3.up, speed * rotationXRatio*0.75f, Space.Self);
    }

    GameObject RaycastFunction(Vector3 vector)
    {
		// 2^15 used as a bit mask limits hits to layer 15, within 500 units.
		int layerMask = (int)Mathf.Pow(2, 15);
        Ray ray = mainCamera.ScreenPointToRay(vector);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 500f, layerMask))
        {
            return hit.collider.gameObject;
        }
        return null;
    }
}
