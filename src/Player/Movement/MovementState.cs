/*
 * Owner stays null until Initialize stores the PlayerMovement that uses this state.
 */
using UnityEngine;

namespace EVBERO.Runtime.Player.Movement {
    public abstract class MovementState {
        public abstract Vector3 GetMovementDirection();

        public void Initialize(PlayerMovement movement) {
            Owner = movement;
        }
        
        public PlayerMovement Owner { get; private set; }
    }
}
