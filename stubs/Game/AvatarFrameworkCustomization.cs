// Stand-in for the game's plain customisation settings, the converter's input.
using UnityEngine;

namespace Il2CppScheduleOne.AvatarFramework.Customization;

public class BasicAvatarSettings : ScriptableObject
{
    public int Gender;
    public float Weight;
    public Color SkinColor;
    public string HairStyle;
    public Color HairColor;
    public Color EyeballColor;
    public float PupilDilation;
    public float UpperEyeLidRestingPosition;
    public float LowerEyeLidRestingPosition;
    public float EyebrowScale;
    public float EyebrowThickness;
    public float EyebrowRestingHeight;
    public float EyebrowRestingAngle;
}
