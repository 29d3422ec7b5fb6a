/*
 * Tells the Player when the show animation begins and ends: OnBeginShow on state entry, OnEndShow
 * on exit.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
    public class StateShow :StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

           Player p = animator.GetComponentInParent<Player>();

            // Unity's bool test on the Player is false when none was found or it was destroyed, so
            // the call is then skipped.
            if (p)
            {
                p.OnBeginShow();
            }

        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

             Player p = animator.GetComponentInParent<Player>();

            if (p)
            {
                p.OnEndShow();
            }

        }
    }
}
