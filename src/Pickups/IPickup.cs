/*
 * Pickup contract: TryReceive tries delivery to an ItemsHolder and returns success.
 */
using EVBERO.Runtime.Items.Active;

namespace EVBERO.Runtime.Pickups {
    public interface IPickup {
        bool TryReceive(ItemsHolder holder, Pickup pickup);
    }
}
