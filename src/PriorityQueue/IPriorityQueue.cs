namespace PriorityQueue
{
    /// <summary>
    /// A queue whose First item is the one with the highest priority, meaning the lowest value.
    /// </summary>
    public interface IPriorityQueue<TItem, in TPriority>
    {
        /// <summary>
        /// The number of items in the queue.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The item that comes out first. Throws when the queue is empty.
        /// </summary>
        TItem First { get; }

        void Enqueue(TItem item, TPriority priority);

        bool Contains(TItem item);

        /// <summary>
        /// Throws when the item is not in the queue.
        /// </summary>
        void Remove(TItem item);

        void Clear();
    }
}
