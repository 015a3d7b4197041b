/*
 * Keeps an owner's active items in a flat list of slots. An item that takes several slots has one
 * owning slot followed directly by child slots that point back to it. TryAddItem checks capacity,
 * appends the slots, initializes the item with this holder and lays out the orbits again through
 * ItemsPositionBuilder. ActivateItem sends a slot press to the slot's item together with the
 * slot's position within that item. Initialize creates the lists, so it must run before OnUpdate
 * or TryAddItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_Elsewhere
// ReSharper disable ParameterHidesMember    

namespace EVBERO.Runtime.Items.Active
{
    public class ItemHolderSlot
    {
        public ActiveItem CurrentItem;
        public ItemHolderSlot Owner;
        public ItemHolderSlot[] Childrens;

        /// <summary>
        /// Child slots have no CurrentItem of their own and resolve to their owner's item.
        /// </summary>
        public ActiveItem ReferencedItem => Owner == null ? CurrentItem : Owner.CurrentItem;

        /// <summary>
        /// Position of the slot within its item: 0 for an owning slot, 1 to n for its children in
        /// order, and -1 if the owner does not list it. Example: the second child of a three-slot
        /// item gives 2.
        /// </summary>
        public int IndexInOwner
        {
            get
            {
                if (Owner == null)
                {
                    return 0;
                }

                for (int i = 0; i < Owner.Childrens.Length; i++)
                {
                    if (Owner.Childrens[i] == this)
                    {
                        return i + 1;
                    }
                }

                return -1;
            }
        }
    }

    public class ItemsHolder : MonoBehaviour
    {
        [field: SerializeField] public FloatingItemsBorder FloatingItemsBorder { get; private set; }

        /// <summary>
        /// Capacity is counted in slots, not items; an item uses ActiveSlotsCount of them.
        /// </summary>
        [SerializeField]
        private int _slotsCount = 9;

        public event Action<ActiveItem> ItemAdded;

        public List<ItemHolderSlot> ItemsSlots { get; private set; }
        public List<ActiveItem> ActiveItems { get; private set; }
        public Transform OwnerTransformCenter { get; private set; }

        private int _claimedSlotsCount = 0;

        private ItemsPositionBuilder _positionBuilder;
        private Vector2 _inputDirection;

        public void Initialize(Transform ownerTransformCenter)
        {
            OwnerTransformCenter = ownerTransformCenter;

            ItemsSlots = new List<ItemHolderSlot>();
            ActiveItems = new List<ActiveItem>();

            _positionBuilder = new ItemsPositionBuilder();
            FloatingItemsBorder.Initialize(); 
        }
        
        public void OnUpdate()
        {
            FloatingItemsBorder.OnUpdate();
            // Only owning slots have a CurrentItem, so each item gets one PhysicUpdate per call.
            foreach (ItemHolderSlot itemHolderSlot in ItemsSlots)
            {
                if (itemHolderSlot.CurrentItem != null)
                {
                    itemHolderSlot.CurrentItem.PhysicUpdate();
                }
            }
        }

        public void ActivateItem(int index)
        {
            if (index >= ItemsSlots.Count)
            {
                return;
            }

            ItemHolderSlot slot = ItemsSlots[index];
            // A press on a child slot reaches the owner's item with the child's position, for
            // example 1 for the first child.
            slot.ReferencedItem.OnButtonPressed(slot.IndexInOwner);
        }

        public bool CanAddItem(ItemConfig config)
        {
            // Example: with a capacity of 9 and 8 slots used, an item that needs 2 slots is
            // refused and one that needs 1 fits.
            if (ItemsSlots.Count + config.ActiveSlotsCount > _slotsCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Items added after this call keep their own InputDirection until the next call.
        /// </summary>
        public void SetInputDirection(Vector2 direction)
        {
            _inputDirection = direction;
            foreach (var activeItem in ActiveItems)
            {
                activeItem.Movement.InputDirection = direction;
            }
        }

        public bool TryAddItem(ActiveItem item, ItemConfig config)
        {
            if (!CanAddItem(config))
            {
                return false;
            }

            // The owning slot counts as one of the item's slots, so an item that needs 3 slots
            // gets 2 children.
            ItemHolderSlot[] childrens = new ItemHolderSlot[config.ActiveSlotsCount - 1];
            ItemHolderSlot slot = new ItemHolderSlot() { CurrentItem = item, Childrens = childrens };

            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i] = new ItemHolderSlot() { Owner = slot };
            }

            ItemsSlots.Add(slot);
            // Children are placed right after their owner, so slot order matches IndexInOwner
            // order.
            ItemsSlots.AddRange(childrens);

            item.Initialize(this, config);

            // The layout is rebuilt from every owning slot's item, not only the new one, because
            // items that share an orbit are spread out again by their count.
            _positionBuilder.Rebuild(ItemsSlots.Where(slot => slot.CurrentItem != null).Select(slot => slot.CurrentItem)
                .ToArray());
            ActiveItems.Add(item);
            ItemAdded?.Invoke(item);
            return true;
        }
    }
}
