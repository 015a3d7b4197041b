/*
 * Samples the walls around an owner by casting a horizontal fan of rays each update and caching
 * where each ray hit. GetMaxDistanceOverDirection turns any direction into an angle, finds the two
 * neighbouring rays and interpolates between their hit points. It returns the distance from the
 * owner's centre to that point, or infinity when either ray hit nothing.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    public class FloatingItemsBorder : MonoBehaviour
    {
        [SerializeField, Min(2)]
        private int _rayCastCount = 8;
        [SerializeField]
        private Transform _ownerCenterTransform;
        [SerializeField]
        private float _raysCastLenght;
        [SerializeField]
        private LayerMask _rayLayerMask;
        [SerializeField]
        private Vector3 _castRayOffset;
        
        private Vector3?[] _rayCastHitsCache;
        private Vector3 _centerPointDebugPosition;

        /// <summary>
        /// Initialize must run before OnUpdate or GetMaxDistanceOverDirection, because it allocates
        /// the cache. The cache size is fixed at the ray count set at that moment.
        /// </summary>
        public void Initialize()
        {
            _rayCastHitsCache = new Vector3?[_rayCastCount];
        }

        public void OnUpdate()
        {
            for (int i = 0; i < _rayCastHitsCache.Length; i++)
            {
                Vector3 rayOrigin = GetRayOrigin();
                Vector3 rayDirection = GetRayDirection(i, _rayCastCount);
                // Rays start at the owner's position plus the offset. Distances are later measured
                // from the owner's position without the offset.
                bool hasHit = Physics.Raycast(rayOrigin, rayDirection, out RaycastHit hit,
                    _raysCastLenght, _rayLayerMask);
                _rayCastHitsCache[i] = hasHit ? hit.point : null;
            }
        }

        public float GetMaxDistanceOverDirection(Vector3 direction)
        {
            // SignedAngle measures around the up axis in the same sense that Quaternion.Euler
            // turns the rays, so an angle here matches ray indices. Its result lies in [-180,
            // 180].
            float angle = Vector3.SignedAngle(Vector3.forward, direction, Vector3.up);
            if (angle < 0f)
            {
                // This maps negative angles into [0, 360): -90 becomes 180 - 90 + 180 = 270.
                angle = 180 - -angle + 180;
            }
            
            int prevIndex = 0;
            int nextIndex = 0;
            // prevIndex becomes the last ray whose angle lies strictly below the query. With 8
            // rays (45° apart) and 100°, rays 0, 1 and 2 pass, so prevIndex is 2 and nextIndex is
            // 3. An angle of exactly 0 passes no ray and stays at 0.
            for (int i = 0; i < _rayCastCount; i++)
            {
                if (angle > (i * (360f / _rayCastCount)))
                {
                    prevIndex = i;
                }
            }

            // The last ray wraps around to ray 0. With 8 rays, 350° gives rays 7 and 0.
            nextIndex = prevIndex + 1 >= _rayCastCount ? 0 : prevIndex + 1;
            Vector3? prevHit = _rayCastHitsCache[prevIndex];
            Vector3? nextHit = _rayCastHitsCache[nextIndex];
            
            // If either neighbouring ray missed, the distance is treated as unbounded.
            if (prevHit.HasValue == false || nextHit.HasValue == false)
            {
                return Mathf.Infinity;
            }

            float angleBetweenRays = 360f / _rayCastCount;
            // This is the fraction of the way from the previous ray to the next. At 100° it is
            // (100 - 90) / 45 ≈ 0.22. The hit points are lerped in a straight line, not along an
            // arc.
            float normalizeAngle = (angle - prevIndex * angleBetweenRays) / angleBetweenRays;
            Vector3 centerPoint = Vector3.Lerp(prevHit.Value, nextHit.Value, normalizeAngle);
            _centerPointDebugPosition = centerPoint;

            return (_ownerCenterTransform.position - centerPoint).magnitude;
        }

        private Vector3 GetRayDirection(int rayIndex, int rayCapacity)
        {
            return Quaternion.Euler(0, rayIndex * (360f / rayCapacity), 0) * Vector3.forward;
        }

        private Vector3 GetRayOrigin()
        {
            return _ownerCenterTransform.position + _castRayOffset;
        }
    }
}
