/*
 * Tests of the menu scene run through the GameTest base: each test drives the player with command
 * strings ("click", "call", "key", "wait", "frames", "scroll"), then checks objects found by name,
 * files under Data, PlayerPrefs, Log lines and Player.Errors. Restart launches the game again, so
 * a value that survives it shows it was persisted rather than kept in memory. TenSaves writes a
 * ten-entry save list with thumbnails and then restarts, so tests that need a long list call it
 * before opening the load menu.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class MenuSceneTests : GameTest
{
    [Fact]
    public void FirstStartCopiesStartSaveReadsShopShowsMenuAndMakesCmsOnce()
    {
        // On first start, the save list and the textures folder must already exist under Data.
        Assert.True(File.Exists(Path.Combine(Data, "Save/XML/SavedItems.xml")));
        Assert.True(Directory.Exists(Path.Combine(Data, "Save/Textures")));
        // The starting save list has exactly the entries with indexName 0 and 1, in that order.
        Assert.Equal(new[] { 0, 1 }, Parser.listSaveItem.Select(s => s.indexName));
        // Each shop category must hold at least five items; the category name is passed as the
        // failure message so a failing category is named.
        foreach (string category in new[] { "LAKOVI", "CIRKONI", "STICKERS", "PATERNS", "JEWELS" })
            Assert.True(Parser.GetCategoryShop(category).Count >= 5, category);
        Assert.True(Find("MainMenu").GetComponent<Menu>().IsOpen);
        Assert.NotNull(Find("ZenvirixCMS").GetComponent<Input>());

        // a second start reads the list from persistentDataPath, and makes no second CMS object
        File.WriteAllText(Path.Combine(Data, "Save/XML/SavedItems.xml"),
            "<saves><saveItem indexName=\"0\" userName=\"save_0\" date=\"-\" /><saveItem indexName=\"7\" userName=\"save_7\" date=\"-\" /></saves>");
        // Reloading the main menu and waiting past 1.2 s gives the load time to finish.
        // Assert.Single then shows that the reload leaves exactly one object named ZenvirixCMS.
        Run("call MenuManager.LoadMainMenuScene", "wait 1.2");
        Assert.Single(Player.AllObjects(), g => g.name == "ZenvirixCMS");
        // After Restart the list is 0 and 7, the entries written above. So a later start reads the
        // file under Data instead of copying the start save again.
        Restart();
        Assert.Equal(new[] { 0, 7 }, Parser.listSaveItem.Select(s => s.indexName));
        Assert.Empty(Player.Errors);
    }

    /// <summary>
    /// Writes indexes 0 to 9, each with the user name "save_" plus its index and "-" as the date.
    /// Thumbnails are copied only for 2 to 9, because the tests expect those for 0 and 1 to be
    /// present already after the first start.
    /// </summary>
    void TenSaves()
    {
        XElement saves = new XElement("saves", Enumerable.Range(0, 10).Select(i =>
            new XElement("saveItem", new XAttribute("indexName", i), new XAttribute("userName", "save_" + i), new XAttribute("date", "-"))));
        saves.Save(Path.Combine(Data, "Save/XML/SavedItems.xml"));
        for (int i = 2; i < 10; i++)
            File.Copy(Path.Combine(Assets, "StreamingAssets/Save/Screenshoot/thumbScreenShoot0.png"), Path.Combine(Data, "thumbScreenShoot" + i + ".png"));
        // The restart makes the menu read the new ten-entry list.
        Restart();
    }

    static Sprite Thumbnail(int i) => Find("Thumbnail[" + i + "]").GetComponent<Image>().sprite;

    [Fact]
    public void TheListShowsEverySaveAndLoadsThumbnailsAsTheyScrollIntoView()
    {
        TenSaves();
        Run("click MyDesignsBtn", "frames 2");
        Assert.True(Find("LoadMenu").GetComponent<Menu>().IsOpen);
        // Label[2] is the third row, and its text ends in 3. Its date text starts with the entry's
        // indexName, as Date[3] showing "4. " after index 3 is deleted also shows.
        Assert.Equal("设计3", Find("Label[2]").GetComponent<Text>().text);
        Assert.StartsWith("2. ", Find("Date[2]").GetComponent<Text>().text);
        // Rows in view load a 480-pixel-wide thumbnail. Row 9 is outside the view, so it has no
        // sprite yet.
        Assert.Equal(480, Thumbnail(0).texture.width);
        Assert.Equal(480, Thumbnail(2).texture.width);
        Assert.Null(Thumbnail(9));
        // Scrolling to the far end loads row 9 and disables row 0's image, so rows that leave the
        // view stop being shown.
        Run("scroll LoadScroll 1 1", "frames 2");
        Assert.Equal(480, Thumbnail(9).texture.width);
        Assert.False(Find("Thumbnail[0]").GetComponent<Image>().enabled);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void DeleteRemovesTheFilesAndTheEntryAndMissingFilesAreOnlyLogged()
    {
        TenSaves();
        // Files are created for index 3 only. TexMaskaSljokice1_3.png is left absent, so deleting
        // it must log "Nepostoji file at" and not stop the rest of the deletion.
        Directory.CreateDirectory(Path.Combine(Data, "Save/Textures"));
        File.WriteAllText(Path.Combine(Data, "Save/XML/SakaSave3.xml"), "<saka />");
        File.WriteAllText(Path.Combine(Data, "Save/Textures/TexCrtanje2_3.png"), "");
        Run("click MyDesignsBtn", "click DeleteBtn[3]", "frames 1");
        Assert.False(File.Exists(Path.Combine(Data, "thumbScreenShoot3.png")));
        Assert.False(File.Exists(Path.Combine(Data, "Save/XML/SakaSave3.xml")));
        Assert.False(File.Exists(Path.Combine(Data, "Save/Textures/TexCrtanje2_3.png")));
        Assert.Contains(Log, l => l.StartsWith("Nepostoji file at") && l.Contains("TexMaskaSljokice1_3.png"));
        Assert.DoesNotContain("3", XElement.Load(Path.Combine(Data, "Save/XML/SavedItems.xml")).Elements().Select(e => e.Attribute("indexName").Value));
        // Ten rows minus the deleted one leaves nine RefBtn(Clone) buttons.
        Assert.Equal(9, Player.AllObjects().Count(g => g.name == "RefBtn(Clone)"));
        // The row now in position 3 is indexName 4, and its date text shows the entry number
        // before the date.
        Assert.Equal("4. 01/01/2000", Find("Date[3]").GetComponent<Text>().text);
    }

    [Fact]
    public void ButtonsClickAndTheMuteStateSurvivesARestart()
    {
        AudioSource click = Find("SoundManager/Click").GetComponent<AudioSource>();
        Run("click RateBtn");
        Assert.True(click.playCount > 0);
        // At start the unmute button is shown and the mute button is hidden; clicking UnmuteBtn
        // switches the mixer to the "Mute" snapshot and swaps the two buttons.
        Assert.True(Find("UnmuteBtn").activeSelf);
        Assert.False(Find("MuteBtn").activeSelf);
        Run("click UnmuteBtn");
        AudioMixer mixer = Find("SoundManager").GetComponent<SoundManager>().mainMixer;
        Assert.Equal("Mute", mixer.currentSnapshot.name);
        Assert.True(Find("MuteBtn").activeSelf);
        // Both the snapshot and the button state must come back after Restart, and clicking
        // MuteBtn must bring back "Unmute" after the next restart.
        Restart();
        Assert.Equal("Mute", Find("SoundManager").GetComponent<SoundManager>().mainMixer.currentSnapshot.name);
        Assert.True(Find("MuteBtn").activeSelf && !Find("UnmuteBtn").activeSelf);
        Run("click MuteBtn");
        Restart();
        Assert.Equal("Unmute", Find("SoundManager").GetComponent<SoundManager>().mainMixer.currentSnapshot.name);
    }

    [Fact]
    public void ThePrivacyPanelComesFromTheDataAndOpensItsLinks()
    {
        CanvasGroup panel = Find("PrivacyPanel").GetComponent<CanvasGroup>();
        // The panel is hidden by alpha 0 instead of being deactivated, so it can be found before
        // it is opened.
        Assert.Equal(0, panel.alpha);
        // Three frames after the click, the panel is fully visible and takes input.
        Run("click PrivacyBtn", "frames 3");
        Assert.True(panel.alpha == 1 && panel.blocksRaycasts && panel.interactable);
        Assert.Contains("keeps your designs", Find("Body").GetComponent<Text>().text);
        Assert.Equal("privacy@example.com", Find("Email").GetComponent<Text>().text);
        // The link and email buttons go through OpenURL, which is logged. Close sets alpha back to
        // 0.
        Run("click LinkBtn", "click EmailBtn", "click CloseBtn");
        Assert.Contains("OpenURL https://example.com/privacy", Log);
        Assert.Contains("OpenURL mailto:privacy@example.com", Log);
        Assert.Equal(0, panel.alpha);
    }

    [Fact]
    public void MenusKeepTheirHistoryAndEscapeWalksItBack()
    {
        Menu main = Find("MainMenu").GetComponent<Menu>(), load = Find("LoadMenu").GetComponent<Menu>();
        // ShowMenu replaces the current menu, and Escape returns to the one before it.
        Run("call MenuManager.ShowMenu LoadMenu");
        Assert.True(load.IsOpen && !main.IsOpen);
        Run("key Escape");
        Assert.True(main.IsOpen && !load.IsOpen);
        // ShowMenuOnTop leaves the main menu open under the new one. CloseCurrentMenu closes only
        // the top menu.
        Run("call MenuManager.ShowMenuOnTop LoadMenu");
        Assert.True(load.IsOpen && main.IsOpen);
        Run("call MenuManager.CloseCurrentMenu");
        Assert.False(load.IsOpen);
        // The two panels use different animator parameters: "IsOpen" for the languages panel and
        // "Open" for the alert.
        Run("call MenuManager.ShowLanguages", "call MenuManager.OpenAnimator Alert");
        Assert.True(Find("LanguagesPanel").GetComponent<Animator>().GetBool("IsOpen"));
        Assert.True(Find("Alert").GetComponent<Animator>().GetBool("Open"));
        // After the history main, load, main, Escape on the main menu asks the phone side for the
        // Exit action.
        Run("call MenuManager.ShowMenu MainMenu", "call MenuManager.ShowMenu LoadMenu", "call MenuManager.ShowMenu MainMenu", "key Escape");
        Assert.Contains("[phone] startAction(Exit)", Log);
    }

    [Fact]
    public void EscapeInTheDesignClosesTheListThenZoomsOutThenLeavesEditingThenTheDesign()
    {
        NewDesign();
        // Each Escape undoes one level. The first closes the polish list and leaves the coloring
        // menu open. The second moves the camera back to getCameraVector(0). The third leaves edit
        // mode for the nail menu. Two more, plus the scene load time, return to the scene "Meni
        // scena".
        Run("click NextBtn", "call MenuManager.ShowColoringPanel", "call ScrollManager.RefreshPolishes", "key Escape");
        Assert.False(Find("ScrollMenu").GetComponent<Menu>().IsOpen);
        Assert.True(Find("ColoringMenu").GetComponent<Menu>().IsOpen);
        Run("key Escape");
        Assert.Equal(Parser.getCameraVector(0), Find("Main Camera").transform.position);
        Run("key Escape");
        Assert.False(GlobalVariables.isInEditMode);
        Assert.True(Find("NailMenu").GetComponent<Menu>().IsOpen);
        Run("key Escape", "key Escape", "wait 1.2");
        Assert.Equal("Meni scena", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Run("call MenuManager.RateApp");
        // The test player reports Android, so the Android rate URL is the one opened.
        Assert.Contains("OpenURL " + GlobalVariables.rateUrlANDROID, Log);
    }

    [Fact]
    public void ResumeStoresTheGiftTimesOncePaysTheInstallBonusOnceAndNotifies()
    {
        // With DownLoadInstall set to 1, the first resume stores the start and reward times and
        // adds the install bonus: 1000 + 300 = 1300.
        PlayerPrefs.SetInt("DownLoadInstall", 1);
        Run("pause", "resume");
        string first = PlayerPrefs.GetString("LastStartTime");
        Assert.NotEqual("", first);
        Assert.True(PlayerPrefs.HasKey("LastDailyRewards"));
        Assert.Equal(1300, MyPlayer.myMoney);
        // LastStartTime is overwritten with a marker. After a restart and another resume, the
        // marker and the balance of 1300 stay unchanged, so the times and the bonus are each set
        // only once.
        PlayerPrefs.SetString("LastStartTime", "kept");
        Restart();
        Run("pause", "resume");
        Assert.Equal("kept", PlayerPrefs.GetString("LastStartTime"));
        Assert.Equal(1300, MyPlayer.myMoney);
        // The notification is passed to the phone side with its title, the 60 s delay and a fixed
        // id.
        Run("call GiftLogic.SendNotification novaDreska 60");
        Assert.Contains("[phone] SendNotification(VRATI SE U IGRICU!, 60, 1112331)", Log);
    }

    [Fact]
    public void TheWalletStartsAt1000BuysOnlyWhatItCanPayAndPersists()
    {
        Assert.Equal(1000, MyPlayer.myMoney);
        Assert.Equal("guest", MyPlayer.myUser);
        // lak_5 for 100 succeeds and lak_6 for 5000 is refused because it exceeds the balance:
        // 1000 - 100 + 50 = 950.
        Run("call Parser.buyItem lak_5 100", "call Parser.buyItem lak_6 5000", "call MyPlayer.AddMoney 50");
        Assert.Equal(950, MyPlayer.myMoney);
        // A purchase is stored under the item name plus "_" plus the user. "dataUpdateParse" plus
        // the user holds the name of the last item bought.
        Assert.Equal(1, PlayerPrefs.GetInt("lak_5_guest"));
        Assert.False(PlayerPrefs.HasKey("lak_6_guest"));
        Assert.Equal("lak_5", PlayerPrefs.GetString("dataUpdateParseguest"));
        Restart();
        Assert.Equal(950, MyPlayer.myMoney);
        // After the restart, the fifth LAKOVI entry reads price 0 and the sixth keeps its price.
        Assert.Equal(0, ((LakItem)Parser.GetCategoryShop("LAKOVI")[4]).price);
        Assert.NotEqual(0, ((LakItem)Parser.GetCategoryShop("LAKOVI")[5]).price);
        // SetUpUnlockAll sets every sticker price to 0 and stores unlockAll as 1.
        Run("call MyPlayer.SetUpUnlockAll");
        Assert.All(Parser.GetCategoryShop("STICKERS"), item => Assert.Equal(0, ((StikerItem)item).price));
        Assert.Equal(1, PlayerPrefs.GetInt("unlockAll"));
    }

    [Fact]
    public void PopUpsCloseThemselvesAndAlertsQueue()
    {
        Menu popUp = Find("PopUpMenu").GetComponent<Menu>();
        Run("call PopUpManager.LogInFinsihed");
        // The login pop-up shows its image, hides the cancel button and shows message 4. It closes
        // by itself between 4.8 s and 5.1 s, and the image-posted pop-up closes within 5.1 s too.
        Assert.True(popUp.IsOpen && Find("FacebookImage").activeSelf && !Find("CancelBtn").activeSelf);
        Assert.Equal(LanguageManager.messages[4], Find("PopUpText").GetComponent<Text>().text);
        Run("wait 4.8");
        Assert.True(popUp.IsOpen);
        Run("wait 0.3");
        Assert.False(popUp.IsOpen);
        Run("call PopUpManager.ImagePosted", "wait 5.1");
        Assert.False(popUp.IsOpen);

        Animator alert = Find("Alert").GetComponent<Animator>();
        // The second alert is queued while the first is shown. After 2.1 s the first has closed,
        // and StartAlert then shows message 3.
        Run("call MenuManager.ShowAlertWithMessage 1", "call MenuManager.ShowAlertWithMessage 3");
        Assert.True(alert.GetBool("Open"));
        Assert.Equal(LanguageManager.messages[1], Find("AlertText").GetComponent<Text>().text);
        Run("wait 2.1");
        Assert.False(alert.GetBool("Open"));
        Run("call MenuManager.StartAlert", "frames 1");
        Assert.True(alert.GetBool("Open"));
        Assert.Equal(LanguageManager.messages[3], Find("AlertText").GetComponent<Text>().text);
    }
}
