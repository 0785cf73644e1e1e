/*
 * Drives the mod's shop hook from start to finish. Design files go into a temporary folder under
 * UserData/Inkorporated/<category name>. The mod's Harmony patches are applied and its MelonInfo
 * class is initialised with that folder as the current directory. Categories are then woken to see
 * which designs become options.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Il2CppScheduleOne.Core.Avatar;
using Il2CppScheduleOne.UI.CharacterCustomization;
using MelonLoader;
using UnityEngine;
using WelteNia.AvatarKit;
using Xunit;

namespace Inkorporated.Tests;

public class ShopTests
{
    /// <summary>
    /// Builds a category whose one child option, labelled Plain, points at the given path; the
    /// component is added after the child exists.
    /// </summary>
    private static CharacterCustomizationCategory Category(string name, string path)
    {
        GameObject root = new(name);
        GameObject optionObject = new("Plain");
        optionObject.transform.parent = root.transform;
        CharacterCustomizationOption option = optionObject.AddComponent<CharacterCustomizationOption>();
        option.AvatarPath = path;
        option.Label = "Plain";
        return root.AddComponent<CharacterCustomizationCategory>();
    }

    [Fact]
    public void A_woken_category_gains_each_design_of_its_folder_once()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string folder = Directory.CreateDirectory(Path.Combine(dir, "UserData", "Inkorporated", "Shop_Tattoos")).FullName;
        // Writes a 24-byte file whose big-endian int at offset 16 is 32; the clone's texture width
        // is later expected to be 32.
        byte[] png = new byte[24];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.CopyTo(png, 0);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), 32);
        File.WriteAllBytes(Path.Combine(folder, "Rose.png"), png);
        // A text file with the same extension does not show up among the options.
        File.WriteAllText(Path.Combine(folder, "Notes.png"), "not an image");
        Host.Piece<AvatarObject>("Shop/Plain");
        CharacterCustomizationCategory tattoos = Category("Shop_Tattoos", "Shop/Plain");
        CharacterCustomizationCategory hats = Category("Shop_Hats", "Shop/Plain");
        string cwd = Environment.CurrentDirectory;
        // Awake runs only after the directory is restored, so the mod must locate the folder
        // during OnInitializeMelon.
        Environment.CurrentDirectory = dir;
        try
        {
            // As MelonLoader loads the mod: its Harmony patches, then the class its MelonInfo names.
            Assembly mod = typeof(InkorporatedMod).Assembly;
            new Harmony("Inkorporated.Tests").PatchAll(mod);
            ((MelonMod)Activator.CreateInstance(mod.GetCustomAttribute<MelonInfoAttribute>().SystemType)).OnInitializeMelon();
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }

        tattoos.Awake();
        // Waking the category twice must not add the design twice.
        tattoos.Awake();
        // No folder exists for Shop_Hats, so it keeps only its Plain option.
        hats.Awake();

        Assert.Equal(new[] { "Plain", "Rose" }, tattoos.Options.Select(o => o.Label));
        string design = tattoos.Options[1].AvatarPath;
        Assert.True(AvatarLook.IsCustomLayer(design));
        AvatarLook.TryResolve(design, out AvatarObject clone);
        Assert.Equal(32, clone._layers[0]._texture.width);
        Assert.Equal("Plain", Assert.Single(hats.Options).Label);
    }
}
