// Stand-in for the game's avatar pieces and the library that registers them by id; the host fills the library.
using System;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Il2CppScheduleOne.Core.Avatar.Properties;
using UnityEngine;

namespace Il2CppScheduleOne.Core.Avatar;

public class AvatarObject : MonoBehaviour
{
    public enum EType
    {
        Body,
        Accessory
    }

    public string _id;
    public string _name;
    public EType PrimaryType;
    public Il2CppSystem.Collections.Generic.List<AvatarLayer> _layers = new();
    public Color[] _colors = Array.Empty<Color>();

    public string Id => _id;

    /// <summary>The piece as it is saved: its id and its colours.</summary>
    public SerializedAvatarObject Serialize() => Serialized(_colors);

    /// <summary>The piece as it is saved, its first colour replaced by the tint.</summary>
    public SerializedAvatarObject SerializeWithPrimaryColor(Color tint)
    {
        Color[] colors = _colors.Length > 0 ? (Color[])_colors.Clone() : new Color[1];
        colors[0] = tint;
        return Serialized(colors);
    }

    private SerializedAvatarObject Serialized(Color[] colors)
    {
        Il2CppReferenceArray<ColorProperty> saved = new(colors.Length);
        for (int i = 0; i < colors.Length; i++) saved[i] = new ColorProperty { Value = colors[i] };
        return new SerializedAvatarObject { Id = Id, Colors = saved };
    }
}

public class HairAvatarObject : AvatarObject
{
}

public class FaceAvatarObject : AvatarObject
{
}

public class AvatarLayer : ScriptableObject
{
    public enum EType
    {
        Body,
        Face
    }

    public EType _type;
    public Texture2D _texture;
    public Texture2D _normal;
}

public static class AvatarObjectLibrary
{
    /// <summary>Every piece by id; null until the host builds it.</summary>
    public static Il2CppSystem.Collections.Generic.Dictionary<string, AvatarObject> _avatarObjects;

    public static bool TryGetAvatarObjectById(string id, out AvatarObject obj)
    {
        obj = null;
        return _avatarObjects != null && id != null && _avatarObjects.TryGetValue(id, out obj);
    }
}

public class SerializedAvatarObject
{
    public string Id;
    public Il2CppReferenceArray<ColorProperty> Colors;
}
