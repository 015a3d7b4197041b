/*
 * Shows recent damage above an HP value. Each ReceivedDamage event is stored with a wall-clock
 * timestamp. Every frame the text is rebuilt as one "-value" line per stored hit followed by the
 * current HP. Entries older than _recrentDamageFieldDuration seconds are then dropped.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace EVBERO.Runtime.Stats
{
    public class DamageReceivedIndicator : MonoBehaviour
    {
        
        private struct RecrentReceivedDamage
        {
            public float Value;
            public DateTime Time;
        }
        
        [SerializeField]
        private Damageable _damageable;
        [SerializeField]
        private TMP_Text _text;
        [SerializeField]
        private float _recrentDamageFieldDuration;

        private List<RecrentReceivedDamage> _damages;

        private void Awake()
        {
            _damages = new List<RecrentReceivedDamage>(10);
        }

        /// <summary>
        /// Subscribing only while enabled means hits taken while the indicator is disabled are not
        /// recorded.
        /// </summary>
        private void OnEnable()
        {
            _damageable.ReceivedDamage += DamageableOnReceivedDamage;
        }

        private void OnDisable()
        {
            _damageable.ReceivedDamage -= DamageableOnReceivedDamage;
        }

        private void DamageableOnReceivedDamage(float value)
        {
            _damages.Add(new RecrentReceivedDamage()
            {
                Value = value,
                Time = DateTime.Now
            });
        }

        private void Update()
        {
            string text = "";
            foreach (var damage in _damages)
            {
                text += $"-{damage.Value}\r\n";
            }

            text += _damageable.ActualHp.ToString();
            _text.text = text;

            // Expiry runs after the text is built, so an expired entry still shows for one final
            // frame. DateTime.Now is wall-clock time and ignores Time.timeScale.
            for (int i = 0; i < _damages.Count; i++)
            {
                RecrentReceivedDamage damage = _damages[i];
                // Milliseconds / 1000 gives seconds. With a duration of 2, an entry 2.5 s old is
                // removed and one 1.9 s old stays.
                if ((float)(DateTime.Now - damage.Time).TotalMilliseconds / 1000f > _recrentDamageFieldDuration)
                {
                    _damages.RemoveAt(i);
                    // RemoveAt shifts later entries down by one, so the index steps back to avoid
                    // skipping the next entry.
                    i--;
                }
                
            }
        }
    }
}
