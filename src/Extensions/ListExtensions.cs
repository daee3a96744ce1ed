using System;
using System.Collections.Generic;
using System.Text;


namespace Extensions
{
    /// <summary>
    /// Provides extension methods for List containers.
    /// </summary>
    public static class ListExtensions
    {

        /// <summary>
        /// Returns a comma delimited string containing all of the values in a specified list.<br/>
        /// E.g: "A, B, C"
        /// </summary>
        /// <param name="thisList"></param>
        /// <returns></returns>
        public static string ContentsToString<T>(this List<T> thisList, string delimiter = ", ")
        {
            StringBuilder sb = new StringBuilder();

            foreach (T value in thisList)
            {

                sb.Append(value + delimiter);

            }

            // Strips the trailing delimiter. An empty list has length 0, so nothing is removed.
            // For example, [A, B] builds "A, B, " and returns "A, B".
            if (sb.Length >= delimiter.Length)
            {

                sb.Remove(sb.Length - delimiter.Length, delimiter.Length);

            }

            return sb.ToString();
        }



        /// <summary>
        /// Safely adds the input parameter to the list only if the parameter does not already exists in the list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool AddExclusive<T>(this List<T> thisList, T item)
        {

            // A null item is always appended, even when the list already holds a null. Other items
            // are checked with Contains using default equality.
            if (item == null || !thisList.Contains(item))
            {
                thisList.Add(item);

                return true;

            }
            return false;

        } //AddExclusive

        /// <summary>
        /// Safely adds multiple items to the args list, ignoring any elements that already exists in list container.<br/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <param name="items"></param>
        public static void AddExclusiveRange<T>(this List<T> thisList, params T[] items)
        {

            foreach (var item in items)
            {
                // Duplicates within items are also skipped, because each added item is visible to
                // the next Contains check. Null items are appended every time.
                if (item == null || !thisList.Contains(item))
                {
                    thisList.Add(item);
                }
            }

        }

        /// <summary>
        /// Adds an amount of elements from a different enumerable collection to the current list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="otherCollection"></param>
        /// <param name="itemsToAdd"></param>
        public static void AddRange<T>(this List<T> collection, IEnumerable<T> otherCollection, int itemsToAdd)
        {

            int i = 0;
            foreach (var item in otherCollection)
            {
                // Stops after itemsToAdd items without reading further. Zero or a negative count
                // adds nothing, and a shorter source adds everything it has.
                if (i >= itemsToAdd) return;

                collection.Add(item);

                i++;
            }


        } //AddRange

        /// <summary>
        /// Returns a random element from the specified list container.
        /// </summary>
        /// <param name="thisList"></param>
        /// <returns></returns>
        public static T GetRandomElement<T>(this IList<T> thisList)
        {

            // An empty list returns default(T) instead of throwing.
            if(thisList.Count <= 0)
            {
                return default(T);
            }

            // Unity's integer Random.Range excludes its max, so the index lies in 0 to Count - 1.
            var index = UnityEngine.Random.Range(0, thisList.Count);
            return thisList[index];

        } //GetRandomElement

        /// <summary>
        /// Returns a random element from the specified list container, with a specified element to be excluded from the selection pool.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <param name="excludedElement"></param>
        /// <returns></returns>
        public static T GetRandomElement<T>(this IList<T> thisList, T excludedElement)
        {

            var possibleElements = new List<T>(thisList.Count);

            for (int i = 0; i < thisList.Count; i++)
            {

                // object.Equals tolerates nulls. Every element equal to excludedElement is left
                // out, so no copy of it can be picked.
                if (!Equals(thisList[i], excludedElement))
                {

                    possibleElements.Add(thisList[i]);

                }

            }


            // An empty list, or one where every element is excluded, yields default(T).
            if(possibleElements.Count == 0)
            {
                return default;
            }


            var randomIndex = UnityEngine.Random.Range(0, possibleElements.Count);

            return possibleElements[randomIndex];


        } //GetRandomElement

        /// <summary>
        /// Returns a List of random elements from the specified list container, with options to pick duplicate or unique elements.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <param name="requestedElementsCount"></param>
        /// <param name="exclusivePicksOnly"></param>
        /// <param name="excludedElements"></param>
        /// <returns></returns>
        public static List<T> GetRandomElements<T>(this IList<T> thisList, int requestedElementsCount, bool exclusivePicksOnly = true, params T[] excludedElements)
        {

            if (thisList.Count == 0 || requestedElementsCount <= 0)
            {
                return new List<T>(0);
            }



            // This is a working copy. The picks below remove from it, and thisList is only read.
            var possibleElements = new List<T>(thisList.Count);

            //Gather possible elements list while also excluding the exclusions parameters
            for (int i = 0; i < thisList.Count; i++)
            {

                // Elements found in excludedElements are left out, including every duplicate of
                // them.
                if (excludedElements.IndexOf(thisList[i]) == -1)
                {
                    possibleElements.Add(thisList[i]);
                }

            }



            //Exclusive only elements approach
            if (exclusivePicksOnly && requestedElementsCount >= possibleElements.Count)
            {

                // Requesting at least as many unique picks as are available returns all of them in
                // random order. The result can therefore be shorter than requestedElementsCount.
                var iterations = possibleElements.Count;

                var randomElements = new List<T>(iterations);


                for (int i = 0; i < iterations; i++)
                {
                    var randomElement = possibleElements.GetRandomElement();
                    randomElements.Add(randomElement);
                    // Remove deletes only the first equal occurrence. If the list holds duplicate
                    // values, the same value can appear more than once in the result.
                    possibleElements.Remove(randomElement);
                }


                return randomElements;


            }



            //Duplicate elements approach
            if (!exclusivePicksOnly)
            {

                var randomElements = new List<T>(requestedElementsCount);

                for (int i = 0; i < requestedElementsCount; i++)
                {

                    // Picks are independent and may repeat. If every element was excluded, each
                    // pick is default(T).
                    randomElements.Add(possibleElements.GetRandomElement());

                }

                return randomElements;

            }


            //Generic path

            var count = requestedElementsCount;
            var randomEles = new List<T>(count);

            // This path is reached only when requestedElementsCount is below
            // possibleElements.Count, so the pool never runs empty during these removals.
            for (int i = 0; i < count; i++)
            {
                var randomElement = possibleElements.GetRandomElement();
                randomEles.Add(randomElement);
                possibleElements.Remove(randomElement);
            }

            return randomEles;

        } //GetRandomElements

