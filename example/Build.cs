using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// Small builders the scenes share: objects, UI graphics and buttons, static boxes, placeholder assets.
public static class Build
{
    public const int uiLayer = 5, playerLayer = 8, enemyLayer = 9, groundLayer = 10, mapLayer = 11;

    // A GameObject under parent (may be null) at a world position.
    public static GameObject Node(string name, Transform parent, Vector3 position = default, int layer = 0)
    {
        var node = new GameObject(name);
        node.layer = layer;
        node.transform.SetParent(parent);
        node.transform.position = position;
        return node;
    }

    public static T Add<T>(string name, Transform parent, Vector3 position = default, int layer = 0) where T : Component
    {
        return Node(name, parent, position, layer).AddComponent<T>();
    }

    // A UI object (RectTransform); inactive when active is false.
    public static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var panel = Node(name, parent, default, uiLayer);
        panel.AddComponent<RectTransform>();
        panel.SetActive(active);
        return panel;
    }

    // Image or Text with the CanvasRenderer every UI graphic has (UIFader fades those).
    public static T Graphic<T>(string name, Transform parent) where T : Graphic
    {
        var graphic = Panel(name, parent).AddComponent<T>();
        graphic.gameObject.AddComponent<CanvasRenderer>();
        return graphic;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Graphic<Text>(name, parent);
        t.text = text;
        return t;
    }

    // Image + Button, with a "label" Text child when label is given; onClick may be null.
    public static Button Button(string name, Transform parent, Action onClick, string label = null)
    {
        var image = Graphic<Image>(name, parent);
        image.sprite = Sprite();
        var button = image.gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(() => onClick());
        if (label != null) Text("label", image.transform, label);
        return button;
    }

    // A static box (ground, platform, wall): its scale is the collider size.
    public static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, int layer = groundLayer)
    {
        var box = Node(name, parent, center, layer);
        box.transform.localScale = new Vector3(size.x, size.y, size.z == 0f ? 1f : size.z);
        box.AddComponent<SpriteRenderer>().sprite = Sprite();
        return box.AddComponent<BoxCollider>();
    }

    // A number as show prints it.
    public static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    // A point on the game's plane.
    public static string At(Vector3 p) => F(p.x) + ", " + F(p.y);

    public static Sprite Sprite() => new Sprite(new Rect(64f, 64f));

    public static AudioClip Clip(string name) => new AudioClip(name);

    // Takes a built object out of the scene as a prefab under path.
    public static T Prefab<T>(string path, T asset) where T : UnityEngine.Object
    {
        EngineHost.RegisterResource(path, asset);
        return asset;
    }
}
