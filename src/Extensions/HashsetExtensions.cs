using System.Collections.Generic;
using System.Text;


namespace Extensions
{

    /// <summary>
    /// Provides extension methods for HashSet containers.
    /// </summary>
    public static class HashsetExtensions
    {

        /// <summary>
        /// Returns a comma delimited string containing all of the values in a specified hashset.<br/>
        /// E.g: "A, B, C"
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static string ContentsToString<T>(this HashSet<T> collection, string delimiter = ", ")
        {

            StringBuilder sb = new StringBuilder();

            // HashSet enumeration order is not defined, so two sets holding the same values may
            // produce text in different orders.
            foreach (var value in collection)
            {

                sb.Append(value + delimiter);

            }

            // Drops the trailing delimiter. An empty set leaves nothing to trim. For example, {A,
            // B} gives "A, B".
            if (sb.Length >= delimiter.Length)
            {

                sb.Remove(sb.Length - delimiter.Length, delimiter.Length);

            }

            return sb.ToString();

        }

        /// <summary>
        /// Adds an array of items to the hashset in one call. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public static HashSet<T> AddRange<T>(this HashSet<T> collection, params T[] items)
        {

            // A null set returns null without reading items.
            if (collection == null)
            {
                return null;
            }


            for (int i = 0; i < items.Length; i++)
            {

                // Items already in the set are ignored by Add. The same instance is returned so
                // calls can be chained.
                collection.Add(items[i]);

            }

            return collection;

        } //AddRange

        /// <summary>
        /// Removes an array of items from the hashset in one call.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public static HashSet<T> RemoveRange<T>(this HashSet<T> collection, params T[] items)
        {

            if (collection == null)
            {
                return null;
            }

            for (int i = 0; i < items.Length; i++)
            {

                // Remove skips items that are not in the set without raising an error.
                collection.Remove(items[i]);

            }

            return collection;

        } //RemoveRange


    } //HashsetExtensions
} //Namespace
