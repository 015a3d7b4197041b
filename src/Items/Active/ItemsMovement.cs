/*
 * Moves one item around its owner on each update. OnUpdate turns InputDirection into a unit
 * direction on the XZ plane, rotated by the offset angle and falling back to the last non-zero
 * direction. It shifts the item by the owner's movement since the previous update. When the
 * component is enabled, it then smooth-damps the item toward a point on the ray from the owner, at
 * a distance taken from the offset curve by input strength and capped by the floating border. If a
 * minimum distance is set and the path would pass too close to the owner, the target is swung 90
 * degrees to the side, except while border limiting applies. Initialize must run first.
 */
using System;
using System.Linq;
using EVBERO.Runtime;
using EVBERO.Runtime.Inputs;
using UnityEngine;
// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_Elsewhere
// ReSharper disable ParameterHidesMember
// ReSharper disable PossibleNullReferenceException

namespace EVBERO.Runtime.Items.Active
{
    public class ItemsMovement : MonoBehaviour
    {
        public enum LookingAtMode
        {
            LookAtOwner,
            LookAtActualCursor,
            DoNothing
        }

        [field: SerializeField] public ItemMovementOffset Offset { get; set; }

        [SerializeField]
        private bool _hasMinimumDistance;

        [SerializeField]
        private float _minimumDistanceToOwner;

        [SerializeField]
        private float _smoothTime = 1f;

        [SerializeField]
        private float _maxSpeed = 10f;

        /// <summary>
        /// Subtracted from the border distance so that the far end of the item, not its pivot,
        /// stays inside the border.
        /// </summary>
        [SerializeField]
        private float _swordLenght;

        [SerializeField]
        private LookingAtMode _lookingAtMode;

        [SerializeField]
        private float _absoluteMinimumLimitDistance = 0.25f;

        private Vector3 _swordVelocity;
        private Vector3 _movementTargetPosition;

        private Vector3 _previousFrameOwnerPosition;
        private float _inputDistanceFromCenter01;
        private float _movementAngle;
        private float _limitDistance;
        private Vector2 _lastRealNotZeroMouseDirection;
        /// <summary>
        /// Latch that is set while a border limit exists and the item is near the owner or heading
        /// across it. It is cleared only once there is no limit and the item is neither near nor
        /// crossing. While it is set, the sideways detour is skipped.
        /// </summary>
        private bool _isIgnoreMinDistanceBeforeExit;
        private ItemsHolder _holder;
        public Vector2 InputDirection { get; set; }

        private bool IsIgnoreMinimumDistance =>
            IsLimitDistanceExist || _isIgnoreMinDistanceBeforeExit;

        /// <summary>
        /// Example: a border at 2 with _swordLenght 0.5 gives 1.5, and a border at 0.6 gives 0.1,
        /// which is raised to 0.25. An infinite border stays infinite.
        /// </summary>
        private float LimitDistance => Mathf.Max(_absoluteMinimumLimitDistance, _limitDistance - _swordLenght);

        /// <summary>
        /// A limit counts only when the border is finite and closer than the value at the last key
        /// of the distance curve. For example, a last key of 3 and a border at 2 count as limited.
        /// </summary>
        private bool IsLimitDistanceExist
        {
            get
            {
                if (float.IsPositiveInfinity(_limitDistance))
                {
                    return false;
                }

                return _limitDistance <
                       Offset.TargetDistanceFromPlayer.keys.Last().value; //его дистанция меньше самой последней
            }
        }

        /// <summary>
        /// Example: if the curve gives 2.5 at full input and LimitDistance is 1.5, the target
        /// distance is 1.5.
        /// </summary>
        private float TargetDistanceFromPlayer =>
            Mathf.Min(Offset.TargetDistanceFromPlayer.Evaluate(_inputDistanceFromCenter01), LimitDistance);

        public Transform OwnerTransform => _holder == null ? null : _holder.OwnerTransformCenter;

        /// <summary>
        /// Offset from the owner on the XZ plane with the height set to zero; before Initialize it
        /// is the zero vector.
        /// </summary>
        public Vector3 LocalPositionRelative => OwnerTransform == null
            ? default
            : new Vector3(transform.position.x - OwnerTransform.position.x, 0, transform.position.z - OwnerTransform.position.z);

        internal void Initialize(ItemsHolder holder)
        {
            _holder = holder;
            // Seeds the previous owner position so that the first FollowOwner shifts the item by
            // zero.
            _previousFrameOwnerPosition = OwnerTransform.position;
            _lastRealNotZeroMouseDirection = Vector2.up;
        }