        /// <summary>
        /// Swaps two elements logically in the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="first"></param>
        /// <param name="second"></param>
        public static void Swap<T>(this IList<T> collection, int first, int second)
        {
            // Both indices must be in range. Equal indices leave the list unchanged.
            var val = collection[first];
            collection[first] = collection[second];
            collection[second] = val;
        } //Swap

        /// <summary>
        /// Shuffles all elements randomly in the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        public static IList<T> Shuffle<T>(this IList<T> collection)
        {

            for (int i = 0; i < collection.Count; i++)
            {

                // Fisher-Yates step: i + Range(0, Count - i) lies in i to Count - 1. For example,
                // with Count 4 and i 1, the result is 1 to 3. The list is shuffled in place and
                // the same instance is returned.
                collection.Swap(i, i + UnityEngine.Random.Range(0, collection.Count - i));

            }

            return collection;
        } //Shuffle

        /// <summary>
        /// Shuffles all elements randomly in the collection using the specified System.Random interface.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="rnd"></param>
        public static IList<T> Shuffle<T>(this IList<T> collection, System.Random rnd)
        {

            for (int i = 0; i < collection.Count; i++)
            {

                // This is the same shuffle driven by rnd. Next also excludes its max, and a seeded
                // rnd yields the same order for the same Count.
                collection.Swap(i, i + rnd.Next(0, collection.Count - i));

            }

            return collection;

        } //Shuffle

        /// <summary>
        /// Returns a memberwise clone of the list container.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        public static List<T> CloneShallow<T>(this IList<T> thisList)
        {

            // Only the list itself is copied. Reference-type elements are shared with thisList.
            var newList = new List<T>(thisList.Count);
            for (int i = 0; i < thisList.Count; i++)
            {
                newList.Add(thisList[i]);
            }

            return newList;

        } //CloneShallow


        /// <summary>
        /// Returns the next element in the specified list from the specified current index.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        public static T GetNextElement<T>(this List<T> list, int currentIndex)
        {

            var nextIndex = currentIndex + 1;

            // Stepping past the end wraps to 0, and any currentIndex below -1 also maps to 0. For
            // example, with Count 3 and current 2 the result is index 0. An empty list still
            // reaches list[0] and throws.
            if (nextIndex > list.Count - 1 || nextIndex < 0)
            {
                nextIndex = 0;
            }



            return list[nextIndex];

        } //GetNextElement

        /// <summary>
        /// Returns the next element in the specified list from the specified current index, while outputting the new index.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        public static T GetNextElement<T>(this List<T> list, int currentIndex, out int newIndex)
        {

            var nextIndex = currentIndex + 1;

            // This uses the same wrap as the overload above. newIndex reports the index that was
            // actually read.
            if (nextIndex > list.Count - 1 || nextIndex < 0)
            {
                nextIndex = 0;
            }

            newIndex = nextIndex;


            return list[nextIndex];

        } //GetNextElement

        
        /// <summary>
        /// Returns the previous element for the provided list and index.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        public static T GetPreviousElement<T>(this List<T> list, int currentIndex)
        {

            var nextIndex = currentIndex - 1;

            // Stepping below 0 wraps to the last index, and an out-of-range currentIndex also
            // lands there. For example, with Count 3 and current 0 the result is index 2. An empty
            // list gives index -1 and the indexer throws.
            if (nextIndex < 0 || nextIndex > list.Count - 1)
            {
                nextIndex = list.Count - 1;
            }


            return list[nextIndex];


        } //GetPreviousElement

        /// <summary>
        /// Returns the previous element for the provided list and index, while outputting the new previous index.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="currentIndex"></param>
        /// <param name="newIndex"></param>
        /// <returns></returns>
        public static T GetPreviousElement<T>(this List<T> list, int currentIndex, out int newIndex)
        {

            var nextIndex = currentIndex - 1;

            // This uses the same wrap as the overload above. newIndex reports the index that was
            // actually read.
            if (nextIndex < 0 || nextIndex > list.Count - 1)
            {
                nextIndex = list.Count - 1;
            }

            newIndex = nextIndex;


            return list[nextIndex];


        } //GetPreviousElement

    } //ListExtensions
} //Namespace
