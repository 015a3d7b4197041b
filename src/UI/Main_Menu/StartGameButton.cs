/*
 * Loads build scene 1 as the only scene, then adds scene 2 on top of it.
 */
using UnityEngine.SceneManagement;

namespace EVBERO.Runtime.UI.Main_Menu
{
    public class StartGameButton : UnityEngine.MonoBehaviour
    {
        public void StartGame()
        {
            SceneManager.LoadScene(1);
            // The single-mode load is requested first so that the additive scene is added after it
            // rather than unloaded by it.
            SceneManager.LoadScene(2, LoadSceneMode.Additive);
        }
    }
}
