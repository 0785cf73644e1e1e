// Stand-in for the game's saved colour of an avatar piece.
using UnityEngine;

namespace Il2CppScheduleOne.Core.Avatar.Properties;

public class ColorProperty
{
    public Color Value;
}
