/*
 * Sits on the Main Camera. Setting Target moves the camera to the position that
 * Parser.getCameraVector gives for it (0 shows the whole hand, 1 to 5 a finger, 6 and 7 the copy
 * and ring views); getCameraVector also records the current nail. For a finger, that nail is
 * handed to painting.
 */
using UnityEngine;

public class AnimationSaka : MonoBehaviour {

    private int target;

    public int Target
    {
        get { return target; }
        set
        {
            target = value;
            transform.position = Parser.getCameraVector(target);
            if (target >= 1 && target <= 5)
            {
                SC.farbanje.SetNokatZaFrabanje(target - 1);
            }
        }
    }
}
