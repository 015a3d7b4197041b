/*
 * Mirrors the local player's item slots into a fixed row of slot views every frame once
 * initialized. Slot views beyond the holder's slot count are cleared. Slots is exposed for
 * ItemGroupView to place button icons.
 */
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Player;
using UnityEngine;

namespace EVBERO.Runtime.UI
{
    public class ActiveItemsFeedUI : UIBehaviour
    {
        [SerializeField]
        private ActiveItemSlotUI[] slots;
        private ItemsHolder _holder;

        public ActiveItemSlotUI[] Slots => slots;

        protected override void OnUIInitialize()
        {
            _holder = PlayersManager.LocalPlayerController.ItemsInventory;
            
            UpdateAllUI();
        }

        private void Update()
        {
            // _holder is only assigned in OnUIInitialize, so updates wait until UIInitialize has
            // run.
            if (!IsInitialized)
                return;
            
            UpdateAllUI();
        }

        private void UpdateAllUI()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (i >= _holder.ItemsSlots.Count || i < 0)
                {
                    slots[i].UpdateView(null);
                    continue;
                }
                slots[i].UpdateView(_holder.ItemsSlots[i]);
            }
        }
    }
}
