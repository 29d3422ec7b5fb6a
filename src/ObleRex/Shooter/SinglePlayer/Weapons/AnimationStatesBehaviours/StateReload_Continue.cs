/*
 * Only leaving this state is reported: on exit the Player on the animator's object or a parent
 * gets OnEndGetOneAmmo, while entering triggers nothing.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{

    public class StateReload_Continue :StateMachineBehaviour
    {


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        
            animator.GetComponentInParent<Player>().OnEndGetOneAmmo();
        }


    }
}
