/*
 * Reports only leaving this state, calling the same end-of-first-attack method on the parent
 * Player as StateAttak1.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours{
public class StateAttak_Queue_End : StateMachineBehaviour {
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().OnEndAttack1();
	}
}
}
