/*
 * Base class for items that are held and used. Initialize binds an item to its holder and config
 * and forwards the holder to the serialized movement component. PhysicUpdate advances the movement
 * and then a subclass hook. A single time-based delay can block the item, and the slot UI reads
 * that delay back to draw a cooldown fill.
 */
using EVBERO.Runtime.Player;
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    public abstract class ActiveItem : MonoBehaviour
    {
        [field: SerializeField]
        public ItemsMovement Movement { get; private set; }
        public ItemsHolder Holder { get; private set; }
        public ItemConfig Config { get; private set; }

        public float? LastDelayDuration { get; private set; }
        public float? LastDelayTargetTime { get; private set; }

        /// <summary>
        /// Before the first SetActivateDelay the target time is null, so the lifted subtraction
        /// gives null, the comparison is false, and the item counts as not delayed.
        /// </summary>
        public bool IsDelayed
        {
            get => LastDelayTargetTime - Time.time > 0; 
        }
            
        /// <summary>
        /// Holder and Config are assigned before Movement and OnInitialized run, so overrides can
        /// already read them. Movement must be assigned in the inspector.
        /// </summary>
        public void Initialize(ItemsHolder holder, ItemConfig config)
        {
            Holder = holder;
            Config = config;
            Movement.Initialize(holder);
            OnInitialized(holder);
        }

        /// <summary>
        /// Movement updates first, so OnPhysicUpdated sees this step's new position.
        /// </summary>
        public void PhysicUpdate()
        {
            Movement.OnUpdate();
            OnPhysicUpdated();
        }

        /// <summary>
        /// Для отображения в интерфейсе
        /// </summary>
        public abstract int? UsagesCount { get; }
        public abstract void OnButtonPressed(int activeIndex);

        /// <summary>
        /// Отключение любой активности предмета на duration секунд
        /// </summary>
        public void SetActivateDelay(float duration)
        {
            // A new delay replaces the previous one rather than adding to it. A 1 s delay issued
            // during a 5 s delay ends the block after 1 s.
            LastDelayTargetTime = Time.time + duration;
            LastDelayDuration = duration;
        }

        protected virtual void OnPhysicUpdated() { }

        protected virtual void OnInitialized(ItemsHolder holder) { }
    }
}
