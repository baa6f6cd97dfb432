// Stand-in for the EnhancedScroller library's SmallList: a growable list of rows. It goes to and from JSON as
// {"data":[...]}.
using System.Collections.Generic;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        public List<T> data = new List<T>();

        public int Count => data.Count;
        public T this[int i] { get => data[i]; set => data[i] = value; }
        public void Add(T item) => data.Add(item);
        public void Clear() => data.Clear();
        public bool Contains(T item) => data.Contains(item);
        public void Remove(T item) => data.Remove(item);
    }
}
