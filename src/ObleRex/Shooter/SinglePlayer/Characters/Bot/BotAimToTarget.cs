/*
 * Drives a bot's aiming pose during the animator's IK pass. While look-at is on and the target
 * lies within maxAngle of the body's forward direction, both hands are pulled to the trRightHand
 * and trLeftHand goals and manipulatorHands turns toward the target. Otherwise the hand weights
 * fade out and manipulatorHands eases back to the local rotation saved in Start. LookatIK and
 * NoLookatIK share the four private weights, so each continues blending from where the other
 * stopped. The public angle field is recomputed here and read elsewhere to decide whether shooting
 * is allowed.
 */
using UnityEngine;
namespace ObleRex.Shooter.SinglePlayer.Characters.Bot{
	public class BotAimToTarget : MonoBehaviour {

		public Transform trRightHand;
		public Transform trLeftHand;
		public Transform trTargetPlayer;
		public Transform manipulatorHands;
		public Transform botBody;

		public bool isLookatTarget = false;
		/// <summary>
		/// Rate in weight units per second at which the private IK weights move toward their
		/// targets; at 1 a weight goes from 0 to 1 in one second.
		/// </summary>
		public float dumpingWeight =1f;
		public float weight_rightHand = 1f;
		public float weight_Rotation_rightHand = 1f;
		public float weightLeftHand_rightHand = 1f;
		public float weightRotation_leftHand = 1f;
		public Vector3 axisLookAt;
		public float angle;
		public Vector3 axis;
		public Quaternion firstRotatiion;
		public Transform traxis;
		/// <summary>
		/// Largest angle in degrees between botBody.forward and the direction to the target at
		/// which aiming stays on.
		/// </summary>
		public float maxAngle = 9f;
		public float speedRotation =10f;


		public bool isRotateEulerZ = true;
		private Animator animator;

		private float m_weight_rightHand;
		private float m_weight_Rotation_rightHand;
		private float m_weightLeftHand_rightHand;
		private float m_weightRotation_leftHand;



		private void Start () {
			animator = GetComponent<Animator>();
			 firstRotatiion = manipulatorHands.localRotation;
			 
		}

		/// <summary>
		/// Called by the Animator during its IK pass for each layer with IK enabled.
		/// </summary>
		void OnAnimatorIK(int layerIndex){
			if(isLookatTarget){
				angle =Vector3.Angle(botBody.forward,trTargetPlayer.position-botBody.position);
				if(angle <= maxAngle){
					LookatIK();
					// LookAt snaps the transform to face the target, then the rotation is blended
					// from the previous one, so the turn is smoothed: with speedRotation 10 at 60
					// fps each frame covers about a sixth of the remaining angle.
					Quaternion lastRotation =manipulatorHands.localRotation;
					manipulatorHands.LookAt(trTargetPlayer,traxis.up);
					Quaternion lookRotation =manipulatorHands.localRotation;
					manipulatorHands.localRotation =Quaternion.Lerp(lastRotation,lookRotation,Time.deltaTime*speedRotation);
				}else{
					NoLookatIK();
					manipulatorHands.localRotation = Quaternion.Lerp(manipulatorHands.localRotation,firstRotatiion,Time.deltaTime*speedRotation);
				}
				
			}else{
				NoLookatIK();
			}
		}

		private void LookatIK(){
			animator.SetLookAtWeight(1f);
			animator.SetLookAtPosition(trTargetPlayer.position);
			m_weight_rightHand =Mathf.MoveTowards(m_weight_rightHand,weight_rightHand,Time.deltaTime*dumpingWeight);
			m_weight_Rotation_rightHand =Mathf.MoveTowards(m_weight_Rotation_rightHand,weight_Rotation_rightHand,Time.deltaTime*dumpingWeight);
			m_weightLeftHand_rightHand = Mathf.MoveTowards(m_weightLeftHand_rightHand,weightLeftHand_rightHand,Time.deltaTime*dumpingWeight);
			m_weightRotation_leftHand =Mathf.MoveTowards(m_weightRotation_leftHand,weightRotation_leftHand,Time.deltaTime*dumpingWeight);
			
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand,m_weight_rightHand);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,m_weightLeftHand_rightHand);
			animator.SetIKRotationWeight(AvatarIKGoal.RightHand,m_weight_Rotation_rightHand);
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,m_weightRotation_leftHand);
			
			animator.SetIKPosition(AvatarIKGoal.RightHand,trRightHand.position);
			animator.SetIKRotation(AvatarIKGoal.RightHand,trRightHand.rotation);
			animator.SetIKPosition(AvatarIKGoal.LeftHand,trLeftHand.position);
			animator.SetIKRotation(AvatarIKGoal.LeftHand,trLeftHand.rotation);
		}

		private void NoLookatIK(){
			animator.SetLookAtWeight(1f);
			animator.SetLookAtPosition(trTargetPlayer.position);
			m_weight_rightHand =Mathf.MoveTowards(m_weight_rightHand,0f,Time.deltaTime*dumpingWeight);
			m_weight_Rotation_rightHand =Mathf.MoveTowards(m_weight_Rotation_rightHand,0f,Time.deltaTime*dumpingWeight);
			m_weightLeftHand_rightHand = Mathf.MoveTowards(m_weightLeftHand_rightHand,0f,Time.deltaTime*dumpingWeight);
			m_weightRotation_leftHand =Mathf.MoveTowards(m_weightRotation_leftHand,0f,Time.deltaTime*dumpingWeight);
			
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand,m_weight_rightHand);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,m_weightLeftHand_rightHand);
			animator.SetIKRotationWeight(AvatarIKGoal.RightHand,m_weight_Rotation_rightHand);
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,m_weightRotation_leftHand);			
		}

	}
}
