using System;
using System.Collections.Generic;

namespace PriorityQueue
{
    /// <summary>
    /// A priority queue with a maximum size.
    /// </summary>
    internal interface IFixedSizePriorityQueue<TItem, in TPriority>
        : IPriorityQueue<TItem, TPriority>
        where TPriority : IComparable<TPriority>
    {
        /// <summary>
        /// Resize the queue so that it can accept more or less elements.
        /// </summary>
        /// <param name="maxNodes">The new maximum number of nodes.</param>
        void Resize(int maxNodes);

        /// <summary>
        /// The maximum number of elements the queue can hold.
        /// </summary>
        int MaxSize { get; }
    }
}
