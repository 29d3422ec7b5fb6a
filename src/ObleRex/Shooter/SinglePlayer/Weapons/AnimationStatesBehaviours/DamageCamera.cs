/*
 * Animator state behaviour that tells the Player on the animator's object or one of its parents
 * when a damage camera state is entered and when it is left.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours{
	public class DamageCamera : StateMachineBehaviour {
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().StartAnimationState_DamageCamera();
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().EndAnimationState_DamageCamera();
		}
	}
}
