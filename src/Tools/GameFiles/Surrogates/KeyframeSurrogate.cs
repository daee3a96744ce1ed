/*
 * Serializes a single Unity Keyframe as seven named entries and restores them by name. Both
 * methods share the name constants, so the constants must match between writing and reading.
 * Unlike the curve surrogate, weightedMode is stored as the enum value itself rather than an int.
 * It is read back with GetValue typed as WeightedMode.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
    public sealed class KeyframeSurrogate : ISerializationSurrogate
    {
        private const string FieldFirst = "value";
        private const string FieldSecond = "inTangent";
        private const string FieldThird = "outTangent";
        private const string FieldFourth = "inWeight";
        private const string FieldFifth = "outWeight";
        private const string FieldSixth = "weightedMode";
        private const string FieldSeventh = "time";

        public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
        {
            // The local is named curve but holds a single Keyframe.
            var curve = (Keyframe) objectData;
            info.AddValue(FieldFirst, curve.value);
            info.AddValue(FieldSecond, curve.inTangent);
            info.AddValue(FieldThird, curve.outTangent);
            info.AddValue(FieldFourth, curve.inWeight);
            info.AddValue(FieldFifth, curve.outWeight);
            // The enum is added as-is, matching the typeof(WeightedMode) request in SetObjectData.
            info.AddValue(FieldSixth, curve.weightedMode);
            info.AddValue(FieldSeventh, curve.time);
        }

        public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // Keyframe is a struct, so the setters below change an unboxed copy. That copy reaches
            // the formatter only through the return value.
            var keyframe = (Keyframe) objectData;
            keyframe.value = (float) info.GetValue(FieldFirst, typeof (float));
            keyframe.inTangent = (float) info.GetValue(FieldSecond, typeof (float));
            keyframe.outTangent = (float) info.GetValue(FieldThird, typeof (float));
            keyframe.inWeight = (float) info.GetValue(FieldFourth, typeof (float));
            keyframe.outWeight = (float) info.GetValue(FieldFifth, typeof (float));
            keyframe.weightedMode = (WeightedMode) info.GetValue(FieldSixth, typeof (WeightedMode));
            keyframe.time = (float) info.GetValue(FieldSeventh, typeof (float));

            objectData = keyframe;

            return objectData;
        }
    }
}
