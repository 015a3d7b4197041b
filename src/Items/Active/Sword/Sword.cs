/*
 * Sword item that, on initialization, connects its attack controller and animator to its movement.
 * While not delayed, it maps button index 0 to attack 1 and index 1 to attack 2, ignores other
 * indexes, updates the animator on each physics update and reports no usage count.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active.Sword
{
    public class Sword : ActiveItem
    {
        [field: SerializeField]
        public SwordAttackController AttackController { get; private set; }

        [field: SerializeField]
        public SwordAnimator Animator { get; private set; }

        protected override void OnInitialized(ItemsHolder holder)
        {
            AttackController.Initialize(Movement, this);
            Animator.Initialize(AttackController, Movement);
        }

        public override void OnButtonPressed(int activeIndex)
        {
            if (IsDelayed)
            {
                return;
            }

            if (activeIndex == 0)
            {
                AttackController.CallAttack1();
            }

            if (activeIndex == 1)
            {
                AttackController.CallAttack2();
            }
        }

        public override int? UsagesCount => default;

        protected override void OnPhysicUpdated()
        {
            Animator.OnUpdate();
        }
    }
}
