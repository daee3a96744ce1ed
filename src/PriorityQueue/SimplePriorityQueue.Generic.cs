using System;
using System.Collections.Generic;

namespace PriorityQueue
{
    /// <summary>
    /// Base of the float-priority SimplePriorityQueue; holds the comparer its constructors pass in.
    /// </summary>
    public class SimplePriorityQueue<TItem, TPriority>
    {
        private readonly Comparison<TPriority> _compare;

        public SimplePriorityQueue() : this(Comparer<TPriority>.Default) { }

        public SimplePriorityQueue(IComparer<TPriority> comparer) : this(comparer.Compare) { }

        public SimplePriorityQueue(Comparison<TPriority> comparer)
        {
            _compare = comparer;
        }
    }
}
