/*
 * Gun settings asset. The inspector keeps clip size, bullets per shot and damage at least 1. The
 * two time values have no lower bound.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    [CreateAssetMenu(fileName = "Gun", menuName = "MetalPony/Configs/Gun", order = 0)]
    public class GunConfig : ScriptableObject
    {
        [field: Min(1f), SerializeField]
        public int AmmoInClip { get; private set; }
        [field: Min(1f), SerializeField]
        public int BulletPerShot { get; private set; }
        [field: SerializeField]
        public float DelayBetweenShots { get; private set; }
        [field: SerializeField]
        public float ReloadDuration { get; private set; }
        [field: Min(1f), SerializeField]
        public int Damage { get; private set; }
    }
}
