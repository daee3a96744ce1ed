using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Extensions
{
    /// <summary>
    /// Provides extension methods for IEnumerable containers.
    /// </summary>
    public static class IEnumerableExtensions
    {

        /// <summary>
        /// Extracts values from IEnumerable container with lazy evaluation.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="thisEnumrator"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IEnumerable<TResult> Extract<TSource, TResult>(this IEnumerable<TSource> thisEnumrator, System.Func<TSource, TResult> predicate)
        {

            // This runs lazily. Nothing happens until enumeration, including the exception for a
            // null source. The predicate runs again each time the result is enumerated.
            foreach (var item in thisEnumrator)
            {
                yield return predicate(item);
            }

        } //Extract


        /// <summary>
        /// Returns a random element from the specified IEnumerable container, with a specified element to be excluded from the selection pool.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisCollection"></param>
        /// <param name="excludedElement"></param>
        /// <returns></returns>
        public static T GetRandomElement<T>(this IEnumerable<T> thisCollection, T excludedElement)
        {

            // The source is enumerated twice, once by Count and once by the loop below.
            var count = thisCollection.Count();

            var possibleElements = new List<T>(count);

            foreach (var item in thisCollection)
            {
                // object.Equals handles null on either side. Every occurrence equal to
                // excludedElement is dropped, not just the first.
                if (!Equals(item, excludedElement))
                {
                    possibleElements.Add(item);
                }
            }

            // An empty source, or one where every element is excluded, yields default(T).
            if(possibleElements.Count == 0)
            {
                return default;
            }


            // Unity's integer Random.Range excludes its max, so the index runs from 0 to Count -
            // 1.
            var random = UnityEngine.Random.Range(0, possibleElements.Count);

            return possibleElements[random];


        } //GetRandomElement

        /// <summary>
        /// Returns a random element from the specified IEnumerable container, with a array of specified elements to be excluded from the selection pool.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisCollection"></param>
        /// <param name="excludedElement"></param>
        /// <returns></returns>
        public static T GetRandomElement<T>(this IEnumerable<T> thisCollection, params T[] excludedElements)
        {

            // A call with exactly one T argument binds to the single-exclusion overload rather
            // than this params form.
            var count = thisCollection.Count();

            if(count == 0)
            {
                return default;
            }

            if (excludedElements == null || excludedElements.Length == 0)
            {
                // With no exclusions the pick is made directly. ElementAt walks the sequence
                // unless the source is an IList.
                return thisCollection.ElementAt(Random.Range(0, count));
            }

            var possibleElements = new List<T>(count);

            foreach (var item in thisCollection)
            {
                // LINQ Contains uses default equality and scans excludedElements once for each
                // item.
                if (!excludedElements.Contains(item))
                {

                    possibleElements.Add(item);

                }
            }

            if (possibleElements.Count == 0)
            {
                return default;
            }

            var randomIndex = Random.Range(0, possibleElements.Count);

            return possibleElements[randomIndex];

        } //GetRandomElement

        /// <summary>
        /// Returns a array of random elements from the specified IEnumerable container, with options to pick duplicate or unique elements.<br/>
        /// Suggested use for small IEnumerables.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisCollection"></param>
        /// <param name="requestedElementsCount"></param>
        /// <param name="exclusivePicksOnly"></param>
        /// <returns></returns>
        public static T[] GetRandomElements<T>(this IEnumerable<T> thisCollection, int requestedElementsCount, bool exclusivePicksOnly = true)
        {

            var collectionCount = thisCollection.Count();

            if (collectionCount == 0 || requestedElementsCount <= 0)
            {
                return new T[0];
            }


            //Exclusive only elements approach
            if (exclusivePicksOnly && requestedElementsCount >= collectionCount)
            {

                // When unique picks are requested and the count meets or exceeds the source size,
                // the whole source is returned shuffled. The result can therefore be shorter than
                // requestedElementsCount.
                var elements = new T[collectionCount];


                int index = 0;

                foreach(var item in thisCollection)
                {
                    elements[index++] = item;
                }

                for (int i = 0; i < elements.Length; i++)
                {

                    // Fisher-Yates step: slot i swaps with an index from i to Length - 1. For
                    // example, with Length 5 and i 2, Range(0, 3) gives offsets 0 to 2, so indices
                    // 2 to 4.
                    elements.Swap(i, i + Random.Range(0, elements.Length - i));

                }



                return elements;

            }


            var elementsArray = new T[requestedElementsCount];


            //Duplicate elements approach
            if (!exclusivePicksOnly)
            {

                for (int i = 0; i < elementsArray.Length; i++)
                {

                    // This resolves to the params GetRandomElement with no exclusions, so each
                    // pick is independent and may repeat.
                    elementsArray[i] = thisCollection.GetRandomElement();

                }

                return elementsArray;
            }



            //Generic path
            var pickedIndices = new int[requestedElementsCount];

            for (int i = 0; i < pickedIndices.Length; i++)
            {
                // -1 marks an empty slot. No real index equals it, so the Contains check below
                // matches only indices already taken.
                pickedIndices[i] = -1;
            }

            int j = 0;
            // This rejection loop always ends, because the path is reached only when
            // requestedElementsCount is below collectionCount, so unused indices always remain.
            while (j < elementsArray.Length)
            {
                var randomIndex = Random.Range(0, collectionCount);

                if (!pickedIndices.Contains(randomIndex))
                {

                    pickedIndices[j] = randomIndex;

                    // ElementAt walks the source once per pick, which is why this path suits small
                    // collections.
                    elementsArray[j] = thisCollection.ElementAt(randomIndex);

                    j++;
                }

            }

            return elementsArray;

        } //GetRandomElements


    } //IEnumerableExtensions
} //Namespace
