// Stand-in for Il2CppInterop's base of every wrapped game object; the real one wraps a native pointer.
namespace Il2CppInterop.Runtime.InteropTypes;

public class Il2CppObjectBase
{
    /// <summary>The object as a T when it is one, else null.</summary>
    public T TryCast<T>() where T : Il2CppObjectBase => this as T;
}
