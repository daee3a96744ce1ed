using System;
using System.Collections.Generic;

namespace PriorityQueue
{
    /// <summary>
    /// A binary heap of plain items, which need no node base class; the same item may be queued
    /// more than once. First is the item with the lowest priority by the comparer; among equal
    /// priorities the item enqueued first comes first.
    /// </summary>
    public class SimplePriorityQueue<TItem, TPriority> : IPriorityQueue<TItem, TPriority>
    {
        private sealed class SimpleNode : GenericPriorityQueueNode<TPriority>
        {
            public TItem Data;
        }

        private readonly List<SimpleNode> _nodes = new List<SimpleNode>();
        private readonly Comparison<TPriority> _compare;
        private long _insertionCounter;

        public SimplePriorityQueue() : this(Comparer<TPriority>.Default) { }

        public SimplePriorityQueue(IComparer<TPriority> comparer) : this(comparer.Compare) { }

        public SimplePriorityQueue(Comparison<TPriority> comparer)
        {
            _compare = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        public int Count => _nodes.Count;

        public TItem First
        {
            get
            {
                if (_nodes.Count == 0)
                {
                    throw new InvalidOperationException("The queue is empty.");
                }
                return _nodes[0].Data;
            }
        }

        public bool Contains(TItem item)
        {
            return IndexOf(item) >= 0;
        }

        public void Enqueue(TItem item, TPriority priority)
        {
            var node = new SimpleNode { Data = item };
            node.Priority = priority;
            node.InsertionIndex = _insertionCounter++;
            _nodes.Add(node);
            node.QueueIndex = _nodes.Count - 1;
            SiftUp(node);
        }

        /// <summary>
        /// Removes one occurrence of the item.
        /// </summary>
        public void Remove(TItem item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                throw new InvalidOperationException("The item is not in the queue.");
            }

            int lastIndex = _nodes.Count - 1;
            SimpleNode last = _nodes[lastIndex];
            _nodes.RemoveAt(lastIndex);
            if (index != lastIndex)
            {
                Place(last, index);
                SiftUp(last);
                SiftDown(last);
            }
        }

        public void Clear()
        {
            _nodes.Clear();
        }

        private int IndexOf(TItem item)
        {
            var equality = EqualityComparer<TItem>.Default;
            for (int i = 0; i < _nodes.Count; i++)
            {
                if (equality.Equals(_nodes[i].Data, item))
                {
                    return i;
                }
            }
            return -1;
        }

        private bool ComesBefore(SimpleNode a, SimpleNode b)
        {
            int comparison = _compare(a.Priority, b.Priority);
            if (comparison != 0)
            {
                return comparison < 0;
            }
            return a.InsertionIndex < b.InsertionIndex;
        }

        private void Place(SimpleNode node, int index)
        {
            _nodes[index] = node;
            node.QueueIndex = index;
        }

        private void SiftUp(SimpleNode node)
        {
            int index = node.QueueIndex;
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                if (!ComesBefore(node, _nodes[parent]))
                {
                    break;
                }
                Place(_nodes[parent], index);
                index = parent;
            }
            Place(node, index);
        }

        private void SiftDown(SimpleNode node)
        {
            int index = node.QueueIndex;
            while (true)
            {
                int child = index * 2 + 1;
                if (child >= _nodes.Count)
                {
                    break;
                }
                if (child + 1 < _nodes.Count && ComesBefore(_nodes[child + 1], _nodes[child]))
                {
                    child++;
                }
                if (!ComesBefore(_nodes[child], node))
                {
                    break;
                }
                Place(_nodes[child], index);
                index = child;
            }
            Place(node, index);
        }
    }
}
