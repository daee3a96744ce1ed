using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Extensions
{
    /// <summary>
    /// Provides extension methods for thisDictionary types.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Returns a comma delimited string containing all of the keys and values in a specified thisDictionary.<br/>
        /// E.g: "Key: Value, Or: More, A: Test"
        /// </summary>
        /// <param name="thisDictionary"></param>
        /// <returns></returns>
        public static string ContentsToString<TKey, TValue>(this IDictionary<TKey, TValue> thisDictionary) => ContentsToString(thisDictionary, ", ");

        /// <summary>
        /// Returns a the specified delimiter seperated string containing all of the keys and values in a specified thisDictionary.<br/>
        /// E.g with delimiter "−": "Key: Value−Or: More−A: Test"
        /// </summary>
        /// <param name="thisDictionary"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string ContentsToString<TKey, TValue>(this IDictionary<TKey, TValue> thisDictionary, string delimiter)
        {
            StringBuilder sb = new StringBuilder();

            // Entries are written in the dictionary's own enumeration order, and each one is
            // followed by the delimiter.
            foreach (KeyValuePair<TKey, TValue> pair in thisDictionary)
            {

                // A null key or value adds no text here, because string concatenation treats null
                // as empty.
                sb.Append(pair.Key + ": " + pair.Value + delimiter);

            }

            // Removes the single trailing delimiter. An empty dictionary leaves the builder at
            // length 0, so nothing is removed. For example, {A:1, B:2} with ", " builds "A: 1, B:
            // 2, " and returns "A: 1, B: 2".
            if (sb.Length >= delimiter.Length)
            {

                sb.Remove(sb.Length - delimiter.Length, delimiter.Length);

            }

            return sb.ToString();
        }


        /// <summary>
        /// Returns all the keys as a enummerable array.
        /// </summary>
        /// <param name="thisDictionary"></param>
        /// <returns></returns>
        public static TKey[] GetKeysArray<TKey, TValue>(this IDictionary<TKey, TValue> thisDictionary)
        {

            // Keys are copied in enumeration order, so later changes to the dictionary do not
            // affect the returned array.
            var keys = new List<TKey>();

            foreach (KeyValuePair<TKey, TValue> pair in thisDictionary)
            {
                keys.Add(pair.Key);
            }

            return keys.ToArray();

        }

        /// <summary>
        /// Returns all the values as a enummerable array.
        /// </summary>
        /// <param name="thisDictionary"></param>
        /// <returns></returns>
        public static TValue[] GetValuesArray<TKey, TValue>(this IDictionary<TKey, TValue> thisDictionary)
        {

            // Values are copied in enumeration order, and duplicate values are kept.
            var values = new List<TValue>();

            foreach (KeyValuePair<TKey, TValue> pair in thisDictionary)
            {
                values.Add(pair.Value);
            }

            return values.ToArray();
        }
    } //DictionaryExtensions
} //Namespace
