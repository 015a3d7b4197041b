/*
 * Looks for a PlayerController on the collider's object or its parents and reports whether one was
 * found.
 */
using EVBERO.Runtime.Player;
using UnityEngine;

namespace EVBERO.Runtime.Extensions {
    public static class ColliderCompareSnippets {
        public static bool TryGetPlayer(this Collider collider, out PlayerController playerController) {
            playerController = collider.GetComponentInParent<PlayerController>();
            return playerController != null;
        }
    }
}
