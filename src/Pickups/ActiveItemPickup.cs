/*
 * Pickup logic that hands an item to a holder. It spawns the item's prefab at the pickup's pose
 * and passes the instance and config to the holder.
 */
using EVBERO.Runtime.Items;
using EVBERO.Runtime.Items.Active;
using UnityEngine;

namespace EVBERO.Runtime.Pickups
{
    public class ActiveItemPickup : IPickup
    {
        public ItemConfig _item;

        public ActiveItemPickup(ItemConfig item)
        {
            _item = item;
        }
        
        public bool TryReceive(ItemsHolder holder, Pickup pickup)
        {
            // The capacity check runs before instantiating, so a refused pickup spawns nothing and
            // stays in the world.
            if (holder.CanAddItem(_item) == false)
                return false;
            
            var item = Object.Instantiate(_item.ItemPrefab, pickup.transform.position,pickup.transform.rotation);
            holder.TryAddItem(item, _item);
            // Returning true makes Pickup destroy its game object.
            return true;
        }
    }
}
