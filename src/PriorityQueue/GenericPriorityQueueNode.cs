namespace PriorityQueue
{
	/// <summary>
	/// The base class for nodes inserted to a generic priority queue.
	/// </summary>
	/// <typeparam name="TPriority">The type to use as a priority.</typeparam>
	public class GenericPriorityQueueNode<TPriority>
	{
		/// <summary>
		/// The Priority to insert this node at.  Must be set BEFORE adding a node to the queue
		/// (ideally just once, using the constructor).  Should not be manually edited once the node has been enqueued - doing so will mess up the queue.
		/// </summary>
		public TPriority Priority
		{
			get;
			// Only subclasses and code in this assembly can change it, so outside code cannot
			// reorder an enqueued node.
			protected internal set;
		}

		/// <summary>
		/// Represents the current position in the queue
		/// </summary>
		public int QueueIndex { get; internal set; }

		/// <summary>
		/// Represents the order the node was inserted in
		/// </summary>
		public long InsertionIndex { get; internal set; }
	}
}
