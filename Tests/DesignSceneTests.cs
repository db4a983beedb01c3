/*
 * Tests for the design scene that drive the game only through Host command strings ("call",
 * "click", "down", "drag", "up", "wait", "frames") sent by GameTest.Run. Afterwards they check
 * scene objects, static game state and the files written under the data folder. Most tests begin
 * with NewDesign, which calls NewGame and waits 1.2 seconds. The last test instead loads a design
 * from the list on a fresh data folder.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// GameTest starts the game anew for each test on its own temporary data folder. The assembly
/// attribute makes the tests run one at a time.
/// </summary>
public class DesignSceneTests : GameTest
{
    [Fact]
    public void NewGameOpensTheDesignWithShapeNew1Skin0AndCleanNails()
    {
        // After NewDesign the shape is New1, the hand has skin colour 0, and all five nails have
        // no pixel with alpha.
        NewDesign();
        Assert.Equal("Main scene", SceneManager.GetActiveScene().name);
        Assert.Equal("New1", SakaBase.sakaItem.noktiShape);
        Assert.Equal(Parser.getSakaColor(0), Find("femaleHand").GetComponent<Renderer>().material.GetColor("_Color"));
        // Fingers are numbered 1 to 5, as Nail and Parser.getSakaObject take them.
        for (int f = 1; f <= 5; f++)
        {
            Assert.Equal(0, Painted(f));
            Assert.Equal("New1", Nail(f).GetComponent<MeshFilter>().mesh.name);
        }
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void StartFillsTheButtonsWithTheFirstShopItemsAndEachNailGetsItsOwnTextures()
    {
        NewDesign();
        // The first polish in LAKOVI decides the bottle's mesh and its _BaseColor.
        var polish = (LakItem)Parser.GetCategoryShop("LAKOVI")[0];
        Assert.Equal(Parser.GetMeshLak(polish.meshBocica), Find("Bocica/OPILak").GetComponent<MeshFilter>().mesh);
        Assert.Equal(polish.mainColor, Find("Bocica/OPILak").GetComponent<Renderer>().material.GetColor("_BaseColor"));
        var stones = Parser.GetCategoryShop("CIRKONI");
        // The pinned mapping is: slot Rhinestone_2 holds shop item 3, StikerInterface_1 item 1,
        // RingInterface_2 item 3, and BottomPattern_1 item 1.
        Assert.Same(stones[3], Find("Rhinestone_2").GetComponent<Cirkon>().dataItem);
        Assert.Equal("Round", Find("Rhinestone_0").GetComponent<MeshFilter>().mesh.name);
        Assert.Same(Parser.GetCategoryShop("STICKERS")[1], Find("StikerInterface_1").GetComponent<Stiker>().dataItem);
        Assert.Same(Parser.GetCategoryShop("JEWELS")[3], Find("RingInterface_2").GetComponent<Jewel>().GetJewel());
        Assert.Same(Parser.GetCategoryShop("PATERNS")[1], Find("BottomPattern_1").GetComponent<Patern>().dataItem);
        // Five distinct, non-null paint textures mean no two nails share one, so painting one nail
        // cannot change another.
        var textures = Enumerable.Range(1, 5).Select(f => Nail(f).GetComponent<Renderer>().material.GetTexture("_zacrtanje")).ToList();
        Assert.Equal(5, textures.Distinct().Count());
        Assert.DoesNotContain(null, textures);
    }

    [Fact]
    public void SkinColourAndALockedShapeThatChangesAfterTheReward()
    {
        NewDesign();
        Run("call MenuManager.SetSkinColor 3");
        Assert.Equal(Parser.getSakaColor(3), Find("femaleHand").GetComponent<Renderer>().material.GetColor("_Color"));
        // SetNailShape is called directly. The shape is still New1 right after the call; only
        // after one frame is PlayerPrefs "New4" set to 1 and every nail switched over.
        SC.menuManager.SetNailShape("New4");
        Assert.Equal("New1", SakaBase.sakaItem.noktiShape);
        Run("frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("New4"));
        for (int f = 1; f <= 5; f++)
        {
            // On each nail, both the collider mesh and the active Shapes child must follow the new
            // shape.
            Assert.Equal("New4", Nail(f).GetComponent<MeshCollider>().sharedMesh.name);
            Assert.True(Nail(f).transform.Find("Shapes/New4").gameObject.activeSelf);
            Assert.False(Nail(f).transform.Find("Shapes/New1").gameObject.activeSelf);
        }
    }

    [Fact]
    public void WithStickersOnThePopUpAsksAndOkClearsThemAndChanges()
    {
        NewDesign();
        // With a sticker placed, asking for shape New2 opens the pop-up with messages[0] and
        // leaves the shape unchanged until OK is clicked.
        Run("call MenuManager.ShowColoringPanel", "call MenuManager.SelectCategory STICKERS",
            "call MenuManager.OpenCloseChangePlaceBtns StikerInterface_0", "call MenuManager.Place",
            "call MenuManager.SetNailShape New2");
        Assert.True(Find("PopUpMenu").GetComponent<Menu>().IsOpen);
        Assert.Equal(LanguageManager.messages[0], Find("PopUpText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("New1", SakaBase.sakaItem.noktiShape);
        Run("call PopUpManager.ClickedOk");
        Assert.Equal("New2", SakaBase.sakaItem.noktiShape);
        // Nail 2, where the sticker was placed, has an empty StikerHolder after OK.
        Assert.Equal(0, Nail(2).transform.Find("StikerHolder").childCount);
    }

    [Fact]
    public void ZoomMovesTheCameraSetsTheCurrentNailAndSwapsTheButtons()
    {
        NewDesign();
        // ZoomIn moves the camera to vector 2 and makes nail 2 current. ZoomOut returns to vector
        // 0, and Zoom 4 moves to vector 4 and records 4 as lastPrstPresed.
        Run("call MenuManager.ZoomIn");
        Assert.Equal(Parser.getCameraVector(2), Find("Main Camera").transform.position);
        Assert.Same(Nail(2).transform, StikerManager.currentNail);
        Assert.True(Find("ZoomOutBtn").activeSelf && Find("ResetBtn").activeSelf);
        Assert.False(Find("CopyBtn").activeSelf || Find("ResetAllBtn").activeSelf);
        Run("call MenuManager.ZoomOut");
        Assert.Equal(Parser.getCameraVector(0), Find("Main Camera").transform.position);
        Assert.True(Parser.isZoomOut && Find("CopyBtn").activeSelf && Find("ResetAllBtn").activeSelf);
        Run("call MenuManager.Zoom 4");
        Assert.Equal(Parser.getCameraVector(4), Find("Main Camera").transform.position);
        Assert.Equal(4, Parser.lastPrstPresed);
    }

    [Fact]
    public void PaintingTheZoomedNailThenUndoResetAndResetAll()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        // The default stroke, from 940,500 to 990,580 in 8 steps, paints more than 1000 pixels on
        // nail 2 and none on nail 3.
        Stroke();
        int painted = Painted(2);
        Assert.True(painted > 1000);
        Assert.Equal(0, Painted(3));
        Assert.True(Find("UndoBtn").activeSelf);
        Run("call MenuManager.Undo");
        Assert.Equal(0, Painted(2));
        // Repeating the same stroke after Undo paints exactly the same count, so a stroke gives
        // the same result each time.
        Stroke();
        Assert.Equal(painted, Painted(2));
        Run("call MenuManager.Reset");
        Assert.Equal(0, Painted(2));
        Stroke();
        // A sticker is placed and then ResetAll runs; one frame later both the paint and the
        // sticker on nail 2 are gone.
        Run("call MenuManager.SelectCategory STICKERS", "call MenuManager.OpenCloseChangePlaceBtns StikerInterface_0", "call MenuManager.Place", "call MenuManager.ResetAll", "frames 1");
        Assert.Equal(0, Painted(2));
        Assert.Equal(0, Nail(2).transform.Find("StikerHolder").childCount);
        // paint after ResetAll stays on the nail when another finger is chosen and then this one again
        Run("call MenuManager.SelectCategory LAKOVI", "call MenuManager.ResetAll");
        Stroke();
        // Zooming to nail 3 and back to 2 (waiting 1 second each), then tapping the centre, must
        // not lose the paint, so the count can only stay the same or grow.
        Run("call MenuManager.Zoom 3", "wait 1", "call MenuManager.Zoom 2", "wait 1", "down 960 540", "up");
        Assert.True(Painted(2) >= painted);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void UndoKeepsFiveStepsAndStopsAtTheOldest()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        // Three strokes at y 480, starting 20 pixels further right each time, followed by a
        // snapshot of the texture. Four more strokes follow, then ten undos, which is more than
        // are kept. The texture must equal the snapshot and the undo button must be hidden.
        for (int i = 0; i < 3; i++) Stroke(900 + 20 * i, 480);
        Color32[] third = ((Texture2D)Nail(2).GetComponent<Renderer>().material.GetTexture("_zacrtanje")).GetPixels32();
        for (int i = 3; i < 7; i++) Stroke(900 + 20 * i, 480);
        for (int i = 0; i < 10; i++) Run("call MenuManager.Undo");
        Assert.Equal(third, ((Texture2D)Nail(2).GetComponent<Renderer>().material.GetTexture("_zacrtanje")).GetPixels32());
        Assert.False(Find("UndoBtn").activeSelf);
    }

    [Fact]
    public void EachBrushPaintsItsOwnSize()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        // Tap clears nail 2 with Reset, picks the brush, taps the screen centre and returns nail
        // 2's painted pixel count.
        int Tap(string brush)
        {
            Run("call MenuManager.Reset", "call MenuManager.SetBrushSize " + brush, "down 960 540", "up");
            return Painted(2);
        }
        // The expected order of sizes is Brush_1, then Brush_2, then Brush_5, then Brush_4.
        int small = Tap("Brush_1"), medium = Tap("Brush_2"), large = Tap("Brush_5"), spray = Tap("Brush_4");
        Assert.True(0 < small && small < medium && medium < large && large < spray, $"{small} {medium} {large} {spray}");
        // The named brushes paint exact squares: 127², 63² and 31², that is 16129, 3969 and 961
        // pixels.
        Assert.Equal(127 * 127, Tap("Large"));
        Assert.Equal(63 * 63, Tap("Medium"));
        Assert.Equal(31 * 31, Tap("Small"));
        // the grey point brush tints the polish colour to about half
        Color32 tint = SC.farbanje.bojaAlfe;
        // Checks the first painted pixel. Red and blue must be within 1 of half the tint, using
        // integer halves, so a component of 200 allows 99 to 101.
        Color32 dot = ((Texture2D)Nail(2).GetComponent<Renderer>().material.GetTexture("_zacrtanje")).GetPixels32().First(p => p.a > 0);
        Assert.InRange(dot.r, tint.r / 2 - 1, tint.r / 2 + 1);
        Assert.InRange(dot.b, tint.b / 2 - 1, tint.b / 2 + 1);
    }

    [Fact]
    public void GlitterPolishMasksWhereItPaintsAndRegularPolishClearsTheMask()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        // lakType is set directly. A glitter tap marks pixels in the _Maskazasljokice texture, and
        // a regular tap at the same spot then leaves fewer of them.
        SC.farbanje.lakType = "glitter";
        Run("down 960 540", "up");
        int masked = Painted(2, "_Maskazasljokice");
        Assert.True(masked > 0);
        SC.farbanje.lakType = "regular";
        Run("down 960 540", "up");
        Assert.True(Painted(2, "_Maskazasljokice") < masked);
    }

    [Fact]
    public void CopyGivesTheOtherFingerThePaintAndStickers()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        Stroke();
        // Copy_2 is chosen as the source and Copy_4 as the target. Copy_4's LineRenderer must end
        // at Copy_2's position, which shows the link before the copy is closed.
        Run("call MenuManager.SelectCategory STICKERS", "call MenuManager.OpenCloseChangePlaceBtns StikerInterface_0", "call MenuManager.Place", "call MenuManager.Copy",
            "call MenuManager.CopyFromFinger Copy_2");
        Assert.True(Find("Copy_4/Paste").GetComponent<LineRenderer>().enabled);
        Assert.Equal(Find("Copy_2").transform.position, Find("Copy_4/Paste").GetComponent<LineRenderer>().GetPosition(1));
        // After CloseCopy and 0.3 seconds, nail 4 has nail 2's painted count and one sticker, and
        // both the line and the panel are hidden.
        Run("call MenuManager.CopyFromFinger Copy_4", "call MenuManager.CloseCopy", "wait 0.3");
        Assert.Equal(Painted(2), Painted(4));
        Assert.Equal(1, Nail(4).transform.Find("StikerHolder").childCount);
        Assert.False(Find("Copy_4/Paste").GetComponent<LineRenderer>().enabled);
        Assert.False(Find("CopyPanel").activeSelf);
    }

    [Fact]
    public void DraggingOnTheHandTurnsItAndResetRotateRestoresIt()
    {
        NewDesign();
        // A 187-pixel drag to the right in 10 steps, from 1213,347, turns 3DHand about y;
        // ResetRotate brings all its angles back to zero.
        Run("down 1213 347", "drag 1400 347 10", "up");
        Assert.NotEqual(0, Find("3DHand").transform.eulerAngles.y);
        Run("call RotacijaRuke.ResetRotate");
        Assert.Equal(Vector3.zero, Find("3DHand").transform.eulerAngles);
    }

    [Fact]
    public void SaveWritesTheFilesAndLoadsBackEqual()
    {
        NewDesign();
        // The save is numbered 2, so the design file is SakaSave2.xml, ten PNGs end in _2, the
        // thumbnail is thumbScreenShoot2.png and SavedItems lists indexName "2".
        Run("call MenuManager.SetSkinColor 2", "call MenuManager.ShowColoringPanel");
        Stroke();
        Run("call MenuManager.SelectCategory STICKERS", "call MenuManager.OpenCloseChangePlaceBtns StikerInterface_0", "call MenuManager.Place",
            "call PopUpManager.SaveBeforeFinish", "call PopUpManager.ClickedOk", "wait 1.5");
        Assert.Equal("Meni scena", SceneManager.GetActiveScene().name);
        XElement saved = XElement.Load(Path.Combine(Data, "Save/XML/SakaSave2.xml"));
        Assert.Equal("2", saved.Attribute("bojaKozeIndex").Value);
        Assert.Equal(5, saved.Elements("nokatItem").Count());
        // The second nokatItem is nail 2, the one that got the sticker.
        Assert.Single(saved.Elements("nokatItem").ElementAt(1).Elements("stikerItem"));
        Assert.Equal(10, Directory.GetFiles(Path.Combine(Data, "Save/Textures"), "*_2.png").Length);
        Assert.True(File.Exists(Path.Combine(Data, "thumbScreenShoot2.png")));
        Assert.Contains(XElement.Load(Path.Combine(Data, "Save/XML/SavedItems.xml")).Elements("saveItem"), e => e.Attribute("indexName").Value == "2");

        // The bracket picks among the objects named RefBtn(Clone); index 2 is the design just
        // saved, as the loaded skin colour 2 confirms.
        Run("click MyDesignsBtn", "call ScrollItem.LoadSavedDesign on RefBtn(Clone)[2]", "wait 1.5");
        Assert.Equal(2, SakaBase.sakaItem.bojaKozeIndex);
        Assert.True(Painted(2) > 1000);
        Assert.Equal(1, Nail(2).transform.Find("StikerHolder").childCount);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AShippedDesignLoadsFromTheGameData()
    {
        // With a fresh data folder, clone 0 is a design shipped with the game data. It has shape
        // New3, skin 1, a sticker on nail 2, two rhinestones on nail 3 and Ring_1 on finger 2.
        Run("click MyDesignsBtn", "call ScrollItem.LoadSavedDesign on RefBtn(Clone)[0]", "wait 1.5");
        Assert.Equal("New3", SakaBase.sakaItem.noktiShape);
        Assert.Equal(1, SakaBase.sakaItem.bojaKozeIndex);
        Assert.Equal(1, Nail(2).transform.Find("StikerHolder").childCount);
        Assert.Equal(2, Nail(3).transform.Find("CirkonHolder").childCount);
        Assert.Equal("Ring_1", Find("RingInstanca_2").GetComponent<Jewel>().GetJewel().mesh);
        // About 3.2 seconds later, nail 1's paint texture is 512 pixels wide.
        Run("wait 3.2");
        Assert.Equal(512, ((Texture2D)Nail(1).GetComponent<Renderer>().material.GetTexture("_zacrtanje")).width);
        Assert.Empty(Player.Errors);
    }
}
