/*
 * Animator state behaviour that reports the start and end of the second attack state to the Player
 * on the animator's object or one of its parents.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours{
public class StateAttak2 : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().OnBeginAttack2();
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().OnEndAttack2();
	}
}
}
