// Stand-in for MelonLoader, the loader that starts mods inside the game: its log writes to the
// console, and the host (the example, the tests) does the loading that MelonLoader does.
using System;

namespace MelonLoader;

public static class MelonLogger
{
    public static void Msg(string text) => Console.WriteLine(text);

    public static void Warning(string text) => Console.WriteLine("[Warning] " + text);

    public static void Error(string text) => Console.WriteLine("[Error] " + text);
}

/// <summary>Base of a mod; the loader calls <see cref="OnInitializeMelon"/> once its patches are applied.</summary>
public abstract class MelonMod
{
    public virtual void OnInitializeMelon()
    {
    }
}

/// <summary>Names the mod class of an assembly, which the loader creates.</summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class MelonInfoAttribute : Attribute
{
    public MelonInfoAttribute(Type type, string name, string version, string author) => SystemType = type;

    public Type SystemType { get; }
}
