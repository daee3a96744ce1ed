namespace PriorityQueue
{
    /// <summary>
    /// A node of a stable priority queue, which also records when the node was enqueued.
    /// </summary>
    public class StablePriorityQueueNode : FastPriorityQueueNode
    {
        /// <summary>
        /// Grows with each enqueue, so among equal priorities it tells which node came later.
        /// </summary>
        public long InsertionIndex { get; internal set; }
    }
}
