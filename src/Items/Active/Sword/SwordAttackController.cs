/*
 * Handles sword hits. CallAttack1 and CallAttack2 start the animation and delay the sword for the
 * attack's duration. The A_ callbacks open and close each attack's trigger and trail effect, and
 * attack 2 also disables ItemsMovement so the sword stops steering. Attack 1 hurts each owner once
 * per swing, while attack 2 deals damage on every trigger entry.
 */
using System.Collections.Generic;
using System.Linq;
using EVBERO.Runtime.Stats;
using UnityEngine;

namespace EVBERO.Runtime.Items.Active.Sword
{
    public class SwordAttackController : MonoBehaviour, ISwordAnimatorCallbacks
    {
        [field: SerializeField] public Trigger Attack1Trigger { get; private set; }
        [field: SerializeField] public Trigger Attack2Trigger { get; private set; }

        [SerializeField]
        private float _attack1BaseDamage;

        [SerializeField]
        private float _attack2BaseDamage;

        [SerializeField]
        private SwordAnimator swordAnimator;

        [Space]
        [SerializeField]
        private TrailRenderer _effect;

        /// <summary>
        /// Keyed by the collider's owner, so several colliders of one enemy are hit only once per
        /// attack 1 swing.
        /// </summary>
        private List<Damageable> _alreadyHurtEnemies;
        private ItemsMovement _movement;
        private Sword _owner;

        private IEnumerable<Trigger> AllAttacksTriggers()
        {
            yield return Attack1Trigger;
            yield return Attack2Trigger;
        }

        internal void Initialize(ItemsMovement movement, Sword owner)
        {
            _movement = movement;
            _owner = owner;
            _alreadyHurtEnemies = new List<Damageable>(10);
            
            foreach (Trigger trigger in AllAttacksTriggers())
            {
                trigger.Initialize();
            }

            Attack1Trigger.TriggerEntered += OnColliderEnteredUponAttack1;
            Attack2Trigger.TriggerEntered += Attack2TriggerOnTriggerEntered;
            _effect.gameObject.SetActive(false);
        }

        private void OnColliderEnteredUponAttack1(Collider c)
        {
            if (!c.TryGetComponent<HurtCollider>(out var collider))
            {
                return;
            }

            if (_alreadyHurtEnemies.Contains(collider.Owner))
            {
                return;
            }

            collider.DealDamage(_attack1BaseDamage);
            _alreadyHurtEnemies.Add(collider.Owner);
        }


        private void Attack2TriggerOnTriggerEntered(Collider c)
        {
            if (!c.TryGetComponent<HurtCollider>(out var collider))
            {
                return;
            }
            
            // No check for earlier hits here: every entry, including a re-entry or a second
            // collider of the same owner, deals damage.
            collider.DealDamage(_attack2BaseDamage);
        }

        public void CallAttack1()
        {
            swordAnimator.PlayAttack1();
            // The delay uses the same Attack1Duration whose reciprocal SwordAnimator writes for
            // the attack, so both come from one setting.
            _owner.SetActivateDelay(swordAnimator.Attack1Duration);
        }

        public void CallAttack2()
        {
            swordAnimator.PlayAttack2();
            _owner.SetActivateDelay(swordAnimator.Attack2Duration);
        }

        public void A_StartAttack1()
        {
            Attack1Trigger.IsActive = true;
            // Emptied at the start of each swing so the same enemies can be hit again.
            _alreadyHurtEnemies.Clear();
            _effect.gameObject.SetActive(true);
        }

        public void A_EndAttack1()
        {
            Attack1Trigger.IsActive = false;
            // Clearing the trail removes its old points so the next swing does not draw from the
            // last position.
            _effect.Clear();
            _effect.gameObject.SetActive(false);
        }

        public void A_StartAttack2()
        {
            Attack2Trigger.IsActive = true;
            _effect.gameObject.SetActive(true);
            // Only steering stops; ItemsMovement still moves the sword with its owner while
            // disabled.
            _movement.enabled = false;
        }

        public void A_EndAttack2()
        {
            Attack2Trigger.IsActive = false;
            _effect.Clear();
            _effect.gameObject.SetActive(false);
            _movement.enabled = true;
        }
    }
}
