namespace ObleRex.Shooter.Effects {
  using System;
  using UnityEngine;

  /// <summary>
  /// Setting state to true makes the body go limp: its Animator is disabled and its Rigidbodies stop
  /// being kinematic.
  /// </summary>
  public class RagdollState : MonoBehaviour {
    public Animator animator;
    public Rigidbody[] rigidbodies;

    private Boolean m_state;

    public Boolean state {
      get { return m_state; }
      set {
        m_state = value;
        if (animator) {
          animator.enabled = !value;
        }
        foreach (var someRigidbody in rigidbodies) {
          someRigidbody.isKinematic = !value;
        }
      }
    }
  }
}
