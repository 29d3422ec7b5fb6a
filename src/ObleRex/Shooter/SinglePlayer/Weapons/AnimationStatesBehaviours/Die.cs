/*
 * Animator state behaviour that notifies the Player on the animator's object or its parents when
 * the bot death state starts and when it is left.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours{
	public class Die : StateMachineBehaviour {
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().OnStartDieBot_StateBehavior();
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
			animator.GetComponentInParent<Player>().OnEndDieBot_StateBehavior();
		}
	}
}
