using System.Collections;
using System.Collections.Generic;

namespace PriorityQueue
{

	/// <summary>
	/// A priority queue that uses float priorities.
	/// </summary>
	public class SimplePriorityQueue<TItem> : SimplePriorityQueue<TItem, float>
	{
		/// <summary>
		/// A float-priority shorthand; each constructor passes its comparer to the generic base.
		/// </summary>
		public SimplePriorityQueue() : base() { }
		public SimplePriorityQueue(IComparer<float> comparer) : base(comparer) { }
		public SimplePriorityQueue(System.Comparison<float> comparer) : base(comparer) { }
	}
}
