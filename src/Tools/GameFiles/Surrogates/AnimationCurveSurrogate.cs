/*
 * Flattens a Unity AnimationCurve into a SerializationInfo for .NET formatter serialization and
 * rebuilds it on load. GetObjectData writes both wrap modes, the key count under "length", and
 * then seven entries per keyframe. Each per-key name is a field constant with the key index
 * appended. SetObjectData reads the same names back in the same shape, so the two methods must
 * stay in step. Changing a constant or the suffix scheme makes data saved earlier unreadable.
 */
using System.Runtime.Serialization;
using Extensions;
using UnityEngine;

namespace Tools.GameFiles.Surrogates
{
    public sealed class AnimationCurveSurrogate : ISerializationSurrogate
    {
        private const string FieldFirst = "postWrapMode";
        private const string FieldSecond = "preWrapMode";
        private const string FieldThird = "length";
        private const string FieldFourth = "value";
        private const string FieldFifth = "inTangent";
        private const string FieldSixth = "outTangent";
        private const string FieldSeventh = "inWeight";
        private const string FieldEighth = "outWeight";
        private const string FieldNinth = "weightedMode";
        private const string FieldTenth = "time";

        public void GetObjectData(object objectData, SerializationInfo info, StreamingContext context)
        {
            var curve = (AnimationCurve) objectData;
            var keysCount = curve.keys.Length;
            // Wrap modes are written in integer form because SetObjectData reads them back with
            // GetInt32 and casts them to WrapMode.
            info.AddValue(FieldFirst, curve.postWrapMode.ToInt());
            info.AddValue(FieldSecond, curve.preWrapMode.ToInt());
            info.AddValue(FieldThird, keysCount);
            for (var i = 0; i < keysCount; i++)
            {
                // Example: a curve with two keys writes value0 … time0 and value1 … time1, which
                // is 14 per-key entries plus the three header entries.
                info.AddValue($"{FieldFourth}{i}", curve.keys[i].value);
                info.AddValue($"{FieldFifth}{i}", curve.keys[i].inTangent);
                info.AddValue($"{FieldSixth}{i}", curve.keys[i].outTangent);
                info.AddValue($"{FieldSeventh}{i}", curve.keys[i].inWeight);
                info.AddValue($"{FieldEighth}{i}", curve.keys[i].outWeight);
                info.AddValue($"{FieldNinth}{i}", curve.keys[i].weightedMode.ToInt());
                info.AddValue($"{FieldTenth}{i}", curve.keys[i].time);
            }
        }

        public object SetObjectData(object objectData, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            var animationCurve = new AnimationCurve();
            animationCurve.postWrapMode = (WrapMode) info.GetInt32(FieldFirst);
            animationCurve.preWrapMode = (WrapMode) info.GetInt32(FieldSecond);
            // The stored count decides how many indexed names are looked up, and GetSingle throws
            // if any of them is absent.
            var keysCount = info.GetInt32(FieldThird);
            animationCurve.keys = new Keyframe[keysCount];
            var keys = new Keyframe[keysCount];
            for (var i = 0; i < keysCount; i++)
            {
                var keyValue = info.GetSingle($"{FieldFourth}{i}");
                var inTangent = info.GetSingle($"{FieldFifth}{i}");
                var outTangent = info.GetSingle($"{FieldSixth}{i}");
                var inWeight = info.GetSingle($"{FieldSeventh}{i}");
                var outWeight = info.GetSingle($"{FieldEighth}{i}");
                var weightedMode = (WeightedMode) info.GetInt32($"{FieldNinth}{i}");
                var time = info.GetSingle($"{FieldTenth}{i}");
                // The six-argument constructor has no weighted-mode parameter, so weightedMode is
                // set through the initializer afterwards.
                keys[i] = new Keyframe(time, keyValue, inTangent, outTangent, inWeight, outWeight)
                {
                    weightedMode = weightedMode
                };
            }

            animationCurve.keys = keys;
            // A new curve is built rather than filling objectData, and the returned object is what
            // the formatter uses as the deserialized value.
            objectData = animationCurve;
            return objectData;
        }
    }
}
