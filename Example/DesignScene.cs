// Scene 1, "Main scene": what the design scene's scripts find by name or have wired in the editor.
// Blank placeholder art: quads for meshes, plain textures. The nails sit where the camera vectors
// of Parser.getCameraVector look (the camera looks along +z), so pointer input hits them.
// Creation order: menus before PopUpManager, ScriptsHolder (Farbanje) before the hand (SakaBase).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build creates every object of the scene in code, and the names and parent chains it gives are
/// what other scripts look up. Renaming an object, or moving it under another parent, can break a
/// lookup that nothing in this class shows.
/// </summary>
public static class DesignScene
{
    // x, y of fingers 1 (thumb) to 5, as Parser's camera vectors for those fingers.
    static readonly Vector2[] fingers = { new Vector2(-2.613155f, -1.362409f), new Vector2(-1.739086f, 0.8391604f), new Vector2(-0.568215f, 1.287473f), new Vector2(1.04478f, 0.9587517f), new Vector2(2.203501f, 0.2333763f) };
    /// <summary>
    /// Index i pairs a nail name with fingers[i]. The nail loop reads both arrays at the same
    /// index, so they must keep the same five entries in the same thumb-to-pinky order.
    /// </summary>
    static readonly string[] nailNames = { "1ThumbEdgeNAIL_OBJ", "2IndexEdgeNAIL_OBJ", "3MiddleEdgeNAIL_OBJ", "4RingEdgeNAIL_OBJ", "5PinkyEdgeNAIL_OBJ" };
    /// <summary>
    /// Each entry becomes a bottle under "All Polishes2". The two Loreal entries share the child
    /// prefix "L", so both get children "LStaklo" and "LLak", while their meshes keep the full
    /// names, such as "LorealPolish_1Staklo".
    /// </summary>
    static readonly string[] polishes = { "ChinaGlaze", "DeborahLippmann", "Essie", "MAC", "Maybeline", "OPI", "Rescue", "Rimmel", "Zoya", "LorealPolish_1", "LorealPolish_2" };
    // where StikerManager's start position, in holder space, lands on the nail's centre
    static readonly Vector3 holderOffset = new Vector3(-0.1082497f, -1.2429569f, -0.1245143f);

