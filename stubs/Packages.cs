// Stand-in for the engine's UI package (UnityEngine.UI, UnityEngine.Events), TextMesh Pro (TMPro), Cinemachine and
// Odin (Sirenix): the components keep what they would show for the host's screen, a button runs its listeners.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new();
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }

    public class CinemachineBrain : MonoBehaviour
    {
    }
}

namespace Sirenix.OdinInspector
{
    /// <summary>Odin serializes what the engine cannot, such as interface fields; here every field is kept.</summary>
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute
    {
    }
}
