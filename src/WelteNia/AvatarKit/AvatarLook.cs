using System;
using System.Collections.Generic;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.AvatarFramework.Customization;
using Il2CppScheduleOne.AvatarFramework.Eye;
using Il2CppScheduleOne.Avatar;
using Il2CppScheduleOne.Avatar.Tools;
using Il2CppScheduleOne.Core.Avatar;
using Il2CppScheduleOne.Core.Avatar.Properties;
using Il2CppInterop.Runtime.InteropTypes;
using MelonLoader;
using UnityEngine;
using AvatarLayer = Il2CppScheduleOne.Core.Avatar.AvatarLayer;
using Il2CppLayerSetting = Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting;
using Il2CppAccessorySetting = Il2CppScheduleOne.AvatarFramework.AvatarSettings.AccessorySetting;
using Il2CppLayerList = Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting>;
using Il2CppAccessoryList = Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.AccessorySetting>;

namespace WelteNia.AvatarKit;

/// <summary>
/// Puts an <see cref="AvatarSettings"/> look onto a finished <see cref="Il2CppScheduleOne.AvatarFramework.Avatar"/>.
///
/// The look is composed as one <see cref="NakedAppearance"/> (body, face, hair, the converter's
/// own pieces) plus one <see cref="Outfit"/> (the worn pieces), then applied through
/// <see cref="AvatarAppearance"/> in that order.
///
/// Pieces resolve by path through <see cref="AvatarObjectLibrary"/>, with a Resources sweep as
/// the second line for whatever the library does not carry.
/// <see cref="AvatarSettings.Height"/> is not centimetres but a slider value: <see cref="Build"/>
/// multiplies it by <see cref="HeightScale"/> for the naked appearance, and
/// <see cref="CaptureSettings"/> divides it back out.
/// </summary>
public static class AvatarLook
{
    /// <summary>Metres per 1.0 of height slider.</summary>
    public const float HeightScale = 1.875f;

    /// <summary>One captured look: the naked base plus every worn piece, ready to write back.</summary>
    public sealed class Snapshot
    {
        /// <summary>
        /// Null when the avatar had no applied naked appearance; Restore then applies null for it.
        /// Worn is never null.
        /// </summary>
        public NakedAppearance Naked;
        public List<SerializedAvatarObject> Worn = new();
    }

    /// <summary>
    /// Builds the look from the settings and puts it on the avatar that is in front of us now.
    /// Returns false when there is no avatar, no settings or no appearance to apply to.
    /// </summary>
    public static bool Apply(Il2CppScheduleOne.AvatarFramework.Avatar avatar, AvatarSettings settings)
    {
        if (avatar == null) { MelonLogger.Warning("[AvatarKit] apply skipped: no avatar."); return false; }
        if (settings == null) { MelonLogger.Warning("[AvatarKit] apply skipped: no settings."); return false; }
        AvatarAppearance appearance = avatar.Appearance;
        if (appearance == null)
        {
            MelonLogger.Error($"[AvatarKit] apply failed: avatar '{avatar.name}' has no AvatarAppearance.");
            return false;
        }
        // Build runs outside the try, so if it throws there is no outfit yet to destroy.
        Build(settings, out NakedAppearance naked, out Outfit outfit);
        try
        {
            appearance.ApplyNakedAppearance(naked);
            appearance.ApplyOutfit(outfit);
        }
        finally
        {
            // The outfit container is only ever the input.
            UnityEngine.Object.Destroy(outfit);
        }
        return true;
    }

    /// <summary>
    /// Photographs the avatar's current look: a clone of the naked appearance the game last
    /// applied, plus every worn piece serialised object by object, colours included.
    /// Returns null when there is nothing to keep.
    /// </summary>
    public static Snapshot Capture(Il2CppScheduleOne.AvatarFramework.Avatar avatar)
    {
        AvatarAppearance appearance = avatar != null ? avatar.Appearance : null;
        if (appearance == null) return null;
        Snapshot shot = new()
        {
            Naked = appearance.AppliedNakedAppearance?.Clone()
        };
        Il2CppSystem.Collections.Generic.List<AvatarObject> worn = appearance._wornObjects;
        if (worn != null)
        {
            for (int i = 0; i < worn.Count; i++)
            {
                if (worn[i] != null) shot.Worn.Add(worn[i].Serialize());
            }
        }
        return shot.Naked != null || shot.Worn.Count > 0 ? shot : null;
    }

