/*
 * A flying movement state that works only with wings. ToggleFlyingMode flips flight, removing
 * wings forces flight off, and input maps onto the XZ plane scaled by speed.
 */
using System;
using EVBERO.Runtime.Extensions.Unity;
using EVBERO.Runtime.Items;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace EVBERO.Runtime.Player.Movement {
    [Serializable]
    public class FlyingState : MovementState {
        [SerializeField] private float speed;

        private bool _hasWings = false;
        private bool _isFlying;

        public bool IsFlyingMode => _isFlying;
        
        /// <summary>
        /// Keeps flight from staying on without wings; setting true leaves flight off until it is
        /// toggled.
        /// </summary>
        [OdinSerialize]
        public bool HasWings {
            get => _hasWings;
            set {
                if (!value) {
                    _isFlying = false;
                }
                _hasWings = value;
            }
        }

        public override Vector3 GetMovementDirection() {
            // Example: input (1, 0) with speed 5 gives (5, 0, 0), with no vertical part.
            return new Vector3(Owner.MovementDirection.x, 0, Owner.MovementDirection.y) * speed;
        }

        public void ToggleFlyingMode() {
            if (!HasWings) {
                return;
            }

            _isFlying = !_isFlying;
        }
    }
}
