// Stand-in for the game's character creator: a category and the options under it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Il2CppScheduleOne.UI.CharacterCustomization;

public class CharacterCustomizationCategory : MonoBehaviour
{
    public List<CharacterCustomizationOption> Options = new();

    /// <summary>
    /// Collects the options under the category. Unity calls it from native code; kept from
    /// inlining so that a Harmony patch on it takes effect.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        Options.Clear();
        Options.AddRange(GetComponentsInChildren<CharacterCustomizationOption>());
    }
}

/// <summary>One choice in a category: the avatar path it puts on and the label it shows.</summary>
public class CharacterCustomizationOption : MonoBehaviour
{
    public string AvatarPath;
    public string Label;
}
