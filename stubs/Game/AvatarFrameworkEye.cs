// Stand-in for the game's resting state of one eye's lids.
namespace Il2CppScheduleOne.AvatarFramework.Eye;

public struct EyeLidConfiguration
{
    public float topLidOpen;
    public float bottomLidOpen;
}
