namespace PriorityQueue
{
	/// <summary>
	/// The base class for nodes inserted to the priority queue
	/// </summary>
	public class FastPriorityQueueNode
	{
		/// <summary>
		/// The Priority to insert this node at.  Must be set BEFORE adding a node to the queue
		/// (ideally just once, using the constructor).  Should not be manually edited once the node has been enqueued - doing so will mess up the queue.
		/// </summary>
		public float Priority
		{
			get;
			// Only subclasses and code in this assembly can set it; other code only reads it.
			protected internal set;
		}

		/// <summary>
		/// Represents the current position in the queue
		/// </summary>
		public int QueueIndex { get; internal set; }
	}

}
