/*
 * Static helpers that create named GameObjects under an optional parent and attach components to
 * them; Make, Btn, Txt and Img all go through Obj, so every object is parented with
 * worldPositionStays false and keeps its local position, rotation and scale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small helpers for the scene builders.
public static class Build {
    public static GameObject Obj(string name, Transform parent) {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Make<T>(string name, Transform parent) where T : Component {
        return Obj(name, parent).AddComponent<T>();
    }

    // A button with a blank image, so it shows on the screen.
    public static Button Btn(string name, Transform parent, UnityAction onClick) {
        Button b = Make<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(onClick);
        return b;
    }

    public static Text Txt(string name, Transform parent, string text) {
        Text t = Make<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, string sprite) {
        Image i = Make<Image>(name, parent);
        i.sprite = Resources.Load<Sprite>(sprite);
        return i;
    }

    /// <summary>
    /// The cast works only on objects that already have a RectTransform, such as those carrying a
    /// UI Image or a layout group; on a plain Transform it throws InvalidCastException.
    /// </summary>
    public static RectTransform Rect(Component c) {
        return (RectTransform)c.transform;
    }
}
