/*
 * Popup for the upgrade building. On init it subscribes to a static visibility event. Each event
 * opens the screen and shows or hides the wing purchase button according to the flag. CloseScreen
 * hides the screen again.
 */
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Player.Upgradings;
using UnityEngine;
using UnityEngine.UI;

namespace EVBERO.Runtime.UI
{
    public class UpgradePlayerPopup : UIBehaviour
    {
        [SerializeField]
        private GameObject screenParent;

        public Button BuyWingButton;
        
        protected override void OnUIInitialize()
        {
            UpgradeBuilding.SetVisibilityStateForPlayer += UpgradeBuildingOnSetVisibilityStateForPlayer;
        }

        /// <summary>
        /// Overrides UIBehaviour's OnDestroy and calls it, so this popup is also removed from
        /// UIBehaviour.Behaviours.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The event is static and outlives this popup, so leaving it subscribed would keep
            // calling into a destroyed object.
            UpgradeBuilding.SetVisibilityStateForPlayer -= UpgradeBuildingOnSetVisibilityStateForPlayer;
        }

        private void Update()
        {
        }
        
        private void UpgradeBuildingOnSetVisibilityStateForPlayer(bool value, PlayerController playerController)
        {
            BuyWingButton.gameObject.SetActive(value);
            // The screen opens on every event, whatever the flag. The flag only controls the buy
            // button.
            screenParent.SetActive(true);
        }

        public void CloseScreen()
        {
            screenParent.SetActive(false);
        }
    }
}
