/*
 * Writes a Vector3's float x, y and z. SetObjectData restores them by name onto a struct copy,
 * which it returns.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
	public sealed class Vector3Surrogate : ISerializationSurrogate
	{
		public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
		{
			var data = (Vector3) objectData;
			info.AddValue("x", data.x);
			info.AddValue("y", data.y);
			info.AddValue("z", data.z);
		}

		public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context,
			ISurrogateSelector selector)
		{
			var vector = (Vector3) objectData;

			vector.x = (float) info.GetValue("x", typeof (float));
			vector.y = (float) info.GetValue("y", typeof (float));
			vector.z = (float) info.GetValue("z", typeof (float));

			return vector;
		}
	}
}
