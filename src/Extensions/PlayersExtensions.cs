/*
 * Chooses the player nearest a point by the distance to each player's BodyRootTransform, and
 * returns either that player or its position.
 */
using System.Collections.Generic;
using EVBERO.Runtime.Player;
using UnityEngine;

namespace EVBERO.Runtime.Extensions {
    public static class PlayersExtensions {
        /// <summary>
        /// A linear scan with strict less-than, so on a tie the first player wins; an empty
        /// sequence returns null.
        /// </summary>
        public static PlayerController NearestPlayer(this IEnumerable<PlayerController> objects, Vector3 position) {
            PlayerController nearest = null;
            float minDistance = float.MaxValue;
            foreach (var o in objects) {
                float distance = Vector3.Distance(position, o.BodyRootTransform.transform.position);
                if (distance < minDistance) {
                    nearest = o;
                    minDistance = distance;
                }
            }
            return nearest;
        }
        
        /// <summary>
        /// Reads the same BodyRootTransform that NearestPlayer measures from, so the position
        /// matches the choice.
        /// </summary>
        public static Vector3 NearestPlayerPosition(this IEnumerable<PlayerController> objects, Vector3 position) {
            return objects.NearestPlayer(position).BodyRootTransform.transform.position;
        }
    }
}
