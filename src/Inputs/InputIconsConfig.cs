/*
 * A ScriptableObject asset that lists, for each input control scheme, four sprites for attack
 * slots. Each Scheme is tied to a scheme name, and GetAttackIcon maps a zero-based slot index to
 * its sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace EVBERO.Runtime.Inputs {
    [CreateAssetMenu(menuName = "QuaneDor/Configs/Input Icons")]
    public class InputIconsConfig : ScriptableObject {
        [field: SerializeField] 
        public Scheme[] Schemes { get; private set; }

        [Serializable]
        public class Scheme {
            /// <summary>
            /// The name of the control scheme these icons belong to; OdinGetAllSchemes lists
            /// candidate names.
            /// </summary>
            [field: SerializeField] 
            public string AttachedSchemeName { get; private set; }

            [field: SerializeField] 
            public Sprite Attack1Icon { get; private set; }
            [field: SerializeField] 
            public Sprite Attack2Icon { get; private set; }
            [field: SerializeField] 
            public Sprite Attack3Icon { get; private set; }
            [field: SerializeField] 
            public Sprite Attack4Icon { get; private set; }

            /// <summary>
            /// Returns each control scheme name from the actions of the PlayerInput that
            /// FindObjectOfType finds in the loaded scenes.
            /// </summary>
            private IEnumerable OdinGetAllSchemes() {
                return FindObjectOfType<PlayerInput>().actions.controlSchemes.Select(scheme => scheme.name);
            }

            /// <summary>
            /// Indices 0 to 3 pick Attack1Icon to Attack4Icon in order; any other index, negatives
            /// included, throws IndexOutOfRangeException.
            /// </summary>
            public Sprite GetAttackIcon(int index) {
                switch (index) {
                    case 0:
                        return Attack1Icon;
                    case 1:
                        return Attack2Icon;
                    case 2:
                        return Attack3Icon;
                    case 3:
                        return Attack4Icon;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
        }
    }
}
