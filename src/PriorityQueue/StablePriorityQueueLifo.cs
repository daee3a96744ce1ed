/*
 * Keeps nodes in an array-backed binary min-heap, where the node at index i has its children at
 * 2i+1 and 2i+2. Each node stores its own slot in QueueIndex, so Contains and Remove find it
 * without a search. Enqueue stamps the priority and a growing insertion index, appends the node at
 * the end and sifts it up. Remove moves the last node into the hole and sifts it. Both sifts order
 * nodes through ComesBefore alone.
 */
using System;

namespace PriorityQueue
{
    /// <summary>
    /// A binary heap of nodes with a fixed capacity. First is the node with the lowest priority
    /// value; among equal priorities the node enqueued last comes first (last in, first out).
    /// </summary>
    public sealed class StablePriorityQueueLifo<T> : IFixedSizePriorityQueue<T, float>
        where T : StablePriorityQueueNode
    {
        private T[] _nodes;
        private int _count;
        /// <summary>
        /// Grows on every enqueue and is not reset by Clear, so a node enqueued after a Clear still
        /// counts as newer than any node stamped before it.
        /// </summary>
        private long _insertionCounter;

        public StablePriorityQueueLifo(int maxNodes)
        {
            if (maxNodes <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxNodes), "The queue needs room for at least one node.");
            }
            _nodes = new T[maxNodes];
        }

        public int Count => _count;

        public int MaxSize => _nodes.Length;

        public T First
        {
            get
            {
                if (_count == 0)
                {
                    throw new InvalidOperationException("The queue is empty.");
                }
                return _nodes[0];
            }
        }

        public bool Contains(T node)
        {
            if (node == null)
            {
                return false;
            }
            int index = node.QueueIndex;
            // A removed node keeps its old QueueIndex, for example 2. If another node now sits at
            // 2, the reference check fails; if the queue has shrunk below 3, the range check
            // fails.
            return index >= 0 && index < _count && ReferenceEquals(_nodes[index], node);
        }

        public void Enqueue(T node, float priority)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            if (_count == _nodes.Length)
            {
                throw new InvalidOperationException($"The queue is full ({_nodes.Length} nodes).");
            }
            if (Contains(node))
            {
                throw new InvalidOperationException("The node is already in the queue.");
            }

            node.Priority = priority;
            // Stamped before sifting, because ComesBefore reads it to break ties.
            node.InsertionIndex = _insertionCounter++;
            Place(node, _count);
            _count++;
            SiftUp(node);
        }

        public void Remove(T node)
        {
            if (!Contains(node))
            {
                throw new InvalidOperationException("The node is not in the queue.");
            }

            int index = node.QueueIndex;
            _count--;
            T last = _nodes[_count];
            // Clearing the vacated slot leaves no references past _count.
            _nodes[_count] = null;
            if (index != _count)
            {
                // The last node fills the hole and moves to wherever its priority puts it.
                Place(last, index);
                // A node taken from the bottom may belong above the hole or below it. At most one
                // of these two calls moves it; the other finds it already in order.
                SiftUp(last);
                SiftDown(last);
            }
        }

        public void Clear()
        {
            Array.Clear(_nodes, 0, _count);
            _count = 0;
        }

        public void Resize(int maxNodes)
        {
            // A size below the current count would drop queued nodes, so it is refused.
            if (maxNodes <= 0 || maxNodes < _count)
            {
                throw new ArgumentOutOfRangeException(nameof(maxNodes), $"The queue holds {_count} nodes.");
            }
            Array.Resize(ref _nodes, maxNodes);
        }

        private static bool ComesBefore(T a, T b)
        {
            if (a.Priority != b.Priority)
            {
                return a.Priority < b.Priority;
            }
            // Among equal priorities the later enqueue wins. With two nodes at priority 3 and
            // insertion indexes 4 and 7, the node with 7 comes first.
            return a.InsertionIndex > b.InsertionIndex;
        }

        private void Place(T node, int index)
        {
            _nodes[index] = node;
            node.QueueIndex = index;
        }

        private void SiftUp(T node)
        {
            int index = node.QueueIndex;
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                if (!ComesBefore(node, _nodes[parent]))
                {
                    break;
                }
                // Each parent is shifted down into the gap instead of being swapped, so the rising
                // node is written only once, at its final slot.
                Place(_nodes[parent], index);
                index = parent;
            }
            Place(node, index);
        }

        private void SiftDown(T node)
        {
            int index = node.QueueIndex;
            while (true)
            {
                int child = index * 2 + 1;
                if (child >= _count)
                {
                    break;
                }
                // The child that comes first is the one that may rise, which keeps it in order
                // with its sibling.
                if (child + 1 < _count && ComesBefore(_nodes[child + 1], _nodes[child]))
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
