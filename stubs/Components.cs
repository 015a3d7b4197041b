// Stand-in for the engine's built-in components (UnityEngine, UnityEngine.AI) and the attributes the scripts use.
// Nothing is drawn: renderers, cameras and animators keep what they would show for the host's screen; an Animator plays
// the clips the host gives it and fires their events; a NavMeshAgent walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new();
        private readonly Dictionary<string, float> _floats = new();
        private AnimationEvent[] _playing;
        private float _playStart;
        private int _fired;

        /// <summary>The host's clips: a trigger or state name and the events it fires.</summary>
        public readonly Dictionary<string, AnimationEvent[]> clips = new();

        public string state { get; private set; }
        public string trigger { get; private set; }

        public static int StringToHash(string name)
        {
            int hash = name.GetHashCode();
            names[hash] = name;
            return hash;
        }

        public void SetFloat(int id, float value) => _floats[names[id]] = value;

        public void SetTrigger(int id)
        {
            trigger = names[id];
            Begin(trigger);
        }

        public void Play(string stateName)
        {
            state = stateName;
            Begin(stateName);
        }

        private void Begin(string clip)
        {
            if (!clips.TryGetValue(clip, out AnimationEvent[] events))
                return;
            _playing = events.OrderBy(e => e.time).ToArray();
            _playStart = Time.time;
            _fired = 0;
        }

        /// <summary>Fires, once each, the events of the playing clip whose time has passed.</summary>
        internal void Step()
        {
            while (isEnabled && _playing != null && _fired < _playing.Length && Time.time - _playStart >= _playing[_fired].time)
            {
                string function = _playing[_fired++].functionName;
                foreach (Component component in gameObject.components.ToList())
                    EngineHost.Send(component, function);
            }
        }
    }

    public class LineRenderer : Component
    {
        public int positionCount { get; set; }
        public Vector3[] points { get; private set; } = new Vector3[0];

        public void SetPositions(Vector3[] positions) => points = positions.Take(positionCount).ToArray();
    }

    public class TrailRenderer : Component
    {
        public void Clear()
        {
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => EngineHost.Live<Camera>().FirstOrDefault(c => c.isEnabled && c.gameObject.tag == "MainCamera");
    }

    /// <summary>Editor drawing: no effect here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>A named blank placeholder.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class MinAttribute : Attribute
    {
        public MinAttribute(float min)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) => this.order = order;
        public int order { get; }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterAssembliesLoaded
    }

    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3? _destination;

        public float speed { get; set; } = 3.5f;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        /// <summary>Walks straight toward the destination at speed, along the ground: its height is kept.</summary>
        internal void Step()
        {
            if (!isEnabled || _destination is not Vector3 target)
                return;
            Vector3 position = transform.position;
            target.y = position.y;
            transform.position = Vector3.MoveTowards(position, target, speed * Time.deltaTime);
        }
    }
}
