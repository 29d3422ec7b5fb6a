using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
    /// <summary>
    /// The bot's body: turns toward where it moves (at the stationary turn speed when it stands),
    /// moves faster or slower by the move multiplier, and drives its Animator's speed and "Crouch".
    /// </summary>
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public bool isShelter;
        private const string m_CrouchParameter = "Crouch";
        private float m_MovingTurnSpeed = 360;
        private float m_StationaryTurnSpeed = 180;
        private float m_MoveSpeedMultiplier = 1f;
        private float m_AnimSpeedMultiplier = 1f;
        private Animator m_Animator;

        void Awake() {
            m_Animator = GetComponent<Animator>();
        }

        public void SetTurnSpeed(float speed) {
            m_MovingTurnSpeed = speed;
        }

        public void SetTurnStacionarySpeed(float speed) {
            m_StationaryTurnSpeed = speed;
        }

        public void SetMoveSpeedMultiplier(float multiplier) {
            m_MoveSpeedMultiplier = multiplier;
        }

        public void SetAnimSpeedMultiplier(float multiplier) {
            m_AnimSpeedMultiplier = multiplier;
        }

        /// <summary>
        /// move is the velocity the agent walks at; the multiplier adds to or takes from that walk.
        /// </summary>
        public void Move(Vector3 move) {
            move.y = 0;
            if (move.magnitude > 0.01f) {
                float turnSpeed = move.magnitude < 1f ? m_StationaryTurnSpeed : m_MovingTurnSpeed;
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(move), turnSpeed * Time.deltaTime);
                transform.position += move * ((m_MoveSpeedMultiplier - 1f) * Time.deltaTime);
            }
            if (m_Animator) {
                m_Animator.speed = m_AnimSpeedMultiplier;
                m_Animator.SetBool(m_CrouchParameter, isShelter);
            }
        }
    }
}
