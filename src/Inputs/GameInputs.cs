/*
 * Sets up the game's input: the constructor makes an input action asset that holds only the two
 * control schemes, and the eleven actions are built separately as properties of PlayerActions and
 * FigntingActions. Bind gives each action one gamepad binding in the Console group and, where a
 * key or mouse path is given, a PC binding in the PC group. The grouping lets the player input
 * choose bindings by the scheme names. Enable and Disable switch every action listed in Actions at
 * once.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace EVBERO.Runtime.Inputs
{
    /// <summary>
    /// The game's input actions, in the plain form of the wrapper the input system generates: two control schemes,
    /// "PC" (keyboard and mouse) and "Console" (gamepad), and the Player and Fignting action maps.
    /// </summary>
    public class GameInputs
    {
        private const string PC = "PC";
        private const string Console = "Console";

        /// <summary>
        /// The order of the schemes matters, because PCScheme and ConsoleScheme read them by index
        /// 0 and 1.
        /// </summary>
        public GameInputs()
        {
            asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.controlSchemes = new[]
            {
                new InputControlScheme(PC, "Keyboard", "Mouse"),
                new InputControlScheme(Console, "Gamepad")
            };
        }

        public InputActionAsset asset { get; }
        public InputControlScheme PCScheme => asset.controlSchemes[0];
        public InputControlScheme ConsoleScheme => asset.controlSchemes[1];
        public PlayerActions Player { get; } = new PlayerActions();
        public FigntingActions Fignting { get; } = new FigntingActions();

        /// <summary>
        /// A new array is built on every read, but it holds the same action instances, so adding an
        /// action to a group means listing it here too or it is never enabled.
        /// </summary>
        private InputAction[] Actions => new[]
        {
            Player.Movement, Player.Looking, Player.Jumping, Player.Dashing, Player.Wings,
            Fignting.Shot1, Fignting.Shot2, Fignting.Shot3, Fignting.Shot4,
            Fignting.NextItemGroup, Fignting.PreviewItemGroup
        };

        public void Enable()
        {
            foreach (InputAction action in Actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in Actions)
            {
                action.Disable();
            }
        }

        /// <summary>
        /// The processors string is attached only to the PC binding, and the gamepad binding gets
        /// none. A null pcPath gives a gamepad-only action.
        /// </summary>
        private static InputAction Bind(string name, string pcPath, string consolePath, string pcProcessors = null)
        {
            var action = new InputAction(name);
            if (pcPath != null)
                action.AddBinding(pcPath, processors: pcProcessors, groups: PC);
            action.AddBinding(consolePath, groups: Console);
            return action;
        }

        private static InputAction MovementAction()
        {
            // The gamepad stick binds directly, while the keyboard builds its vector from the four
            // WASD parts of a 2DVector composite. Each part carries the PC group.
            InputAction action = Bind("Movement", null, "<Gamepad>/leftStick");
            action.AddCompositeBinding("2DVector")
                .With("up", "<Keyboard>/w", PC)
                .With("down", "<Keyboard>/s", PC)
                .With("left", "<Keyboard>/a", PC)
                .With("right", "<Keyboard>/d", PC);
            return action;
        }

        public class PlayerActions
        {
            public InputAction Movement { get; } = MovementAction();
            /// <summary>
            /// The mouse position binding goes through the PCLooking processor; the right stick
            /// binding is used as it is.
            /// </summary>
            public InputAction Looking { get; } = Bind("Looking", "<Mouse>/position", "<Gamepad>/rightStick", "PCLooking");
            public InputAction Jumping { get; } = Bind("Jumping", "<Keyboard>/space", "<Gamepad>/buttonSouth");
            public InputAction Dashing { get; } = Bind("Dashing", "<Keyboard>/leftShift", "<Gamepad>/buttonEast");
            public InputAction Wings { get; } = Bind("Wings", "<Keyboard>/f", "<Gamepad>/buttonNorth");
        }

        public class FigntingActions
        {
            public InputAction Shot1 { get; } = Bind("Shot1", "<Mouse>/leftButton", "<Gamepad>/rightTrigger");
            public InputAction Shot2 { get; } = Bind("Shot2", "<Mouse>/rightButton", "<Gamepad>/leftTrigger");
            /// <summary>
            /// Shot3 and Shot4 have no PC binding, so they can only be triggered from a gamepad's
            /// shoulder buttons.
            /// </summary>
            public InputAction Shot3 { get; } = Bind("Shot3", null, "<Gamepad>/rightShoulder");
            public InputAction Shot4 { get; } = Bind("Shot4", null, "<Gamepad>/leftShoulder");
            public InputAction NextItemGroup { get; } = Bind("NextItemGroup", "<Keyboard>/e", "<Gamepad>/dpad/right");
            public InputAction PreviewItemGroup { get; } = Bind("PreviewItemGroup", "<Keyboard>/q", "<Gamepad>/dpad/left");
        }
    }
}
