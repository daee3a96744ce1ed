/*
 * Easing curves that map a ratio, normally 0 to 1, onto a value between start and end. Most of
 * them first turn end into the distance end minus start, apply a curve f(ratio) that runs from 0
 * to 1, and return start plus distance times f. The in-out variants double the ratio, use the
 * in-curve for the first half and shift the ratio down by 1 or 2 to build the mirrored out-curve
 * for the second half. The two inverse functions map a value back to its ratio.
 */
using UnityEngine;

namespace Tools
{
    public static class FloatInterpolations
    {
        #region Basic Interpolation

        /// <summary>
        /// Example: Lerp(10, 20, 0.25) gives 10 × 0.25 + 10 = 12.5; ratios outside 0..1
        /// extrapolate.
        /// </summary>
        public static float Lerp(float start, float end, float ratio) => (end - start) * ratio + start;

        #endregion
        
        #region Ease interpolations functions
    
        /// <summary>
        /// EaseInQuad(0, 10, 0.5) = 10 × 0.25 = 2.5, so the value starts slowly.
        /// </summary>
        public  static float EaseInQuad(float start, float end, float ratio)
        {
            end -= start;
            return end * ratio * ratio + start;
        }


        public static float EaseOutQuad(float start, float end, float ratio)
        {
            end -= start;
            // -r(r - 2) equals 1 - (1 - r)²; at r = 0.5 with distance 10 this gives 7.5, mirroring
            // EaseInQuad.
            return -end * ratio * (ratio - 2) + start;
        }

        public static float EaseInOutQuad(float start, float end, float ratio)
        {
            // Doubling the ratio puts the first half in 0..1 and the second in 1..2. Example with
            // distance 10: ratio 0.25 becomes 0.5 and gives 1.25, while ratio 0.75 becomes 1.5,
            // then 0.5, and gives 8.75.
            ratio /= .5f;
            end -= start;
            if (ratio < 1) return end * .5f * ratio * ratio + start;
            ratio--;
            return -end * .5f * (ratio * (ratio - 2) - 1) + start;
        }
        
        public static float EaseInCubic(float start, float end, float ratio)
        {
            end -= start;
            return end * ratio * ratio * ratio + start;
        }

        public static float EaseOutCubic(float start, float end, float ratio)
        {
            // Shifting to r - 1 makes f = (r - 1)³ + 1, which runs from 0 to 1; at ratio 0.5 it
            // gives 0.875.
            ratio--;
            end -= start;
            return end * (ratio * ratio * ratio + 1) + start;
        }

        public static float EaseInOutCubic(float start, float end, float ratio)
        {
            ratio /= .5f;
            end -= start;
            if (ratio < 1) return end * .5f * ratio * ratio * ratio + start;
            // In the second half r - 2 runs from -1 to 0, so (r³ + 2) / 2 rises from 0.5 to 1.
            ratio -= 2;
            return end * .5f * (ratio * ratio * ratio + 2) + start;
        }
        
        public static float EaseInQuart(float start, float end, float ratio)
        {
            end -= start;
            return end * ratio * ratio * ratio * ratio + start;
        }

        public static float EaseOutQuart(float start, float end, float ratio)
        {
            ratio--;
            end -= start;
            // -( (r - 1)⁴ - 1 ) climbs from 0 at ratio 0 to 1 at ratio 1.
            return -end * (ratio * ratio * ratio * ratio - 1) + start;
        }

        public static float EaseInOutQuart(float start, float end, float ratio)
        {
            ratio /= .5f;
            end -= start;
            if (ratio < 1) return end * .5f * ratio * ratio * ratio * ratio + start;
            ratio -= 2;
            return -end * .5f * (ratio * ratio * ratio * ratio - 2) + start;
        }
    
        public static float EaseInQuint(float start, float end, float ratio)
        {
            end -= start;
            return end * ratio * ratio * ratio * ratio * ratio + start;
        }

        public static float EaseOutQuint(float start, float end, float ratio)
        {
            ratio--;
            end -= start;
            return end * (ratio * ratio * ratio * ratio * ratio + 1) + start;
        }

        public static float EaseInOutQuint(float start, float end, float ratio)
        {
            ratio /= .5f;
            end -= start;
            if (ratio < 1) return end * .5f * ratio * ratio * ratio * ratio * ratio + start;
            ratio -= 2;
            return end * .5f * (ratio * ratio * ratio * ratio * ratio + 2) + start;
        }
        
