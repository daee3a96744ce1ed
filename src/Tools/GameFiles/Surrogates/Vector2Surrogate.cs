/*
 * Writes a Vector2's float x and y. SetObjectData fills a copy of the struct by name and returns
 * it as the restored value.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
	public sealed class Vector2Surrogate : ISerializationSurrogate
	{
		public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context) 
		{
			var data = (Vector2) objectData;
			info.AddValue("x", data.x);
			info.AddValue("y", data.y);
		}
		
		public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) 
		{
			var vector = (Vector2) objectData;

			vector.x = (float) info.GetValue("x", typeof (float));
			vector.y = (float) info.GetValue("y", typeof (float));
			
			return vector;
		}
	}
}
