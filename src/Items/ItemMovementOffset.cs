/*
 * A serializable angle, limited to -180..180 in the inspector, plus a distance-from-player curve.
 */
using System;
using UnityEngine;

namespace EVBERO.Runtime.Items {
    [Serializable]
    public struct ItemMovementOffset {
        [Range(-180f, 180f)]
        public float Angle;
        public AnimationCurve TargetDistanceFromPlayer;
    }
}
