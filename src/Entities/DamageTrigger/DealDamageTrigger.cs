/*
 * On each trigger entry by a collider that carries a HurtCollider, deals DamagePerEnter to that
 * collider's Owner and passes the HurtCollider along; other colliders are ignored.
 */
using EVBERO.Runtime.Stats;
using UnityEngine;

namespace EVBERO.Runtime.Entities.DamageTrigger {
    public class DealDamageTrigger : MonoBehaviour {
        public int DamagePerEnter;

        private void OnTriggerEnter(Collider other) {
            if (!other.TryGetComponent<HurtCollider>(out var hurtCollider)) {
                return;
            }

            hurtCollider.Owner.DealDamage(hurtCollider, DamagePerEnter);
        }
    }
}
