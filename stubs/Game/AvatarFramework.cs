// Stand-in for the game's avatar framework: the avatar, its look as settings, and the assets that
// name an avatar piece.
using Il2CppScheduleOne.Avatar;
using Il2CppScheduleOne.AvatarFramework.Eye;
using UnityEngine;
using CoreAvatarObject = Il2CppScheduleOne.Core.Avatar.AvatarObject;

namespace Il2CppScheduleOne.AvatarFramework;

public class Avatar : MonoBehaviour
{
    public AvatarAppearance Appearance;
}

public class AvatarSettings : ScriptableObject
{
    public class LayerSetting
    {
        public string layerPath;
        public Color layerTint;
    }

    public class AccessorySetting
    {
        public string path;
        public Color color;
    }

    public float Gender;
    public float Height;
    public float Weight;
    public Color SkinColor;
    public string HairPath;
    public Color HairColor;
    public Color LeftEyeLidColor;
    public Color RightEyeLidColor;
    public Color EyeBallTint;
    public float PupilDilation;
    public string EyeballMaterialIdentifier;
    public EyeLidConfiguration LeftEyeRestingState;
    public EyeLidConfiguration RightEyeRestingState;
    public float EyebrowScale;
    public float EyebrowThickness;
    public float EyebrowRestingHeight;
    public float EyebrowRestingAngle;
    public Il2CppSystem.Collections.Generic.List<LayerSetting> FaceLayerSettings;
    public Il2CppSystem.Collections.Generic.List<LayerSetting> BodyLayerSettings;
    public Il2CppSystem.Collections.Generic.List<AccessorySetting> AccessorySettings;

    public float UpperEyelidRestingPosition => LeftEyeRestingState.topLidOpen;
    public float LowerEyelidRestingPosition => LeftEyeRestingState.bottomLidOpen;
}

/// <summary>A layer asset in Resources, naming the avatar piece it stands for.</summary>
public class AvatarLayer : ScriptableObject
{
    public CoreAvatarObject AvatarObjectEquivalent;
}

/// <summary>An accessory prefab's component, naming the avatar piece it stands for.</summary>
public class Accessory : MonoBehaviour
{
    public CoreAvatarObject AvatarObjectEquivalent;
}
