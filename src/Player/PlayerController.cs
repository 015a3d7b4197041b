/*
 * Connects one player's components. Awake registers a local player with PlayersManager. Initialize
 * sets up upgrades, movement, inventory, health and camera, creates the input controller, then
 * lets Update forward per-frame input and inventory work. FixedUpdate runs movement physics every
 * step. Death reloads scenes, and destruction releases the shared local reference and the inputs.
 */
using EVBERO.Runtime.Entities;
using EVBERO.Runtime.Inputs;
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Player.Clothes;
using EVBERO.Runtime.Player.Movement;
using EVBERO.Runtime.Player.Upgradings;
using EVBERO.Runtime.Stats;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace EVBERO.Runtime.Player {
    public class PlayerController : MonoBehaviour {
        /// <summary>
        /// Guards Update, because InputController is null before Initialize.
        /// </summary>
        private bool _isInitialized;
        
        [field: SerializeField]
        private bool IsLocalPlayer { get; set; }
        
        [field: SerializeField]
        public PlayerCameraController CameraControllerController { get; private set; }

        [field: SerializeField]
        public PlayerInput Keymap { get; private set; }

        [field: SerializeField]
        public ItemsHolder ItemsInventory { get; private set; }
        
        [field: SerializeField]
        public PlayerUpgradesController UpgradesController { get; private set; } = new();
        
        [field: SerializeField]
        public PlayerMovement Movement { get; private set; }

        [field: SerializeField]
        public Transform BodyRootTransform { get; private set; }
        
        [field: SerializeField]
        public PonyAnimator Animator { get; private set; }

        [field: SerializeField]
        public Damageable Damageable { get; private set; }
        
        [field: SerializeField]
        public ClothesController ClothesController { get; private set; }
        
        public PlayerInputController InputController { get; private set; }
        
        private void Awake() {
            if (IsLocalPlayer) {
                PlayersManager.LocalPlayerController = this;
            }
        }

        public void Initialize() {
            // Runs first so upgrades have their owner before anything else can use them.
            UpgradesController.Initialize(this);
            Movement.Initialize();
            ItemsInventory.Initialize(BodyRootTransform);
            Damageable.Initialize();
            CameraControllerController.Initialize();

            // Created after the components its handlers call are initialized.
            InputController = new PlayerInputController(this);

            Damageable.Death += OnDeath;
            _isInitialized = true;
        }
        

        /// <summary>
        /// Clears the shared reference only when this is the registered local player, and stops
        /// this player's inputs.
        /// </summary>
        private void OnDestroy() {
            if (PlayersManager.LocalPlayerController == this) {
                PlayersManager.LocalPlayerController = null;
            }
            InputController?.Disable();
        }

        private void OnDeath() {
            // Loads scene 1 alone, replacing the open scenes, then adds scene 2 on top.
            SceneManager.LoadScene(1);
            SceneManager.LoadScene(2, LoadSceneMode.Additive);
        }

        private void Update() {
            if (!_isInitialized) {
                return;
            }
            
            InputController.OnUpdate();
            ItemsInventory.OnUpdate();
        }

        /// <summary>
        /// Has no _isInitialized check, unlike Update.
        /// </summary>
        private void FixedUpdate() {
            Movement.OnPhysicUpdate();
        }
    }
}
