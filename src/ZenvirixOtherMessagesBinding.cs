/*
 * Passes an app signature to _sendMessageOther, but only on the iOS player; elsewhere it does
 * nothing.
 */
using UnityEngine;

public partial class ZenvirixOtherMessagesBinding : MonoBehaviour
{
    public static void sendMessage(string appSignature)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _sendMessageOther(appSignature);
        }


    }
}
