/*
 * Entering this state calls OnBeginReload on the Player, the same call StateReload makes on entry;
 * leaving the state reports nothing.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
    public class StateReload_Start :StateMachineBehaviour
    {


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            animator.GetComponentInParent<Player>().OnBeginReload();

        }


    }
}
