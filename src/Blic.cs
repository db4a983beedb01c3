/*
 * The camera flash of the photo screen: opaliBlic plays the shutter sound and starts the
 * screenshot for sharing.
 */
using UnityEngine;

public class Blic : MonoBehaviour {

    public void opaliBlic()
    {
        SoundManager.Instance.PlayShutter();
        SC.menuManager.StartCoroutine(SC.menuManager.CreatePhotoForShare());
    }
}