    /// <summary>
    /// Puts a look back exactly as <see cref="Capture"/> found it - the undo half of a preview.
    /// </summary>
    public static bool Restore(Il2CppScheduleOne.AvatarFramework.Avatar avatar, Snapshot shot)
    {
        AvatarAppearance appearance = avatar != null ? avatar.Appearance : null;
        if (appearance == null || shot == null)
        {
            MelonLogger.Warning($"[AvatarKit] restore skipped: {(appearance == null ? "no avatar." : "no snapshot.")}");
            return false;
        }
        // Fresh clone in, so the snapshot itself is never mutated.
        appearance.ApplyNakedAppearance(shot.Naked != null ? shot.Naked.Clone() : null);
        // A new outfit is built from the stored pieces on each call, so one snapshot can be
        // restored any number of times.
        Outfit outfit = ToOutfit(shot.Worn);
        try
        {
            appearance.ApplyOutfit(outfit);
        }
        finally
        {
            UnityEngine.Object.Destroy(outfit);
        }
        return true;
    }

    /// <summary>
    /// The current look written back as settings: body, skin, hair colour, eyes and brows from
    /// the applied naked appearance, then every naked and worn piece that the converter does not
    /// add by itself, sorted into hair, accessories, face layers and body layers.
    /// Height comes back as the slider value (the appearance's metres divided by
    /// <see cref="HeightScale"/>).
    /// </summary>
    public static AvatarSettings CaptureSettings(Il2CppScheduleOne.AvatarFramework.Avatar avatar)
    {
        AvatarAppearance appearance = avatar != null ? avatar.Appearance : null;
        NakedAppearance naked = appearance != null ? appearance.AppliedNakedAppearance : null;
        if (naked == null) return null;
        AvatarSettings settings = ScriptableObject.CreateInstance<AvatarSettings>();
        // This keeps the new asset from being removed by an unused-asset unload. Nothing here
        // destroys it; it belongs to the caller.
        settings.hideFlags = UnityEngine.HideFlags.DontUnloadUnusedAsset;
        settings.Gender = naked.Gender;
        // This is the inverse of Build: 1.5 reads back as 0.8. Build turns a stored 0 into 1.875,
        // so an unset height comes back as 1.0.
        settings.Height = naked.Height / HeightScale;
        settings.Weight = naked.Weight;
        settings.SkinColor = naked.SkinColor;
        settings.HairColor = naked.HairColor;
        settings.LeftEyeLidColor = naked.SkinColor;
        settings.RightEyeLidColor = naked.SkinColor;
        // Eyes, lids and brows are read from the left side only, except for the resting states,
        // which are read per eye.
        settings.EyeBallTint = naked.LeftEyeSettings.EyeballColor;
        settings.PupilDilation = naked.LeftEyeSettings.PupilDilation;
        settings.EyeballMaterialIdentifier = "Default";
        settings.LeftEyeRestingState = new EyeLidConfiguration
        {
            topLidOpen = naked.LeftEyelidSettings.RestingState.TopLidOpenness,
            bottomLidOpen = naked.LeftEyelidSettings.RestingState.BottomLidOpenness
        };
        settings.RightEyeRestingState = new EyeLidConfiguration
        {
            topLidOpen = naked.RightEyelidSettings.RestingState.TopLidOpenness,
            bottomLidOpen = naked.RightEyelidSettings.RestingState.BottomLidOpenness
        };
        settings.EyebrowScale = naked.LeftEyebrowSettings.Scale;
        settings.EyebrowThickness = naked.LeftEyebrowSettings.Thickness;
        settings.EyebrowRestingHeight = naked.LeftEyebrowSettings.RestingHeight;
        settings.EyebrowRestingAngle = naked.LeftEyebrowSettings.RestingAngle;
        // Filled from the captured pieces below.
        settings.HairPath = string.Empty;
        settings.FaceLayerSettings = new Il2CppLayerList();
        settings.BodyLayerSettings = new Il2CppLayerList();
        settings.AccessorySettings = new Il2CppAccessoryList();
        HashSet<string> auto = ConverterIds();
        // Naked pieces are read before worn ones, and each hair object overwrites HairPath. With
        // several hair objects, the last one read wins.
        AddCaptured(settings, appearance._nakedObjects, auto);
        AddCaptured(settings, appearance._wornObjects, auto);
        return settings;
    }

