/*
 * A static registry; AllPlayers yields only LocalPlayerController, which may be null.
 */
using System.Collections.Generic;

namespace EVBERO.Runtime.Player {
    public static class PlayersManager {
        public static PlayerController LocalPlayerController { get; set; }

        public static IEnumerable<PlayerController> AllPlayers() {
            yield return LocalPlayerController;
        }
    }
}
