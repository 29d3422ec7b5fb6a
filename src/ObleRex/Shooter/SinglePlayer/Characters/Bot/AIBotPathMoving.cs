/*
 * Chooses each frame what a bot does: chase the player when close, patrol waypoints when the
 * player is lost, or hand control to AIBotGoToShelter after taking damage. Damage arrives through
 * the bot's own Player.OnEventDamage; the handler tunes shelter time and stopping distance by
 * level and starts the shelter run. While that component is enabled, Update returns early, and the
 * shelter component re-enables this one when it finishes. Patrol targets come from pathWayShelter
 * when brave and from paths[currentPath] otherwise, and ManagerBotState receives the chosen
 * movement state.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
    [RequireComponent(typeof(ThirdPersonCharacter))]
    [RequireComponent(typeof(NavMeshAgent))]
    public class AIBotPathMoving : MonoBehaviour
    {

        public AICharacterControl aiCharacterControl;
        public float findDistance = 10;
        public int currentPath;

        public bool isGotoShelter;
        public AIBotGoToShelter aiBotGoToShelter;
        public Player botPlayer;
        public ThirdPersonCharacter thirdPersonCharacter;

        public NavMeshAgent navMeshAgent;
        public ManagerBotState managerBotState;
        public BotAimToTarget botAimToTarget;
        public bool brave;
        public PathWayPoints pathWayShelter;
        public PathWayPoints[] paths;
        public Transform targetPlayer;
        public bool isPlayerFinding;
        public float timeLostPlayer;
        private float lastLostTime;

        public string stateNameAttack = "attack1";

        private Vector3 lastBotPosition;
        public int maxStateCounter = 3;
        private int countLastState = 0;
        private ManagerBotState.State lastState;
        private float lastTimeAllBotsmovingToPlayer = 0;

        void Start() {
            // Starting at the full lost time lets the first frame without the player go straight
            // to choosing a patrol point.
            lastLostTime = timeLostPlayer;
            botPlayer.OnEventDamage += OnDamagePlayer;
        }

        public void OnDamagePlayer(Player player, int damage) {
            var currentLvl = AchievementsManager.CurrentLvl;
            // Higher levels shorten both ranges: level 20 gives koef 2, so a shelter time of 3–8 s
            // and a stopping distance of 3–48 before the floors below.
            var koef = currentLvl / 10f;
            if (!isGotoShelter) {
                return;
            }
                aiBotGoToShelter.maxTimeInShelter = Random.Range(5f - koef, 10f - koef);
                navMeshAgent.stoppingDistance = Random.Range(5f - koef, 50f - koef);
                if (aiBotGoToShelter.maxTimeInShelter < 1.5f) {
                    aiBotGoToShelter.maxTimeInShelter = 1f;
                }
                if (navMeshAgent.stoppingDistance < 1.7f) {
                    navMeshAgent.stoppingDistance = 1.7f;
                }
            
            // The stopping distance set above is what BeginGoingToShelter saves and restores
            // afterwards, while the agent uses the shelter component's stopingDistance on the way.
            var target = pathWayShelter.GetNearPoint(transform.position);
            aiCharacterControl.SetTarget(target);
            aiBotGoToShelter.BeginGoingToShelter(aiCharacterControl.agent, target.position, targetPlayer.GetComponent<Player>());
            aiBotGoToShelter.enabled = true;
        }

        void Update() {
            lastTimeAllBotsmovingToPlayer += Time.deltaTime;
            // Every 180 s, shelter stays drop to 1–2 s and the stopping distance to 1. This
            // counter runs before the early returns, so it keeps advancing while the agent is off
            // or the bot is sheltering.
            if (lastTimeAllBotsmovingToPlayer >= 180) {
                lastTimeAllBotsmovingToPlayer = 0;
                aiBotGoToShelter.maxTimeInShelter = Random.Range(1f, 2f);
                navMeshAgent.stoppingDistance = 1;
            }


            if (!aiCharacterControl.agent.enabled) {
                return;
            }
            if (isGotoShelter && aiBotGoToShelter.enabled) {
                return;
            }
            float distanceToPlayer;
            if (FindPlayer(out distanceToPlayer)) {
                isPlayerFinding = true;
                lastLostTime = 0;
                aiCharacterControl.SetTarget(targetPlayer);
                botAimToTarget.isLookatTarget = true;

                // Rotation speed is 100 only once the agent is within its stopping distance, and 0
                // while it is still approaching.
                if (aiCharacterControl.agent.remainingDistance < aiCharacterControl.agent.stoppingDistance) {
                    aiCharacterControl.speedRotation = 100;
                } else {
                    aiCharacterControl.speedRotation = 0;
                }
            } else {
                isPlayerFinding = false;
                botAimToTarget.isLookatTarget = false;
                lastLostTime += Time.deltaTime;
                // A new patrol point is picked only after timeLostPlayer seconds without the
                // player, and only once fewer than 5 units of path remain.
                if (lastLostTime >= timeLostPlayer) {
                    if (IsGoingToTargetPoint()) {
                        PathFinding();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the state changes, which resets the run to zero, or when the same
        /// state repeats more than maxStateCounter times. With a limit of 3, a state that is
        /// followed by four repeats returns true on the fourth repeat.
        /// </summary>
        private bool CheckCountLastState(ManagerBotState.State currentState) {
            var value = false;
            if (currentState == lastState) {
                countLastState++;
                value = countLastState > maxStateCounter;
            } else {
                countLastState = 0;
                lastState = currentState;
                value = true;
            }
            return value;
        }

        private void NoAttackBehavior() {
        }

        private void AttackBehavior() {
        }

        private void PathFinding() {
            if (brave) {
                // GetNextPoint is given the current target, and a null result falls back to a
                // random point of the same path.
                var nextPoint = pathWayShelter.GetNextPoint(aiCharacterControl.target);
                if (nextPoint == null) {
                    aiCharacterControl.SetTarget(pathWayShelter.points[Random.Range(0, pathWayShelter.points.Length)]);
                } else {
                    aiCharacterControl.SetTarget(nextPoint);
                }
                ManagerBotState.State nextState = ManagerBotState.State.Crouching;


                // Integer Random.Range excludes the upper bound, so roll is 0–10: 0–3 picks
                // Crouching (4 in 11), 4–6 picks Run and 8–10 picks Walk.
                var roll = Random.Range(0, 11);
                if (roll >= 0 && roll <= 3) {
                    nextState = ManagerBotState.State.Crouching;
                } else if (roll >= 4 && roll < 7) {
                    nextState = ManagerBotState.State.Run;
                } else if (roll > 7 && roll < 11) {
                    nextState = ManagerBotState.State.Walk;
                }

                while (CheckCountLastState(nextState)) {
                    roll = Random.Range(0, 11);
                    if (roll >= 0 && roll <= 3) {
                        nextState = ManagerBotState.State.Crouching;
                    } else if (roll >= 4 && roll < 7) {
                        nextState = ManagerBotState.State.Run;
                    } else if (roll > 7 && roll < 11) {
                        nextState = ManagerBotState.State.Walk;
                    }
                }
                if (nextState == ManagerBotState.State.Crouching) {
                    // Crouching is kept only when the agent has at most 1 unit of path left;
                    // farther away the bot runs instead.
                    if (navMeshAgent.remainingDistance > 1) {
                        nextState = ManagerBotState.State.Run;
                    }
                }
                managerBotState.SetState(nextState);
            } else {
                var nextPoint = paths[currentPath].GetNextPoint(aiCharacterControl.target);
                if (nextPoint == null) {
                    aiCharacterControl.SetTarget(paths[currentPath].points[Random.Range(0, paths[currentPath].points.Length)]);
                } else {
                    aiCharacterControl.SetTarget(nextPoint);
                }
                managerBotState.SetState(ManagerBotState.State.Run);
            }
        }

        private bool FindPlayer(out float distanceToPlayer) {
            distanceToPlayer = Vector3.Distance(transform.position, targetPlayer.position);
            return findDistance > distanceToPlayer;
        }

        private bool IsGoingToTargetPoint() {
            // True once fewer than 5 units of path remain, so patrol targets move on shortly
            // before the bot reaches each point.
            return aiCharacterControl.agent.remainingDistance < 5f;
        }
    }
}
