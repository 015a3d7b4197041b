/*
 * When a player enters the trigger, turns off that player's movement and camera components and
 * raises the static SetVisibilityStateForPlayer event with true and that player.
 */
using EVBERO.Runtime.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EVBERO.Runtime.Player.Upgradings {
    public class UpgradeBuilding : MonoBehaviour {
        public static event System.Action<bool, PlayerController> SetVisibilityStateForPlayer;

        private void OnTriggerEnter(Collider other) {
            // Matches colliders on the player's child objects as well, and fires again on every
            // new entry.
            if (other.TryGetPlayer(out var player)) {
                OpenBuildingUpgradeMenuForPlayer(player);
            }
        }

        private void OpenBuildingUpgradeMenuForPlayer(PlayerController playerController) {
            playerController.Movement.enabled = false;
            playerController.CameraControllerController.enabled = false;

            SetVisibilityStateForPlayer?.Invoke(true, playerController);
        }
    }
}
