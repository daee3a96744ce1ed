/*
 * Writes a Vector2Int's integer x and y. They are read back as int onto an unboxed copy of the
 * struct, and that copy is returned.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
	public sealed class Vector2IntSurrogate : ISerializationSurrogate
	{
		public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
		{
			var data = (Vector2Int) objectData;
			info.AddValue("x", data.x);
			info.AddValue("y", data.y);
		}

		public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context,
			ISurrogateSelector selector)
		{
			var vector = (Vector2Int) objectData;

			vector.x = (int) info.GetValue("x", typeof (int));
            vector.y = (int) info.GetValue("y", typeof (int));

			return vector;
		}
	}
}
