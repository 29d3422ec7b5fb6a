// Stand-in for Unity's Animator. A RuntimeAnimatorController holds what Unity's controller asset
// would: an ordered list of states, each entered by a bool or a trigger (none for the entry state),
// with a length, its StateMachineBehaviours and an optional message sent when the clip runs to its
// end (Unity's animation event). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string name;
            public string parameter;
            public bool isTrigger;
            public float length = 1f;
            public string endMessage;
            public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        }

        public readonly List<State> states = new List<State>();

        /// <summary>Adds a state (the controller asset's part): parameter null for the entry state.</summary>
        public RuntimeAnimatorController AddState(string name, string parameter, float length, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, parameter = parameter, length = length, behaviours = behaviours });
            return this;
        }
    }

    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_controller;
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private HashSet<string> triggers = new HashSet<string>();
        private Dictionary<string, float> ik = new Dictionary<string, float>();
        private Dictionary<string, object> ikGoals = new Dictionary<string, object>();
        private RuntimeAnimatorController.State current;
        private bool entering;
        private float stateTime;
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set { m_controller = value; Restart(); }
        }

        /// <summary>The state playing now (the stand-in's view of the Animator window).</summary>
        public string currentStateName { get { return current == null ? null : current.name; } }

        internal override Component Clone()
        {
            var a = (Animator)base.Clone();
            a.bools = new Dictionary<string, bool>();
            a.triggers = new HashSet<string>();
            a.ik = new Dictionary<string, float>();
            a.ikGoals = new Dictionary<string, object>();
            a.current = null;
            return a;
        }

        private void OnEnable() { Restart(); }

        private void Restart()
        {
            bools.Clear();
            triggers.Clear();
            current = m_controller == null ? null : m_controller.states.Find(s => s.parameter == null);
            entering = current != null;
            stateTime = 0;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// A parameter name that was never set reads as false here with no message; Unity also logs
        /// a warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetTrigger(string name) { triggers.Add(name); }

        internal void Step(float deltaTime)
        {
            if (m_controller == null) return;
            if (entering) { entering = false; Enter(current); }
            if (current != null)
            {
                stateTime += deltaTime * speed;
                bool ended = stateTime >= current.length;
                if (ended || (current.parameter != null && !current.isTrigger && !GetBool(current.parameter)))
                {
                    var left = current;
                    current = null;
                    // The AnimatorStateInfo handed to behaviours carries nothing here; Unity's
                    // holds the state's hash, length and normalized time.
                    foreach (var b in left.behaviours) b.OnStateExit(this, new AnimatorStateInfo(), 0);
                    if (ended && left.endMessage != null) SendMessage(left.endMessage);
                }
            }
            if (current == null && enabled && gameObject.activeInHierarchy)
            {
                current = m_controller.states.Find(s => s.parameter != null && (s.isTrigger ? triggers.Remove(s.parameter) : GetBool(s.parameter)));
                stateTime = 0;
                if (current != null) Enter(current);
            }
            // OnAnimatorIK goes to every active MonoBehaviour on each step, always with layer 0;
            // Unity calls it only for layers whose IK Pass is on, once per such layer.
            foreach (var c in gameObject.components.ToArray())
                if (c is MonoBehaviour m && m.isActiveAndEnabled) Host.Call(c, "OnAnimatorIK", 0);
        }

        private void Enter(RuntimeAnimatorController.State state)
        {
            foreach (var b in state.behaviours) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        public void SetLookAtWeight(float weight) { ik["lookAt"] = weight; }
        public float GetLookAtWeight() { float v; return ik.TryGetValue("lookAt", out v) ? v : 0; }
        public void SetLookAtPosition(Vector3 position) { ikGoals["lookAt"] = position; }
        public Vector3 GetLookAtPosition() { object v; return ikGoals.TryGetValue("lookAt", out v) ? (Vector3)v : Vector3.zero; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ik["p" + goal] = value; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { float v; return ik.TryGetValue("p" + goal, out v) ? v : 0; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ik["r" + goal] = value; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { float v; return ik.TryGetValue("r" + goal, out v) ? v : 0; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikGoals["p" + goal] = goalPosition; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { object v; return ikGoals.TryGetValue("p" + goal, out v) ? (Vector3)v : Vector3.zero; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikGoals["r" + goal] = goalRotation; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { object v; return ikGoals.TryGetValue("r" + goal, out v) ? (Quaternion)v : Quaternion.identity; }
    }
}
