/*
 * Mirrors UnityEngine.Input behind a switch that can block user input. Each frame, Update copies
 * device state into static fields, and the static key, mouse and touch queries pass through to
 * Unity. TurnOffUserInteraction sets a shared flag and disables the current EventSystem. While the
 * flag is set, queries return false, touches come back empty and mousePosition is a far-off point.
 * TurnOnUserInteraction re-enables the saved EventSystem and clears the flag. The static fields
 * refresh only while an instance of this component is updating in a scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Input : MonoBehaviour {

	/// <summary>
	/// Reported as mousePosition while interaction is off.
	/// </summary>
	static Vector3 outsite = new Vector3(-55555f, 555555f, 55555f);
	// Count of current touches.
	public static int touchCount = 0;
	// Device physical orientation (read only).
	public static DeviceOrientation deviceOrientation;
	// Last measured linear acceleration of a device in three-dimensional space (read only).
	public static Vector3 acceleration;
	// Property indicating whether the system handles multiple touches.
	public static bool multiTouchEnabled;
	public static Vector3 mousePosition;
	public static Touch[] touches;

	static EventSystem last;
	static bool overRideNeeded;

	void Awake () {
		multiTouchEnabled = UnityEngine.Input.multiTouchEnabled;
	}

	void Update () {
		//This section is always updated
		mousePosition = UnityEngine.Input.mousePosition;
		deviceOrientation = UnityEngine.Input.deviceOrientation;
		acceleration = UnityEngine.Input.acceleration;

		// The queries react to the flag at once, but these fields change only at the next Update.
		if (overRideNeeded) {
			touchCount = 0;
			touches = new Touch[0];
			mousePosition = outsite;
		} else {
			touchCount = UnityEngine.Input.touchCount;
			touches = UnityEngine.Input.touches;
		}
	}

	public static void TurnOffUserInteraction () {
		// Saves the EventSystem only on the first call, so a repeated call does not overwrite it.
		if (!overRideNeeded)
			last = EventSystem.current;
		// Unity's implicit bool check skips a null or destroyed EventSystem.
		if (last)
			last.enabled = false;
		overRideNeeded = true;
	}

	public static void TurnOnUserInteraction () {
		if (overRideNeeded) {
			if (last != null) {
				last.enabled = true;
				EventSystem.current = last;
				
			}
			overRideNeeded = false;
		}
	}

	public static bool GetKeyUp(KeyCode key) {
		return overRideNeeded ? false : UnityEngine.Input.GetKeyUp (key);
	}

	public static bool GetKey(KeyCode key) {
		return overRideNeeded ? false : UnityEngine.Input.GetKey (key);
	}

	public static bool GetKeyDown(KeyCode key) {
		return overRideNeeded ? false : UnityEngine.Input.GetKeyDown (key);
	}

	public static bool GetMouseButton(int key) {
		return overRideNeeded ? false : UnityEngine.Input.GetMouseButton(key);
	}

	public static bool GetMouseButtonUp(int key) {
		return overRideNeeded ? false : UnityEngine.Input.GetMouseButtonUp(key);
	}

	public static bool GetMouseButtonDown(int key) {
		return overRideNeeded ? false : UnityEngine.Input.GetMouseButtonDown(key);
	}

	public static Touch GetTouch(int i) {
		// Returns a default Touch while input is blocked.
		return overRideNeeded ? new Touch() : UnityEngine.Input.GetTouch(i);
	}
}
