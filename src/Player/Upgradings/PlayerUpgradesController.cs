/*
 * Holds one player's upgrade flags. SetWings keeps the stored flag, the flying state's wings and
 * the wing visuals in step, and it needs Initialize to have set the owner.
 */
using System;
using UnityEngine;

namespace EVBERO.Runtime.Player.Upgradings {
    [Serializable]
    public class PlayerUpgradesController {
        private PlayerController _owner;
        
        public void Initialize(PlayerController owner) {
            _owner = owner;
        }

        [field: SerializeField] 
        public bool HasWings { get; private set; }
        
        private void DebugToggleWings() {
            SetWings(!HasWings);
        }

        public void SetWings(bool value) {
            HasWings = value;
            
            _owner.Movement.Flying.HasWings = value;
            _owner.ClothesController.SetWingVisual(value);
        }
    }
}
