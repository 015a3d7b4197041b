/*
 * Reads a curve through its first and last keys: their values act as min and max, and their times
 * give the span that EvaluateNormalized maps 0..1 onto.
 */
using UnityEngine;

namespace EVBERO.Runtime.Extensions.Unity {
    public static class AnimationCurveExtensions {
        public static float MinValue(this AnimationCurve animationCurve) {
            return animationCurve.keys[0].value;
        }

        public static float MaxValue(this AnimationCurve animationCurve) {
            return animationCurve.keys[^1].value;
        }

        public static float EvaluateNormalized(this AnimationCurve animationCurve, float value01) {
            float from = animationCurve.keys[0].time;
            float to = animationCurve.keys[^1].time;
            float distance = to - from;

            // Example: keys at times 2 and 6 with value01 0.5 give target 4; inputs outside 0..1
            // fall outside the key span.
            float target = from + distance * value01;
            
            return animationCurve.Evaluate(target);
        }
    }
}
