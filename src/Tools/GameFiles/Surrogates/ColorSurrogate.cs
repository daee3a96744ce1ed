/*
 * Writes a Color's four float channels under the names r, g, b and a, and reads them back by name.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
	public sealed class ColorSurrogate : ISerializationSurrogate
	{
		public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
		{
			var data = (Color) objectData;
			
			info.AddValue("r", data.r);
			info.AddValue("g", data.g);
			info.AddValue("b", data.b);
			info.AddValue("a", data.a);
		}

		public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context,
			ISurrogateSelector selector)
		{
			// Color is a struct, so this cast yields a copy. The channel assignments change only
			// that copy, which is why it is the value returned.
			var color = (Color) objectData;

			color.r = (float) info.GetValue("r", typeof (float));
			color.g = (float) info.GetValue("g", typeof (float));
			color.b = (float) info.GetValue("b", typeof (float));
			color.a = (float) info.GetValue("a", typeof (float));
			
			return color;
		}
	}
}