    /// <summary>
    /// Build runs in this order: canvas and menus, pop-ups, coloring and list UI, the world, the
    /// scripts on ScriptsHolder, MenuManager's fields, the hand, and then the button wiring. The
    /// wiring comes last because its listeners target components (mm, popUpManager, scrollManager,
    /// RotacijaRuke) that must already exist.
    /// </summary>
    public static void Build()
    {
        // --- canvas and menus ---
        Transform canvas = Kit.Ui("MainCanvas", null, 1920, 1080, typeof(Canvas)).transform;
        Menu transitionMenu = Kit.Menu("TransitionMenu", canvas);
        Menu skinMenu = Kit.Menu("SkinColorMenu", canvas);
        Menu nailMenu = Kit.Menu("NailMenu", canvas);
        Menu coloringMenu = Kit.Menu("ColoringMenu", canvas);
        Menu scrollMenu = Kit.Menu("ScrollMenu", canvas);
        Menu photoMenu = Kit.Menu("PhotoMenu", canvas);
        Menu shareImageMenu = Kit.Menu("ShareImageMenu", canvas);
        // The pop-ups are built here but wired only near the end, through popUps.Wire, once
        // popUpManager and mm exist.
        PopUps popUps = PopUps.Build(canvas);
        // The nested calls run innermost first. This builds the chain
        // Canvas/OtherPartsOfMenu/BottomMenu/UnlockAllIOS/Price/Text, and each new object's
        // transform becomes the parent of the next, ending in an empty Text.
        Kit.Text("Text", Kit.Ui("Price", Kit.Ui("UnlockAllIOS", Kit.Ui("BottomMenu", Kit.Ui("OtherPartsOfMenu", Kit.Ui("Canvas", canvas, 1920, 1080).transform, 1920, 1080).transform, 1920, 200).transform, 200, 80).transform, 100, 40).transform, "");
        GameObject blic = Kit.Ui("Blic", canvas, 1920, 1080, typeof(Image), typeof(Blic));
        // With alpha 0, the full-screen Blic image starts invisible and only shows once something
        // raises its alpha.
        blic.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        Transform coloring = coloringMenu.transform;
        GameObject categories = Kit.Ui("Categories", coloring, 1920, 120, typeof(Animator));
        GameObject brushes = Kit.Ui("Brushes", coloring, 200, 800, typeof(Animator));
        GameObject bocicaHolder = Kit.Go("BocicaHolder", coloring, typeof(Animator));
        GameObject bocica = Kit.Go("Bocica", bocicaHolder.transform);
        // The three bottle parts are created with no mesh. Only the names and the hierarchy under
        // Bocica are set here.
        foreach (string part in new[] { "OPILak", "OPIStaklo", "poklopac" }) Kit.MeshObject(part, bocica.transform, null);

        // the first items' slots: patterns, stickers, rhinestones, rings (each opens Place/Change)
        List<GameObject> slots = new List<GameObject>();
        // Each slot gets an Animator and a Button, plus the caller's components. Each is also
        // appended to slots, so the later loop gives every slot its click listener and its Place
        // and Change buttons.
        GameObject Slot(string name, params System.Type[] components)
        {
            GameObject g = Kit.Ui(name, coloring, 120, 120, new[] { typeof(Animator), typeof(Button) }.Concat(components).ToArray());
            slots.Add(g);
            return g;
        }
        // The order matters: index 0 becomes mm.patternTopBtn and index 1 becomes
        // mm.patternBottomBtn.
        GameObject[] patterns = { Slot("TopPattern_0", typeof(Patern)), Slot("BottomPattern_1", typeof(Patern)) };
        foreach (GameObject p in patterns) Kit.Ui("Image", Kit.Ui("Mask", p.transform, 100, 100).transform, 100, 100, typeof(Image));
        // The stickers, rhinestones and rings each get three slots with suffixes 0 to 2.
        // MenuManager's numbered fields 1 to 3 take them in that order.
        GameObject[] stickerSlots = Enumerable.Range(0, 3).Select(i => Slot("StikerInterface_" + i, typeof(Image), typeof(Stiker))).ToArray();
        GameObject[] rhinestoneSlots = Enumerable.Range(0, 3).Select(i => Slot("Rhinestone_" + i, typeof(MeshFilter), typeof(MeshRenderer), typeof(Cirkon))).ToArray();
        // RingParts adds the RingWithStone and Rhinestone children first, and only afterwards is
        // Jewel attached to each ring slot.
        GameObject[] ringSlots = Enumerable.Range(0, 3).Select(i => RingParts(Slot("RingInterface_" + i))).ToArray();
        foreach (GameObject r in ringSlots) r.AddComponent<Jewel>();

        // These three holders are handed to MenuManager as jewelEditComandHolder,
        // stickerEditComandHolder and ringIndicators.
        GameObject stickerEdit = Kit.Ui("StickerEditHolder", coloring, 300, 100);
        GameObject jewelEdit = Kit.Ui("JewelEditHolder", coloring, 100, 100);
        GameObject ringIndicators = Kit.Ui("RingIndicators", coloring, 800, 100);
        Transform copyPanel = Kit.Ui("CopyPanel", coloring, 1920, 1080).transform;
        Transform copyBtns = Kit.Ui("CopyBtns", copyPanel, 1920, 1080).transform;

        // the item list: Scroll / Viewport / Content / RefBtn (the template ScrollItem finds its parts in)
        GameObject scroll = Kit.Ui("Scroll", scrollMenu.transform, 1600, 300, typeof(ScrollRect));
        // Content (4000 wide) is wider than the 1600-wide viewport, which leaves room for
        // horizontal scrolling. The HorizontalLayoutGroup lines up the items put under it.
        RectTransform content = (RectTransform)Kit.Ui("Content", Kit.Ui("Viewport", scroll.transform, 1600, 300).transform, 4000, 300, typeof(HorizontalLayoutGroup)).transform;
        scroll.GetComponent<ScrollRect>().content = content;
        // RefBtn is the list-item template given to ScrollManager as refToScrollBtn. Its children
        // are the named parts an item can show.
        GameObject refBtn = Kit.Ui("RefBtn", content, 250, 250, typeof(Image), typeof(Button), typeof(ScrollItem));
        refBtn.GetComponent<Button>().onClick.AddPersistentListener(refBtn.GetComponent<ScrollItem>(), "OnScrollItemClick");
        GameObject lak = Kit.Ui("Lak", refBtn.transform, 200, 200);
        GameObject preview = Kit.Go("Bocica", lak.transform);
        foreach (string part in new[] { "ChinaGlazeLak", "ChinaGlazeStaklo", "poklopac" }) Kit.MeshObject(part, preview.transform, null);
        RingParts(Kit.Go("RingInstanca", Kit.Ui("Ring", refBtn.transform, 200, 200).transform));
        Kit.MeshObject("Rhinestone", Kit.Go("RhinestonesInstanca", Kit.Ui("Rhinestone", refBtn.transform, 200, 200).transform).transform, null);
        Kit.Ui("Image", Kit.Ui("Sticker", refBtn.transform, 200, 200).transform, 200, 200, typeof(Image));
        Kit.Ui("Image", Kit.Ui("Mask", Kit.Ui("Pattern", refBtn.transform, 200, 200).transform, 200, 200).transform, 200, 200, typeof(Image));
        Kit.Ui("Reward", refBtn.transform, 200, 200, typeof(Image));
        Kit.Ui("Image", refBtn.transform, 200, 200, typeof(Image));
        // This loop visits only RefBtn's direct children (Lak, Ring, Rhinestone, Sticker, Pattern,
        // Reward, Image), so the template starts with every part hidden while their own children
        // stay as they were.
        foreach (Transform part in refBtn.transform) part.gameObject.SetActive(false);
        // The LazyLoadManager gets an empty list rather than null, on the template and on the
        // Scroll alike.
        refBtn.AddComponent<LazyLoadManager>().listOfImagesForDisable = new List<Image>();
        // The template itself is hidden, so it never shows up as an item of the list.
        refBtn.SetActive(false);
        scroll.AddComponent<LazyLoadManager>().listOfImagesForDisable = new List<Image>();

        GameObject poses = Kit.Ui("Poses", photoMenu.transform, 1920, 200, typeof(Animator));
        Image shareImage = Kit.Ui("ShareImage", shareImageMenu.transform, 1600, 900, typeof(Image)).GetComponent<Image>();
        // Host's "ui" command needs an enabled EventSystem. Without one it prints that the pointer
        // is ignored.
        new GameObject("EventSystem", typeof(EventSystem));

        // --- the world: cameras, light, backdrop, mesh libraries, templates ---
        GameObject mainCamera = Kit.Go("Main Camera", null, typeof(Camera), typeof(AnimationSaka));
        // This tag is what makes Camera.main resolve to this camera, which Host.Show uses for its
        // screen= coordinates.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(-4.798257f, 0, -17.00039f);
        GameObject canvasCamera = Kit.Go("CanvasCamera", null, typeof(Camera));
        canvasCamera.GetComponent<Camera>().orthographic = true;
        canvasCamera.transform.position = new Vector3(0, 0, -100);
        // ThumbCamera copies the main camera's position only once, here. Later moves of the main
        // camera do not carry over.
        Kit.Go("ThumbCamera", null, typeof(Camera)).transform.position = mainCamera.transform.position;
        Kit.Go("Directional light", null, typeof(Light), typeof(Animation));
        // At z 50, the 200x200 WorldSphere quad lies beyond the hand (z near 0) along the main
        // camera's +z view.
        Kit.MeshObject("WorldSphere", null, Kit.Quad(200, 200, "WorldSphere")).transform.position = new Vector3(0, 0, 50);
        GameObject waterMark = Kit.Go("WatherMark", null, typeof(SpriteRenderer));
        waterMark.GetComponent<SpriteRenderer>().enabled = false;

        // At z 500, the mesh library sits far out along +z, well away from the hand.
        Transform library = Kit.Go("MeshLibrary", null).transform;
        library.position = new Vector3(0, 0, 500);
        Transform shapes = Kit.Go("HolderNoktiMesh", library).transform;
        // NailShape(k) varies its quad as width 0.7+0.02·(k mod 4) and length 1.0+0.05·k. So New1
        // is 0.72x1.05, New4 is 0.70x1.20, and New11 is 0.76x1.55: the width cycles while the
        // length grows.
        for (int k = 1; k <= 11; k++) Kit.MeshObject("New" + k, shapes, NailShape(k));
        Transform rings = Kit.Go("RingsMesh", library).transform;
        foreach (string r in new[] { "Ring_1", "Ring_2", "Ring_3" }) Kit.MeshObject(r, rings, Kit.Quad(0.9f, 0.3f, r));
        Transform stones = Kit.Go("RhinestonesMesh", library).transform;
        foreach (string s in new[] { "Round", "Square", "Heart", "Star", "Drop" }) Kit.MeshObject(s, stones, Kit.Quad(0.6f, 0.6f, s));
        Transform allPolishes = Kit.Go("All Polishes2", library).transform;
        foreach (string p in polishes)
        {
            Transform bottle = Kit.Go(p, allPolishes).transform;
            string prefix = p.StartsWith("LorealPolish") ? "L" : p;
            Kit.MeshObject(prefix + "Staklo", bottle, Kit.Quad(0.5f, 1, p + "Staklo"));
            Kit.MeshObject(prefix + "Lak", bottle, Kit.Quad(0.4f, 0.8f, p + "Lak"));
        }
        // Eleven cap meshes, poklopac_1 to poklopac_11, sit directly under MeshLibrary.
        for (int k = 1; k <= 11; k++) Kit.MeshObject("poklopac_" + k, library, Kit.Quad(0.3f, 0.4f, "poklopac_" + k));

        // The sticker template is on layer 10. Its collider is only 0.02 deep, matching the flat
        // 0.4 quad.
        GameObject stikerTemplate = Kit.MeshObject("Stiker", null, Kit.Quad(0.4f, 0.4f, "Stiker"), typeof(BoxCollider), typeof(Stiker), typeof(LastRotation));
        stikerTemplate.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.02f);
        stikerTemplate.layer = 10;
        GameObject cirkonTemplate = Kit.MeshObject("Cirkon", null, Kit.Quad(0.6f, 0.6f, "Cirkon"), typeof(BoxCollider), typeof(Cirkon), typeof(LastRotation));
        cirkonTemplate.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.05f);
        // The rhinestone template is parked at y -100 and scaled to 0.25, and it also goes on
        // layer 10.
        cirkonTemplate.transform.position = new Vector3(0, -100, 0);
        cirkonTemplate.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        cirkonTemplate.layer = 10;

        // --- the scripts ---
        GameObject holder = Kit.Go("ScriptsHolder", null, typeof(Animation));
        Camera kamera = mainCamera.GetComponent<Camera>();
        StikerManager stikerManager = holder.AddComponent<StikerManager>();
        stikerManager.stiker = stikerTemplate;
        stikerManager.cirkon = cirkonTemplate;
        Farbanje farbanje = holder.AddComponent<Farbanje>();
        farbanje.kamera = kamera;
        // Farbanje gets two blank textures, 512x512 and 256x256, and a 1024x1024 brush texture
        // filled with a single grey.
        farbanje.teksturaFarbe = new Texture2D(512, 512) { name = "TexCrtanje" };
        farbanje.teksturaFarbeMaskaSljokice = new Texture2D(256, 256) { name = "TexMaskaSljokice" };
        farbanje.teksturaCetkice = Plain(1024, 1024, new Color32(128, 128, 128, 255), "Brushes");
        farbanje.isTackastaPecat = true;
        FarbanjeManager farbanjeManager = holder.AddComponent<FarbanjeManager>();
        holder.AddComponent<Jewelovanje>().kamera = kamera;
        holder.AddComponent<Stikerovanje>().kamera = kamera;
        holder.AddComponent<ModeManager>();
        ScrollManager scrollManager = holder.AddComponent<ScrollManager>();
        scrollManager.refToScrollBtn = refBtn.transform;
        PopUpManager popUpManager = holder.AddComponent<PopUpManager>();
        holder.AddComponent<AdManager>();
        holder.AddComponent<DoOnMainThread>();

        // MenuManager lives on its own object. Its fields are filled from objects created above.
        MenuManager mm = Kit.Go("MenuManager", null).AddComponent<MenuManager>();
        mm.transitionMenu = transitionMenu;
        mm.coloringMenu = coloringMenu;
        mm.scrollMenu = scrollMenu;
        mm.shareImageMenu = shareImageMenu;
        mm.firstMenuToShow = skinMenu;
        mm.bocica = bocica;
        mm.patternTopBtn = patterns[0];
        mm.patternBottomBtn = patterns[1];
        mm.stickerBtn1 = stickerSlots[0]; mm.stickerBtn2 = stickerSlots[1]; mm.stickerBtn3 = stickerSlots[2];
        mm.rhinestoneBtn1 = rhinestoneSlots[0]; mm.rhinestoneBtn2 = rhinestoneSlots[1]; mm.rhinestoneBtn3 = rhinestoneSlots[2];
        mm.ring1 = ringSlots[0]; mm.ring2 = ringSlots[1]; mm.ring3 = ringSlots[2];
        // Sheet cuts 1024/8 = 128-pixel cells, which gives 64 sticker sprites. The patterns use 4,
        // giving 16 sprites of 256 pixels.
        mm.listOfStickers = Sheet(Plain(1024, 1024, new Color32(0, 0, 0, 0), "Stickers"), 8);
        mm.listOfPatterns = Sheet(Plain(1024, 1024, new Color32(255, 255, 255, 255), "Patterns"), 4);
        mm.categoryAnimator = categories.GetComponent<Animator>();
        mm.brushesAnimator = brushes.GetComponent<Animator>();
        mm.posesAnim = poses.GetComponent<Animator>();
        mm.imageForShare = shareImage;
        mm.copyBtnsHolder = copyBtns.gameObject;
        mm.jewelEditComandHolder = jewelEdit;
        mm.stickerEditComandHolder = stickerEdit;
        mm.ringIndicators = ringIndicators;
        // Until something else is chosen, the current Change/Place slot is the first sticker slot.
        mm.currentChangePlaceBtn = stickerSlots[0];

        LanguageManager languageManager = Kit.Go("LanguageManager", null).AddComponent<LanguageManager>();
        SoundManager soundManager = Kit.Go("SoundManager", null).AddComponent<SoundManager>();
        MenuScene.Sounds(soundManager);
        // The mute and unmute lists start empty rather than null.
        soundManager.muteButtons = new List<GameObject>();
        soundManager.unmuteButtons = new List<GameObject>();

        // --- the hand: 3DHand / femaleHand / Nails / nail / Shapes / NewK, and the ring slots ---
        GameObject hand = Kit.Go("3DHand", null, typeof(Animator), typeof(RotacijaRuke));
        hand.GetComponent<RotacijaRuke>().mainCamera = kamera;
        // The hand quad is 6x4 but its collider is only 2.5 high. The hand sits on layer 15,
        // offset from 3DHand by (-0.2, -4, 0.3).
        GameObject femaleHand = Kit.MeshObject("femaleHand", hand.transform, Kit.Quad(6, 4, "femaleHand"), typeof(BoxCollider), typeof(SakaBase));
        femaleHand.transform.localPosition = new Vector3(-0.2f, -4, 0.3f);
        femaleHand.GetComponent<BoxCollider>().size = new Vector3(6, 2.5f, 0.5f);
        femaleHand.layer = 15;
        Transform nails = Kit.Go("Nails", femaleHand.transform).transform;
        // This loop makes one nail per finger. Only fingers 2 to 5 also get a ring, because the
        // thumb (i 0) skips the ring part.
        for (int i = 0; i < 5; i++)
        {
            // Each nail starts with shape New1 on layer 9. Its world x and y come from fingers[i]
            // with z at 0, so it lies where the camera vectors for that finger point.
            GameObject nail = Kit.MeshObject(nailNames[i], nails, NailShape(1), typeof(MeshCollider), typeof(NokatBase));
            nail.transform.position = new Vector3(fingers[i].x, fingers[i].y, 0);
            nail.layer = 9;
            Transform shapeHolder = Kit.Go("Shapes", nail.transform).transform;
            for (int k = 1; k <= 11; k++)
            {
                // Each shape's MeshCollider uses its own MeshFilter's mesh, so hits follow that
                // shape's outline. The shapes are on layer 8 and sit 0.001 nearer the camera than
                // the nail.
                GameObject shape = Kit.MeshObject("New" + k, shapeHolder, NailShape(k), typeof(MeshCollider));
                shape.GetComponent<MeshCollider>().sharedMesh = shape.GetComponent<MeshFilter>().mesh;
                shape.GetComponent<Renderer>().sharedMaterial = new Material((Shader)null) { name = "NailShape" };
                shape.transform.localPosition = new Vector3(0, 0, -0.001f);
                shape.layer = 8;
                // Only New1 starts active, which matches the NailShape(1) mesh the nail itself
                // carries.
                shape.SetActive(k == 1);
            }
            // StikerHolder and CirkonHolder share holderOffset, so both placements start at the
            // nail's centre.
            Kit.Go("StikerHolder", nail.transform).transform.localPosition = holderOffset;
            Kit.Go("CirkonHolder", nail.transform).transform.localPosition = holderOffset;
            if (i == 0) continue;
            // The rings are named RingInstanca_0 to _3 for fingers 2 to 5, which matches the four
            // Finger_0 to _3 buttons of SetRingToFinger.
            GameObject ring = RingParts(Kit.Go("RingInstanca_" + (i - 1), hand.transform, typeof(BoxCollider)));
            ring.AddComponent<Jewel>();
            // Each ring sits 1.2 below its nail and 0.1 nearer the camera, on layer 16 with a
            // 0.9x0.4x0.4 collider.
            ring.transform.position = new Vector3(fingers[i].x, fingers[i].y - 1.2f, -0.1f);
            ring.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.4f, 0.4f);
            ring.layer = 16;
        }

        // --- buttons wired to the scripts ---
        popUps.Wire(popUpManager, mm);

        // This makes four skin buttons passing 0 to 3, and eleven shape buttons passing "New1" to
        // "New11", the names of each nail's Shapes children.
        for (int s = 0; s < 4; s++) Kit.Button("Skin_" + s, skinMenu.transform, mm, "SetSkinColor", s);
        for (int k = 1; k <= 11; k++) Kit.Button("Shape_New" + k, skinMenu.transform, mm, "SetNailShape", "New" + k);
        Kit.Button("NextBtn", skinMenu.transform, mm, "ShowMenu", nailMenu);
        Kit.Text("_Polishes", Kit.Button("EditBtn", nailMenu.transform, mm, "ShowColoringPanel").transform, "Polishes");
        Kit.Text("_Save", Kit.Button("SaveBtn", nailMenu.transform, popUpManager, "SaveBeforeFinish").transform, "Save");
        Kit.Text("_Photo", Kit.Button("PhotoBtn", nailMenu.transform, mm, "ShowMenu", photoMenu).transform, "Photo");

        // Each pair gives the category key, passed to SelectCategory and shown as the button text,
        // and the name of the label object.
        foreach (var (cat, label) in new[] { ("LAKOVI", "_Polishes"), ("STICKERS", "_Stickers"), ("CIRKONI", "_Rhinestones"), ("JEWELS", "_Rings") })
            Kit.Text(label, Kit.Button("Cat_" + cat, categories.transform, mm, "SelectCategory", cat).transform, cat);
        // The array has six entries so that brush[b] can be indexed 1 to 5 directly. brush[0]
        // stays null.
        GameObject[] brush = new GameObject[6];
        for (int b = 1; b <= 5; b++)
        {
            brush[b] = Kit.Button("Brush_" + b, brushes.transform).gameObject;
            brush[b].AddComponent<Animator>();
            brush[b].GetComponent<Button>().onClick.AddPersistentListener(mm, "SetBrushSize", brush[b]);
            Kit.Ui("Color", brush[b].transform, 60, 60, typeof(Image));
        }
        // The Large, Medium and Small buttons hang under brush 3, which becomes
        // mm.cetkicaTackasta.
        Transform pointSizes = Kit.Ui("Holder", brush[3].transform, 200, 60).transform;
        foreach (string size in new[] { "Large", "Medium", "Small" })
        {
            Button sizeBtn = Kit.Button(size, pointSizes);
            sizeBtn.onClick.AddPersistentListener(mm, "SetBrushSize", sizeBtn.gameObject);
            Kit.Ui("Selected", sizeBtn.transform, 60, 60, typeof(Image));
        }
        // Index to field: 1 is cetkicaSmall, 2 is cetkicaMedium, 3 is cetkicaTackasta, 4 is
        // cetkicaSprej and 5 is cetkicaLarge. Brush 5 starts as the clicked one.
        mm.cetkicaSmall = brush[1]; mm.cetkicaMedium = brush[2]; mm.cetkicaTackasta = brush[3]; mm.cetkicaSprej = brush[4]; mm.cetkicaLarge = brush[5];
        mm.currentBrushClicked = brush[5];

        Kit.Button("PolishListBtn", coloring, scrollManager, "RefreshPolishes");
        foreach (GameObject slot in slots)
        {
            slot.GetComponent<Button>().onClick.AddPersistentListener(mm, "OpenCloseChangePlaceBtns", slot);
            Kit.Text("_Place", Kit.Button("PlaceBtn", slot.transform, mm, "Place").transform, "Place");
            // The refresh method is picked by name prefix, checked in this order.
            // "StikerInterface_1" gives RefreshStickers, "Rhinestone_0" gives RefreshRhinestones,
            // "RingInterface_2" gives RefreshRings, and anything else (the two pattern slots)
            // gives RefreshPatterns.
            string refresh = slot.name.StartsWith("StikerInterface") ? "RefreshStickers" : slot.name.StartsWith("Rhinestone") ? "RefreshRhinestones" : slot.name.StartsWith("Ring") ? "RefreshRings" : "RefreshPatterns";
            Kit.Button("ChangeBtn", slot.transform, scrollManager, refresh);
        }
        mm.undoBtn = Kit.Button("UndoBtn", coloring, mm, "Undo").gameObject;
        mm.resetBtn = Kit.Button("ResetBtn", coloring, mm, "Reset").gameObject;
        Kit.Text("_Reset", mm.resetBtn.transform, "Reset");
        mm.resetAll = Kit.Button("ResetAllBtn", coloring, mm, "ResetAll").gameObject;
        Kit.Text("_ResetAll", mm.resetAll.transform, "Reset all");
        mm.copyBtn = Kit.Button("CopyBtn", coloring, mm, "Copy").gameObject;
        Kit.Text("_Copy", mm.copyBtn.transform, "Copy");
        // Only ZoomOutBtn goes into zoomBtns. The five ZoomFinger buttons, passing 1 to 5, are not
        // in the list.
        mm.zoomBtns = new List<GameObject> { Kit.Button("ZoomOutBtn", coloring, mm, "ZoomOut").gameObject };
        for (int f = 1; f <= 5; f++) Kit.Button("ZoomFinger_" + f, coloring, mm, "Zoom", f);
        Kit.Button("ResetRotateBtn", coloring, hand.GetComponent<RotacijaRuke>(), "ResetRotate");
        Kit.Text("_Back", Kit.Button("BackBtn", coloring, mm, "ShowPreviousMenu").transform, "Back");

        // RotateBtn and ScaleBtn get no listener here.
        Kit.Button("RotateBtn", stickerEdit.transform);
        Kit.Button("ScaleBtn", stickerEdit.transform);
        Kit.Button("CopyStickerBtn", stickerEdit.transform, mm, "CopySticker");
        Kit.Button("RemoveStickerBtn", stickerEdit.transform, mm, "RemoveSticker");
        Kit.Button("RemoveJewelBtn", jewelEdit.transform, mm, "RemoveJewel");
        for (int r = 0; r < 4; r++) Kit.Button("Finger_" + r, ringIndicators.transform, mm, "SetRingToFinger", r);
        for (int f = 1; f <= 5; f++)
        {
            Button copy = Kit.Button("Copy_" + f, copyBtns);
            copy.gameObject.AddComponent<Animator>();
            // Copy_1 to Copy_5 sit 200 apart along x: f 1 is at -400 and f 5 at 400.
            copy.transform.localPosition = new Vector3(-600 + 200 * f, 0, 0);
            copy.onClick.AddPersistentListener(mm, "CopyFromFinger", copy.gameObject);
            // Each copy button has a Paste child whose LineRenderer starts disabled.
            Kit.Go("Paste", copy.transform, typeof(LineRenderer), typeof(CopyDugme)).GetComponent<LineRenderer>().enabled = false;
        }
        Kit.Button("CloseCopyBtn", copyPanel, mm, "CloseCopy");

        // ScrollBackBtn carries four listeners, added in this order: CloseMenu(scrollMenu),
        // ClearScrolls, OpenLastCategory and ShowBanner.
        mm.scrollButtonBack = Kit.Button("ScrollBackBtn", scrollMenu.transform, mm, "CloseMenu", scrollMenu);
        mm.scrollButtonBack.onClick.AddPersistentListener(scrollManager, "ClearScrolls");
        mm.scrollButtonBack.onClick.AddPersistentListener(mm, "OpenLastCategory");
        mm.scrollButtonBack.onClick.AddPersistentListener(mm, "ShowBanner");

        // The four pose buttons and the four background buttons share the Poses container. Each
        // passes its own object to SetPose or SetBackground.
        for (int p = 1; p <= 4; p++)
        {
            Button pose = Kit.Button("Pose_" + p, poses.transform);
            pose.onClick.AddPersistentListener(mm, "SetPose", pose.gameObject);
            Button back = Kit.Button("Background_" + p, poses.transform);
            back.onClick.AddPersistentListener(mm, "SetBackground", back.gameObject);
        }
        Kit.Button("PosesBtn", photoMenu.transform, mm, "ShowPosesBtns");
        Kit.Button("BackgroundsBtn", photoMenu.transform, mm, "ShowBackgroundsBtns");
        Kit.Text("_Photo", Kit.Button("CreatePhotoBtn", photoMenu.transform, mm, "CreatePhoto").transform, "Photo");
        Kit.Text("_Back", Kit.Button("PhotoBackBtn", photoMenu.transform, mm, "ShowPreviousMenu").transform, "Back");
        Kit.Text("_Share", Kit.Button("ShareBackBtn", shareImageMenu.transform, mm, "ShowPreviousMenu").transform, "Share");
    }

    // a ring's two parts, as Jewel finds them
    static GameObject RingParts(GameObject ring)
    {
        // Both ring parts are created with no mesh. They give the ring only its two named
        // children.
        Kit.MeshObject("RingWithStone", ring.transform, null);
        Kit.MeshObject("Rhinestone", ring.transform, null);
        return ring;
    }

    // the eleven nail shapes: quads a little wider or longer each
    static Mesh NailShape(int k) => Kit.Quad(0.7f + 0.02f * (k % 4), 1.0f + 0.05f * k, "New" + k);

    /// <summary>
    /// The pixel array has width·height entries, all set to the same color. A 1024x1024 texture
    /// takes 1,048,576 of them.
    /// </summary>
    static Texture2D Plain(int width, int height, Color32 color, string name)
    {
        var t = new Texture2D(width, height) { name = name };
        t.SetPixels32(Enumerable.Repeat(color, width * height).ToArray());
        return t;
    }

    // a square sheet cut into n x n sprites
    static List<Sprite> Sheet(Texture2D sheet, int n)
    {
        // The cell size is the width divided by n, using integer division. The height is not read,
        // so a non-square sheet would be cut as if it were square.
        int cell = sheet.width / n;
        // Sprite i takes column i mod n and row i / n, counted from the texture's bottom-left.
        // With n 8, sprite 9 is the 128x128 cell at (128, 128).
        return Enumerable.Range(0, n * n).Select(i => Sprite.Create(sheet, new Rect(i % n * cell, i / n * cell, cell, cell), new Vector2(0.5f, 0.5f))).ToList();
    }
}