    /// <summary>
    /// Runs the converter over a plain, never-customised customisation object (one per gender)
    /// and reads back the ids it puts there on its own. Without these, the captured look and
    /// the composed one both list them.
    /// </summary>
    public static HashSet<string> ConverterIds()
    {
        // Computed once per process. A set left partial because the converter threw is cached all
        // the same and never retried.
        if (_converterIds != null) return _converterIds;
        HashSet<string> ids = new(StringComparer.OrdinalIgnoreCase);
        // This takes the union over genders 0 and 1, the only values Build hands the converter.
        for (int gender = 0; gender <= 1; gender++)
        {
            BasicAvatarSettings basic = ScriptableObject.CreateInstance<BasicAvatarSettings>();
            basic.Gender = gender;
            try
            {
                // These are the same arguments Build passes, so the ids read here are the ones
                // Build's naked appearance starts with.
                NakedAppearance naked = BasicAvatarSettingsConverter.ConvertToNakedAppearance(basic, true, true, true);
                Il2CppReferenceArray<SerializedAvatarObject> serialised = naked?.AvatarObjects;
                if (serialised != null)
                {
                    for (int i = 0; i < serialised.Length; i++)
                    {
                        if (serialised[i] != null && !string.IsNullOrEmpty(serialised[i].Id)) ids.Add(serialised[i].Id);
                    }
                }
            }
            catch (Exception ex)
            {
                MelonLogger.Warning($"[AvatarKit] reading the converter's own pieces failed ({ex.Message}) - a captured look may list them twice.");
            }
            finally
            {
                // The temporary settings object is destroyed whether or not the converter threw.
                UnityEngine.Object.Destroy(basic);
            }
        }
        MelonLogger.Msg($"[AvatarKit] converter adds by itself: {string.Join(", ", ids)}");
        _converterIds = ids;
        return ids;
    }

    private static HashSet<string> _converterIds;

    /// <summary>
    /// Sorts captured pieces into the settings: hair objects set the hair path and colour,
    /// accessories go to the accessory list, face pieces to the face layers and anything else
    /// to the body layers. Pieces the converter adds by itself are skipped.
    /// </summary>
    private static void AddCaptured(AvatarSettings into, Il2CppSystem.Collections.Generic.List<AvatarObject> objects, HashSet<string> auto)
    {
        if (objects == null) return;
        for (int i = 0; i < objects.Count; i++)
        {
            AvatarObject obj = objects[i];
            if (obj == null || string.IsNullOrEmpty(obj.Id) || auto.Contains(obj.Id)) continue;

            SerializedAvatarObject ser = obj.Serialize();
            // Only the first colour slot is kept. A piece with no colour reads back as white.
            Color tint = ser.Colors != null && ser.Colors.Length > 0 && ser.Colors[0] != null
                ? ser.Colors[0].Value : Color.white;
            // Hair is tested before the accessory type, so a hair object never lands in the
            // accessory list.
            if (obj.TryCast<HairAvatarObject>() != null)
            {
                into.HairPath = obj.Id;
                into.HairColor = tint;
            }
            else if (obj.PrimaryType == AvatarObject.EType.Accessory)
            {
                into.AccessorySettings.Add(new Il2CppAccessorySetting { path = obj.Id, color = tint });
            }
            else
            {
                Il2CppLayerSetting layer = new Il2CppLayerSetting { layerPath = obj.Id, layerTint = tint };
                if (IsFaceObject(obj)) into.FaceLayerSettings.Add(layer);
                else into.BodyLayerSettings.Add(layer);
            }
        }
    }

    /// <summary>
    /// Whether this piece belongs to the face layers rather than the body layers: a face object,
    /// or any piece carrying a face-type layer.
    /// </summary>
    private static bool IsFaceObject(AvatarObject obj)
    {
        if (obj.TryCast<FaceAvatarObject>() != null) return true;
        Il2CppSystem.Collections.Generic.List<AvatarLayer> layers = obj._layers;
        if (layers == null) return false;
        for (int i = 0; i < layers.Count; i++)
        {
            if (layers[i] != null && layers[i]._type == AvatarLayer.EType.Face) return true;
        }
        return false;
    }

