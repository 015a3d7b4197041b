/*
 * Shows input button icons on the slots of the currently selected item group. It refreshes on
 * start and whenever the selector raises GroupChanged. Icons come from the scheme whose name
 * matches the player's current control scheme.
 */
using System.Linq;
using EVBERO.Runtime.Inputs;
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Player;
using UnityEngine;
using UnityEngine.UI;

namespace EVBERO.Runtime.UI
{
    public class ItemGroupView : UIBehaviour
    {
        [SerializeField]
        private ActiveItemsFeedUI feed;

        [SerializeField]
        private InputIconsConfig iconsConfig;

        private PlayerController _playerController;
        
        protected override void OnUIInitialize()
        {
            _playerController = PlayersManager.LocalPlayerController;
            _playerController.InputController.ItemFeedSelector.GroupChanged += ItemSelectorOnGroupChanged;

            UpdateView();
        }

        private void ItemSelectorOnGroupChanged(ItemGroup obj)
        {
            UpdateView();
        }

        private void UpdateView()
        {
            var activeGroup = _playerController.InputController.ItemFeedSelector.Group;
            // First throws if no configured scheme matches the current control scheme name.
            InputIconsConfig.Scheme iconsScheme = 
                iconsConfig.Schemes.First(scheme => scheme.AttachedSchemeName == _playerController.Keymap.currentControlScheme);
            // With a group of Size 2 and Index 1, slots 2 and 3 show attack icons 0 and 1, and
            // every other slot hides its icon.
            for (int i = 0; i < feed.Slots.Length; i++)
            {
                Image slotIconImage = feed.Slots[i].InputButtonIcon;
                
                if (activeGroup.IsSlotInGroup(i) == false)
                {
                    slotIconImage.gameObject.SetActive(false);
                    continue;
                }
                int slotIndexInGroup = activeGroup.SlotIndexInGroup(i);
                slotIconImage.gameObject.SetActive(true);
                slotIconImage.sprite = iconsScheme.GetAttackIcon(slotIndexInGroup);
            }
        }
    }
}
