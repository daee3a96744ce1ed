/*
 * Stores a Quaternion's raw x, y, z and w components and restores them. The components are
 * assigned directly, so nothing is normalized on load.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
    public sealed class QuaternionSurrogate : ISerializationSurrogate
    {
        public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
        {
            var data = (Quaternion) objectData;
            info.AddValue("x", data.x);
            info.AddValue("y", data.y);
            info.AddValue("z", data.z);
            info.AddValue("w", data.w);
        }

        public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // The cast unboxes a copy of the struct. Only the returned copy carries the restored
            // components.
            var quaternion = (Quaternion) objectData;

            quaternion.x = (float) info.GetValue("x", typeof (float));
            quaternion.y = (float) info.GetValue("y", typeof (float));
            quaternion.z = (float) info.GetValue("z", typeof (float));
            quaternion.w = (float) info.GetValue("w", typeof (float));
            
            return quaternion;
        }
    }
}
