// Stand-in for the engine's input package (UnityEngine.InputSystem). Actions with bindings by device path (a plain
// control or a 2D-vector composite of four keys), processors registered by name, control schemes by device, and
// PlayerInput switching its scheme when another scheme's device is used. The host feeds device controls by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal InputControl(string path) => this.path = path;
        public string path { get; }
    }

    public abstract class InputProcessor
    {
        public abstract object ProcessAsObject(object value, InputControl control);
    }

    public abstract class InputProcessor<TValue> : InputProcessor where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);

        public override object ProcessAsObject(object value, InputControl control) => Process((TValue)value, control);
    }

    public struct InputControlScheme
    {
        internal readonly string[] devices;

        public InputControlScheme(string name, params string[] deviceLayouts)
        {
            this.name = name;
            devices = deviceLayouts;
        }

        public string name { get; }
    }

    public class InputActionAsset : ScriptableObject
    {
        public InputControlScheme[] controlSchemes { get; set; }
    }

    public class InputAction
    {
        internal class Binding
        {
            public string path, processors, groups;
            public Dictionary<string, string> parts;
        }

        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
        }

        public struct CompositeSyntax
        {
            private readonly Binding _binding;

            internal CompositeSyntax(Binding binding) => _binding = binding;

            /// <summary>Adds a part ("up", "down", "left" or "right") bound to a control.</summary>
            public CompositeSyntax With(string name, string binding, string groups = null)
            {
                _binding.parts[name] = binding;
                _binding.groups = groups;
                return this;
            }
        }

        private readonly List<Binding> _bindings = new();
        private Binding _driving;

        public InputAction(string name = null) => this.name = name;

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public void AddBinding(string path, string interactions = null, string processors = null, string groups = null) =>
            _bindings.Add(new Binding { path = path, processors = processors, groups = groups });

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var binding = new Binding { path = composite, parts = new Dictionary<string, string>() };
            _bindings.Add(binding);
            return new CompositeSyntax(binding);
        }

        public void Enable()
        {
            if (!enabled)
                InputSystem.enabledActions.Add(this);
            enabled = true;
        }

        public void Disable()
        {
            InputSystem.enabledActions.Remove(this);
            enabled = false;
        }

        /// <summary>The value of the binding last used, through its processors.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (!enabled || _driving == null)
                return default;
            object value = _driving.parts == null ? InputSystem.Value(_driving.path) : Composite(_driving.parts);
            foreach (string processor in (_driving.processors ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
                value = InputSystem.CreateProcessor(processor).ProcessAsObject(value, new InputControl(_driving.path));
            return (TValue)value;
        }

        private static Vector2 Composite(Dictionary<string, string> parts)
        {
            float Part(string name) => parts.TryGetValue(name, out string path) ? InputSystem.Value(path).x : 0f;
            return new Vector2(Part("right") - Part("left"), Part("up") - Part("down")).normalized;
        }

        /// <summary>A control of one of the bindings was used: it drives the value, and an actuation performs.</summary>
        internal void OnControl(string path, bool actuated)
        {
            Binding binding = _bindings.FirstOrDefault(b => b.path == path || b.parts?.ContainsValue(path) == true);
            if (binding == null)
                return;
            _driving = binding;
            if (actuated)
                performed?.Invoke(new CallbackContext { action = this });
        }
    }

    public static class InputSystem
    {
        private static readonly Dictionary<string, Type> processors = new();
        private static readonly Dictionary<string, Vector2> values = new();
        internal static readonly List<InputAction> enabledActions = new();
        internal static readonly List<PlayerInput> players = new();

        /// <summary>Registers under the class name less "Processor".</summary>
        public static void RegisterProcessor<T>() where T : InputProcessor
        {
            string name = typeof(T).Name;
            processors[name.EndsWith("Processor") ? name[..^"Processor".Length] : name] = typeof(T);
        }

        internal static InputProcessor CreateProcessor(string name) => (InputProcessor)Activator.CreateInstance(processors[name]);

        internal static Vector2 Value(string path) => values.TryGetValue(path, out Vector2 value) ? value : default;

        internal static void Reset()
        {
            processors.Clear();
            values.Clear();
            enabledActions.Clear();
            players.Clear();
        }

        /// <summary>
        /// The host's device input on a control such as "&lt;Keyboard&gt;/space": a value is held until changed (a key
        /// or button 1 or 0, a stick or pointer x and y); no value is a press and release.
        /// </summary>
        public static void Feed(string path, Vector2? value = null)
        {
            values[path] = value ?? default;
            string device = path.Substring(1, path.IndexOf('>') - 1);
            foreach (PlayerInput player in players.ToList())
                player.OnDeviceUsed(device);
            foreach (InputAction action in enabledActions.ToList())
                action.OnControl(path, value is not Vector2 held || held != Vector2.zero);
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        private string _scheme;

        public InputActionAsset actions { get; set; }

        /// <summary>Starts at the first scheme of the actions.</summary>
        public string currentControlScheme => _scheme ?? actions.controlSchemes[0].name;

        public event Action<PlayerInput> onControlsChanged;

        private void OnEnable() => InputSystem.players.Add(this);

        private void OnDisable() => InputSystem.players.Remove(this);

        internal void OnDeviceUsed(string device)
        {
            foreach (InputControlScheme scheme in actions.controlSchemes)
            {
                if (scheme.devices.Contains(device) && scheme.name != currentControlScheme)
                {
                    _scheme = scheme.name;
                    onControlsChanged?.Invoke(this);
                }
            }
        }
    }
}
