/*
 * Extension helpers for Unity objects: one forwards to Object.Instantiate with a position and
 * rotation. The other deep-copies a serializable value by a binary round trip through memory,
 * using surrogates registered by ApplicationPlatform.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Extensions
{
	public static class ObjectExentions
	{
		public static T Instantiate<T>(this T original, Vector3 position, Quaternion rotation)
			where T : Object
		{
			return Object.Instantiate(original, position, rotation);
		}

		public static T DeepClone<T>(this T obj)
		{
			using (var ms = new MemoryStream())
            {
                var surrogateSelector = new System.Runtime.Serialization.SurrogateSelector();
                Tools.ApplicationPlatform.AddSurrogates(ref surrogateSelector);

                var formatter = new BinaryFormatter { SurrogateSelector = surrogateSelector };
                formatter.Serialize(ms, obj);
				// Rewinds so Deserialize reads the bytes Serialize just wrote.
				ms.Position = 0;

				return (T)formatter.Deserialize(ms);
			}
		}
	}
}
