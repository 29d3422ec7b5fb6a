/*
 * When the animator enters the state holding this behaviour, the Player found on the animator's
 * object or a parent gets OnBeginAttack1.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
    public class StateAttak_Queue_Start :StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // из родительского объекта
            Player p = animator.GetComponentInParent<Player>();

            p.OnBeginAttack1();
        }
    }
}
