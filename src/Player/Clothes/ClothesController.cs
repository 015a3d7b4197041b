/*
 * Shows or hides all wings objects together; Awake hides them, so they stay invisible until
 * SetWingVisual(true).
 */
using UnityEngine;

namespace EVBERO.Runtime.Player.Clothes {
    public class ClothesController : MonoBehaviour {
        public GameObject[] WingsObjects;

        private void Awake() {
            SetWingVisual(false);
        }

        public void SetWingVisual(bool isActive) {
            foreach (var wingsObject in WingsObjects) {
                wingsObject.SetActive(isActive);
            }
        }
    }
}
