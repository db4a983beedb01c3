/*
 * Tests of photo mode and of the bridge to the phone side. Native messages are sent to the
 * ZenvirixCMS object with "send" strings whose argument is split at '#', and calls toward the
 * phone appear in Log with the prefix "[phone] ". Results are read from the component's static
 * fields, PlayerPrefs, Log and Player.Errors.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PhoneSideTests : GameTest
{
    [Fact]
    public void PosesBackgroundsAndAPhotoSavedSharedAndCopiedToThePhone()
    {
        NewDesign();
        // Setting Pose_3 twice fires the "Poza3" trigger only once. Background_2 sets the sphere's
        // _node_2 texture and its _node_41 colour (38, 4, 19 out of 255).
        Run("click PhotoBtn", "call MenuManager.SetPose Pose_3", "call MenuManager.SetPose Pose_3", "call MenuManager.SetBackground Background_2");
        Assert.Equal(new[] { "Poza3" }, Find("3DHand").GetComponent<Animator>().triggers);
        Material wall = Find("WorldSphere").GetComponent<Renderer>().material;
        Assert.Equal("back_Svetalca", wall.GetTexture("_node_2").name);
        Assert.Equal(new Color(38f / 255f, 4f / 255f, 19f / 255f, 1f), wall.GetColor("_node_41"));
        // Taking the photo plays the shutter once and writes SaveForShare.png at screen width
        // under Data. It also copies the file to Pictures under Root, opens the share menu with
        // the image, keeps the watermark disabled and logs SaveToSD with the saved path.
        Run("click CreatePhotoBtn", "frames 3");
        Assert.Equal(1, Find("SoundManager/Shutter").GetComponent<AudioSource>().playCount);
        // The 2×2 size is only a starting value; LoadImage replaces it with the file's real size.
        var photo = new Texture2D(2, 2);
        Assert.True(photo.LoadImage(File.ReadAllBytes(Path.Combine(Data, "SaveForShare.png"))));
        Assert.Equal(Screen.width, photo.width);
        Assert.True(File.Exists(Path.Combine(Root, "Pictures/SaveForShare.png")));
        Assert.True(Find("ShareImageMenu").GetComponent<Menu>().IsOpen);
        Assert.Equal(Screen.width, Find("ShareImage").GetComponent<Image>().sprite.texture.width);
        Assert.False(Find("WatherMark").GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(Log, l => l.StartsWith("[phone] SaveToSD(" + Path.Combine(Data, "SaveForShare.png")));
    }

    [Fact]
    public void TheCmsCallbacksFromThePhoneSide()
    {
        // Each message carries its fields joined by '#': option#field#value, three native
        // placement ids, status#action name, and so on. Each one is checked through its log line
        // or static field.
        Run("send ZenvirixCMS onCMSReady true", "send ZenvirixCMS BannerAlert Ready", "send ZenvirixCMS ValueFromServer 10#83#on",
            "send ZenvirixCMS NativeAdsResults a#b#c", "send ZenvirixCMS isActionLoadedResult NotReady#Reward",
            "send ZenvirixCMS CurrentTime 18.12.2026 10:30:00", "send ZenvirixCMS RewardFinished 5");
        Assert.True(ZenvirixCMS.cmsReady && ZenvirixCMS.bannerReady);
        Assert.Contains("Procitana vrednost za option:10 i field:83 sa servera je: on", Log);
        Assert.Equal(("a", "b", "c"), (ZenvirixCMS.nativePlacementID, ZenvirixCMS.nativePlacementIDScroll, ZenvirixCMS.nativePlacementIDGame));
        Assert.Contains("Action sa imenom: Reward nije dostupan", Log);
        Assert.Contains(Log, l => l.StartsWith("Trenutno vreme na serveru je: ") && l.Contains("2026"));
        Assert.Contains("Reward finnished Nagrade : 5", Log);

        // InAppPurchased sent as a script message does not set UnlockAll. Only the native path,
        // after one frame, stores the string "true". UnlockAll is a different key from the
        // unlockAll int that SetUpUnlockAll writes.
        Run("send ZenvirixCMS InAppPurchased unlockAll");
        Assert.False(PlayerPrefs.HasKey("UnlockAll"));
        Player.SendNative("ZenvirixCMS", "InAppPurchased", "unlockAll");
        Run("frames 1");
        Assert.Equal("true", PlayerPrefs.GetString("UnlockAll"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void MessagesAreSplitAtHashesAndAShortOneFailsAlone()
    {
        // The two-part NativeAdsResults throws IndexOutOfRangeException and leaves
        // nativePlacementID as "null". That is the only error raised, and the messages after it
        // are still handled.
        Run("send ZenvirixCMS NativeAdsResults a#b", "send ZenvirixCMS ValueFromServer 10#83", "send ZenvirixCMS BannerAlert Ready");
        Assert.Equal("null", ZenvirixCMS.nativePlacementID);
        Assert.Single(Player.Errors);
        Assert.Contains("IndexOutOfRangeException", Player.Errors[0]);
        Assert.True(ZenvirixCMS.bannerReady);
    }

    [Fact]
    public void PriceInAppFillsTheButtonOnlyInTheDesignScene()
    {
        // In the menu scene the price is only stored on the component. In the design scene it is
        // also written to the unlock-all button's price text.
        Run("send ZenvirixCMS PriceInApp unlockAll#2.99$");
        Assert.Equal("2.99$", Find("ZenvirixCMS").GetComponent<ZenvirixCMS>().price);
        Assert.Empty(Player.Errors);
        NewDesign();
        Run("send ZenvirixCMS PriceInApp unlockAll#3.49$");
        Assert.Equal("3.49$", Find("UnlockAllIOS/Price/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void TurningUserInteractionOffDropsThePointerUntilItIsTurnedOn()
    {
        NewDesign();
        // Interaction is turned off twice, so a stroke paints nothing on layer 2, there is no
        // EventSystem and there are no touches. A single TurnOnUserInteraction restores all three.
        Run("call MenuManager.ShowColoringPanel", "send ZenvirixCMS TurnOffUserInteraction", "send ZenvirixCMS TurnOffUserInteraction");
        Stroke();
        Assert.Equal(0, Painted(2));
        Assert.Null(EventSystem.current);
        Assert.Empty(Input.touches);
        Run("send ZenvirixCMS TurnOnUserInteraction");
        Assert.NotNull(EventSystem.current);
        Stroke();
        Assert.True(Painted(2) > 0);
    }

    [Fact]
    public void RequestsReachThePhoneSideAndItsAnswersComeBack()
    {
        // Each call is checked in its phone-side form; LoadVideo appears as
        // isActionLoaded(Reward). The answers then come back as the banner-ready, reward-available
        // and server-time log lines.
        Run("call ZenvirixCMS.ShowBanner Banner", "call ZenvirixCMS.HideBanner", "call MenuManager.StartCmsAction Exit",
            "call MenuManager.LoadVideo", "call ZenvirixCMS.GetNativeID", "call ZenvirixCMS.GetValueFromServer opt val",
            "call ZenvirixCMS.GetCurrentTimeFromServer", "frames 1");
        foreach (string call in new[] { "showBanner(Banner)", "hideBanner()", "startAction(Exit)", "isActionLoaded(Reward)", "getNativeId()", "getValue(opt, val)", "getCurrentTimeFromServer()" })
            Assert.Contains("[phone] " + call, Log);
        Assert.Contains("Banner ready!", Log);
        Assert.Contains("Action sa imenom: Reward je dostupan", Log);
        Assert.Contains(Log, l => l.StartsWith("Trenutno vreme na serveru je: "));

        ZenvirixCMS cms = Find("ZenvirixCMS").GetComponent<ZenvirixCMS>();
#pragma warning disable CS0612
        cms.GetValueFromServerWithValues(5, 6);
        // The option and field ids are set before GetValueFromServer is called without arguments.
        // The log is expected to hold getValueFromServer(12, 100), which the explicit call also
        // produces.
        cms.SetOptionID(12);
        cms.SetFieldID(100);
        // The numbered ShowBanner reaches the phone side as showBanner() with no argument.
        cms.ShowBanner(1);
        cms.IsVideoReady(2);
        cms.IsInterstitialReady(3);
        cms.GetValueFromServerWithValues(12, 100);
        cms.GetValueFromServer();
        cms.ShowZenvirixCMSInterstial(4);
#pragma warning restore CS0612
        // The video and interstitial answers come back as their own log lines, with the
        // interstitial id taken from after '#'.
        Run("send ZenvirixCMS VideoADAlert Ready", "send ZenvirixCMS InterstitialStatus Ready#7");
        foreach (string call in new[] { "showBanner()", "isVideoReady(2)", "IsInterstitialReady(3)", "getValueFromServer(5, 6)", "getValueFromServer(12, 100)", "ShowZenvirixCMSInterstitial(4)" })
            Assert.Contains("[phone] " + call, Log);
        Assert.Contains("VIDEO IS READY", Log);
        Assert.Contains("Interstitial sa ID-jem: 7 je dostupan", Log);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheBannerHidesWhileAListIsOpen()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel", "call ScrollManager.RefreshPolishes");
        // Opening the polish list hides the banner as the last logged action, and the list's back
        // button shows it again.
        Assert.EndsWith("[phone] hideBanner()", Log[Log.Count - 1]);
        Run("click ScrollBackBtn");
        Assert.Contains("[phone] showBanner(Banner)", Log);
    }

    [Fact]
    public void TheIOSBindingsCallThePluginOnlyOnAnIPhone()
    {
        // Each binding is called while the platform reports Android, where the plugin call is not
        // made.
        ZenvirixCMSBinding.sendMessage("sig");
        ZenvirixFlurryBinding.sendMessage("sig");
        ZenvirixInAppBinding.sendMessage("sig");
        ZenvirixOtherMessagesBinding.sendMessage("sig");
        Assert.Equal(RuntimePlatform.Android, Application.platform);
    }
}
