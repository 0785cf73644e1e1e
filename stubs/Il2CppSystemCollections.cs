// Stand-in for the game's own (IL2CPP) generic collections, which behave as the BCL's.
namespace Il2CppSystem.Collections.Generic;

public class List<T> : System.Collections.Generic.List<T>
{
}

public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
{
}
