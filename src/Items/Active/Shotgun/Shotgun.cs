/*
 * Fires a hitscan shotgun: each pellet casts a ray from the weapon in a random level direction
 * within the spread angle, damages the first collider it hits through the combat manager, and
 * records a start and end point for its trace. A button press fires if ammo remains and otherwise
 * reloads, and both set a delay while which presses are ignored. The trace array holds two points
 * per pellet, is sized once at initialization, and is handed to the line renderer when bullet
 * emission ends.
 */
using EVBERO.Runtime.Stats;
using UnityEngine;

namespace EVBERO.Runtime.Items.Active.Shotgun
{
    /// <summary>
    /// Dựa trên <see cref="Gun"/>
    /// Nhưng bắn shotgun thường là sẽ bắn viên đạn to và không mất thời gian di chuyển
    /// </summary>
    public class Shotgun : Gun
    {
        [SerializeField] private ShotgunAnimator _animator;
        
        [SerializeField] private float _spreadAngle;
        [SerializeField] private float _distance;
        [SerializeField] private LineRenderer _renderer;
        [SerializeField] private LayerMask _mask;
        
        private Vector3[] _lineRendererPositions;

        protected override void OnInitialized(ItemsHolder holder)
        {
            Initialize();
            
            base.OnInitialized(holder);
            
            // Each pellet takes two points: for example, BulletPerShot 8 gives 16 positions, and
            // pellet i uses slots 2i and 2i+1.
            var positionsCount = WeaponConfig.BulletPerShot * 2;
            _lineRendererPositions = new Vector3[positionsCount];
            _renderer.positionCount = positionsCount;
        }

        public override void OnButtonPressed(int index)
        {
            if (IsDelayed) return;

            if (HasBulletsToShot)
            {
                Shot();
            }
            else
            {
                Reload();
            }
        }

        private void Shot()
        {
            if (TryShot())
            {
                _animator.PlayShot();
                SetActivateDelay(WeaponConfig.DelayBetweenShots);
            }
        }

        private void Reload()
        {
            // Ammo is refilled at once, so the reload duration acts only as the delay before the
            // next press counts.
            SetActivateDelay(WeaponConfig.ReloadDuration);
            _animator.PlayReload();
            RefillAmmo();
        }

        protected override void StartEmittingBullets()
        {
            base.StartEmittingBullets();
            _renderer.SetPositions(new Vector3[0]);
        }

        public override void CreateBullet(int bulletIndex)
        {
            var origin = transform.position;
            var dir = transform.forward;

            // Dropping the vertical part keeps pellets level. The spread then turns the direction
            // about world Y, so a spread of 10 gives an angle between -10 and 10 degrees.
            dir.y = 0;
            dir.Normalize();

            var angle = Random.Range(-_spreadAngle, _spreadAngle);
            dir = Quaternion.Euler(0, angle, 0) * dir;

            Vector3 hit;
            if (Physics.Raycast(origin, dir, out var hitInfo, _distance, _mask))
            {
                hit = hitInfo.point;
                QueryHit(hitInfo.collider);
            }
            else
            {
                // On a miss, the trace runs to full range.
                hit = origin + dir * _distance;
            }

            _lineRendererPositions[bulletIndex * 2] = origin;
            _lineRendererPositions[bulletIndex * 2 + 1] = hit;
        }

        private void QueryHit(Collider c) => CombatManager.TryQueryHit(c, WeaponConfig.Damage);

        protected override void EndEmittingBullets()
        {
            base.EndEmittingBullets();
            _renderer.SetPositions(_lineRendererPositions);
        }
    }
}
