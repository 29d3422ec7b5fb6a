/*
 * Runs a bot's retreat to a shelter point and its wait there, checked every frame in Update.
 * BeginGoingToShelter stores the destination and the attacker, saves the agent's stopping distance
 * and puts stopingDistance in its place. On arrival the AI target becomes the attacker. After
 * maxTimeInShelter seconds the saved stopping distance comes back, AIBotPathMoving is enabled and
 * this component disables itself.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
    public class AIBotGoToShelter : MonoBehaviour
    {

        public ManagerBotState ManagerBotState;
        public float maxTimeInShelter = 10f;
        public AIBotPathMoving aiBotPathMoving;
        public float stopingDistance;

        private float lastTimeShelter = 0;

        private bool isGoingToShelter = false;
        private bool isStayOnShelter;
        public Player whoAttackme;



        NavMeshAgent m_navMeshAgent;
        float lastStopingDistance;
        private Vector3 endPoint;
        private Player whooAttackme;

        void Start() {
            lastTimeShelter = 0;
        }

        void Update() {
            // Arrival allows one unit more than stopingDistance, e.g. a stopingDistance of 2
            // counts the bot as arrived within 3 units of endPoint.
            if (isGoingToShelter && Vector3.Distance(endPoint, transform.position) <= stopingDistance + 1) {
                OnEndGoingToShelter();
            }
            if (isStayOnShelter) {
                OnStayToShelter();
            }
        }

        public void BeginGoingToShelter(NavMeshAgent navMeshAgent, Vector3 argEndPoint, Player argWhooAttackme) {
            whooAttackme = argWhooAttackme;
            endPoint = argEndPoint;
            // The agent's current value is saved before it is overwritten below, so
            // OnExitToShelter can put it back.
            lastStopingDistance = navMeshAgent.stoppingDistance;
            m_navMeshAgent = navMeshAgent;
            m_navMeshAgent.stoppingDistance = stopingDistance;

            isGoingToShelter = true;
        }

        private void OnEndGoingToShelter() {

            isGoingToShelter = false;
            isStayOnShelter = true;
            aiBotPathMoving.aiCharacterControl.SetTarget(whooAttackme.transform);
        }

        private void OnStayToShelter() {
            lastTimeShelter += Time.deltaTime;
            if (lastTimeShelter >= maxTimeInShelter) {
                // The timer is reset here because the component disables itself next, so the next
                // shelter stay starts counting from zero.
                lastTimeShelter = 0;
                isStayOnShelter = false;
                OnExitToShelter();

            }
        }

        private void OnExitToShelter() {

            aiBotPathMoving.enabled = true;
            m_navMeshAgent.stoppingDistance = lastStopingDistance;
            if (m_navMeshAgent.stoppingDistance < 1f) {
                m_navMeshAgent.stoppingDistance = 1f;
            }
            this.enabled = false;
        }
    }
}