    /// <summary>
    /// Converts the settings into a naked appearance and an outfit: hair, face and body layers
    /// go into the naked appearance unless they are accessories; accessories always go on the
    /// outfit.
    /// </summary>
    public static void Build(AvatarSettings settings, out NakedAppearance naked, out Outfit outfit)
    {
        BasicAvatarSettings basic = ScriptableObject.CreateInstance<BasicAvatarSettings>();
        // The converter takes only 0 or 1, so the float gender is split at 0.35: 0.2 becomes 0,
        // while 0.35 and 0.6 become 1. The exact float is written back onto the naked appearance
        // just after conversion.
        basic.Gender = settings.Gender < 0.35f ? 0 : 1;
        basic.Weight = settings.Weight;
        basic.SkinColor = settings.SkinColor;
        // Never hand the converter a null hair style.
        basic.HairStyle = settings.HairPath ?? string.Empty;
        basic.HairColor = settings.HairColor;
        basic.EyeballColor = settings.EyeBallTint;
        basic.PupilDilation = settings.PupilDilation;
        basic.UpperEyeLidRestingPosition = settings.UpperEyelidRestingPosition;
        basic.LowerEyeLidRestingPosition = settings.LowerEyelidRestingPosition;
        basic.EyebrowScale = settings.EyebrowScale;
        basic.EyebrowThickness = settings.EyebrowThickness;
        basic.EyebrowRestingHeight = settings.EyebrowRestingHeight;
        basic.EyebrowRestingAngle = settings.EyebrowRestingAngle;
        naked = BasicAvatarSettingsConverter.ConvertToNakedAppearance(basic, true, true, true);
        // The temporary input is destroyed at once; only the converted naked appearance is kept.
        UnityEngine.Object.Destroy(basic);
        naked.Gender = settings.Gender;
        // The slider value becomes metres here; an unset height counts as 1.0 on the slider.
        naked.Height = settings.Height > 0f ? settings.Height * HeightScale : HeightScale;

        // Ids the converter already wrote into the naked appearance are not added twice.
        HashSet<string> seen = new(StringComparer.OrdinalIgnoreCase);
        Il2CppReferenceArray<SerializedAvatarObject> naturals = naked.AvatarObjects;
        if (naturals != null)
        {
            for (int i = 0; i < naturals.Length; i++)
            {
                if (naturals[i] != null && !string.IsNullOrEmpty(naturals[i].Id)) seen.Add(naturals[i].Id);
            }
        }
        List<SerializedAvatarObject> worn = new();
        // Order matters: hair, then face layers, body layers, and accessories last. The first
        // piece to claim an id keeps it, so an accessory whose object was already added as a layer
        // stays in the naked appearance.
        AddPiece(naked, worn, seen, settings.HairPath, settings.HairColor, forceWorn: false);
        Il2CppLayerList faces = settings.FaceLayerSettings;
        if (faces != null)
        {
            for (int i = 0; i < faces.Count; i++)
                AddPiece(naked, worn, seen, faces[i].layerPath, faces[i].layerTint, forceWorn: false);
        }
        Il2CppLayerList bodies = settings.BodyLayerSettings;
        if (bodies != null)
        {
            for (int i = 0; i < bodies.Count; i++)
                AddPiece(naked, worn, seen, bodies[i].layerPath, bodies[i].layerTint, forceWorn: false);
        }
        Il2CppAccessoryList accessories = settings.AccessorySettings;
        if (accessories != null)
        {
            for (int i = 0; i < accessories.Count; i++)
            {
                Il2CppAccessorySetting accessory = accessories[i];
                if (accessory != null) AddPiece(naked, worn, seen, accessory.path, accessory.color, forceWorn: true);
            }
        }
        outfit = ToOutfit(worn);
    }

