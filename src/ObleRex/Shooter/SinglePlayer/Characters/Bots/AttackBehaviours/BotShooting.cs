/*
 * Fires a bot's weapon in random bursts. Update waits a random 0.1 to timeRandomShooting seconds,
 * then runs a burst of ticks every durationPerOneShot seconds. Each tick alternately presses and
 * releases the shot button through UpdateShoting, but only while BotAimToTarget reports the target
 * inside its aiming angle.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bots.AttackBehaviours{
	public class BotShooting : MonoBehaviour {
		public float minimalDistanceShooting = 1f;
		public float timeRandomShooting = 5f;
		public float durationPerOneShot = 0.1f;
		public int maxStepShoot = 5;
		public BotAimToTarget botAimToTarget;
		public Player botPlayer;
		private int count = 0;
		private float shootTime;

		private	int  m_stepShoot = 0;
		private float lastTimeShooting = 0f;

		private bool queue = false;
		private float lastTimeQueue = 0f;

		private bool stateShot = false;
		private void Start () {
			shootTime = Random.Range (0.1f,timeRandomShooting);
		}

		/// <summary>
		/// Presses only when the target is within minimalDistanceShooting and no shot animation has
		/// started, and releases only when none is running; stateShot flips only on success, so
		/// presses and releases alternate.
		/// </summary>
		private bool UpdateShoting(){
			bool lastResult = false;
			float distanceToTarget = Vector3.Distance(transform.position,botAimToTarget.trTargetPlayer.position);
			if(stateShot){
				if(distanceToTarget <= minimalDistanceShooting && !botPlayer.isStartShotingAnimation ){
					botPlayer.OnBtnDownShot();
					lastResult = true;
				}
			}else{
				if(!botPlayer.isStartShotingAnimation){
					botPlayer.OnBtnUpShot();
					lastResult = true;
				}
			}
			if(lastResult){
				stateShot = !stateShot;
			}
			return lastResult;
		}

		private void Update () {
			if(queue){
				lastTimeQueue +=Time.deltaTime;
				if(lastTimeQueue>=durationPerOneShot){
					lastTimeQueue = 0f;
					
					if(botAimToTarget.isLookatTarget && botAimToTarget.angle <= botAimToTarget.maxAngle){
						// A tick that had to wait does not count toward the burst.
						if(!UpdateShoting()){
							lastTimeQueue = 0f;
							return;
						}
					}else{
						if(botPlayer.isPressBtnShot){
							botPlayer.OnBtnUpShot();
						}
					}
					count ++;
					// A burst ends after m_stepShoot + 1 counted ticks; Random.Range with int
					// bounds excludes the upper one, so maxStepShoot 5 gives 1 to 4.
					if(count >m_stepShoot){
						count = 0;
						m_stepShoot = Random.Range(1,maxStepShoot);
						queue =  false;
						shootTime = Random.Range (0.1f,timeRandomShooting);

						if(botPlayer.isPressBtnShot){
							botPlayer.OnBtnUpShot();
						}
						return;
					}
				}
				
			}else{
				lastTimeShooting  +=Time.deltaTime;
				if(lastTimeShooting >= shootTime  ){
					lastTimeShooting =0;
					shootTime = Random.Range (0.1f,timeRandomShooting);
					m_stepShoot = Random.Range(1,maxStepShoot);
					stateShot = true;
					queue = true;
				}
			}
		}
	}
}
