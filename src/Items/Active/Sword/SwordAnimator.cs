/*
 * Drives the sword's Animator. Initialize writes the reciprocals of the configured durations into
 * animator parameters. Each update derives a side value from which way the item has travelled
 * around its owner and eases it toward 0 or 1. The Play methods set triggers, and the A_ methods
 * pass straight through to the callbacks given to Initialize, which Sword sets to its attack
 * controller.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active.Sword
{
    [RequireComponent(typeof(Animator))]
    public class SwordAnimator : MonoBehaviour, ISwordAnimatorCallbacks
    {
        [field: SerializeField] public float Attack1Duration { get; private set; } = 0.5f;
        [field: SerializeField] public float Attack2Duration { get; private set; } = 0.5f;

        [SerializeField]
        private float _percitionForChangeAngle;
        [SerializeField] private float _changeAngleTime = 0.2f;


        [Header("AnimationsSettings")]
        [SerializeField]
        private float _attack1PrepareDuration;

        private static readonly int Side = Animator.StringToHash("side");
        private static readonly int PlayAttack1Property = Animator.StringToHash("Attack1/Play");
        private static readonly int PrepareDelayAttack1Property = Animator.StringToHash("Attack1/Prepare Duration");
        private static readonly int DelayAttack1Property = Animator.StringToHash("Attack1/Duration");
        private static readonly int PlayAttack2Property = Animator.StringToHash("Attack2/Play");
        private static readonly int DelayAttack2Property = Animator.StringToHash("Attack2/Duration");
        private static readonly int ReloadProperty = Animator.StringToHash("Reload/Play");

        private Animator _animator;
        private ISwordAnimatorCallbacks _attack;
        private ItemsMovement _movement;

        private Vector3 _lastChangingAngleDistance;
        private float _targetMovementSide;
        private float _actualMovementSide;
        private float _attackProgress;

        internal void Initialize(ISwordAnimatorCallbacks attack, ItemsMovement movement)
        {
            _attack = attack;
            _animator = GetComponent<Animator>();
            _movement = movement;
            _lastChangingAngleDistance = movement.LocalPositionRelative;

            // Parameters receive reciprocals, so a 0.5 s duration is written as 2. A zero duration
            // writes positive infinity instead of throwing.
            _animator.SetFloat(PrepareDelayAttack1Property, 1 / _attack1PrepareDuration);
            _animator.SetFloat(DelayAttack1Property, 1 / Attack1Duration);
            _animator.SetFloat(DelayAttack2Property, 1 / Attack2Duration);
        }

        internal void OnUpdate()
        {
            CalculateMovementSide();
            TweenMovementSide();

            _animator.SetFloat(Side, _actualMovementSide);
        }

        private void TweenMovementSide()
        {
            // Each frame moves the value by deltaTime/_changeAngleTime, so a full swing from 0 to
            // 1 takes _changeAngleTime seconds, 0.2 s by default.
            float t = Time.deltaTime * (1 / _changeAngleTime);
            _actualMovementSide = Mathf.MoveTowards(_actualMovementSide, _targetMovementSide, t);
        }

        private void CalculateMovementSide()
        {
            // Signed angle about up between the offset stored at the last side change and the
            // current offset.
            var newAngle = Vector3.SignedAngle(_lastChangingAngleDistance, _movement.LocalPositionRelative, Vector3.up);
            // Small turns leave the stored reference unchanged, so slow motion adds up. With a
            // threshold of 10, steps of 4 degrees in one direction read 4, 8 and then 12, and the
            // side switches on the third.
            if (Mathf.Abs(newAngle) < _percitionForChangeAngle)
            {
                return;
            }

            // A positive angle gives side 1 and anything else gives 0. The reference moves only
            // when this line runs.
            _targetMovementSide = newAngle > 0 ? 1 : 0;
            _lastChangingAngleDistance = _movement.LocalPositionRelative;
        }

        public void PlayAttack1()
        {
            _animator.SetTrigger(PlayAttack1Property);
        }

        public void PlayAttack2()
        {
            _animator.SetTrigger(PlayAttack2Property);
        }

        public void PlayReload()
        {
            _animator.SetTrigger(ReloadProperty);
        }

        public void A_StartAttack1()
        {
            _attack.A_StartAttack1();
        }

        public void A_EndAttack1()
        {
            _attack.A_EndAttack1();
        }

        public void A_StartAttack2()
        {
            _attack.A_StartAttack2();
        }

        public void A_EndAttack2()
        {
            _attack.A_EndAttack2();
        }
    }
}
