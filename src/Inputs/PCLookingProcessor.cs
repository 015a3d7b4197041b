/*
 * An Input System processor that turns an absolute pointer position into an offset from the screen
 * centre, and registers itself once assemblies load.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace EVBERO.Runtime.Inputs {
    public class PCLookingProcessor : InputProcessor<Vector2> {
        public override Vector2 Process(Vector2 value, InputControl control) {
            Vector2 mousePosition = value; 
            Vector2 screenCenter = new Vector2(Screen.width, Screen.height) / 2;

            // Example: on a 1920x1080 screen, a pointer at (1060, 540) gives (100, 0); the result
            // is not normalized.
            Vector2 lookingDirection = mousePosition - screenCenter;
            return lookingDirection;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded)]
        private static void Initialize() {
            InputSystem.RegisterProcessor<PCLookingProcessor>();
        }
    }
}
