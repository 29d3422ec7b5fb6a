namespace ObleRex.Shooter.Managers {
  using System;
  using UnityEngine;

  /// <summary>
  /// The points a pack can appear at: the children of this object.
  /// </summary>
  public class SpawnPoint : MonoBehaviour {
    public Transform GetNearestPosition(Transform player) {
      Transform nearest = null;
      Single nearestDistance = Single.MaxValue;
      foreach (Transform point in transform) {
        Single distance = Vector3.Distance(point.position, player.position);
        if (distance < nearestDistance) {
          nearestDistance = distance;
          nearest = point;
        }
      }
      return nearest;
    }
  }
}
