// Scene-building helpers for the host: objects, UI pieces, blank placeholder art and field values.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        return Place(go, parent, active);
    }

    /// <summary>A UI object: its transform is a RectTransform.</summary>
    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        return Place(go, parent, active);
    }

    static GameObject Place(GameObject go, Transform parent, bool active)
    {
        if (parent != null) { go.transform.SetParent(parent, false); }
        if (!active) { go.SetActive(false); }
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    public static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, bool active = true)
    {
        Image i = Ui(name, parent, active).AddComponent<Image>();
        i.sprite = Sprite(name);
        return i;
    }

    /// <summary>A button with an Image, wired to onClick when given.</summary>
    public static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) { b.onClick.AddListener(onClick); }
        return b;
    }

    /// <summary>Sets a field by name, public or private ([SerializeField]), on the object or its base classes.</summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { return (T)f.GetValue(target); }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    /// <summary>Makes go a prefab asset: never wakes, updates or shows; Instantiate clones it.</summary>
    public static GameObject Prefab(GameObject go) { return Engine.MakeAsset(go); }

    public static Sprite Sprite(string name) { return Engine.Placeholder<Sprite>(name); }

    public static Material Material(string name) { return Engine.Placeholder<Material>(name); }

    public static AudioClip Clip(string name, float seconds = 1f) { return Engine.Clip(name, seconds); }

    public static AudioClip[] Clips(string name, int count, float seconds = 1f)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++) { clips[i] = Clip(name + i, seconds); }
        return clips;
    }

    /// <summary>A sphere collider so that a tap on the object hits it.</summary>
    public static SphereCollider Tappable(GameObject go, float radius = 1f)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        return c;
    }
}
