/*
 * Wraps a List<T> so that changes made through the wrapper raise events. Each mutating method
 * changes the list first, then raises its per-item events such as ItemAdded or ItemRemoved, and
 * raises CollectionChanged last. The wrapped list is a public field and can also be reached
 * through the implicit conversion; changes made to it directly raise no events. The events are not
 * serialized, so subscribers are not part of serialized data.
 */
using System;
using System.Collections.Generic;
using Extensions;


namespace Tools
{
    [Serializable]
    public class ObservableList<T> : IList<T>
    {
        public List<T> List;

        [field: NonSerialized]
        public event Action<T> ItemAdded;
        [field: NonSerialized]
        public event Action<T[]> CollectionAdded;
        [field: NonSerialized]
        public event Action<T> ItemRemoved;
        [field: NonSerialized]
        public event Action<ObservableList<T>> CollectionCleared;
        [field: NonSerialized]
        public event Action<ObservableList<T>> CollectionChanged;

        #region List impelemtation

        public int Count => List.Count;
        public bool IsReadOnly { get; private set; }

        public int Length => Count;

        #endregion

        #region Constructors

        public ObservableList(List<T> list)
        {
            // The given list is stored by reference, so it shares its contents with its caller.
            List = list;
        }

        public ObservableList()
        {
            List = new List<T>();
        }
        
        #endregion

        #region Properties

        public T this[int key]
        {
            get => List[key];
            // Replacing an element raises only CollectionChanged, not ItemRemoved or ItemAdded.
            set
            {
                List[key] = value;
                RaiseCollectionChangedEvent();
            }
        }

        #endregion

        #region Methods

        #region List Implementation

        public bool Contains(T item) => List.Contains(item);

        public void CopyTo(T[] array, int arrayIndex)
        {
            // No capacity check is made here, so a target array that is too short fails when an
            // index runs past its end.
            for (int i = 0; i < List.Count; i++)
                array[arrayIndex + i] = List[i];
        }

        public int IndexOf(T item) => List.IndexOf(item);

        public void Insert(int index, T item)
        {
            List.Insert(index, item);
            RaiseItemAddedEvent(item);
            RaiseCollectionChangedEvent();
        }
        
        public List<T> GetRange(int index, int count) => List.GetRange(index, count);

        public T[] ToArray() => List.ToArray();

        #endregion

        public string ContentsToString(string delimiter = ", ") => List.ContentsToString(delimiter);

        public bool AddExclusive(T item)
        {
            // A null item skips the Contains check and is always added, so nulls can repeat. For
            // value types the null test is always false.
            if (item == null || !List.Contains(item))
            {
                Add(item);
                return true;
            }
            return false;
        }

        public void Add(T item)
        {
            List.Add(item);
            RaiseItemAddedEvent(item);
            RaiseCollectionChangedEvent();
        }

        public void AddRange(params T[] collection)
        {
            List.AddRange(collection);
            RaiseCollectionAddedEvent(collection);
            RaiseCollectionChangedEvent();
        }

        public void AddRange(IEnumerable<T> collection)
        {
            // The sequence is turned into an array once, so it is enumerated only one time, and
            // the same items go to the list and to the events.
            T[] items = collection as T[] ?? System.Linq.Enumerable.ToArray(collection);
            List.AddRange(items);
            RaiseCollectionAddedEvent(items);
            RaiseCollectionChangedEvent();
        }

        public bool Remove(T item)
        {
            // Events fire only if an item was actually removed, so removing a missing item is
            // silent and returns false.
            bool removed = List.Remove(item);
            
            if (removed)
            {
                RaiseItemRemovedEvent(item);
                RaiseCollectionChangedEvent();
            }

            return removed;
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal, because after RemoveAt that index holds the next
            // element.
            T item = List[index];
            List.RemoveAt(index);
            RaiseItemRemovedEvent(item);
            RaiseCollectionChangedEvent();
        }

        public void Clear()
        {
            // ItemRemoved fires for each element while they are still in the list, before the
            // clear. CollectionCleared and CollectionChanged follow it.
            for (int i = 0; i < List.Count; i++)
                RaiseItemRemovedEvent(List[i]);
            
            List.Clear();
            RaiseCollectionClearedEvent();
            RaiseCollectionChangedEvent();
        }

        #region Event Raisers

        private void RaiseCollectionChangedEvent() => CollectionChanged?.Invoke(this);

        private void RaiseItemAddedEvent(T item) => ItemAdded?.Invoke(item);
        
        private void RaiseCollectionAddedEvent(T[] items)
        {
            // Subscribers get ItemAdded once per item before the single CollectionAdded for the
            // whole batch.
            for (int i = 0; i < items.Length; i++) RaiseItemAddedEvent(items[i]);
            CollectionAdded?.Invoke(items);
        }

        private void RaiseItemRemovedEvent(T item) => ItemRemoved?.Invoke(item);
        
        private void RaiseCollectionClearedEvent() => CollectionCleared?.Invoke(this);

        #endregion

        #endregion

        #region Operators

        public static implicit operator List<T>(ObservableList<T> observableList) => observableList.List;

        #endregion

        #region Enumerator

        public System.Collections.Generic.IEnumerator<T> GetEnumerator() => List.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => List.GetEnumerator();

        #endregion
    }
}
