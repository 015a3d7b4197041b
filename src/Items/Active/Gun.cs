/*
 * Base for clip-fed weapons whose subclasses create the bullets. Initialize fills the clip from
 * the config. Each successful TryShot creates BulletPerShot bullets between the start and end
 * hooks, restarts the shot cooldown and removes one round, and callers read the remaining rounds
 * through HasBulletsToShot and UsagesCount.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    public abstract class Gun : ActiveItem
    {
        [field: SerializeField]
        public GunConfig WeaponConfig { get; private set; }

        public override int? UsagesCount => _ammoInClip;
        public bool HasBulletsToShot => _ammoInClip > 0;

        private int _ammoInClip;
        private float _reloadDelay;
        private float _delayBetweenShots;
        private float _lastTimeCalled;

        public void Initialize()
        {
            RefillAmmo();
        }

        public void RefillAmmo()
        {
            _ammoInClip = WeaponConfig.AmmoInClip;
        }
         
        public abstract void CreateBullet(int bulletIndex);

        protected virtual void StartEmittingBullets()
        {
        }

        protected virtual void EndEmittingBullets()
        {
        }

        public bool TryShot()
        {
            // The cooldown is reduced by the time since the previous TryShot call, accepted or
            // rejected. With DelayBetweenShots 0.5, calls 0.2 s and then 0.4 s later leave 0.3 and
            // then -0.1, so the second call fires.
            float timeFromLastCalled = Time.time - _lastTimeCalled;
            _lastTimeCalled = Time.time;
            _delayBetweenShots -= timeFromLastCalled;

            if (_delayBetweenShots > 0)
            {
                return false;
            }

            StartEmittingBullets();

            for (int i = 0; i < WeaponConfig.BulletPerShot; i++)
            {
                CreateBullet(i);
            }
            
            EndEmittingBullets();

            _delayBetweenShots = WeaponConfig.DelayBetweenShots;
            _ammoInClip -= 1;
            return true;
        }


    }
}
