/*
 * Gates trigger events on and off. Initialize collects all colliders on the object and starts
 * inactive. IsActive enables or disables those colliders together. TriggerEntered is raised only
 * while active.
 */
using System;
using UnityEngine;

namespace EVBERO.Runtime.Stats
{
    [RequireComponent(typeof(Collider))]
    public class Trigger : MonoBehaviour
    {
        public event Action<Collider> TriggerEntered;

        private Collider[] _colliders;
        private bool _isActive;
        
        public void Initialize()
        {
            _colliders = GetComponents<Collider>();
            // Initialize must run before IsActive is set, because the setter walks _colliders.
            IsActive = false;
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                foreach (Collider physicCollider in _colliders)
                {
                    physicCollider.enabled = value;
                }

                _isActive = value;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // This check also blocks events from a collider enabled some other way while the
            // trigger is inactive.
            if (IsActive == false)
                return;
            
            TriggerEntered?.Invoke(other);
        }
    }
}
