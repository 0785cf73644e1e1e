// Stand-in for the game's converter from plain customisation settings to a naked appearance.
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Il2CppScheduleOne.AvatarFramework.Customization;
using Il2CppScheduleOne.Core.Avatar;
using Il2CppScheduleOne.Core.Avatar.Properties;

namespace Il2CppScheduleOne.Avatar.Tools;

public static class BasicAvatarSettingsConverter
{
    /// <summary>The host's data: the id of the base piece the converter puts on for gender 0 and for gender 1.</summary>
    public static readonly string[] BasePieceIds = new string[2];

    /// <summary>
    /// Copies the settings onto a new naked appearance and adds the gender's base piece in the
    /// skin colour. Every caller passes true for the three flags, which the stand-in takes as given.
    /// </summary>
    public static NakedAppearance ConvertToNakedAppearance(BasicAvatarSettings basic, bool flag1, bool flag2, bool flag3)
    {
        NakedAppearance naked = new()
        {
            Gender = basic.Gender,
            Weight = basic.Weight,
            SkinColor = basic.SkinColor,
            HairColor = basic.HairColor
        };
        naked.LeftEyeSettings.EyeballColor = basic.EyeballColor;
        naked.LeftEyeSettings.PupilDilation = basic.PupilDilation;
        naked.LeftEyelidSettings.RestingState.TopLidOpenness = basic.UpperEyeLidRestingPosition;
        naked.LeftEyelidSettings.RestingState.BottomLidOpenness = basic.LowerEyeLidRestingPosition;
        naked.RightEyelidSettings = naked.LeftEyelidSettings;
        naked.LeftEyebrowSettings = new NakedAppearance.EyebrowSettings
        {
            Scale = basic.EyebrowScale,
            Thickness = basic.EyebrowThickness,
            RestingHeight = basic.EyebrowRestingHeight,
            RestingAngle = basic.EyebrowRestingAngle
        };
        string baseId = BasePieceIds[basic.Gender];
        if (!string.IsNullOrEmpty(baseId))
        {
            Il2CppReferenceArray<ColorProperty> colors = new(1);
            colors[0] = new ColorProperty { Value = basic.SkinColor };
            naked.AddAvatarObject(new SerializedAvatarObject { Id = baseId, Colors = colors });
        }
        return naked;
    }
}
