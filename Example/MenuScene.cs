// Scene 0, "Meni scena": what the menu scene's scripts find by name or have wired in the editor.
// Menus are made before the scripts whose Awake uses them (PopUpManager opens its Menu there).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every object is created here with placeholder art; only names, sizes, components and
/// inspector-style wiring matter.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        // --- the canvas and its menus ---
        Transform canvas = Kit.Ui("MainCanvas", null, 1920, 1080, typeof(Canvas)).transform;
        // "MENI prvi" is the shared parent of the three menus and the Loading label.
        Transform meni = Kit.Ui("MENI prvi", canvas, 1920, 1080).transform;
        Menu mainMenu = Kit.Menu("MainMenu", meni);
        Menu loadMenu = Kit.Menu("LoadMenu", meni);
        Menu transitionMenu = Kit.Menu("TransitionMenu", meni);
        // The label is a Text child of a 400x100 "Loading" holder, not a Text on the holder
        // itself.
        Kit.Text("_Loading", Kit.Ui("Loading", meni, 400, 100).transform, "Loading...");
        // Builds the pop-up objects now. Their wiring waits until PopUpManager and MenuManager
        // have been added further down.
        PopUps popUps = PopUps.Build(canvas);

        // the saved designs list: ScrollRect / Viewport / Content / RefBtn (the template)
        GameObject loadScroll = Kit.Ui("LoadScroll", loadMenu.transform, 1600, 400, typeof(ScrollRect));
        // The 4000-wide Content sits inside the 1600-wide Viewport and lays out its children in a
        // row 20 apart, so the list scrolls sideways. A normalizedPosition of (0, 1) starts the
        // view at the left and top.
        Transform viewport = Kit.Ui("Viewport", loadScroll.transform, 1600, 400).transform;
        RectTransform content = (RectTransform)Kit.Ui("Content", viewport, 4000, 400, typeof(HorizontalLayoutGroup)).transform;
        content.GetComponent<HorizontalLayoutGroup>().spacing = 20;
        loadScroll.GetComponent<ScrollRect>().content = content;
        loadScroll.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
        // RefBtn is the template for one saved design. Its own click calls LoadSavedDesign, and
        // its Delete button calls DeleteSavedDesign, both on its own ScrollItem.
        GameObject refBtn = Kit.Ui("RefBtn", content, 300, 350, typeof(Image), typeof(Button), typeof(ScrollItem));
        Image thumbnail = Kit.Ui("Thumbnail", refBtn.transform, 280, 160, typeof(Image)).GetComponent<Image>();
        // The thumbnail starts fully transparent (alpha 0).
        thumbnail.color = new Color(1, 1, 1, 0);
        Button deleteBtn = Kit.Button("DeleteBtn", refBtn.transform, refBtn.GetComponent<ScrollItem>(), "DeleteSavedDesign");
        Kit.Text("_Delete", deleteBtn.transform, "Delete");
        Kit.Text("Label", refBtn.transform, "");
        Kit.Text("Date", refBtn.transform, "");
        refBtn.GetComponent<Button>().onClick.AddPersistentListener(refBtn.GetComponent<ScrollItem>(), "LoadSavedDesign");
        // The item's LazyLoadManager treats the thumbnail both as its image object and as the only
        // image in its disable list.
        LazyLoadManager itemLazy = refBtn.AddComponent<LazyLoadManager>();
        itemLazy.imageObj = thumbnail.gameObject;
        itemLazy.listOfImagesForDisable = new List<Image> { thumbnail };
        // The template is deactivated so it never shows as a list entry itself.
        refBtn.SetActive(false);
        // The scroll view gets its own LazyLoadManager with an empty disable list, separate from
        // the item's.
        loadScroll.AddComponent<LazyLoadManager>().listOfImagesForDisable = new List<Image>();

        // languages: a flag per code, the current one on the language button
        GameObject languagesPanel = Kit.Ui("LanguagesPanel", canvas, 1200, 300, typeof(Animator));
        Transform flags = Kit.Ui("Flags", languagesPanel.transform, 1200, 300).transform;
        // The CanvasGroup on this panel is what PrivacyPolicyLoader is handed as privacyPanel.
        GameObject privacyPanel = Kit.Ui("PrivacyPanel", canvas, 1600, 900, typeof(CanvasGroup));
        GameObject privacyContent = Kit.Ui("ContentHolder", privacyPanel.transform, 1500, 700);

        // An EventSystem is needed for UI buttons to receive pointer events.
        new GameObject("EventSystem", typeof(EventSystem));

        // --- the scripts ---
        GameObject holder = Kit.Go("ScriptsHolder", null);
        // ScriptsHolder carries five scripts. ScrollManager is given the Content transform, the
        // one that holds the RefBtn template.
        ScrollManager scrollManager = holder.AddComponent<ScrollManager>();
        scrollManager.refToLoadScroll = content;
        PopUpManager popUpManager = holder.AddComponent<PopUpManager>();
        holder.AddComponent<GiftLogic>();
        holder.AddComponent<AdManager>();
        holder.AddComponent<DoOnMainThread>();

        // MenuManager opens on the main menu, and the languages Animator is the one on
        // LanguagesPanel.
        MenuManager menuManager = Kit.Go("MenuManager", null).AddComponent<MenuManager>();
        menuManager.mainMenu = mainMenu;
        menuManager.transitionMenu = transitionMenu;
        menuManager.firstMenuToShow = mainMenu;
        menuManager.languagesAnim = languagesPanel.GetComponent<Animator>();

        LanguageManager languageManager = Kit.Go("LanguageManager", null).AddComponent<LanguageManager>();
        // Flag buttons are created under this same Flags transform further down.
        languageManager.rootOfLanguages = flags;

        SoundManager soundManager = Kit.Go("SoundManager", null).AddComponent<SoundManager>();
        // Sounds is public and static so the other scene can build the same sound objects.
        Sounds(soundManager);

        // The title, body, link and email texts and the content holder all sit under the same
        // ContentHolder.
        PrivacyPolicyLoader privacy = Kit.Go("PrivacyPolicyLoader", null).AddComponent<PrivacyPolicyLoader>();
        privacy.privacyPanel = privacyPanel.GetComponent<CanvasGroup>();
        privacy.privacyPolicyTitleText = Kit.Text("Title", privacyContent.transform, "");
        privacy.privacyPolicyText = Kit.Text("Body", privacyContent.transform, "");
        privacy.privacyPolicyLink = Kit.Text("Link", privacyContent.transform, "");
        privacy.privacyPolicyEmail = Kit.Text("Email", privacyContent.transform, "");
        privacy.contentHolder = privacyContent;

        // --- buttons wired to the scripts ---
        popUps.Wire(popUpManager, menuManager);

        // Each main-menu button gets a child Text label; the New design button calls NewGame.
        Kit.Text("_NewDesign", Kit.Button("NewDesignBtn", mainMenu.transform, menuManager, "NewGame").transform, "New design");
        // My designs has two listeners in this order: ShowMenu with loadMenu as its argument, then
        // RefreshLoadScroll.
        Button myDesigns = Kit.Button("MyDesignsBtn", mainMenu.transform, menuManager, "ShowMenu", loadMenu);
        myDesigns.onClick.AddPersistentListener(scrollManager, "RefreshLoadScroll");
        Kit.Text("_MyDesigns", myDesigns.transform, "My designs");
        Button languageBtn = Kit.Button("LanguageBtn", mainMenu.transform, menuManager, "ShowLanguages");
        Kit.Text("_Languages", languageBtn.transform, "Language");
        // The current flag is an 80x60 image on the language button.
        languageManager.currentLangugeImage = Kit.Ui("CurrentFlag", languageBtn.transform, 80, 60, typeof(Image)).GetComponent<Image>();
        Kit.Text("_PrivacyPolicy", Kit.Button("PrivacyBtn", mainMenu.transform, privacy, "EnablePanel").transform, "Privacy policy");
        Kit.Text("_Rate", Kit.Button("RateBtn", mainMenu.transform, menuManager, "RateApp").transform, "Rate us");
        // The mute and unmute buttons are made without a target, so they carry no listener; the
        // lists only hand the objects to SoundManager.
        soundManager.muteButtons = new List<GameObject> { Kit.Button("MuteBtn", mainMenu.transform).gameObject };
        soundManager.unmuteButtons = new List<GameObject> { Kit.Button("UnmuteBtn", mainMenu.transform).gameObject };
        Kit.Text("_Back", Kit.Button("BackBtn", loadMenu.transform, menuManager, "ShowPreviousMenu").transform, "Back");
        // Makes one button per code, named after it, that calls SetLanguage with that code and
        // carries a placeholder sprite named "flag_" plus the code. The Find check skips a code
        // whose button already exists, so a repeated code still gives a single button.
        foreach (string code in GlobalVariables.allLanguages)
            if (flags.Find(code) == null)
                Kit.Button(code, flags, languageManager, "SetLanguage", code).GetComponent<Image>().sprite = Kit.Sprite("flag_" + code);
        // The three privacy-panel buttons have no text labels.
        Kit.Button("CloseBtn", privacyPanel.transform, privacy, "DisablePanel");
        Kit.Button("LinkBtn", privacyPanel.transform, privacy, "GoToSitePrivacyPolicy");
        Kit.Button("EmailBtn", privacyPanel.transform, privacy, "GoToEmail");
    }

    // The sound objects of both scenes: five sources and the mixer's two snapshots.
    public static void Sounds(SoundManager soundManager)
    {
        // The five AudioSources are children of SoundManager's own object, each named after the
        // field it fills.
        Transform t = soundManager.transform;
        soundManager.click = Kit.Go("Click", t, typeof(AudioSource)).GetComponent<AudioSource>();
        soundManager.shutter = Kit.Go("Shutter", t, typeof(AudioSource)).GetComponent<AudioSource>();
        soundManager.buy = Kit.Go("Buy", t, typeof(AudioSource)).GetComponent<AudioSource>();
        soundManager.addMoney = Kit.Go("AddMoney", t, typeof(AudioSource)).GetComponent<AudioSource>();
        soundManager.popout = Kit.Go("Popout", t, typeof(AudioSource)).GetComponent<AudioSource>();
        // Both snapshots belong to the single mixer named "Master".
        soundManager.mainMixer = new AudioMixer("Master");
        soundManager.muteSnapshot = new AudioMixerSnapshot(soundManager.mainMixer, "Mute");
        soundManager.unmuteSnapshot = new AudioMixerSnapshot(soundManager.mainMixer, "Unmute");
    }
}
