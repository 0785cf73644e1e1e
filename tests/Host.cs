using System.Linq;
using Il2CppScheduleOne.Avatar;
using Il2CppScheduleOne.Avatar.Tools;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Core.Avatar;
using UnityEngine;
using Xunit;
using AvatarLayer = Il2CppScheduleOne.Core.Avatar.AvatarLayer;

// AvatarLook keeps static caches, and the library is the game's one static registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Inkorporated.Tests;

/// <summary>The game's part for the tests: the avatar object library, its pieces and an avatar.</summary>
internal static class Host
{
    public static readonly Color Red = new(1f, 0f, 0f, 1f);
    public static readonly Color Green = new(0f, 1f, 0f, 1f);
    public static readonly Color Blue = new(0f, 0f, 1f, 1f);

    static Host()
    {
        AvatarObjectLibrary._avatarObjects ??= new();
        BasicAvatarSettingsConverter.BasePieceIds[0] = Piece<AvatarObject>("Avatar/Bodies/Male").Id;
        BasicAvatarSettingsConverter.BasePieceIds[1] = Piece<AvatarObject>("Avatar/Bodies/Female").Id;
    }

    /// <summary>A piece with one layer of the given type, registered in the library unless told not to.</summary>
    public static T Piece<T>(string id, AvatarLayer.EType layerType = AvatarLayer.EType.Body,
        AvatarObject.EType type = AvatarObject.EType.Body, bool register = true) where T : AvatarObject
    {
        T piece = new GameObject(id).AddComponent<T>();
        piece._id = id;
        piece.PrimaryType = type;
        piece._colors = new[] { Color.white };
        AvatarLayer layer = ScriptableObject.CreateInstance<AvatarLayer>();
        layer._type = layerType;
        layer._texture = new Texture2D(8, 8);
        piece._layers.Add(layer);
        if (register) AvatarObjectLibrary._avatarObjects[id] = piece;
        return piece;
    }

    public static Avatar NewAvatar()
    {
        GameObject root = new("avatar");
        Avatar avatar = root.AddComponent<Avatar>();
        avatar.Appearance = root.AddComponent<AvatarAppearance>();
        return avatar;
    }

    /// <summary>A look of a hair, a face layer, a body layer and an accessory, each in its own colour.</summary>
    public static AvatarSettings Look(string prefix, float height = 0.8f)
    {
        AvatarSettings look = ScriptableObject.CreateInstance<AvatarSettings>();
        look.Height = height;
        look.HairPath = Piece<HairAvatarObject>(prefix + "/Hair").Id;
        look.HairColor = Red;
        look.FaceLayerSettings = new() { new() { layerPath = Piece<AvatarObject>(prefix + "/Face", AvatarLayer.EType.Face).Id, layerTint = Green } };
        look.BodyLayerSettings = new() { new() { layerPath = Piece<AvatarObject>(prefix + "/Body").Id, layerTint = Blue } };
        look.AccessorySettings = new() { new() { path = Piece<AvatarObject>(prefix + "/Hat", type: AvatarObject.EType.Accessory).Id, color = Red } };
        return look;
    }

    /// <summary>The first colour of the piece with that id among the objects, or null when it is not there.</summary>
    public static Color? Tint(Il2CppSystem.Collections.Generic.List<AvatarObject> objects, string id)
        => objects.FirstOrDefault(o => o.Id == id)?._colors[0];
}
