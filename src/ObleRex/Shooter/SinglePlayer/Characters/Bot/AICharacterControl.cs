using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
    /// <summary>
    /// Each frame sends the agent to the target's position and hands the agent's velocity to the
    /// character. A speedRotation above 0 also turns the bot to face its target, in degrees a second.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(ThirdPersonCharacter))]
    public class AICharacterControl : MonoBehaviour
    {
        public NavMeshAgent agent;
        public ThirdPersonCharacter character;
        public Transform target;
        public float speedRotation;

        void Awake() {
            agent = GetComponent<NavMeshAgent>();
            character = GetComponent<ThirdPersonCharacter>();
        }

        void Update() {
            if (target != null) {
                agent.SetDestination(target.position);
            }
            character.Move(agent.velocity);
            if (target != null && speedRotation > 0) {
                Vector3 direction = target.position - transform.position;
                direction.y = 0;
                if (direction.magnitude > 0) {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), speedRotation * Time.deltaTime);
                }
            }
        }

        public void SetTarget(Transform target) {
            this.target = target;
        }
    }
}
