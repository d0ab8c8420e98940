// Stand-in for Il2CppInterop and the game's Il2CppSystem collections, which wrap IL2CPP objects for managed mods.
namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        public T Cast<T>() => (T)(object)this;
    }
}

namespace Il2CppInterop.Runtime.InteropTypes.Arrays
{
    public class Il2CppReferenceArray<T>
    {
        private readonly T[] items;
        public Il2CppReferenceArray(T[] items) { this.items = items; }
        public int Length => items.Length;
        public T this[int index] => items[index];
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public interface IReadOnlyCollection<T> { int Count { get; } }

    public class List<T> : Il2CppInterop.Runtime.InteropTypes.Il2CppObjectBase, IReadOnlyCollection<T>
    {
        /// <summary>
        /// Items here live in a managed list, while the game's Il2CppSystem list wraps an object in
        /// the IL2CPP runtime.
        /// </summary>
        private readonly System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();
        public int Count => items.Count;
        public T this[int index] => items[index];
        public void Add(T item) => items.Add(item);
    }
}
