/*
 * Passes an app signature to _sendMessageFlurry, but only on the iOS player; elsewhere it does
 * nothing.
 */
using UnityEngine;

public partial class ZenvirixFlurryBinding : MonoBehaviour
{
    public static void sendMessage(string appSignature)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _sendMessageFlurry(appSignature);
        }


    }
}