    /// <summary>
    /// Routes one resolved piece into the look. Pieces already in the look are skipped (dedup
    /// by id). Accessories, and every piece when <paramref name="forceWorn"/> is set, go on the
    /// worn list; the rest go into the naked appearance.
    /// </summary>
    private static void AddPiece(NakedAppearance naked, List<SerializedAvatarObject> worn,
        HashSet<string> seen, string path, Color tint, bool forceWorn)
    {
        // 'Avatar/Layers/None' marks an empty slot and adds nothing.
        if (string.IsNullOrWhiteSpace(path) || path == "Avatar/Layers/None") return;
        if (!TryResolve(path, out AvatarObject obj)) return;
        // Dedup is by the resolved object's id, not by path, so two paths naming one object add it
        // once. Ids compare ignoring case.
        if (!seen.Add(obj.Id)) return;
        SerializedAvatarObject serialized = obj.SerializeWithPrimaryColor(tint);
        // With forceWorn, every accessory setting goes on the outfit, even when its object is not
        // typed as an accessory.
        if (forceWorn || obj.PrimaryType == AvatarObject.EType.Accessory) worn.Add(serialized);
        else naked.AddAvatarObject(serialized);
    }

    private static Outfit ToOutfit(List<SerializedAvatarObject> worn)
    {
        Outfit outfit = ScriptableObject.CreateInstance<Outfit>();
        // The array is sized exactly to the list. An empty list gives an empty array, never null.
        Il2CppReferenceArray<SerializedAvatarObject> array = new(worn.Count);
        for (int i = 0; i < worn.Count; i++) array[i] = worn[i];
        outfit.AvatarObjects = array;
        return outfit;
    }

    // ---- pieces ----

    private static readonly Dictionary<string, AvatarObject> _resolved = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, AvatarObject> _custom = new(StringComparer.OrdinalIgnoreCase);
    private static readonly HashSet<string> _warned = new(StringComparer.OrdinalIgnoreCase);
    private static GameObject _holder;

    /// <summary>
    /// Finds the avatar object a path names, however the game registered it: most come out of
    /// <see cref="AvatarObjectLibrary"/>, the rest are found in Resources - prefab, then its
    /// <see cref="Accessory"/>, then its layer asset - and last by the path's final segment as
    /// an id.
    /// </summary>
    public static bool TryResolve(string path, out AvatarObject obj)
    {
        obj = null;
        if (string.IsNullOrWhiteSpace(path)) return false;
        // Custom layers answer first; they are never put into the resolve cache.
        if (_custom.TryGetValue(path, out obj) && obj != null) return true;
        if (_resolved.TryGetValue(path, out obj) && obj != null) return true;
        obj = Lookup(path);
        if (obj != null)
        {
            // Only hits are cached. A miss is looked up again on the next call and can still
            // succeed, but it is warned about once per path.
            _resolved[path] = obj;
            return true;
        }
        if (_warned.Add(path)) MelonLogger.Warning($"[AvatarKit] no avatar object for '{path}' - that layer is left out.");
        return false;
    }

    /// <summary>
    /// Whether the game's avatar-object registry has been built yet.
    /// </summary>
    public static bool LibraryReady => AvatarObjectLibrary._avatarObjects != null && AvatarObjectLibrary._avatarObjects.Count > 0;

    /// <summary>
    /// Whether a path names an avatar object; an empty path and the none layer never do.
    /// </summary>
    public static bool CanResolve(string path)
    {
        return !string.IsNullOrWhiteSpace(path) && path != "Avatar/Layers/None"
            && TryResolve(path, out _);
    }

