/*
 * Reports a reload state's span to the Player: OnBeginReload on entering and OnEndReload on
 * leaving, each time looking up the Player on the animator's object or its parents.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
    public class StateReload :StateMachineBehaviour
    {


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            animator.GetComponentInParent<Player>().OnBeginReload();

        }
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            animator.GetComponentInParent<Player>().OnEndReload();


        }

    }
}
