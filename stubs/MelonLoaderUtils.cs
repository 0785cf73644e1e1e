// Stand-in for MelonLoader's paths: UserData lies under the current directory, as it lies beside the game.
using System.IO;

namespace MelonLoader.Utils;

public static class MelonEnvironment
{
    /// <summary>Where mods keep their own files: UserData under the current directory.</summary>
    public static string UserDataDirectory => Path.Combine(Directory.GetCurrentDirectory(), "UserData");
}
