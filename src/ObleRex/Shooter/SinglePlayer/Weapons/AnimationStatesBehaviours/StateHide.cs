/*
 * Ties the hide animation state to the Player: entering the state calls OnBeginHide and leaving it
 * calls OnEndHide, so the Player learns when the hide clip starts and finishes.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
    public class StateHide :StateMachineBehaviour
    {

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            animator.GetComponentInParent<Player>().OnBeginHide();

        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponentInParent<Player>().OnEndHide();
        }
    }
}
