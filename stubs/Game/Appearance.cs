// Stand-in for the game's appearance system: a naked appearance and an outfit, each a list of saved
// pieces, put on an avatar as copies of the library's pieces.
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Il2CppScheduleOne.Core.Avatar;
using UnityEngine;

namespace Il2CppScheduleOne.Avatar;

public class NakedAppearance
{
    public struct EyeSettings
    {
        public Color EyeballColor;
        public float PupilDilation;
    }

    public struct EyelidState
    {
        public float TopLidOpenness;
        public float BottomLidOpenness;
    }

    public struct EyelidSettings
    {
        public EyelidState RestingState;
    }

    public struct EyebrowSettings
    {
        public float Scale;
        public float Thickness;
        public float RestingHeight;
        public float RestingAngle;
    }

    public float Gender;
    public float Height;
    public float Weight;
    public Color SkinColor;
    public Color HairColor;
    public EyeSettings LeftEyeSettings;
    public EyelidSettings LeftEyelidSettings;
    public EyelidSettings RightEyelidSettings;
    public EyebrowSettings LeftEyebrowSettings;
    public Il2CppReferenceArray<SerializedAvatarObject> AvatarObjects = new(0);

    public void AddAvatarObject(SerializedAvatarObject piece)
    {
        Il2CppReferenceArray<SerializedAvatarObject> grown = new(AvatarObjects.Length + 1);
        for (int i = 0; i < AvatarObjects.Length; i++) grown[i] = AvatarObjects[i];
        grown[AvatarObjects.Length] = piece;
        AvatarObjects = grown;
    }

    /// <summary>A copy with its own piece array, so that adding to one never changes the other.</summary>
    public NakedAppearance Clone()
    {
        NakedAppearance clone = (NakedAppearance)MemberwiseClone();
        clone.AvatarObjects = new(0);
        for (int i = 0; i < AvatarObjects.Length; i++) clone.AddAvatarObject(AvatarObjects[i]);
        return clone;
    }
}

public class Outfit : ScriptableObject
{
    public Il2CppReferenceArray<SerializedAvatarObject> AvatarObjects;
}

public class AvatarAppearance : MonoBehaviour
{
    public NakedAppearance AppliedNakedAppearance;
    public Il2CppSystem.Collections.Generic.List<AvatarObject> _nakedObjects = new();
    public Il2CppSystem.Collections.Generic.List<AvatarObject> _wornObjects = new();

    /// <summary>Keeps the naked appearance (or none) and puts on its pieces in place of the last ones.</summary>
    public void ApplyNakedAppearance(NakedAppearance naked)
    {
        AppliedNakedAppearance = naked;
        PutOn(_nakedObjects, naked?.AvatarObjects);
    }

    /// <summary>Puts on the outfit's pieces in place of the last worn ones.</summary>
    public void ApplyOutfit(Outfit outfit) => PutOn(_wornObjects, outfit.AvatarObjects);

    /// <summary>
    /// Replaces the objects with copies of the library pieces that the saved pieces name, coloured
    /// as saved; a piece the library lacks is left out.
    /// </summary>
    private void PutOn(Il2CppSystem.Collections.Generic.List<AvatarObject> objects, Il2CppReferenceArray<SerializedAvatarObject> pieces)
    {
        foreach (AvatarObject old in objects) Destroy(old.gameObject);
        objects.Clear();
        for (int i = 0; pieces != null && i < pieces.Length; i++)
        {
            if (pieces[i] == null || !AvatarObjectLibrary.TryGetAvatarObjectById(pieces[i].Id, out AvatarObject source)) continue;
            AvatarObject copy = Instantiate(source.gameObject, transform).GetComponent<AvatarObject>();
            Color[] colors = new Color[pieces[i].Colors?.Length ?? 0];
            for (int c = 0; c < colors.Length; c++) colors[c] = pieces[i].Colors[c].Value;
            copy._colors = colors;
            objects.Add(copy);
        }
    }
}
