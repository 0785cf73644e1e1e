using Il2CppScheduleOne.Avatar;
using Il2CppScheduleOne.AvatarFramework;
using WelteNia.AvatarKit;
using Xunit;

namespace Inkorporated.Tests;

public class AvatarLookTests
{
    [Fact]
    public void Apply_puts_the_look_on_the_avatar()
    {
        Avatar avatar = Host.NewAvatar();

        Assert.True(AvatarLook.Apply(avatar, Host.Look("Apply")));

        AvatarAppearance appearance = avatar.Appearance;
        Assert.Equal(Host.Red, Host.Tint(appearance._nakedObjects, "Apply/Hair"));
        Assert.Equal(Host.Green, Host.Tint(appearance._nakedObjects, "Apply/Face"));
        Assert.Equal(Host.Blue, Host.Tint(appearance._nakedObjects, "Apply/Body"));
        Assert.Equal(Host.Red, Host.Tint(appearance._wornObjects, "Apply/Hat"));
        Assert.Null(Host.Tint(appearance._nakedObjects, "Apply/Hat"));
        Assert.Equal(0.8f * 1.875f, appearance.AppliedNakedAppearance.Height);
        Assert.False(AvatarLook.Apply(avatar, null));
    }
}
