// The example host. It does the game's part (the avatar object library, two character-creator
// categories, an avatar) and MelonLoader's (patch the mod, start it), then shows what the mod does.
using System;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Il2CppScheduleOne.Avatar;
using Il2CppScheduleOne.Avatar.Tools;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Core.Avatar;
using Il2CppScheduleOne.UI.CharacterCustomization;
using MelonLoader;
using UnityEngine;
using WelteNia.AvatarKit;
using AvatarLayer = Il2CppScheduleOne.Core.Avatar.AvatarLayer;

namespace Inkorporated.Example;

/// <summary>
/// Builds a minimal game world, loads the mod the way MelonLoader would, and prints what the
/// character creator and the avatar show afterwards.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Order matters throughout. The library exists before any piece is added, the pieces exist
    /// before the categories point at them, and the patches and catalogue are in place before any
    /// category's Awake runs.
    /// </summary>
    private static void Main()
    {
        // The library is null until this line. Without it, the first Piece call would throw when
        // it writes into the dictionary.
        AvatarObjectLibrary._avatarObjects = new();
        // Index 0 is the base piece the converter puts on for gender 0, and index 1 is the one for
        // gender 1.
        BasicAvatarSettingsConverter.BasePieceIds[0] = Piece<AvatarObject>("Avatar/Bodies/MaleBase");
        BasicAvatarSettingsConverter.BasePieceIds[1] = Piece<AvatarObject>("Avatar/Bodies/FemaleBase");
        string hair = Piece<HairAvatarObject>("Avatar/Hair/Spiky");
        // Only this piece gets a Face layer; every other piece keeps the default Body layer.
        string face = Piece<AvatarObject>("Avatar/Layers/Face/Face_Smile", AvatarLayer.EType.Face);
        string tattoo = Piece<AvatarObject>("Avatar/Layers/Top/Tattoo_Plain");
        // The named argument skips layerType, so the cap keeps a Body layer but is typed as an
        // Accessory.
        string cap = Piece<AvatarObject>("Avatar/Accessories/Head/Cap", type: AvatarObject.EType.Accessory);
        // Catalogue.For looks designs up by the category's GameObject name, ignoring case. Designs
        // in UserData/Inkorporated/Tattoos therefore go to the first category and designs in
        // UserData/Inkorporated/Hats to the second.
        CharacterCustomizationCategory[] categories = { Category("Tattoos", tattoo, "Plain"), Category("Hats", cap, "Cap") };

        // As MelonLoader loads a mod: its Harmony patches, then the class its MelonInfo names.
        Assembly mod = typeof(InkorporatedMod).Assembly;
        // The patches go on before OnInitializeMelon runs, in the same order the loader uses.
        new Harmony("Inkorporated").PatchAll(mod);
        ((MelonMod)Activator.CreateInstance(mod.GetCustomAttribute<MelonInfoAttribute>().SystemType)).OnInitializeMelon();

        foreach (CharacterCustomizationCategory category in categories)
        {
            // Nothing calls Awake by itself here, so the host calls it. It collects the options
            // under the category, including any copies added to it by then.
            category.Awake();
            Console.WriteLine($"{category.name}: {string.Join(", ", category.Options.Select(o => $"{o.Label} ({o.AvatarPath})"))}");
        }

        // AvatarKit's part: a look wearing the last injected design, put on and read back.
        AvatarSettings look = ScriptableObject.CreateInstance<AvatarSettings>();
        look.Height = 0.96f;
        look.HairPath = hair;
        look.HairColor = new Color(0.3f, 0.2f, 0.1f, 1f);
        look.FaceLayerSettings = new() { new() { layerPath = face, layerTint = Color.white } };
        // Copies are parented after the existing options, so the last option is the last injected
        // design. With no designs, it is the Plain tattoo itself.
        look.BodyLayerSettings = new() { new() { layerPath = categories[0].Options.Last().AvatarPath, layerTint = Color.white } };
        look.AccessorySettings = new() { new() { path = cap, color = new Color(1f, 0f, 0f, 1f) } };
        GameObject root = new("Avatar");
        // AddComponent does not link the appearance to the avatar, so the next line sets it by
        // hand.
        Avatar avatar = root.AddComponent<Avatar>();
        avatar.Appearance = root.AddComponent<AvatarAppearance>();
        AvatarLook.Apply(avatar, look);
        AvatarSettings read = AvatarLook.CaptureSettings(avatar);
        // The height, 0.96, is printed back as "0.96" through the 0.00 format.
        Console.WriteLine($"Read back: hair {read.HairPath}; face {string.Join(", ", read.FaceLayerSettings.Select(l => l.layerPath))}; "
            + $"body {string.Join(", ", read.BodyLayerSettings.Select(l => l.layerPath))}; "
            + $"accessories {string.Join(", ", read.AccessorySettings.Select(a => a.path))}; height {read.Height:0.00}");
    }

    /// <summary>Puts a piece with one layer into the library and returns its id.</summary>
    private static string Piece<T>(string id, AvatarLayer.EType layerType = AvatarLayer.EType.Body,
        AvatarObject.EType type = AvatarObject.EType.Body) where T : AvatarObject
    {
        // The GameObject is named by the id, and _id makes Id return it. Adding the same id twice
        // replaces the earlier piece in the library.
        T piece = new GameObject(id).AddComponent<T>();
        piece._id = id;
        piece.PrimaryType = type;
        AvatarLayer layer = ScriptableObject.CreateInstance<AvatarLayer>();
        layer._type = layerType;
        layer._texture = new Texture2D(64, 64);
        piece._layers.Add(layer);
        AvatarObjectLibrary._avatarObjects[id] = piece;
        return id;
    }

    /// <summary>A category GameObject with one option under it.</summary>
    private static CharacterCustomizationCategory Category(string name, string path, string label)
    {
        // The option is a child of the category. The category's Options list stays empty until
        // Awake collects it from the children.
        GameObject root = new(name);
        GameObject optionObject = new(label);
        optionObject.transform.parent = root.transform;
        CharacterCustomizationOption option = optionObject.AddComponent<CharacterCustomizationOption>();
        option.AvatarPath = path;
        option.Label = label;
        return root.AddComponent<CharacterCustomizationCategory>();
    }
}
