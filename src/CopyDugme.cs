/*
 * A paste button of the copy panel. While a finger is chosen as the source, MenuManager sets
 * endPosition to that finger's button, and the LineRenderer is drawn from this button to it.
 */
using UnityEngine;

public class CopyDugme : MonoBehaviour {

    public Vector3 endPosition;

    void Update()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        line.SetPosition(0, transform.position);
        line.SetPosition(1, endPosition);
    }
}
