namespace ObleRex.Shooter.Effects {
  using System;
  using UnityEngine;

  /// <summary>
  /// While enabled, turns its targets off and on every interval seconds; disabled, it leaves them on.
  /// </summary>
  public class Blinking : MonoBehaviour {
    public GameObject[] targets;
    public Single interval = 0.25f;

    private Single lastTime;

    private void Update() {
      lastTime += Time.deltaTime;
      if (lastTime < interval) {
        return;
      }
      lastTime = 0;
      foreach (var target in targets) {
        target.SetActive(!target.activeSelf);
      }
    }

    private void OnDisable() {
      lastTime = 0;
      foreach (var target in targets) {
        target.SetActive(true);
      }
    }
  }
}
