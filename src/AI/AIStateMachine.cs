/*
 * Declares an AIStateMachine class with no fields or methods.
 */
using UnityEngine;

namespace EVBERO.Runtime.AI {
    public class AIStateMachine {
        
    }
}
