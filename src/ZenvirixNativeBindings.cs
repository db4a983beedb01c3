/*
 * The other halves of the four Zenvirix bindings: the iOS plugin's native entry points. They are
 * called only when the game runs on an iPhone.
 */
using System.Runtime.InteropServices;

public partial class ZenvirixCMSBinding
{
    [DllImport("__Internal")]
    private static extern void _sendMessage(string appSignature);
}

public partial class ZenvirixFlurryBinding
{
    [DllImport("__Internal")]
    private static extern void _sendMessageFlurry(string appSignature);
}

public partial class ZenvirixInAppBinding
{
    [DllImport("__Internal")]
    private static extern void _sendMessageInApp(string appSignature);
}

public partial class ZenvirixOtherMessagesBinding
{
    [DllImport("__Internal")]
    private static extern void _sendMessageOther(string appSignature);
}
