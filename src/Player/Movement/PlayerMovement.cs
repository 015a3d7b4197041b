/*
 * Moves the player through a CharacterController once per physics step. OnPhysicUpdate adds up
 * velocity parts and scales them by fixedDeltaTime. In flight these are flying input plus dash;
 * otherwise they are walking input, gravity and jumps, plus dash. SetMovementDirection, Jump, Dash
 * and OpenOrCloseWings only change state, which the next physics step reads. Initialize must run
 * first so the flying state has its owner.
 */
using System;
using EVBERO.Runtime.Extensions.Unity;
using Sirenix.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace EVBERO.Runtime.Player.Movement {
    public class PlayerMovement : MonoBehaviour {
        [field: SerializeField]
        public FlyingState Flying { get; private set; }
        
        [SerializeField] 
        private float movementSpeed;

        [SerializeField] 
        private float coyoteTime = 0.3f;

        [SerializeField] 
        private float dashDelay;
        [SerializeField] 
        private float dashSpeed;
        [SerializeField] 
        private float dashDuration;
        [SerializeField]
        private float jumpHeight;
        [SerializeField]
        private int maxJumpsCount;

        [SerializeField] 
        private CharacterController _characterController;

        /// <summary>
        /// Vertical speed in units per second: Jump raises it, gravity lowers it each walking step,
        /// and landing clears it when negative.
        /// </summary>
        private float _playerGravityVelocity;

        private Vector2 _movementDirection;

        /// <summary>
        /// Jumps since the last landing, compared with maxJumpsCount.
        /// </summary>
        private int _jumpCountInRow;
        /// <summary>
        /// Seconds left in which a first jump is still allowed after walking off a ledge.
        /// </summary>
        private float _coyoteTimeLeft;

        private float _dashDelayTimer;
        private float _dashTimer;
        private Vector2 _horizontalDashDirection;
        private bool _isDashing;
        private bool _isGrounded;
        
        public Vector2 MovementDirection => _movementDirection;

        public void Initialize() {
            _characterController.enableOverlapRecovery = true;

            Flying.Initialize(this);
        }

        public void OnPhysicUpdate() {
            Vector3 movementVector = Vector3.zero;
            // In flight, CalculateJumpVector is skipped, so gravity and ground checks pause and
            // _playerGravityVelocity keeps its last value.
            if (Flying.IsFlyingMode) {
                movementVector += Flying.GetMovementDirection();
                movementVector += CalculateDashVector();
            } else {
                movementVector += CalculateMovementVector();
                movementVector += CalculateJumpVector();
                movementVector += CalculateDashVector();
            }
            
            
            // Every part is a per-second velocity, so one scale by the fixed step gives this
            // step's displacement.
            _characterController.Move(movementVector * Time.fixedDeltaTime);
        }

        private Vector3 CalculateMovementVector() {
            return new Vector3(_movementDirection.x, 0, _movementDirection.y) * movementSpeed;
        }

        private Vector3 CalculateJumpVector() {
            // _isGrounded still holds last step's value here, so this fires only on the step the
            // ground is left.
            if (_isGrounded && !_characterController.isGrounded) {
                _coyoteTimeLeft = coyoteTime;
            }

            if (!_isGrounded && _characterController.isGrounded) {
                _jumpCountInRow = 0;
            }

            // Must come after the two edge checks above, which need the previous value.
            _isGrounded = _characterController.isGrounded;
            
            if (!_isGrounded) {
                // Example: coyoteTime 0.3 and a 0.02 step close the window after about fifteen
                // airborne steps.
                _coyoteTimeLeft = Mathf.Max(0, _coyoteTimeLeft - Time.fixedDeltaTime);
            }
            
            // Keeps downward speed from building up while standing; the positive speed of a fresh
            // jump is kept.
            if (_isGrounded && _playerGravityVelocity < 0) {
                _playerGravityVelocity = 0;
            }
            
            // Applied while grounded as well, so a standing player gets a small downward push each
            // step that keeps the controller in ground contact.
            _playerGravityVelocity += Physics.gravity.y * Time.fixedDeltaTime;
            return new Vector3(0, _playerGravityVelocity, 0);
        }

        private Vector3 CalculateDashVector() {
            // The cooldown only runs while not dashing, so dashDelay is counted from the end of a
            // dash.
            if (!_isDashing) {
                _dashDelayTimer -= Time.fixedDeltaTime;
                _dashDelayTimer = Mathf.Max(0, _dashDelayTimer);

                return Vector3.zero;
            }
            _dashTimer += Time.fixedDeltaTime;

            // Strict greater-than: the step that crosses dashDuration still returns dash velocity,
            // and then the dash ends.
            if (_dashTimer > dashDuration) {
                _isDashing = false;
                _dashTimer = 0;
            }
            
            // Uses the direction captured when Dash was called, not the current input.
            return new Vector3(_horizontalDashDirection.x, 0, _horizontalDashDirection.y) * dashSpeed;
        }

        public void SetMovementDirection(Vector2 direction) {
            _movementDirection = direction;
        }

        public void Jump() {
            
            // A first jump in the air needs coyote time left; once a jump is used, this check is
            // skipped.
            if (_jumpCountInRow == 0 && !_isGrounded) {
                if (_coyoteTimeLeft <= 0) {
                    return;
                }
            }
            
            // Example: maxJumpsCount 2 allows a ground jump plus one air jump before landing.
            if (_jumpCountInRow >= maxJumpsCount) {
                return;
            }

            // Launch speed sqrt(2*h*|g|) reaches height h; with h 2 and g -9.81 that gives about 6.26.
            _playerGravityVelocity = Mathf.Sqrt(Mathf.Abs(2 * jumpHeight * Physics.gravity.y));
            _jumpCountInRow++;
        }

        public void Dash() {
            if (_isDashing) {
                return;
            }

            if (_dashDelayTimer > 0) {
                return;
            }
            
            // A dash needs an input direction; standing still does nothing and leaves the cooldown
            // untouched.
            if (_movementDirection == Vector2.zero) {
                return;
            }
            
            _horizontalDashDirection = _movementDirection;
            _dashTimer = 0;
            // The cooldown is set now but only starts counting down after the dash ends.
            _dashDelayTimer = dashDelay;
            _isDashing = true;
        }

        public void OpenOrCloseWings() {
            Flying.ToggleFlyingMode();
        }
    }
}
