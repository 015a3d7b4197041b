/*
 * A hittable collider part that forwards damage to its owning Damageable. Owner is set by
 * Damageable.Initialize, so damage goes through the owner and picks up this collider's multiplier.
 */
using UnityEngine;

namespace EVBERO.Runtime.Stats
{
    public class HurtCollider : MonoBehaviour
    {
        public Damageable Owner { get; private set; }
        
        public void Initialize(Damageable owner)
        {
            Owner = owner;
        }
        
        public void DealDamage(float damage)
        {
            Owner.DealDamage(this, damage);
        }
    }
}