    /// <summary>
    /// Registers a custom-texture layer under a fresh id: a clone of a game object carrying a
    /// cloned layer whose texture has been swapped. The clone is parked under an inactive holder
    /// that survives scene loads, and is then added to the game's avatar object library.
    /// </summary>
    public static bool RegisterCustomLayer(string sourcePath, string id, string displayName,
        Texture2D texture)
    {
        if (string.IsNullOrWhiteSpace(id)) { MelonLogger.Error("[AvatarKit] custom layer: empty id."); return false; }
        // An id that is already registered returns true and keeps its first texture; the texture
        // passed now is ignored.
        if (_custom.ContainsKey(id)) return true;
        if (texture == null) { MelonLogger.Error($"[AvatarKit] custom layer '{id}': no texture."); return false; }
        if (!TryResolve(sourcePath, out AvatarObject source))
        {
            MelonLogger.Error($"[AvatarKit] custom layer '{id}': source '{sourcePath}' has no avatar object to clone.");
            return false;
        }
        Il2CppSystem.Collections.Generic.List<AvatarLayer> layers = source._layers;
        if (layers == null || layers.Count == 0 || layers[0] == null)
        {
            MelonLogger.Error($"[AvatarKit] custom layer '{id}': source '{source.Id}' carries no texture layer.");
            return false;
        }
        // Parented under the inactive holder, the clone is inactive in the hierarchy and outlives
        // scene loads along with the holder.
        GameObject cloneObj = UnityEngine.Object.Instantiate(source.gameObject, Holder().transform);
        cloneObj.name = "AvatarKit " + id;
        AvatarObject clone = cloneObj.GetComponent<AvatarObject>();
        if (clone == null)
        {
            UnityEngine.Object.Destroy(cloneObj);
            MelonLogger.Error($"[AvatarKit] custom layer '{id}': clone lost its AvatarObject.");
            return false;
        }
        clone._id = id;
        clone._name = string.IsNullOrEmpty(displayName) ? id : displayName;
        // The layer asset is cloned so the source's own texture stays untouched.
        AvatarLayer layer = UnityEngine.Object.Instantiate(layers[0]);
        layer.name = id;
        // This keeps the cloned layer asset from being removed by an unused-asset unload.
        layer.hideFlags = HideFlags.DontUnloadUnusedAsset;
        layer._texture = texture;
        // The donor's normal map belongs to its own texture.
        layer._normal = null;
        Il2CppSystem.Collections.Generic.List<AvatarLayer> newLayers = new();
        newLayers.Add(layer);
        // Only the first source layer carries over; any further layers of the source are left off
        // the clone.
        clone._layers = newLayers;
        // Registered only after the whole clone is assembled: a half-built clone must never be
        // equippable.
        Il2CppSystem.Collections.Generic.Dictionary<string, AvatarObject> all = AvatarObjectLibrary._avatarObjects;
        if (all == null)
        {
            UnityEngine.Object.Destroy(cloneObj);
            UnityEngine.Object.Destroy(layer);
            MelonLogger.Error($"[AvatarKit] custom layer '{id}': the avatar object library is not loaded yet.");
            return false;
        }
        // This overwrites any library entry that already has this id.
        all[id] = clone;
        _custom[id] = clone;
        // Any cached lookup or silenced warning for this id is cleared, so later lookups and
        // warnings start afresh.
        _resolved.Remove(id);
        _warned.Remove(id);
        MelonLogger.Msg($"[AvatarKit] registered custom layer '{id}' (cloned from {source.Id}, {texture.width}x{texture.height}).");
        return true;
    }

    /// <summary>
    /// Whether an id is one of this mod's runtime clones.
    /// </summary>
    public static bool IsCustomLayer(string id) => !string.IsNullOrEmpty(id) && _custom.ContainsKey(id);

    private static GameObject Holder()
    {
        if (_holder != null) return _holder;
        _holder = new GameObject("WelteNia.AvatarKit custom layers");
        _holder.SetActive(false);
        // HideAndDontSave keeps the holder out of the hierarchy view and out of saved scenes.
        // DontDestroyOnLoad keeps it across scene changes.
        _holder.hideFlags = HideFlags.HideAndDontSave;
        UnityEngine.Object.DontDestroyOnLoad(_holder);
        return _holder;
    }

    private static AvatarObject Lookup(string path)
    {
        // The library is tried by full path first; Resources is only swept when that misses.
        if (AvatarObjectLibrary.TryGetAvatarObjectById(path, out AvatarObject fromLibrary) && fromLibrary != null)
            return fromLibrary;
        GameObject root = Resources.Load<GameObject>(path);
        Accessory accessory = root != null ? root.GetComponent<Accessory>() : null;
        if (accessory != null && accessory.AvatarObjectEquivalent != null) return accessory.AvatarObjectEquivalent;
        Il2CppScheduleOne.AvatarFramework.AvatarLayer layer = Resources.Load<Il2CppScheduleOne.AvatarFramework.AvatarLayer>(path);
        if (layer != null && layer.AvatarObjectEquivalent != null) return layer.AvatarObjectEquivalent;
        // The last fallback uses the part after the final slash: 'a/b/c' gives 'c'. A path without
        // a slash gives itself, which was already tried, so it is skipped.
        string id = path.Substring(path.LastIndexOf('/') + 1);
        if (id.Length > 0 && id != path && AvatarObjectLibrary.TryGetAvatarObjectById(id, out AvatarObject byId) && byId != null)
            return byId;
        return null;
    }
}
