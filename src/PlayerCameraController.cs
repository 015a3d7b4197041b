/*
 * Sits on a Cinemachine virtual camera and turns the main camera's CinemachineBrain on while this
 * component is enabled and off when it is disabled. Initialize caches the virtual camera that
 * RequireComponent guarantees.
 */
using Cinemachine;
using UnityEngine;

namespace EVBERO.Runtime
{
    [RequireComponent(typeof(CinemachineVirtualCamera))]
    public class PlayerCameraController : MonoBehaviour
    {
        private CinemachineVirtualCamera _camera;

        public void Initialize()
        {
            _camera = GetComponent<CinemachineVirtualCamera>();
        }

        private void OnEnable()
        {
            Camera.main.GetComponent<CinemachineBrain>().enabled = true;
        }

        private void OnDisable()
        {
            // The brain is only touched when a main camera is still found.
            if (Camera.main != null)
            {
                Camera.main.GetComponent<CinemachineBrain>().enabled = false;
            }
        }
    }
}
