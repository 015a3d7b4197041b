/*
 * Switches a pony animator between the wings-open state and idle by playing states by name.
 */
using UnityEngine;

namespace EVBERO.Runtime
{
    public class PonyAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        public void SetWingsState(bool value)
        {
            if (value)
                animator.Play("OpenWings");
            if (!value)
                animator.Play("Idle");
        }
    }
}
