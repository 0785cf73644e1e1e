/*
 * Reshapes avatar layer lists. Face lists get a fixed layout: one mouth entry, then one
 * facial-hair entry, then all other face layers. Body or face lists are cut down to a slot budget
 * by repeatedly removing the lowest-ranked entry that renders. Whether an entry renders is decided
 * only by AvatarLook.CanResolve, through Renders. The trim methods change the list they are given
 * and return the entries they removed. TrimFaceToBudget never touches the first FixedFaceEntries
 * positions, which matches the layout OrderFaceLayers produces.
 */
using System;
using System.Collections.Generic;

namespace WelteNia.AvatarKit
{
    /// <summary>Canonical AvatarSettings layout consumed by native avatar apply/equip paths.</summary>
    public static class AvatarLayerSlots
    {
        public const int BodySlots = 8;
        public const int VanillaClearedSlots = BodySlots - 2; // shirt + bottom accessory
        public const int FaceSlots = 6;
        public const int FixedFaceEntries = 2; // fixed mouth + fixed facial-hair sentinels
        public const int FreeFaceEntries = 3;
        public const string EmptyFacePath = "Avatar/Layers/None";
        private const string MouthPrefix = "Avatar/Layers/Face/Face_";
        private const string FacialHairPrefix = "Avatar/Layers/Face/FacialHair";

        public static bool IsMouthLayer(string path)
            => path != null && path.StartsWith(MouthPrefix, StringComparison.OrdinalIgnoreCase);

        public static bool IsFacialHairLayer(string path)
            => path != null && path.StartsWith(FacialHairPrefix, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Rebuilds the list in place. Empty and placeholder entries are dropped. Only the first
        /// mouth match and the first facial-hair match take the two fixed slots; any later matches
        /// stay in rest, in their original order. A missing slot is filled with EmptyFacePath
        /// tinted white. Example: [FacialHair1, Face_A, None, Face_B] becomes [Face_A, FacialHair1,
        /// Face_B].
        /// </summary>
        public static void OrderFaceLayers(Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> list)
        {
            if (list == null) return;
            var mouth = new List<(string Path, UnityEngine.Color Tint)>();
            var facialHair = new List<(string Path, UnityEngine.Color Tint)>();
            var rest = new List<(string Path, UnityEngine.Color Tint)>();
            for (int i = 0; i < list.Count; i++)
            {
                var setting = list[i];
                string path = setting.layerPath;
                // Dropping placeholders here makes a second call give the same result, because the
                // fixed slots are refilled below instead of piling up.
                if (string.IsNullOrEmpty(path) || path == EmptyFacePath) continue;
                if (mouth.Count == 0 && IsMouthLayer(path))
                {
                    mouth.Add((path, setting.layerTint));
                }
                else if (facialHair.Count == 0 && IsFacialHairLayer(path))
                {
                    facialHair.Add((path, setting.layerTint));
                }
                else
                {
                    rest.Add((path, setting.layerTint));
                }
            }

            // Paths and tints were copied into tuples first because Clear empties the list. New
            // LayerSetting objects are built rather than reusing the old ones.
            list.Clear();
            list.Add(mouth.Count > 0 ? Setting(mouth[0].Path, mouth[0].Tint) : Setting(EmptyFacePath, UnityEngine.Color.white));
            list.Add(facialHair.Count > 0 ? Setting(facialHair[0].Path, facialHair[0].Tint) : Setting(EmptyFacePath, UnityEngine.Color.white));
            for (int i = 0; i < rest.Count; i++)
            {
                list.Add(Setting(rest[i].Path, rest[i].Tint));
            }
        }

        /// <summary>
        /// Keeps at most FreeFaceEntries renderable entries after the fixed slots. With 2 fixed and
        /// 5 renderable free entries, it runs two passes. Each pass removes the entry with the
        /// smallest rank; on a tie, the earliest index goes, since the test is strict.
        /// </summary>
        public static List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> TrimFaceToBudget(
            Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> list,
            Func<string, int> rank)
        {
            var trimmed = new List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting>();
            // This early exit compares the raw Count, including entries that don't render, against
            // 5.
            if (list == null || rank == null || list.Count <= FixedFaceEntries + FreeFaceEntries) return trimmed;
            int count = CountRenderable(list, FixedFaceEntries);
            for (int toRemove = count - FreeFaceEntries; toRemove > 0; toRemove--)
            {
                int remove = -1;
                int best = int.MaxValue;
                for (int i = FixedFaceEntries; i < list.Count; i++)
                {
                    if (!Renders(list[i].layerPath)) continue;
                    int r = rank(list[i].layerPath);
                    if (r < best)
                    {
                        best = r;
                        remove = i;
                    }
                }
                // No renderable candidate is left, so stop even if the count is still over budget.
                if (remove < 0) break;
                trimmed.Add(list[remove]);
                list.RemoveAt(remove);
            }
            return trimmed;
        }

        private static Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting Setting(string path, UnityEngine.Color tint)
            => new Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting { layerPath = path, layerTint = tint };

        /// <summary>
        /// Only forwards to AvatarLook.Apply; nothing here cleans or loads by itself.
        /// </summary>
        public static void LoadAndClean(Il2CppScheduleOne.AvatarFramework.Avatar avatar,
            Il2CppScheduleOne.AvatarFramework.AvatarSettings settings)
            => AvatarLook.Apply(avatar, settings);

        /// <summary>
        /// A negative startIndex is treated as 0. A null list counts as 0.
        /// </summary>
        public static int CountRenderable(
            Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> list,
            int startIndex = 0)
        {
            if (list == null) return 0;
            int n = 0;
            for (int i = Math.Max(0, startIndex); i < list.Count; i++)
                if (Renders(list[i].layerPath)) n++;
            return n;
        }

        /// <summary>
        /// Works like TrimFaceToBudget but scans the whole list, with a default budget of BodySlots
        /// (8). Example: 10 renderable entries give two removals, each of the lowest-ranked
        /// renderable entry still left.
        /// </summary>
        public static List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> TrimToBudget(
            Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> list,
            Func<string, int> rank,
            int max = BodySlots)
        {
            var trimmed = new List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting>();
            // This uses the raw Count, so a list of 8 or fewer entries is never trimmed. The
            // number of removals comes from the renderable count.
            if (list == null || rank == null || list.Count <= max) return trimmed;
            int rendered = CountRenderable(list);
            for (int toRemove = rendered - max; toRemove > 0; toRemove--)
            {
                int remove = -1;
                int best = int.MaxValue;
                for (int i = 0; i < list.Count; i++)
                {
                    if (!Renders(list[i].layerPath)) continue;
                    int r = rank(list[i].layerPath);
                    if (r < best)
                    {
                        best = r;
                        remove = i;
                    }
                }
                if (remove < 0) break;
                trimmed.Add(list[remove]);
                list.RemoveAt(remove);
            }
            return trimmed;
        }

        /// <summary>Appends path once, preserving existing order.</summary>
        public static bool AddOnce(
            Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> list,
            string path,
            UnityEngine.Color tint)
        {
            // Returns true only when a new entry was appended.
            if (list == null || string.IsNullOrEmpty(path))
                return false;
            // The match is an exact, case-sensitive path comparison, unlike the prefix tests
            // above, which ignore case.
            for (int i = 0; i < list.Count; i++)
                if (list[i].layerPath == path)
                    return false;
            list.Add(Setting(path, tint));
            return true;
        }

        /// <summary>
        /// Every renderable count and trim choice in this class goes through this single check.
        /// </summary>
        private static bool Renders(string layerPath)
            => AvatarLook.CanResolve(layerPath);
    }
}
