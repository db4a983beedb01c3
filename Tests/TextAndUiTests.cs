/*
 * Tests of text and UI helpers: scene translation and language flags, Arabic shaping through
 * ArabicFixer and its text scripts, the typing TextBox, the flippable and render-queue components,
 * the lazy-loading grid, and menu event handlers that block painting. The last test runs the
 * key-copying translation tool on a copy of Resources so the real asset files are not rewritten.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class TextAndUiTests : GameTest
{
    static string Text(string name) => Find(name).GetComponent<Text>().text;

    [Fact]
    public void EverySceneIsTranslatedAndAFlagChangesTheLanguage()
    {
        // The scene starts in the default language; clicking the fr flag changes the label, the
        // current flag sprite and the message table.
        Assert.Equal("新设计", Text("_NewDesign"));
        Run("click fr");
        Assert.Equal("Nouveau design", Text("_NewDesign"));
        Assert.Equal("flag_fr", Find("CurrentFlag").GetComponent<Image>().sprite.name);
        Assert.Contains("menu", LanguageManager.messages[2]);
        NewDesign();
        Assert.Equal("保存", Text("_Save"));
    }

    [Fact]
    public void ArabicIsShapedInTheMenuAndByTheTextScripts()
    {
        Run("click ar");
        // The menu's Arabic label must equal the raw XML value shaped with both options false. No
        // base letter from the U+0621 to U+064A range may remain, so every letter was replaced by
        // a shaped form.
        Assert.Equal(ArabicFixer.Fix(XElement.Load(Path.Combine(Assets, "Resources/XML/Languages/Language_ar.xml")).Element("_NewDesign").Value, false, false), Text("_NewDesign"));
        Assert.All(Text("_NewDesign"), c => Assert.False(c >= '\u0621' && c <= '\u064A'));

        // A GUIText object and a TextMesh object each carry both the CS and JS fixers. After one
        // frame the mesh shows the JS fixer's shaped text, and the GUIText ends with the example's
        // shaped line.
        GameObject gui = new GameObject("Gui", typeof(GUIText), typeof(FixGUITextCS), typeof(FixGUITextJS), typeof(SetArabicTextExample));
        GameObject mesh = new GameObject("Mesh", typeof(TextMesh), typeof(Fix3dTextCS), typeof(Fix3dTextJS));
        gui.GetComponent<FixGUITextCS>().text = mesh.GetComponent<Fix3dTextCS>().text = "لا 12";
        gui.GetComponent<FixGUITextJS>().text = mesh.GetComponent<Fix3dTextJS>().text = "كَتَبَ 3";
        gui.GetComponent<SetArabicTextExample>().text = "سلام";
        Run("frames 1");
        Assert.Equal("\u0663 \uFE90\u064E\uFE98\u064E\uFEDB\u064E", mesh.GetComponent<TextMesh>().text);
        Assert.EndsWith("Will appear correctly as:\n\uFEE1\uFEFC\uFEB3", gui.GetComponent<GUIText>().text);
    }

    [Fact]
    public void ArabicLettersJoinOnlyWhereTheyMayAndDigitsAndMarksFollowTheOptions()
    {
        // Parameter use, as these cases show: with both options false, the marks are dropped, so
        // six input characters give three forms. The third option converts digits, as "12" becomes
        // Arabic-Indic digits. Latin words and digits pass through and stay ahead of the shaped
        // Arabic.
        Assert.Equal("\uFE8E\uFE91\uFE8E\uFE91", ArabicFixer.Fix("بابا", false, false));
        Assert.Equal("\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("سلام", true, true));
        Assert.Equal("\uFE90\uFE98\uFEDB", ArabicFixer.Fix("كَتَبَ", false, false));
        Assert.Equal("abc 123 \uFEE2\uFEDF\uFE8E\uFECB", ArabicFixer.Fix("عالم abc 123", false, false));
        Assert.Equal("\u0661\u0662 \uFEFB", ArabicFixer.Fix("لا 12", false, true));
        Assert.Equal("Hello 12", ArabicFixer.Fix("Hello 12", true, false));
    }

    TextBox NewTextBox() => new GameObject("Dialog", typeof(RectTransform), typeof(Text), typeof(TextBox)).GetComponent<TextBox>();

    [Fact]
    public void TheTextBoxTypesTheWrappedLineAndShowsItWhole()
    {
        TextBox box = NewTextBox();
        Text text = box.GetComponent<Text>();
        // SetText types one character at a time, so after 0.1 s only 2 to 5 characters show. By
        // 1.3 s the line is complete, broken after "fox " with Environment.NewLine, and each word
        // keeps a trailing space.
        box.SetText("the quick brown fox jumps over");
        Run("wait 0.1");
        Assert.InRange(text.text.Length, 2, 5);
        Run("wait 1.2");
        Assert.Equal("the quick brown fox " + System.Environment.NewLine + "jumps over ", text.text);
        // ShowLine shows its text at once. A following SetText and EndOfLine leave "short line"
        // unchanged even after waiting, and Next clears the text.
        box.ShowLine("short line");
        box.SetText("another line");
        box.EndOfLine();
        Assert.Equal("short line", text.text);
        Run("wait 0.5");
        Assert.Equal("short line", text.text);
        box.Next();
        Assert.Equal("", text.text);
    }

    [Fact]
    public void ArabicDialogWrapsAtThirtyAndMovesLeadingDotsToTheEnd()
    {
        TextBox box = NewTextBox();
        // A 27-character line already gets a line break in the default language.
        box.ShowLine("abcd efgh ijkl mnop qrst uv");
        box.EndOfLine();
        Assert.Contains(System.Environment.NewLine, box.GetComponent<Text>().text);
        LanguageManager.Instance.chosenLanguage = "_ar";
        // With "_ar" chosen, the line has no break, and the leading "!." is replaced by ".." at
        // the end.
        box.ShowLine("!.abcd efgh ijkl mnop qrst uv");
        box.EndOfLine();
        Assert.Equal("abcd efgh ijkl mnop qrst uv..", box.GetComponent<Text>().text);
        string s = "....x";
        // Worked example: "....x" becomes ".x...", so three of the four leading dots move to the
        // end and one stays in front.
        box.SetTackaForArabian(ref s);
        Assert.Equal(".x...", s);
    }

    [Fact]
    public void FlippableMirrorsTheMeshAndRenderQueueIsSetOnBothMaterials()
    {
        // The rect is 100×50 with its pivot at the origin. A horizontal flip turns the quad's x
        // values 0, 0, 100, 100 into 100, 100, 0, 0, and a vertical flip turns the y values into
        // 50, 0, 0, 50.
        GameObject g = new GameObject("Flag", typeof(RectTransform), typeof(Image), typeof(UIFlippable), typeof(MeshRenderer), typeof(SetRenderQueueScript));
        var rect = (RectTransform)g.transform;
        rect.sizeDelta = new Vector2(100, 50);
        rect.pivot = Vector2.zero;
        UIFlippable flip = g.GetComponent<UIFlippable>();
        flip.horizontal = true;
        Assert.Equal(new[] { 100f, 100f, 0f, 0f }, g.GetComponent<Image>().BuildMesh().Select(v => v.position.x));
        flip.horizontal = false;
        flip.vertical = true;
        Assert.Equal(new[] { 50f, 0f, 0f, 50f }, g.GetComponent<Image>().BuildMesh().Select(v => v.position.y));

        // One frame after renderQue is set, both the image's material and the renderer's material
        // use 3100, while the shared Graphic default material stays at 2000.
        g.GetComponent<SetRenderQueueScript>().renderQue = 3100;
        Run("frames 1");
        Assert.Equal(3100, g.GetComponent<Image>().material.renderQueue);
        Assert.Equal(2000, Graphic.defaultMaterial.renderQueue);
        Assert.Equal(3100, g.GetComponent<Renderer>().material.renderQueue);
    }

    [Fact]
    public void TheVerticalGridShowsTheRowsInViewAndLoadsTheirImages()
    {
        // The view is 300 high and holds 3 columns of 100-pixel cells with spacing 10, so rows
        // start every 110. Rows start at 0, 110 and 220, inside the view, and the fourth starts at
        // 330, outside it. That makes cells 0 to 8 visible. Ten rows fill 10×100 + 9×10 = 1090 of
        // the 1100 content height.
        GameObject scroll = new GameObject("Grid", typeof(RectTransform), typeof(ScrollRect));
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(330, 300);
        GameObject viewport = new GameObject("Viewport", typeof(RectTransform));
        viewport.transform.SetParent(scroll.transform);
        GameObject content = new GameObject("Content", typeof(RectTransform), typeof(GridLayoutGroup));
        content.transform.SetParent(viewport.transform);
        ((RectTransform)content.transform).sizeDelta = new Vector2(330, 1100);
        GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
        (grid.constraintCount, grid.cellSize, grid.spacing) = (3, new Vector2(100, 100), new Vector2(10, 10));
        scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        for (int i = 0; i < 30; i++)
        {
            GameObject cell = new GameObject("Cell", typeof(RectTransform), typeof(Image));
            cell.transform.SetParent(content.transform);
            LazyLoadVerticalManager lazy = cell.AddComponent<LazyLoadVerticalManager>();
            (lazy.imageObj, lazy.image, lazy.pathForImage) = (cell, cell.GetComponent<Image>(), "Texture/back_Towel");
            lazy.listOfObjectForDisable = new System.Collections.Generic.List<GameObject>();
        }
        // This manager sits on the scroll object with no image fields set; the per-cell managers
        // do the loading.
        scroll.AddComponent<LazyLoadVerticalManager>();
        Run("frames 2");
        Image Cell(int i) => content.transform.GetChild(i).GetComponent<Image>();
        Assert.Equal("back_Towel", Cell(8).sprite.name);
        Assert.False(Cell(9).enabled);
        Assert.Null(Cell(29).sprite);
        // Scrolling to 0 0, the bottom, loads the last cell and disables the first.
        Run("scroll Grid 0 0", "frames 2");
        Assert.Equal("back_Towel", Cell(29).sprite.name);
        Assert.False(Cell(0).enabled);
    }

    [Fact]
    public void MenuEventsModeAnimationsAndListHandlersBlockingPaint()
    {
        Menu load = Find("LoadMenu").GetComponent<Menu>();
        // LockGUI sets the global menu lock. UnlockGUI then ResetObject clear it and deactivate
        // the menu, and pointer down and up on the list set and clear clickedOnGUI.
        load.LockGUI();
        Assert.True(GlobalVariables.lockMenu);
        load.UnlockGUI();
        load.ResetObject();
        Assert.False(GlobalVariables.lockMenu || load.gameObject.activeSelf);
        Run("ui down LoadScroll");
        Assert.True(GlobalVariables.clickedOnGUI);
        Run("ui up LoadScroll");
        Assert.False(GlobalVariables.clickedOnGUI);

        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        Find("BocicaHolder").GetComponent<Animator>().SetBool("IsOpen", false);
        // ShowPolishBottle reopens the bottle holder after its IsOpen flag was cleared by hand.
        Find("ColoringMenu").GetComponent<Menu>().ShowPolishBottle();
        Assert.True(Find("BocicaHolder").GetComponent<Animator>().GetBool("IsOpen"));
        // Playing the "Sticker kategorija" clip makes isAnyAnimationPlay true until
        // StopAllAnimation runs.
        Find("ScriptsHolder").GetComponent<Animation>().Play("Sticker kategorija");
        Assert.True(SC.modeManager.isAnyAnimationPlay());
        SC.modeManager.StopAllAnimation();
        Assert.False(SC.modeManager.isAnyAnimationPlay());

        // While a drag on the list is in progress, strokes paint nothing on layer 2; after the
        // drag ends they paint.
        Run("ui begindrag Scroll");
        Stroke();
        Assert.Equal(0, Painted(2));
        Run("ui enddrag Scroll");
        Stroke();
        Assert.True(Painted(2) > 0);
    }

    [Fact]
    public void TheTranslationToolRewritesEveryLanguageWithTheUsaKeysInOrder()
    {
        // Resources is copied under Root and the player is pointed at the copy, so the tool
        // rewrites only the copied files.
        string assets = Path.Combine(Root, "assets");
        foreach (string file in Directory.GetFiles(Path.Combine(Assets, "Resources"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(assets, Path.GetRelativePath(Assets, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        Player.SetPaths(assets, Data);
        Run("call LanguageManager.CopyXmlKeysFromUsaToOtherLang");
        string[] usaKeys = XElement.Load(Path.Combine(assets, "Resources/XML/Languages/Language_usa.xml")).Elements().Select(e => e.Name.LocalName).ToArray();
        // Distinct keeps a repeated language code from being checked twice. Each written file must
        // list the usa keys in usa order, with values equal, in order, to the source file's
        // values.
        foreach (string code in GlobalVariables.allLanguages.Distinct())
        {
            XElement written = XElement.Load(Path.Combine(assets, "Resources/Languages/Language_" + code + ".xml"));
            Assert.Equal(usaKeys, written.Elements().Select(e => e.Name.LocalName));
            Assert.Equal(XElement.Load(Path.Combine(assets, "Resources/XML/Languages/Language_" + code + ".xml")).Elements().Select(e => e.Value), written.Elements().Select(e => e.Value));
        }
    }
}
