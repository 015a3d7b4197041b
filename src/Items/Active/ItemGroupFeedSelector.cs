/*
 * Maps the fighting input actions onto item slots through a window of slots called a group. Each
 * of the four shot buttons activates slot Size*Index+button in the ItemsHolder. The next and
 * previous actions move the window and wrap at both ends. A change of control scheme resets the
 * window to index 0, with size 2 under the PC scheme or 4 under the console scheme. Every
 * assignment to Group raises GroupChanged, and the subscriptions made in the constructor are
 * removed in the finalizer.
 */
using System;
using EVBERO.Runtime.Inputs;
using UnityEngine;
using UnityEngine.InputSystem;

namespace EVBERO.Runtime.Items.Active
{
    public class ItemGroupFeedSelector
    {
        /// <summary>
        /// Used as the group Size, meaning the number of shot buttons per group, under the PC
        /// scheme; ConsoleShotsCount is the Size under the console scheme.
        /// </summary>
        public const int PcShotsCount = 2;
        public const int ConsoleShotsCount = 4;
        public event Action<ItemGroup> GroupChanged;

        /// <summary>
        /// The lambdas are kept in fields so that the finalizer removes the same delegate instances
        /// it added; a new lambda would not match on removal.
        /// </summary>
        private readonly Action<InputAction.CallbackContext> _pressButton1Callback;
        private readonly Action<InputAction.CallbackContext> _pressButton2Callback;
        private readonly Action<InputAction.CallbackContext> _pressButton3Callback;
        private readonly Action<InputAction.CallbackContext> _pressButton4Callback;
        private readonly Action<InputAction.CallbackContext> _moveNextGroupCallback;
        private readonly Action<InputAction.CallbackContext> _movePreviousGroupCallback;
        private readonly GameInputs _inputMap;
        private PlayerInput _playerInput;
        private ItemsHolder _itemsHolder;

        private ItemGroup _group;

        public ItemGroupFeedSelector(GameInputs inputMap, PlayerInput playerInput, ItemsHolder itemsHolder)
        {
            _inputMap = inputMap;
            _playerInput = playerInput;
            _itemsHolder = itemsHolder;

            _pressButton1Callback = _ => { OnPressButton(0); };
            _pressButton2Callback = _ => { OnPressButton(1); };
            _pressButton3Callback = _ => { OnPressButton(2); };
            _pressButton4Callback = _ => { OnPressButton(3); };
            _moveNextGroupCallback = _ => { MoveNextGroup(); };
            _movePreviousGroupCallback = _ => { MovePreviousGroup(); };

            inputMap.Fignting.Shot1.performed += _pressButton1Callback;
            inputMap.Fignting.Shot2.performed += _pressButton2Callback;
            inputMap.Fignting.Shot3.performed += _pressButton3Callback;
            inputMap.Fignting.Shot4.performed += _pressButton4Callback;

            inputMap.Fignting.NextItemGroup.performed += _moveNextGroupCallback;
            inputMap.Fignting.PreviewItemGroup.performed += _movePreviousGroupCallback;

            playerInput.onControlsChanged += PlayerInputOnonControlsChanged;
            // Called once directly so that Group is set for the scheme already active at
            // construction, before any controls-changed event arrives.
            PlayerInputOnonControlsChanged(playerInput);
        }

        /// <summary>
        /// Removes exactly the delegates added in the constructor, and only when the object is
        /// finalized.
        /// </summary>
        ~ItemGroupFeedSelector()
        {
            _inputMap.Fignting.Shot1.performed -= _pressButton1Callback;
            _inputMap.Fignting.Shot2.performed -= _pressButton2Callback;
            _inputMap.Fignting.Shot3.performed -= _pressButton3Callback;
            _inputMap.Fignting.Shot4.performed -= _pressButton4Callback;


            _inputMap.Fignting.NextItemGroup.performed -= _moveNextGroupCallback;
            _inputMap.Fignting.PreviewItemGroup.performed -= _movePreviousGroupCallback;

            _playerInput.onControlsChanged -= PlayerInputOnonControlsChanged;
            Debug.Log("kill");
        }

        /// <summary>
        /// Assignments come only from inside the class, and each one raises GroupChanged even if
        /// the value is unchanged. The move methods edit a copy and assign it back so that the
        /// event fires.
        /// </summary>
        public ItemGroup Group
        {
            get => _group;
            private set
            {
                _group = value;
                GroupChanged?.Invoke(value);
            }
        }

        private void OnPressButton(int buttonIndex)
        {
            // Example: a PC group with Size 2 and Index 1, pressed with button 1, gives slot 3.
            // ActivateItem ignores any index at or past the slot count.
            int itemSlotIndex = Group.Size * Group.Index + buttonIndex;
            _itemsHolder.ActivateItem(itemSlotIndex);
        }

        private void MoveNextGroup()
        {
            ItemGroup group = Group;
            group.Index++;
            // Wraps to 0 once the group's first slot is not below Count. With 9 slots and Size 2,
            // Index 4 (start 8) is kept and Index 5 (start 10) wraps; with 8 slots Index 4 wraps.
            if (group.Size * group.Index >= _itemsHolder.ItemsSlots.Count)
            {
                group.Index = 0;
            }

            Group = group;
        }

        private void MovePreviousGroup()
        {
            ItemGroup group = Group;
            group.Index--;
            if (group.Index < 0)
            {
                // Wrapping backwards jumps to the group of the last slot. With 9 slots and Size 2
                // that is group 4, which starts at slot 8; with 8 slots it is group 3.
                group.Index = (_itemsHolder.ItemsSlots.Count - 1) / group.Size;
            }

            Group = group;
        }

        private void PlayerInputOnonControlsChanged(PlayerInput player)
        {
            // The two checks are independent. If the current scheme matches neither name, Group
            // keeps its previous value and no event fires.
            if (_inputMap.ConsoleScheme.name == player.currentControlScheme)
            {
                Group = new ItemGroup()
                {
                    Index = 0,
                    Size = ConsoleShotsCount,
                };
                Debug.Log("change scheme to console");
            }

            if (_inputMap.PCScheme.name == player.currentControlScheme)
            {
                Group = new ItemGroup()
                {
                    Index = 0,
                    Size = PcShotsCount,
                };
                Debug.Log("change scheme to pc");
            }
        }
    }
}
