/*
 * Switches a bot between running, walking and crouching by applying the matching StateBotData
 * entry to its NavMeshAgent and ThirdPersonCharacter.
 */
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot{
public class ManagerBotState : MonoBehaviour{
	public enum State{Run,Walk,Crouching}
	
	[System.Serializable]
	public class StateBotData{
		public State state;
		public float speed = 1f;
		public float movingTargetSpeed = 200f;
		public float movingStacionarySpeed = 200f;
		public float movingSpeedMultipler = 1f;
		public float animSpeedMultipler = 1f;
	}
	
	public StateBotData[] stateBotData;
	

	public UnityEngine.NavMeshAgent navMeshAgent;
	public ThirdPersonCharacter  thirdPersonCharacter;
	
	public void SetState(State state){
		// Only the first entry whose state matches is applied; if none matches, nothing changes,
		// not even isShelter.
		foreach(var v in stateBotData){
			if(v.state == state){
				switch(state){
						// Crouching is the only state that marks the character as in shelter.
						case State.Crouching:
						thirdPersonCharacter.isShelter = true;
						break;
						case State.Walk:
						thirdPersonCharacter.isShelter = false;

						break;
						case State.Run:
						thirdPersonCharacter.isShelter = false;
						break;
				}
				
				navMeshAgent.speed = v.speed;
				thirdPersonCharacter.SetTurnSpeed(v.movingTargetSpeed);
				thirdPersonCharacter.SetTurnStacionarySpeed(v.movingStacionarySpeed);
				thirdPersonCharacter.SetMoveSpeedMultiplier(v.movingSpeedMultipler);
				thirdPersonCharacter.SetAnimSpeedMultiplier(v.animSpeedMultipler);
				break;
				
			}
		}
	}
}
}
