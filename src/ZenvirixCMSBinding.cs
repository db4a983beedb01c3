/*
 * Passes an app signature to _sendMessage, but only on the iOS player; elsewhere it does nothing.
 */
using UnityEngine;


public partial class ZenvirixCMSBinding : MonoBehaviour
{
    public static void sendMessage(string appSignature)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _sendMessage(appSignature);
        }


    }
    
}