        internal void OnUpdate()
        {
            var inputDirection = InputDirection;
            // The magnitude is clamped before normalizing, so a half-tilted input reads the curve
            // at 0.5 while the direction stays unit length.
            _inputDistanceFromCenter01 = Mathf.Clamp01(inputDirection.magnitude);
            inputDirection = inputDirection.normalized;

            // With no input the item keeps its last heading, and its distance is read from the
            // curve at 0.
            if (inputDirection == Vector2.zero)
            {
                inputDirection = _lastRealNotZeroMouseDirection;
            }
            else
            {
                _lastRealNotZeroMouseDirection = inputDirection;
            }


            if (Offset.Angle != 0)
            {
                inputDirection = Quaternion.Euler(0, 0, Offset.Angle) * inputDirection;
            }

            var swordMovementDirection =
                new Vector3(inputDirection.x, 0, inputDirection.y).normalized;

            CalculateLimitDistance(swordMovementDirection);
            // Runs even when the component is disabled, so the item is still carried with the
            // owner while SwordAttackController has movement switched off during attack 2.
            FollowOwner();

            // This is the component's enabled flag; it gates only steering and damping, while
            // following and LookingAt still run.
            if (enabled)
            {
                if (IsLimitDistanceExist)
                {
                    if (IsSwordTooNearToOwner() ||
                        IsSwordWantToGoAcrossOwner(swordMovementDirection))
                    {
                        _isIgnoreMinDistanceBeforeExit = true;
                    }
                }

                if (!IsLimitDistanceExist && !IsSwordTooNearToOwner() && !IsSwordWantToGoAcrossOwner(swordMovementDirection))
                {
                    _isIgnoreMinDistanceBeforeExit = false;
                }

                if (!IsIgnoreMinimumDistance && IsSwordWantToGoAcrossOwner(swordMovementDirection) && _hasMinimumDistance)
                {
                    _movementTargetPosition = MoveToMouseAtCircle(swordMovementDirection);
                }
                else
                {
                    _movementTargetPosition = MoveToMouseAtLine(swordMovementDirection);
                }

                // _maxSpeed caps the speed that SmoothDamp reaches, and _swordVelocity carries the
                // velocity from one update to the next.
                transform.position = Vector3
                    .SmoothDamp(transform.position, _movementTargetPosition,
                        ref _swordVelocity, _smoothTime, _maxSpeed);
            }

            LookingAt();
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void CalculateLimitDistance(Vector3 swordMovementDirection)
        {
            _limitDistance = _holder.FloatingItemsBorder.GetMaxDistanceOverDirection(swordMovementDirection);
        }

        private Vector3 MoveToMouseAtLine(Vector3 swordDirectionToMouse)
        {
            Vector3 targetPointOnLine = OwnerTransform.position +
                                        swordDirectionToMouse * TargetDistanceFromPlayer;
            return targetPointOnLine;
        }

        private void FollowOwner()
        {
            var actualPosition = OwnerTransform.position;
            var delta = actualPosition - _previousFrameOwnerPosition;
            transform.position += delta;

            _previousFrameOwnerPosition = actualPosition;
        }

        private bool IsSwordTooNearToOwner()
        {
            // Measured in 3D, including height, whereas the crossing test flattens both points to
            // y = 0.
            var distanceSwordToOwner = Vector3.Distance(transform.position, OwnerTransform.position);
            return distanceSwordToOwner <= _minimumDistanceToOwner;
        }

        /// <summary>
        /// Tests, on the XZ plane, whether the line from the item toward its line target passes
        /// within _minimumDistanceToOwner of the owner. The projection is onto the whole line, not
        /// only the segment up to the target.
        /// </summary>
        private bool IsSwordWantToGoAcrossOwner(Vector3 swordMovementDirection)
        {
            var swordPosition = transform.position;
            var ownerPosition = OwnerTransform.position;
            swordPosition.y = 0;
            ownerPosition.y = 0;

            var targetPosition = MoveToMouseAtLine(swordMovementDirection);
            var swordMovementLine = (targetPosition - swordPosition).normalized;
            // The full offset toward the owner is projected, so pointsCross is the point of the
            // movement line nearest the owner.
            var ownerOnSwordsOneDirCoordinat =
                Vector3.Project(ownerPosition - swordPosition, swordMovementLine);
            var pointsCross = swordPosition + ownerOnSwordsOneDirCoordinat;
            var differenceBetweenCrossPointAndOwner = (ownerPosition - pointsCross);
            return differenceBetweenCrossPointAndOwner.magnitude < _minimumDistanceToOwner;
        }

        /// <summary>
        /// The sign of the dot product between the owner-to-target direction and the owner-to-item
        /// direction picks a rotation of +90 or -90 degrees about up. The input direction is turned
        /// by that much and a line target is built from it. When the item is directly opposite the
        /// target, the dot is -1 and the turn is -90 degrees. Mathf.Sign treats 0 as positive.
        /// </summary>
        private Vector3 MoveToMouseAtCircle(Vector3 swordDirectionToMouse)
        {
            var swordPosition = transform.position;
            var ownerPosition = OwnerTransform.position;
            var swordMovementLine = (MoveToMouseAtLine(swordDirectionToMouse) - ownerPosition).normalized;
            var directionFromOwnerToSword = (swordPosition - ownerPosition).normalized;
            float angleIfDirectonOfSwordMovementComingFromCursor =
                Vector3.Dot(swordMovementLine, directionFromOwnerToSword);
            var newRotation = Quaternion.AngleAxis(
                Mathf.Sign(angleIfDirectonOfSwordMovementComingFromCursor) * 90, //задаём угол вектор от меча до курсора
                Vector3.up);
            var newSwordDirection = newRotation * swordDirectionToMouse.normalized;
            return MoveToMouseAtLine(newSwordDirection);
        }


        private void LookingAt()
        {
            switch (_lookingAtMode)
            {
                case LookingAtMode.LookAtOwner:
                    transform.LookAt(OwnerTransform.position);
                    break;
                case LookingAtMode.LookAtActualCursor:
                    var swordMovementDirection = new Vector3(_lastRealNotZeroMouseDirection.x, 0,
                        _lastRealNotZeroMouseDirection.y);
                    transform.forward = swordMovementDirection.normalized;
                    break;
                case LookingAtMode.DoNothing:
                    break;
                default:
                    // Reached only for values outside the three enum members.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
