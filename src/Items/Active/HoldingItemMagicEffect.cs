/*
 * Makes a held item hover. The target bobs up and down on a sine wave around its starting local
 * position and rocks linearly between two tilted rotations. A random time offset keeps several
 * instances out of step.
 */
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    public class HoldingItemMagicEffect : MonoBehaviour
    {
        [SerializeField] 
        private Transform _tweenedTarget;
        [SerializeField]
        private float _speed;
        [SerializeField]
        private float _rotationSpeed;
        
        [Space]
        [SerializeField]
        private float _yPower;
        [SerializeField]
        private float _rotationPower;

        private float Progress => Time.time + _timeOffset;

        private Vector3 _startLocalPosition;
        
        private Quaternion _targetLocalRotationMin;
        private Quaternion _targetLocalRotationMax;

        private float _timeOffset;
        
        private void Awake()
        {
            _startLocalPosition = _tweenedTarget.localPosition;
            // Both extremes tilt the starting rotation by _rotationPower degrees about all three
            // parent axes, negative for the minimum and positive for the maximum.
            _targetLocalRotationMin = Quaternion.Euler((-Vector3.one) * _rotationPower) * _tweenedTarget.localRotation;
            _targetLocalRotationMax = Quaternion.Euler(Vector3.one * _rotationPower) * _tweenedTarget.localRotation;
            // The integer overload returns 0 to 999. The offset only shifts the phase of both
            // motions.
            _timeOffset = Random.Range(0, 1000);
        }

        private void Update()
        {
            // _speed sets both the bob frequency and the maximum distance per second that
            // MoveTowards may travel. A fast wave with a small speed therefore lags behind the
            // sine curve and flattens it.
            Vector3 targetPosition = new Vector3(0, Mathf.Sin(Progress * _speed) * _yPower, 0) + _startLocalPosition;
            _tweenedTarget.localPosition = 
                Vector3.MoveTowards(_tweenedTarget.localPosition, targetPosition, _speed * Time.deltaTime);
            // PingPong runs 0→1→0 linearly, so the rotation sweeps from minimum to maximum and
            // back. One sweep in each direction takes 1 / _rotationSpeed seconds.
            _tweenedTarget.localRotation = Quaternion.Lerp(_targetLocalRotationMin, 
                _targetLocalRotationMax, Mathf.PingPong(Progress * _rotationSpeed, 1f));
        }
    }
}
