using System;
using System.Collections.Generic;
using Il2CppScheduleOne.UI.CharacterCustomization;
using MelonLoader;
using UnityEngine;
using WelteNia.AvatarKit;

namespace Inkorporated.Shop;

/// <summary>
/// Adds the catalogue's designs to a character-creator category: each design becomes a custom
/// layer cloned from the category's first option, offered as a copy of that option.
/// </summary>
internal static class ShopInjector
{
    /// <summary>
    /// Adds each of the category's designs that it does not offer yet, and returns whether anything
    /// was added. A category that wakes again finds its designs in place and gains nothing twice.
    /// </summary>
    public static bool TryInject(CharacterCustomizationCategory category)
    {
        if (!AvatarLook.LibraryReady)
        {
            MelonLogger.Warning($"[Inkorporated] '{category.name}' skipped: the avatar object library is not loaded yet.");
            return false;
        }
        Dictionary<string, Texture2D> designs = Catalogue.For(category.name);
        if (designs.Count == 0) return false;
        CharacterCustomizationOption[] options = category.GetComponentsInChildren<CharacterCustomizationOption>();
        if (options.Length == 0)
        {
            MelonLogger.Warning($"[Inkorporated] '{category.name}' has no option to copy - its designs are left out.");
            return false;
        }
        CharacterCustomizationOption first = options[0];
        bool added = false;
        foreach (KeyValuePair<string, Texture2D> design in designs)
        {
            string id = $"{Catalogue.FolderName}/{category.name}/{design.Key}";
            if (Array.Exists(options, option => option.AvatarPath == id)) continue;
            if (!AvatarLook.RegisterCustomLayer(first.AvatarPath, id, design.Key, design.Value)) continue;
            GameObject copy = UnityEngine.Object.Instantiate(first.gameObject, first.transform.parent);
            copy.name = design.Key;
            CharacterCustomizationOption option = copy.GetComponent<CharacterCustomizationOption>();
            option.AvatarPath = id;
            option.Label = design.Key;
            added = true;
            MelonLogger.Msg($"[Inkorporated] '{category.name}' offers '{design.Key}'.");
        }
        return added;
    }
}
