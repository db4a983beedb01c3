// Helpers for building the scenes' objects as the editor would hold them (blank placeholder art).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each helper makes a new GameObject with the listed components and returns it or one of its
/// components, so callers can wire the result straight away.
/// </summary>
public static class Kit
{
    /// <summary>
    /// Passes the component types straight to the GameObject constructor. A null parent leaves the
    /// object at the scene root. SetParent with false keeps the object's local position, rotation
    /// and scale rather than its world ones.
    /// </summary>
    public static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// RectTransform is put first in the list so the object's transform is built as a
    /// RectTransform; the cast on the next line relies on that. Width and height go into sizeDelta.
    /// </summary>
    public static GameObject Ui(string name, Transform parent, float width, float height, params Type[] components)
    {
        GameObject g = Go(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
        return g;
    }

    /// <summary>
    /// Builds a full-screen 1920x1080 panel with an Animator, a CanvasGroup and a Menu, and returns
    /// the Menu component.
    /// </summary>
    public static Menu Menu(string name, Transform parent) =>
        Ui(name, parent, 1920, 1080, typeof(Animator), typeof(CanvasGroup), typeof(Menu)).GetComponent<Menu>();

    /// <summary>
    /// Builds a 300x60 Text under parent and sets its string.
    /// </summary>
    public static Text Text(string name, Transform parent, string text)
    {
        Text t = Ui(name, parent, 300, 60, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    // A button wired in the inspector to target.method (with a fixed argument, if any).
    public static Button Button(string name, Transform parent, UnityEngine.Object target = null, string method = null, object argument = null)
    {
        // Builds a 200x80 button. A listener is added only when target is non-null, so a button
        // made without one has no inspector wiring. The method name and argument are passed on
        // unchecked.
        Button b = Ui(name, parent, 200, 80, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (target != null) b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    /// <summary>
    /// Builds a sprite that covers a whole new blank texture (4x4 by default), with its pivot at
    /// the centre.
    /// </summary>
    public static Sprite Sprite(string name, int width = 4, int height = 4) =>
        UnityEngine.Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));

    // A quad facing the camera (-z), centred on the object, UVs 0..1.
    public static Mesh Quad(float width, float height, string name = "Quad") => new Mesh
    {
        name = name,
        vertices = new[] { new Vector3(-width / 2, -height / 2, 0), new Vector3(-width / 2, height / 2, 0), new Vector3(width / 2, height / 2, 0), new Vector3(width / 2, -height / 2, 0) },
        uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) },
        triangles = new[] { 0, 1, 2, 2, 3, 0 }
    };

    /// <summary>
    /// MeshFilter and MeshRenderer come before the extra types. The mesh is assigned to the
    /// filter's mesh property.
    /// </summary>
    public static GameObject MeshObject(string name, Transform parent, Mesh mesh, params Type[] more)
    {
        GameObject g = Go(name, parent, new[] { typeof(MeshFilter), typeof(MeshRenderer) }.Concat(more).ToArray());
        g.GetComponent<MeshFilter>().mesh = mesh;
        return g;
    }
}

// The pop-up and the alert that both scenes have, and their wiring: made with the menus (before
// PopUpManager's Awake), wired once PopUpManager and MenuManager exist.
public sealed class PopUps
{
    /// <summary>
    /// Filled by Build and read by Wire, so Build must run first on the same instance.
    /// </summary>
    Menu menu;
    Text text, alertText;
    GameObject facebookImage;
    Animator alert;

    /// <summary>
    /// Creates only scene objects; nothing is connected to a script yet.
    /// </summary>
    public static PopUps Build(Transform canvas)
    {
        // The menu is created first because the text and the Facebook image are parented under its
        // transform.
        var p = new PopUps { menu = Kit.Menu("PopUpMenu", canvas) };
        p.text = Kit.Text("PopUpText", p.menu.transform, "");
        p.facebookImage = Kit.Ui("FacebookImage", p.menu.transform, 100, 100, typeof(Image));
        // The alert hangs off the canvas rather than the pop-up menu, so it can show while the
        // menu is closed; its text goes under the alert.
        p.alert = Kit.Ui("Alert", canvas, 800, 120, typeof(Animator)).GetComponent<Animator>();
        p.alertText = Kit.Text("AlertText", p.alert.transform, "");
        return p;
    }

    /// <summary>
    /// The OK and Cancel buttons are made here rather than in Build because their listeners need
    /// popUpManager as the target.
    /// </summary>
    public void Wire(PopUpManager popUpManager, MenuManager menuManager)
    {
        popUpManager.popUpMenu = menu;
        popUpManager.popUpText = text;
        popUpManager.facebookImage = facebookImage;
        // OK calls ClickedOk and Cancel calls ClosePopUp; each button gets a child Text label.
        popUpManager.ok = Kit.Button("OkBtn", menu.transform, popUpManager, "ClickedOk").gameObject;
        Kit.Text("_Ok", popUpManager.ok.transform, "OK");
        popUpManager.cancel = Kit.Button("CancelBtn", menu.transform, popUpManager, "ClosePopUp").gameObject;
        Kit.Text("_Cancel", popUpManager.cancel.transform, "Cancel");
        menuManager.alertAnim = alert;
        menuManager.textOfAlert = alertText;
        // These four MenuManager fields get empty collections instead of being left unassigned.
        menuManager.disabledObjects = new GameObject[0];
        menuManager.testBtns = new List<GameObject>();
        menuManager.listOfFbHoldersType1 = new List<GameObject>();
        menuManager.zoomBtns = new List<GameObject>();
    }
}
