/*
 * Callbacks that mark the start and end of two sword attacks.
 */
namespace EVBERO.Runtime.Items.Active.Sword {
    public interface ISwordAnimatorCallbacks {
        void A_StartAttack1();
        void A_EndAttack1();

        void A_StartAttack2();
        void A_EndAttack2();
    }
}
