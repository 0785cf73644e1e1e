using Inkorporated.Shop;
using MelonLoader;

[assembly: MelonInfo(typeof(Inkorporated.InkorporatedMod), "Inkorporated", "1.0.0", "Inkorporated")]

namespace Inkorporated;

/// <summary>
/// The class MelonLoader starts. MelonLoader applies this assembly's Harmony patches itself, so
/// the start only loads the catalogue that those patches hand out.
/// </summary>
public sealed class InkorporatedMod : MelonMod
{
    /// <summary>Loads the designs once, before any character-creator category wakes up.</summary>
    public override void OnInitializeMelon() => Catalogue.Load();
}
