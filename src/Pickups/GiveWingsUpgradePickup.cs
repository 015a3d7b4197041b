/*
 * Pickup logic that grants wings. It succeeds only for a holder that has a PlayerController in its
 * parents and no wings yet.
 */
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Player.Upgradings;
using UnityEngine;

namespace EVBERO.Runtime.Pickups
{
    public class GiveWingsUpgradePickup : IPickup
    {
        public bool TryReceive(ItemsHolder holder, Pickup pickup)
        {
            PlayerController playerController = holder.GetComponentInParent<PlayerController>();

            // Returning false in either case leaves the pickup in place, so another holder can
            // still take it.
            if (playerController == null)
                return false;
            
            if (playerController.UpgradesController.HasWings)
                return false;
                
            playerController.UpgradesController.SetWings(true);
            return true;
        }
    }
}
