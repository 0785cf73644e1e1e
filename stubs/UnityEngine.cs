// Stand-in for Unity's engine API, which runs only inside the game: objects, components and the
// hierarchy live as plain .NET objects, and Resources answers what the host put under a path.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using Il2CppInterop.Runtime.InteropTypes;

namespace UnityEngine;

public enum HideFlags
{
    None = 0,
    DontUnloadUnusedAsset = 32,
    HideAndDontSave = 61
}

public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new(1f, 1f, 1f, 1f);
}

public class Object : Il2CppObjectBase
{
    public virtual string name { get; set; }
    public HideFlags hideFlags { get; set; }

    /// <summary>Takes a GameObject out of the hierarchy; the stand-in has no native side to free.</summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject) gameObject.transform.parent = null;
    }

    /// <summary>The stand-in loads no scenes, so every object already outlives them.</summary>
    public static void DontDestroyOnLoad(Object target)
    {
    }

    /// <summary>A copy of an asset.</summary>
    public static T Instantiate<T>(T original) where T : Object => (T)original.MemberwiseClone();

    /// <summary>A copy of a GameObject under a parent: its components and children are copied too and point at the copy.</summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        GameObject copy = new(original.name) { hideFlags = original.hideFlags };
        copy.SetActive(original.activeSelf);
        foreach (Component component in original.Components)
        {
            Component copied = (Component)component.MemberwiseClone();
            copied.gameObject = copy;
            copy.Components.Add(copied);
        }
        for (int i = 0; i < original.transform.childCount; i++)
            Instantiate(original.transform.GetChild(i).gameObject, copy.transform);
        copy.transform.parent = parent;
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
    private readonly List<Transform> _children = new();
    private Transform _parent;

    public Transform parent
    {
        get => _parent;
        set
        {
            _parent?._children.Remove(this);
            _parent = value;
            value?._children.Add(this);
        }
    }

    public int childCount => _children.Count;

    public Transform GetChild(int index) => _children[index];
}

public sealed class GameObject : Object
{
    internal readonly List<Component> Components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component
    {
        T component = Activator.CreateInstance<T>();
        component.gameObject = this;
        Components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        foreach (Component component in Components)
            if (component is T found) return found;
        return default;
    }

    /// <summary>The T components of this object and of every object below it.</summary>
    public T[] GetComponentsInChildren<T>()
    {
        List<T> found = new();
        Collect(found);
        return found.ToArray();
    }

    private void Collect<T>(List<T> found)
    {
        foreach (Component component in Components)
            if (component is T match) found.Add(match);
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.Collect(found);
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
}

public class Texture2D : Object
{
    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public int width { get; internal set; }
    public int height { get; internal set; }
}

public static class ImageConversion
{
    private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

    /// <summary>Sizes the texture from a PNG's header (its IHDR chunk); refuses what is not a PNG.</summary>
    public static bool LoadImage(this Texture2D texture, byte[] data)
    {
        if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(PngSignature)) return false;
        texture.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
        texture.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
        return true;
    }
}

public static class Resources
{
    private static readonly Dictionary<string, Object> _assets = new();

    /// <summary>The host's part: puts an asset under a path, where the game's build would ship it.</summary>
    public static void Add(string path, Object asset) => _assets[path] = asset;

    /// <summary>The asset under that path when it is a T, else null.</summary>
    public static T Load<T>(string path) where T : Object => _assets.TryGetValue(path, out Object asset) ? asset as T : null;
}
