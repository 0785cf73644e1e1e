using HarmonyLib;
using Il2CppScheduleOne.UI.CharacterCustomization;

namespace Inkorporated.Shop;

/// <summary>
/// Lets <see cref="ShopInjector"/> add the catalogue to each character-creator category
/// before that category wakes up.
/// </summary>
[HarmonyPatch(typeof(CharacterCustomizationCategory), nameof(CharacterCustomizationCategory.Awake))]
internal static class CategoryAwakePatch
{
    /// <summary>
    /// Runs before every category's Awake, so whatever TryInject adds is already in place when the
    /// category sets itself up. The prefix returns void, so the original Awake still runs.
    /// </summary>
    private static void Prefix(CharacterCustomizationCategory __instance) => ShopInjector.TryInject(__instance);
}
