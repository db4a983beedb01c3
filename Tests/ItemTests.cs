/*
 * Tests for the shop items, which open a category's scroll list through MenuManager and
 * ScrollManager calls and click the ITEM_n entries. They check what each entry sets: slot buttons,
 * nail textures, stickers, rhinestones and rings on the hand, and locked items unlocked through
 * the reward. They also edit placed items by pointer and by direct calls, and check that
 * everything survives saving and loading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : GameTest
{
    /// <summary>
    /// Starts a design, shows the colouring panel, picks the category and slot, and fills the
    /// scroll list with the named ScrollManager method, so ITEM_n can be clicked.
    /// </summary>
    void Open(string category, string slot, string refresh)
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel", "call MenuManager.SelectCategory " + category,
            "call MenuManager.OpenCloseChangePlaceBtns " + slot, "call ScrollManager." + refresh);
    }

    [Fact]
    public void PolishesListFirstThreeFreeAndAFreeOneChangesBottleAndBrush()
    {
        NewDesign();
        Run("call ScrollManager.RefreshPolishes");
        Assert.True(Find("ScrollMenu").GetComponent<Menu>().IsOpen);
        // Items 0 to 2 are free. Items 3 to 5 carry rewardAd and an active Reward child.
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(i > 2, Find("ITEM_" + i).GetComponent<ScrollItem>().rewardAd);
            Assert.Equal(i > 2, Find("ITEM_" + i + "/Reward").activeSelf);
        }
        var polish = (LakItem)Parser.GetCategoryShop("LAKOVI")[1];
        // ITEM_1 is polish 1: it sets the bottle's mesh and colour and the Brush_1 colour, and
        // this item is glitter. Picking it closes the list and destroys every ITEM_ object.
        Run("click ITEM_1");
        Assert.Equal(Parser.GetMeshLak(polish.meshBocica), Find("Bocica/OPILak").GetComponent<MeshFilter>().mesh);
        Assert.Equal(polish.mainColor, Find("Bocica/OPILak").GetComponent<Renderer>().material.GetColor("_BaseColor"));
        Assert.Equal(polish.mainColor, Find("Brush_1/Color").GetComponent<Image>().color);
        Assert.Equal("glitter", SC.farbanje.lakType);
        Assert.False(Find("ScrollMenu").GetComponent<Menu>().IsOpen);
        Assert.DoesNotContain(Player.AllObjects(), g => g.name.StartsWith("ITEM_"));
    }

    [Fact]
    public void PatternSetsTheButtonAndPaintsTheCurrentNailUndoably()
    {
        // Pattern item 2 goes into slot TopPattern_0 and covers all 512×512 = 262144 pixels of
        // nail 2 in the first polish's colour. Undo clears it and Place paints it again.
        Open("LAKOVI", "TopPattern_0", "RefreshPatterns");
        Run("click ITEM_2");
        Assert.Same(Parser.GetCategoryShop("PATERNS")[2], Find("TopPattern_0").GetComponent<Patern>().dataItem);
        Assert.Equal(512 * 512, Painted(2));
        Color32 paint = ((Texture2D)Nail(2).GetComponent<Renderer>().material.GetTexture("_zacrtanje")).GetPixel(10, 10);
        Assert.Equal((Color32)((LakItem)Parser.GetCategoryShop("LAKOVI")[0]).mainColor, paint);
        Run("call MenuManager.Undo");
        Assert.Equal(0, Painted(2));
        Run("call MenuManager.Place");
        Assert.Equal(512 * 512, Painted(2));
    }

    [Fact]
    public void AStickerIsAddedSelectedMovedScaledRotatedCopiedAndRemoved()
    {
        // Sticker item 2 has texOffsetX 2. A tap on it shows StickerEditHolder, and a drag moves
        // it more than 0.2 while keeping z at -0.002.
        Open("STICKERS", "StikerInterface_1", "RefreshStickers");
        Run("click ITEM_2");
        Transform holder = Nail(2).transform.Find("StikerHolder");
        GameObject sticker = holder.GetChild(0).gameObject;
        Assert.Equal(2, sticker.GetComponent<Stiker>().dataItem.texOffsetX);
        Run("down " + OnScreen(sticker), "up");
        Assert.True(Find("StickerEditHolder").activeSelf);
        Vector3 before = sticker.transform.position;
        Run("down " + OnScreen(sticker), "drag 990 580 5", "up");
        Assert.True(Vector3.Distance(before, sticker.transform.position) > 0.2f);
        Assert.Equal(-0.002f, sticker.transform.position.z, 3);
        // Dragging 40 pixels to the right while scaling shrinks the sticker to between 0.7 and
        // 0.99.
        Run("call MenuManager.ScaleStickerClickDown", "down 990 580", "drag 1030 580 4", "up", "call MenuManager.ScaleStickerClickUp");
        Assert.InRange(sticker.transform.localScale.x, 0.7f, 0.99f);
        // the turn counts from the press, not from where the scale drag ended (1030)
        Run("call MenuManager.RotateStickerClickDown", "down 990 580", "drag 1010 580 2", "up", "call MenuManager.RotateStickerClickUp");
        Assert.InRange(sticker.transform.localEulerAngles.z, 300, 340);
        // The copy keeps the scale, and after RemoveSticker and one frame one sticker is left.
        Run("call MenuManager.CopySticker");
        Assert.Equal(2, holder.childCount);
        Assert.Equal(sticker.transform.localScale, holder.GetChild(1).localScale);
        Run("call MenuManager.RemoveSticker", "frames 1");
        Assert.Equal(1, holder.childCount);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ARhinestoneIsAddedAndCopiedAsItsOwnItem()
    {
        // Rhinestone item 2 uses the Heart mesh. Its copy gets its own data object with the same
        // mesh and colour, so editing one cannot change the other.
        Open("CIRKONI", "Rhinestone_0", "RefreshRhinestones");
        Run("click ITEM_2");
        Transform holder = Nail(2).transform.Find("CirkonHolder");
        Cirkon stone = holder.GetChild(0).GetComponent<Cirkon>();
        Assert.Equal("Heart", stone.GetComponent<MeshFilter>().mesh.name);
        Run("down " + OnScreen(stone.gameObject), "up", "call MenuManager.CopySticker");
        Cirkon copy = holder.GetChild(1).GetComponent<Cirkon>();
        Assert.Equal(stone.dataItem.mesh, copy.dataItem.mesh);
        Assert.NotSame(stone.dataItem, copy.dataItem);
        Assert.Equal(stone.GetComponent<Renderer>().material.GetColor("_BaseColor"), copy.GetComponent<Renderer>().material.GetColor("_BaseColor"));
    }

    [Fact]
    public void ACopiedStickerAndRhinestoneKeepTheirTurnWhenFirstDragged()
    {
        NewDesign();
        Run("call MenuManager.ShowColoringPanel");
        // Each entry holds a category, a slot and the x of the press. Both items are turned with a
        // 60-pixel drag to the right, pressed at 960 and at 1020.
        foreach (string item in new[] { "STICKERS StikerInterface_0 960", "CIRKONI Rhinestone_0 1020" })
        {
            string[] w = item.Split(' ');
            Run("call MenuManager.SelectCategory " + w[0], "call MenuManager.OpenCloseChangePlaceBtns " + w[1], "call MenuManager.Place",
                "call MenuManager.RotateStickerClickDown", $"down {w[2]} 540", $"drag {int.Parse(w[2]) + 60} 540", "up", "call MenuManager.RotateStickerClickUp");
        }
        // Both items are copied from finger 2 to finger 4. A turn between 1 and 359 degrees proves
        // the turn was copied, and the first drag of a copy must move it while keeping that turn
        // to 2 decimals.
        Run("call MenuManager.Copy", "call MenuManager.CopyFromFinger Copy_2", "call MenuManager.CopyFromFinger Copy_4", "call MenuManager.CloseCopy", "wait 0.3");
        foreach (string holder in new[] { "StikerHolder", "CirkonHolder" })
        {
            Transform copy = Nail(4).transform.Find(holder).GetChild(0);
            Vector3 at = copy.position, screen = Camera.main.WorldToScreenPoint(at);
            float turn = copy.eulerAngles.z;
            Assert.InRange(turn, 1, 359);
            Run("down " + OnScreen(copy.gameObject), System.FormattableString.Invariant($"drag {screen.x + 10} {screen.y - 25}"), "up");
            Assert.NotEqual(at, copy.position);
            Assert.Equal(turn, copy.eulerAngles.z, 2);
        }
    }

    [Fact]
    public void ScalingSkipsAStepThatWouldLeaveTheSizeLimits()
    {
        // ZoomStiker is called directly on the selected rhinestone. -20 gives 0.31 and a second
        // -20 leaves it. 50 gives 0.124 and 10 leaves it, so a step past a limit is skipped, not
        // clamped.
        Open("CIRKONI", "Rhinestone_0", "RefreshRhinestones");
        Run("click ITEM_0");
        GameObject stone = Nail(2).transform.Find("CirkonHolder").GetChild(0).gameObject;
        SC.stikerovanje.ShowStikerCommandHolder(stone);
        SC.stikerovanje.ZoomStiker(-20);
        Assert.Equal(0.31f, stone.transform.localScale.x, 3);
        SC.stikerovanje.ZoomStiker(-20);
        Assert.Equal(0.31f, stone.transform.localScale.x, 3);
        SC.stikerovanje.ZoomStiker(50);
        Assert.Equal(0.124f, stone.transform.localScale.x, 3);
        SC.stikerovanje.ZoomStiker(10);
        Assert.Equal(0.124f, stone.transform.localScale.x, 3);

        // Instantiate names the copy with a "(Clone)" suffix, so the name is set back to "Stiker"
        // before scaling. From 30 it reaches 1, and -40 brings it to 1.48.
        GameObject sticker = Object.Instantiate(Find("Stiker"));
        sticker.name = "Stiker";
        SC.stikerovanje.ShowStikerCommandHolder(sticker);
        SC.stikerovanje.ZoomStiker(30);
        Assert.Equal(1f, sticker.transform.localScale.x, 3);
        SC.stikerovanje.ZoomStiker(-40);
        Assert.Equal(1.48f, sticker.transform.localScale.x, 3);
    }

    [Fact]
    public void StickerSheetCellsAreCountedFromTheTopForTheMeshAndTheList()
    {
        NewDesign();
        // Cell x 2, y 1 maps to sprite 10 in both lists, which matches 8 cells per row (1·8+2). On
        // the nail, the scale is 1/8 = 0.125, the x offset is 2·0.125 = 0.25, and the y offset is
        // 1 − (1+1)·0.125 = 0.75, counted from the top.
        var item = new StikerItem { texOffsetX = 2, texOffsetY = 1 };
        Find("StikerInterface_0").GetComponent<Stiker>().SetStiker(item);
        Assert.Same(SC.menuManager.listOfStickers[10], Find("StikerInterface_0").GetComponent<Image>().sprite);
        Stiker onNail = Object.Instantiate(Find("Stiker")).GetComponent<Stiker>();
        onNail.SetStiker(item);
        Assert.Equal(new Vector2(0.25f, 0.75f), onNail.GetComponent<Renderer>().material.GetTextureOffset("_node_2"));
        Assert.Equal(new Vector2(0.125f, 0.125f), onNail.GetComponent<Renderer>().material.GetTextureScale("_node_2"));
        Find("TopPattern_0").GetComponent<Patern>().SetPatern(new PaternItem { texOffsetX = 2, texOffsetY = 1 });
        Assert.Same(SC.menuManager.listOfPatterns[10], Find("TopPattern_0/Mask/Image").GetComponent<Image>().sprite);
    }

    [Fact]
    public void ARingGoesOnTheChosenFingerIsSelectedAndRemoved()
    {
        // Placing ring item 1 shows RingIndicators, and choosing finger 2 hides them and puts
        // Ring_2 on RingInstanca_2. A tap shows JewelEditHolder, and RemoveJewel empties the ring
        // and hides the holder.
        Open("JEWELS", "RingInterface_0", "RefreshRings");
        Run("click ITEM_1", "call MenuManager.Place");
        Assert.True(Find("RingIndicators").activeSelf);
        Run("call MenuManager.SetRingToFinger 2");
        Assert.False(Find("RingIndicators").activeSelf);
        Jewel ring = Find("RingInstanca_2").GetComponent<Jewel>();
        Assert.Equal("Ring_2", ring.GetJewel().mesh);
        Run("down " + OnScreen(ring.gameObject), "up");
        Assert.True(Find("JewelEditHolder").activeSelf);
        Run("call MenuManager.RemoveJewel");
        Assert.Null(ring.GetJewel());
        Assert.False(Find("JewelEditHolder").activeSelf);
    }

    [Fact]
    public void ALockedItemUnlocksThroughTheRewardStaysUnlockedAndApplies()
    {
        NewDesign();
        // Clicking locked ITEM_4 goes through the reward. The default of 1 in GetInt makes a
        // missing key fail the check for 0. After a refresh, item 4 is no longer locked but item 5
        // still is.
        Run("call ScrollManager.RefreshPolishes", "click ITEM_4");
        var polish = (LakItem)Parser.GetCategoryShop("LAKOVI")[4];
        Assert.Equal(0, PlayerPrefs.GetInt(polish.idLak, 1));
        Assert.Equal(polish.mainColor, Find("Bocica/OPILak").GetComponent<Renderer>().material.GetColor("_BaseColor"));
        Run("call ScrollManager.RefreshPolishes");
        Assert.False(Find("ITEM_4").GetComponent<ScrollItem>().rewardAd);
        Assert.True(Find("ITEM_5").GetComponent<ScrollItem>().rewardAd);
    }

    [Fact]
    public void StickersRhinestonesAndRingsSurviveTheSaveRoundTrip()
    {
        // Puts sticker 0 on nail 2, rhinestone 1 in slot Rhinestone_1 and ring 0 on finger 3, then
        // saves as design 2 and loads it back.
        Open("STICKERS", "StikerInterface_0", "RefreshStickers");
        Run("click ITEM_0", "call MenuManager.SelectCategory CIRKONI", "call MenuManager.OpenCloseChangePlaceBtns Rhinestone_1",
            "call ScrollManager.RefreshRhinestones", "click ITEM_1", "call MenuManager.SelectCategory JEWELS",
            "call MenuManager.OpenCloseChangePlaceBtns RingInterface_0", "call ScrollManager.RefreshRings", "click ITEM_0",
            "call MenuManager.Place", "call MenuManager.SetRingToFinger 3");
        Vector3 stickerAt = Nail(2).transform.Find("StikerHolder").GetChild(0).localPosition;
        Run("call PopUpManager.SaveBeforeFinish", "call PopUpManager.ClickedOk", "wait 1.5",
            "click MyDesignsBtn", "call ScrollItem.LoadSavedDesign on RefBtn(Clone)[2]", "wait 1.5");
        // After loading, the sticker's local position, the Square rhinestone, Ring_1 with the shop
        // item's refraction colour, and an empty finger 2 must all match.
        Assert.Equal(stickerAt, Nail(2).transform.Find("StikerHolder").GetChild(0).localPosition);
        Assert.Equal("Square", Nail(2).transform.Find("CirkonHolder").GetChild(0).GetComponent<Cirkon>().dataItem.mesh);
        Assert.Equal("Ring_1", Find("RingInstanca_3").GetComponent<Jewel>().GetJewel().mesh);
        Assert.Equal(((JewelItem)Parser.GetCategoryShop("JEWELS")[0]).listCirkon[0].refractionColor,
            Find("RingInstanca_3").GetComponent<Jewel>().GetJewel().listCirkon[0].refractionColor);
        Assert.Null(Find("RingInstanca_2").GetComponent<Jewel>().GetJewel());
        Assert.Empty(Player.Errors);
    }
}