        public static float EaseInSine(float start, float end, float ratio)
        {
            end -= start;
            // f = 1 - cos(ratio·π/2), which starts flat at 0 and reaches 1 at ratio 1.
            return -end * Mathf.Cos(ratio * (Mathf.PI / 2)) + end + start;
        }

        public static float EaseOutSine(float start, float end, float ratio)
        {
            end -= start;
            return end * Mathf.Sin(ratio * (Mathf.PI / 2)) + start;
        }

        public static float EaseInOutSine(float start, float end, float ratio)
        {
            end -= start;
            // f = (1 - cos(π·ratio)) / 2, so ratio 0.5 gives exactly half the distance.
            return -end * .5f * (Mathf.Cos(Mathf.PI * ratio) - 1) + start;
        }
        
        public static float EaseInExpo(float start, float end, float ratio)
        {
            end -= start;
            // At ratio 0 this yields start plus distance/1024 rather than exactly start, and at
            // ratio 1 it yields end.
            return end * Mathf.Pow(2, 10 * (ratio - 1)) + start;
        }

        public static float EaseOutExpo(float start, float end, float ratio)
        {
            end -= start;
            // At ratio 1 this yields 1 - 1/1024 of the distance rather than exactly end.
            return end * (-Mathf.Pow(2, -10 * ratio) + 1) + start;
        }

        public static float EaseInOutExpo(float start, float end, float ratio)
        {
            ratio /= .5f;
            end -= start;
            if (ratio < 1) return end * .5f * Mathf.Pow(2, 10 * (ratio - 1)) + start;
            ratio--;
            return end * .5f * (-Mathf.Pow(2, -10 * ratio) + 2) + start;
        }
        
        public static float EaseInCirc(float start, float end, float ratio)
        {
            end -= start;
            // f = 1 - √(1 - r²), a quarter circle; ratios outside -1..1 make the square root NaN.
            return -end * (Mathf.Sqrt(1 - ratio * ratio) - 1) + start;
        }

        public static float EaseOutCirc(float start, float end, float ratio)
        {
            ratio--;
            end -= start;
            return end * Mathf.Sqrt(1 - ratio * ratio) + start;
        }

        public static float EaseInOutCirc(float start, float end, float ratio)
        {
            ratio /= .5f;
            end -= start;
            if (ratio < 1) return -end * .5f * (Mathf.Sqrt(1 - ratio * ratio) - 1) + start;
            ratio -= 2;
            return end * .5f * (Mathf.Sqrt(1 - ratio * ratio) + 1) + start;
        }
        
        public static float EaseInBounce(float start, float end, float ratio)
        {
            end -= start;
            float d = 1f;
            // Mirrors the out-bounce in time and value: distance minus EaseOutBounce at 1 - ratio.
            return end - EaseOutBounce(0, end, d - ratio) + start;
        }

        /// <summary>
        /// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75. The factor 7.5625 is 2.75², so
        /// the first arc reaches 1 exactly at ratio 1/2.75, and each later arc dips below 1 by less
        /// than the one before.
        /// </summary>
        public static float EaseOutBounce(float start, float end, float ratio)
        {
            ratio /= 1f;
            end -= start;
            if (ratio < (1 / 2.75f))
            {
                return end * (7.5625f * ratio * ratio) + start;
            }

            if (ratio < (2 / 2.75f)) {
                ratio -= (1.5f / 2.75f);
                return end * (7.5625f * ratio * ratio + .75f) + start;
            }

            if (ratio < (2.5 / 2.75)) {
                ratio -= (2.25f / 2.75f);
                return end * (7.5625f * ratio * ratio + .9375f) + start;
            }

            // Last arc: at ratio 1 the shifted ratio is 0.125/2.75, whose square times 7.5625 is
            // 0.015625, so with 0.984375 the result is exactly end.
            ratio -= (2.625f / 2.75f);
            return end * (7.5625f * ratio * ratio + .984375f) + start;
        }

        public static float EaseInOutBounce(float start, float end, float ratio)
        {
            end -= start;
            float d = 1f;
            // Each half runs the bounce at twice the speed and covers half the distance; the
            // second half is offset by half the distance.
            if (ratio < d * 0.5f) return EaseInBounce(0, end, ratio * 2) * 0.5f + start;
            return EaseOutBounce(0, end, ratio * 2 - d) * 0.5f + end * 0.5f + start;
        }

