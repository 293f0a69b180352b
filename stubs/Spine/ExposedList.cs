// Stand-in for Spine.ExposedList<T> (spine-csharp runtime): a list whose backing array is public.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        // Always exactly Count long (the runtime trims its lists after loading), so callers that walk
        // Items.Length see only real entries.
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            T[] grown = new T[Count + 1];
            System.Array.Copy(Items, grown, Count);
            grown[Count] = item;
            Items = grown;
            Count++;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
