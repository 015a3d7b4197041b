/*
 * Factory contract whose CreateNewPickup returns an IPickup.
 */
namespace EVBERO.Runtime.Pickups {
    public interface IPickupData {
        IPickup CreateNewPickup();
    }
}
