/*
 * Drives one enemy through a NavMeshAgent. Each frame, Update runs down three cooldown timers and
 * sends the agent toward the nearest player that PlayersManager provides. It hurts that player
 * when in range, at most once per DamageDelay, and destroys the enemy once its Damageable HP
 * reaches zero. It may also start a random dash, which swaps the agent's speed. Only the attack
 * path and the dash branch refill the timers.
 */
using EVBERO.Runtime.Extensions;
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Stats;
using UnityEngine;
using UnityEngine.AI;

namespace EVBERO.Runtime.AI {
    public class EnemyPonyAI : MonoBehaviour {
        public NavMeshAgent agent;
        
        public Damageable Damageable;
        public int Damage;

        public float DistanceToAttack = 1.5f;
        /// <summary>
        /// Seconds between hits; AttackPlayer refills _damageTimer with this after each hit.
        /// </summary>
        public float DamageDelay = 1f;
        
        public float Speed;
        /// <summary>
        /// Chance per Update call, once a dash is allowed, that one starts; compared against
        /// Random.value.
        /// </summary>
        [Range(0f, 1)]
        public float DashChance = 0.01f;
        public bool HasDashes;
        public float DashSpeed;
        /// <summary>
        /// The gap after a dash before the next can start; the delay timer is set to this plus
        /// DashDuration.
        /// </summary>
        public float DurationBetweenDashes;
        public float DashDuration;

        private float _dashTimer;
        private float _dashDelayTimer;
        private float _damageTimer;

        /// <summary>
        /// Timers count down and are clamped, so they never go negative or past their configured
        /// length; the dash delay's length is the dash plus the gap between dashes.
        /// </summary>
        public void Update() {
            _damageTimer -= Time.deltaTime;
            _damageTimer = Mathf.Clamp(_damageTimer, 0, DamageDelay);

            _dashTimer -= Time.deltaTime;
            _dashTimer = Mathf.Clamp(_dashTimer, 0.0f, DashDuration);

            _dashDelayTimer -= Time.deltaTime;
            _dashDelayTimer = Mathf.Clamp(_dashDelayTimer, 0.0f, DurationBetweenDashes + DashDuration);

            var nearestPlayerPosition = PlayersManager.AllPlayers().NearestPlayerPosition(transform.position);
            
            agent.SetDestination(nearestPlayerPosition);

            if (Vector3.Distance(transform.position, nearestPlayerPosition) <= DistanceToAttack) {
                AttackPlayer(PlayersManager.AllPlayers().NearestPlayer(transform.position));
            }

            if (Damageable.ActualHp <= 0) {
                Destroy(gameObject);
            }

            // Speed is chosen before a new dash may start below, so a dash started this frame only
            // changes speed on the next frame.
            agent.speed = _dashTimer > 0 ? DashSpeed : Speed;
            // Example: DashChance 0.01 gives about one dash per hundred eligible frames.
            if (_dashTimer <= 0 && _dashDelayTimer <= 0 && HasDashes && Random.value <= DashChance) {
                _dashTimer = DashDuration;
                _dashDelayTimer = DurationBetweenDashes + DashDuration;
            }
        }

        private void OnDrawGizmosSelected() {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, DistanceToAttack);
        }

        /// <summary>
        /// Returns early while the cooldown runs, so with DamageDelay 1 a player who stays in range
        /// is hit once per second.
        /// </summary>
        private void AttackPlayer(PlayerController playerController) {
            if (_damageTimer > 0) {
                return;
            }
            
            playerController.Damageable.DealDamage(0, Damage);
            _damageTimer = DamageDelay;
        }
    }
}
