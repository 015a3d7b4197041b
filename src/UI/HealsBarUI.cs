/*
 * Health bar for the local player, refreshed by the HealsChanged event instead of every frame.
 * With the default format, 75 of 100 HP shows "75/100" and a fill of 0.75.
 */
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Stats;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EVBERO.Runtime.UI
{
    public class HealsBarUI : UIBehaviour
    {
        [SerializeField]
        private TMP_Text hpText;
        [SerializeField]
        private Image fillImage;
        [SerializeField]
        private string hpTextFormat = "{0}/{1}";
        private Damageable _damageable;

        protected override void OnUIInitialize()
        {
            _damageable = PlayersManager.LocalPlayerController.Damageable;
            _damageable.HealsChanged += OnHealsChanged;
            UpdateView();
        }
        
        private void OnHealsChanged()
        {
            UpdateView();
        }

        private void UpdateView()
        {
            hpText.text = string.Format(hpTextFormat, _damageable.ActualHp, _damageable.BaseHP);
            fillImage.fillAmount = _damageable.ActualHp / _damageable.BaseHP;
        }
    }
}
