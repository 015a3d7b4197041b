/*
 * Scene object that hands its configured data to any ItemsHolder it touches. Odin serialization
 * lets the Data field hold an interface.
 */
using JetBrains.Annotations;
using EVBERO.Runtime.Extensions;
using EVBERO.Runtime.Items;
using EVBERO.Runtime.Items.Active;
using Sirenix.OdinInspector;
using UnityEngine;

namespace EVBERO.Runtime.Pickups
{
    public class Pickup : SerializedMonoBehaviour
    {
        public IPickupData Data;

        private IPickup _logic;

        private void Awake()
        {
            // Each Pickup gets its own logic object, built once from the shared data.
            _logic = Data.CreateNewPickup();
        }

        public void OnTriggerEnter(Collider other)
        {
            // Only colliders that carry ItemsHolder on the same object can collect.
            if (other.TryGetComponent(out ItemsHolder holder) == false)
                return;

            if (_logic.TryReceive(holder, this))
            {
                Destroy(gameObject);
            }
        }
    }
}
