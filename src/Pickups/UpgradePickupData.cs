/*
 * Pickup data that always yields a new wings-granting pickup logic.
 */
using System;

namespace EVBERO.Runtime.Pickups
{
    [Serializable]
    public class UpgradePickupData : IPickupData
    {
        public IPickup CreateNewPickup()
        {
            return new GiveWingsUpgradePickup();
        }
    }
}
