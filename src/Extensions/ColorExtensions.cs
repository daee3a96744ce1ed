/*
 * Formats Color32 channels as uppercase two-digit hex in R, G, B and then optional A order, and
 * converts Color to Color32 or Vector4. For example, channels 255, 128, 0, 255 give "FF8000FF".
 */
using UnityEngine;

namespace Extensions
{
	public static class ColorExtensions
	{
		public static string ToHexRGBA( this Color32 thisColor )
		{
			return thisColor.r.ToString( "X2" ) + thisColor.g.ToString( "X2" ) + thisColor.b.ToString( "X2" ) + thisColor.a.ToString( "X2" );
		}

		public static string ToHexRGB( this Color32 thisColor )
		{
			return thisColor.r.ToString( "X2" ) + thisColor.g.ToString( "X2" ) + thisColor.b.ToString( "X2" );
		}

		public static Color32 ToColor32( this Color thisColor )
		{
			return (Color32) thisColor;
		}

		public static Vector4 ToVector4( this Color thisColor )
		{
			return new Vector4( thisColor.r, thisColor.g, thisColor.b, thisColor.a );
		}
	}
}
