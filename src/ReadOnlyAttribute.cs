/*
 * Marker property attribute with no data; GameVersionSettings puts it on its version field.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
