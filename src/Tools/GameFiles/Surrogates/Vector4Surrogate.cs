/*
 * Writes a Vector4's four float components and restores them onto a returned struct copy. The
 * entries are looked up by name, so their w-before-z order has no effect.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
	public sealed class Vector4Surrogate : ISerializationSurrogate
	{
		public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
		{
			var data = (Vector4) objectData;
			info.AddValue("x", data.x);
			info.AddValue("y", data.y);
			info.AddValue("w", data.w);
			info.AddValue("z", data.z);
		}

		public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context,
			ISurrogateSelector selector)
		{
			var vector = (Vector4) objectData;

			vector.x = (float) info.GetValue("x", typeof (float));
			vector.y = (float) info.GetValue("y", typeof (float));
			vector.w = (float) info.GetValue("w", typeof (float));
			vector.z = (float) info.GetValue("z", typeof (float));

			return vector;
		}
	}
}
