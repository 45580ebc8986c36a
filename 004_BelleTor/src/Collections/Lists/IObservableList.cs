/*
 * Non-generic object collection contract on top of ICollection that adds bulk adding and removing,
 * an IsEmpty test, and fixed-size and read-only queries.
 */
using System.Collections;

namespace Collections.Lists
{
    internal interface IObservableList : System.Collections.IEnumerable, System.Collections.ICollection
    {
        void Add(object o);

        void AddAll(IEnumerable items);

        void Clear();

        bool Contains(object item);

        bool IsEmpty { get; }

        bool IsFixedSize { get; }

        bool IsReadOnly { get; }

        void Remove(object item);

        void RemoveAll(IEnumerable items);
    }
}
