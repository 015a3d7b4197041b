/*
 * Sets up the game in a fixed order. The execution order of -2000 runs Awake before ordinary
 * components, so the type cache is filled before their own Awake calls run. Start then initializes
 * the local player and every registered UI behaviour.
 */
using EVBERO.Runtime.Extensions.Allocators;
using EVBERO.Runtime.Player;
using EVBERO.Runtime.UI;
using UnityEngine;

namespace EVBERO.Runtime
{
    [DefaultExecutionOrder(-2000)]
    public class GameEntryPoint : MonoBehaviour
    {
        private void Awake()
        {
            TypesAllocator.InitializeCacheFields();
        }

        private void Start()
        {
            // The player is initialized before the UI loop because the UI hooks read the local
            // player's inventory, damageable and input controller.
            PlayersManager.LocalPlayerController.Initialize();

            foreach (UIBehaviour uiBehaviour in UIBehaviour.Behaviours)
            {
                uiBehaviour.UIInitialize();
            }
        }
    }
}
