using System;
using System.Collections.Generic;
using System.IO;
using MelonLoader;
using MelonLoader.Utils;
using UnityEngine;

namespace Inkorporated.Shop;

/// <summary>
/// The designs on offer, read from UserData/Inkorporated: one folder per character-creator
/// category, named as that category's GameObject, holding one PNG per design.
/// </summary>
internal static class Catalogue
{
    /// <summary>The mod's folder under UserData, and the first part of every design's id.</summary>
    public const string FolderName = "Inkorporated";

    private static readonly Dictionary<string, Dictionary<string, Texture2D>> _designs = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, Texture2D> _none = new();

    /// <summary>
    /// Reads every category folder afresh. A file that is not a PNG is warned about and left out;
    /// no folder at all means an empty catalogue.
    /// </summary>
    public static void Load()
    {
        _designs.Clear();
        string root = Path.Combine(MelonEnvironment.UserDataDirectory, FolderName);
        if (!Directory.Exists(root))
        {
            MelonLogger.Msg($"[Inkorporated] no catalogue at '{root}' - the shop is empty.");
            return;
        }
        int count = 0;
        foreach (string folder in Directory.GetDirectories(root))
        {
            Dictionary<string, Texture2D> designs = new(StringComparer.OrdinalIgnoreCase);
            string[] files = Directory.GetFiles(folder, "*.png");
            // Sorted, so the designs are offered in the same order on every machine.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                Texture2D texture = new(2, 2);
                if (!texture.LoadImage(File.ReadAllBytes(file)))
                {
                    MelonLogger.Warning($"[Inkorporated] '{file}' is not a PNG - that design is left out.");
                    continue;
                }
                designs[Path.GetFileNameWithoutExtension(file)] = texture;
            }
            _designs[Path.GetFileName(folder)] = designs;
            count += designs.Count;
        }
        MelonLogger.Msg($"[Inkorporated] catalogue: {count} design(s) in {_designs.Count} category folder(s).");
    }

    /// <summary>The designs of a category by name, empty when it has none.</summary>
    public static Dictionary<string, Texture2D> For(string category)
        => _designs.TryGetValue(category, out Dictionary<string, Texture2D> designs) ? designs : _none;
}
