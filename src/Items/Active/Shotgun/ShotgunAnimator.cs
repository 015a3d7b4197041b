/*
 * Sets the Shot or Reload trigger on the assigned Animator, using hashes that are computed once
 * and shared by all instances.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active.Shotgun
{
    public class ShotgunAnimator : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        
        private static readonly int ShotTrigger = Animator.StringToHash("Shot");
        private static readonly int ReloadTrigger = Animator.StringToHash("Reload");

        public void PlayShot() => _animator.SetTrigger(ShotTrigger);
        public void PlayReload() => _animator.SetTrigger(ReloadTrigger);
    }
}
