/*
 * Connects a GameInputs action set to one player. The constructor enables the actions, builds the
 * item selector and subscribes the jump, dash and wings handlers. OnUpdate polls movement and
 * looking each frame into movement and inventory, and button handlers forward presses. Disable
 * stops the actions, and unsubscription happens in the finalizer.
 */
using EVBERO.Runtime.Inputs;
using EVBERO.Runtime.Items.Active;
using UnityEngine;
using UnityEngine.InputSystem;

namespace EVBERO.Runtime.Player {
    public class PlayerInputController {
        private PlayerController _playerController;

        private GameInputs _inputs;

        public PlayerInputController(PlayerController playerController) {
            _playerController = playerController;

            _inputs = new GameInputs();
            _inputs.Enable();
            ItemFeedSelector 
                = new ItemGroupFeedSelector(_inputs, _playerController.Keymap, _playerController.ItemsInventory);

            _inputs.Player.Jumping.performed += OnJumpButtonPressed;
            _inputs.Player.Dashing.performed += OnDashButtonPressed;
            _inputs.Player.Wings.performed += OnWingsButtonPressed;
        }
        
        /// <summary>
        /// Unsubscribes at garbage collection; Disable stops the inputs as soon as the owner is
        /// destroyed, so no handler fires after the owner is gone.
        /// </summary>
        ~PlayerInputController() {
            _inputs.Player.Jumping.performed -= OnJumpButtonPressed;
            _inputs.Player.Dashing.performed -= OnDashButtonPressed;
            _inputs.Player.Wings.performed -= OnWingsButtonPressed;
        }

        public ItemGroupFeedSelector ItemFeedSelector { get; set; }

        public void Disable() {
            _inputs.Disable();
        }

        public void OnUpdate() {
            // Polled every frame, so a released control reads zero and movement stops.
            Vector2 movementDirection = _inputs.Player.Movement.ReadValue<Vector2>();
            Vector2 lookingDirection = _inputs.Player.Looking.ReadValue<Vector2>();
            
            _playerController.Movement.SetMovementDirection(movementDirection);
            // The looking value goes to the inventory, not to movement.
            _playerController.ItemsInventory.SetInputDirection(lookingDirection);
        }

        private void OnJumpButtonPressed(InputAction.CallbackContext obj) {
            _playerController.Movement.Jump();
        }

        private void OnDashButtonPressed(InputAction.CallbackContext obj) {
            _playerController.Movement.Dash();
        }
        
        private void OnWingsButtonPressed(InputAction.CallbackContext obj) {
            // The toggle runs before the animator update, so the animator gets the result; without
            // wings the toggle is ignored and the unchanged state is sent.
            _playerController.Movement.OpenOrCloseWings();
            _playerController.Animator.SetWingsState(_playerController.Movement.Flying.IsFlyingMode);
        }
    }
}