        public static float EaseInBack(float start, float end, float ratio)
        {
            end -= start;
            ratio /= 1;
            // Overshoot constant. The factor (s + 1)r - s is negative for r below s/(s + 1), about
            // 0.63, so the value first moves back past start before heading to end.
            float s = 1.70158f;
            return end * (ratio) * ratio * ((s + 1) * ratio - s) + start;
        }

        public static float EaseOutBack(float start, float end, float ratio)
        {
            float s = 1.70158f;
            end -= start;
            ratio--;
            // With r shifted to r - 1, the value overshoots past end near the finish and then
            // settles at exactly end at ratio 1.
            return end * ((ratio) * ratio * ((s + 1) * ratio + s) + 1) + start;
        }

        public static float EaseInOutBack(float start, float end, float ratio)
        {
            float s = 1.70158f;
            end -= start;
            ratio /= .5f;
            if ((ratio) < 1) {
                // The in-out curve scales the overshoot by 1.525, to about 2.59, before using it
                // in either half.
                s *= (1.525f);
                return end * .5f * (ratio * ratio * (((s) + 1) * ratio - s)) + start;
            }
            ratio -= 2;
            s *= (1.525f);
            return end * .5f * ((ratio) * ratio * (((s) + 1) * ratio + s) + 2) + start;
        }
        
        public static float EaseInElastic(float start, float end, float ratio)
        {
            end -= start;

            float d = 1f;
            // p is the oscillation period as a fraction of the duration. With a still 0, the first
            // branch below is taken, so the amplitude equals the distance and the phase s is a
            // quarter period.
            float p = d * .3f;
            float s;
            float a = 0;

            // Ratios 0 and 1 return exactly start and end, since the formula does not land on them
            // precisely.
            if (ratio == 0) return start;

            if ((ratio /= d) == 1) return start + end;

			if (a == 0f || a < Mathf.Abs(end)) {
                a = end;
                s = p / 4;
            }
			else {
                s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
            }

            // The amplitude grows as 2^(10(r - 1)) while the sine oscillates with period p, so the
            // swings grow toward the end of the move.
            return -(a * Mathf.Pow(2, 10 * (ratio -= 1)) * Mathf.Sin((ratio * d - s) * (2 * Mathf.PI) / p)) + start;
        }

        public static float EaseOutElastic(float start, float end, float ratio)
        {
            end -= start;

            float d = 1f;
            float p = d * .3f;
            float s;
            float a = 0;

            if (ratio == 0) return start;

            if ((ratio /= d) == 1) return start + end;
			
            if (a == 0f || a < Mathf.Abs(end)) {
                a = end;
                s = p * .25f;
            }
			else {
                s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
            }
            // The amplitude decays as 2^(-10r) around end, so the swings shrink after the value
            // overshoots.
            return (a * Mathf.Pow(2, -10 * ratio) * Mathf.Sin((ratio * d - s) * (2 * Mathf.PI) / p) + end + start);
        }

        public static float EaseInOutElastic(float start, float end, float ratio)
        {
            end -= start;

            float d = 1f;
            float p = d * .3f;
            float s;
            float a = 0;

            if (ratio == 0) return start;

            // The ratio is doubled here, so the end case is checked against 2 instead of 1.
            if ((ratio /= d * 0.5f) == 2) return start + end;
			
            if (a == 0f || a < Mathf.Abs(end)) {
                a = end;
                s = p / 4;
            }
			else {
                s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
            }

            // The first half uses the growing in-elastic oscillation at half amplitude; the second
            // half uses the decaying out-elastic one, offset by end.
            if (ratio < 1) return -.5f * (a * Mathf.Pow(2, 10 * (ratio -= 1)) * Mathf.Sin((ratio * d - s) * (2 * Mathf.PI) / p)) + start;
            return a * Mathf.Pow(2, -10 * (ratio -= 1)) * Mathf.Sin((ratio * d - s) * (2 * Mathf.PI) / p) * .5f + end + start;
        }
        
        #endregion

        /// <summary>
        /// When start equals end, the float division gives infinity or NaN instead of throwing.
        /// </summary>
        public static float InverseLerp(float start, float end, float value) => (value - start) / (end - start);

        /// <summary>
        /// Inverts EaseOutSine: sin(ratio·π/2) equals the normalized value, so ratio = asin(value)
        /// × 2/π, and 0.63661974 is 2/π. Normalized values outside -1..1 give NaN.
        /// </summary>
        public static float InverseEaseOutSine(float start, float end, float value)
            => 0.63661974f * Mathf.Asin((value - start) / (end - start));
    }
}
