/*
 * Passes an app signature to _sendMessageInApp, but only on the iOS player; elsewhere it does
 * nothing.
 */
using UnityEngine;

public partial class ZenvirixInAppBinding : MonoBehaviour
{
    public static void sendMessage(string appSignature)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _sendMessageInApp(appSignature);
        }


    }
}
