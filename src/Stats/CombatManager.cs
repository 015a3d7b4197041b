/*
 * Routes a hit on any collider to the Damageable that owns it, via its HurtCollider.
 */
using UnityEngine;

namespace EVBERO.Runtime.Stats
{
    public static class CombatManager
    {
        public static bool TryQueryHit(Collider targetCollider, float targetDamage)
        {
            // Colliders without HurtCollider report a miss. On a hit the raw damage is passed on,
            // and the owner applies its per-collider multiplier.
            if (!targetCollider.TryGetComponent(out HurtCollider hurtCollider))
                return false;
            
            hurtCollider.Owner.DealDamage(hurtCollider, targetDamage);
            return true;
        }
    }
}
