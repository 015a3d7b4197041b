/*
 * Tracks hit points for an object hit through several HurtColliders, each with its own damage
 * multiplier. On Awake, Initialize binds every listed collider to this owner and sets HP to
 * BaseHP. A hit is resolved to its collider's settings and scaled, then raises ReceivedDamage,
 * then HealsChanged, then Death once HP reaches zero or below.
 */
using System;
using UnityEngine;

namespace EVBERO.Runtime.Stats
{
    public class Damageable : MonoBehaviour
    {
        [Serializable]
        public class IncomingDamageSettings
        {
            public float HurtMultiply = 1f;

            public float CalculateIncomingDamage(float rawDamage)
            {
                // With HurtMultiply 2, a raw hit of 10 removes 20 HP.
                return rawDamage * HurtMultiply;
            }
        }
        [Serializable]
        public class HurtCollidersSettings
        {
            public HurtCollider Collider;
            public IncomingDamageSettings Settings = new IncomingDamageSettings();
        }

        public float BaseHP;
        public HurtCollidersSettings[] Colliders;

        public float ActualHp { get; private set; }

        public event Action<float> ReceivedDamage;
        public event Action Death;
        public event Action HealsChanged;
        
        private void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            foreach (HurtCollidersSettings colliderSettings in Colliders)
            {
                colliderSettings.Collider.Initialize(this);
            }
            
            ResetHP();
        }

        public void ResetHP()
        {
            ActualHp = BaseHP;
        }
        
        public void DealDamage(HurtCollider hurtCollider, float rawDamage)
        {
            // Lookup is by reference among the configured colliders. A collider not in the list
            // throws.
            int indexOfCollider = 
                Array.FindIndex(Colliders, colliderSettings => colliderSettings.Collider == hurtCollider);

            if (indexOfCollider == -1)
                throw new ArgumentException("hurtCollider");
            
            DealDamage(indexOfCollider, rawDamage);
        }
        
        public void DealDamage(int hurtColliderIndex, float rawDamage)
        {
            // The index is not range-checked here, so an out-of-range index throws from the array
            // access.
            float incomingDamage = Colliders[hurtColliderIndex].Settings
                .CalculateIncomingDamage(rawDamage);
            // HP is not clamped, so it can go below zero. Death is raised on every hit that leaves
            // it at or below zero, not only the first.
            ActualHp -= incomingDamage;
            ReceivedDamage?.Invoke(incomingDamage);
            HealsChanged?.Invoke();
            
            if (ActualHp <= 0f)
                Death?.Invoke();
        }
    }
}
