/*
 * Draws one inventory slot from an item holder slot: icon, tint, usage count and a cooldown fill.
 * A null slot clears the view.
 */
using JetBrains.Annotations;
using EVBERO.Runtime.Items.Active;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EVBERO.Runtime.UI
{
    public class ActiveItemSlotUI : MonoBehaviour
    {
        [SerializeField]
        private Image iconImage;
        [field: SerializeField]
        public Image InputButtonIcon { get; private set; }
        [SerializeField]
        private Image durationFillable;
        [SerializeField]
        private TMP_Text _usagesCountText;
        [SerializeField]
        private Color NormalColor;
        [SerializeField]
        private Color TintedByOwnerColor;
        
        
        public void UpdateView([CanBeNull] ItemHolderSlot item)
        {
            if (item == null)
            {
                // The icon colour is not reset here, so an empty slot keeps the last tint.
                iconImage.sprite = null;
                _usagesCountText.gameObject.SetActive(false);
                durationFillable.fillAmount = 0f;
                return;
            }

            var activeItem = item.ReferencedItem;
            iconImage.sprite = activeItem.Config.InventoryIcon;
            // Slot 0 of an item uses the normal colour. The extra slots of a multi-slot item are
            // tinted, marking them as belonging to the same owner.
            iconImage.color = item.IndexInOwner == 0? NormalColor : TintedByOwnerColor;
            // The count text is shown only when the item reports a usage count. A null count
            // converts to an empty string.
            _usagesCountText.gameObject.SetActive(activeItem.UsagesCount.HasValue);
            _usagesCountText.text = activeItem.UsagesCount.ToString();
            durationFillable.fillAmount = GetFillAmount(activeItem);
        }

        private float GetFillAmount(ActiveItem item)
        {
            // Returning early when not delayed also guarantees both nullable delay values are set
            // below.
            if (item.IsDelayed == false)
                return 0f;

            // This is the remaining fraction of the delay. A 4 s delay set at t = 10 gives (14 -
            // 11) / 4 = 0.75 at t = 11, falling to 0 at t = 14.
            return (item.LastDelayTargetTime.Value - Time.time) / item.LastDelayDuration.Value;
        }
    }
}
