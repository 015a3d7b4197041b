/*
 * Asset describing one item: its name key, icons, world model, prefab, orbit layout and how many
 * active slots it takes. It also acts as pickup data, building an ActiveItemPickup that carries
 * this config.
 */
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Pickups;
using UnityEngine;

namespace EVBERO.Runtime.Items
{
    [CreateAssetMenu(menuName = "MetalPony/Configs/Item")]
    public class ItemConfig : ScriptableObject, IPickupData
    {
        [field: SerializeField]
        public string NameKey { get; private set; }
        [field: SerializeField]
        public Sprite InventoryIcon { get; private set; }
        [field: SerializeField]
        public GameObject ItemPickupWorldModel { get; private set; }
        [field: SerializeField]
        public ActiveItem ItemPrefab { get; private set; }
        [field: SerializeField]
        public ActiveItemOrbitConfig Orbit { get; private set; }
        [field: Min(1), SerializeField]
        public int ActiveSlotsCount { get; private set; } = 1;
        
        /// <summary>
        /// The implementation is explicit, so it can only be called through an IPickupData
        /// reference, as Pickup does.
        /// </summary>
        IPickup IPickupData.CreateNewPickup()
        {
            return new ActiveItemPickup(this);
        }
    }
}
