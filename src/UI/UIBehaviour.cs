/*
 * Base for UI components with a deferred start. Each instance registers itself in a static list on
 * Awake. GameEntryPoint calls UIInitialize on every registered instance after the player is set
 * up. An instance is removed from the list when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVBERO.Runtime.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected bool IsInitialized { get; private set; }

        public static List<UIBehaviour> Behaviours = new List<UIBehaviour>();

        private void Awake()
        {
            // The list is recreated here if something has set it to null.
            Behaviours ??= new List<UIBehaviour>();
            Behaviours.Add(this);
        }

        public void UIInitialize()
        {
            OnUIInitialize();
            // The flag is set after the hook, so code checking IsInitialized never runs against a
            // half-initialized view.
            IsInitialized = true;
        }

        protected abstract void OnUIInitialize();

        protected virtual void OnDestroy()
        {
            Behaviours.Remove(this);
        }
    }
}
