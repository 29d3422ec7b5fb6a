namespace ObleRex.Shooter.Managers {
  using SinglePlayer.Characters.FirstPerson;
  using System;
  using UnityEngine;

  /// <summary>
  /// A lifetime timer for effects and dead bots. Once closeTime has passed since it was enabled, it
  /// raises closeTimeIvent with the hit it carries, drops its subscribers and destroys its object.
  /// </summary>
  public class TimeManager : MonoBehaviour {
    public delegate void DelegateCloseTime(Player player, Int32 damage, Boolean isHeadShot);
    public event DelegateCloseTime closeTimeIvent;

    public Single closeTime = 1f;
    public Int32 damage;
    public Boolean isHeadShot;
    public Player hitToPalyer;

    private Single lastTime;

    private void OnEnable() {
      lastTime = 0;
    }

    private void Update() {
      lastTime += Time.deltaTime;
      if (lastTime < closeTime) {
        return;
      }
      DelegateCloseTime someEvent = closeTimeIvent;
      closeTimeIvent = null;
      if (someEvent != null) {
        someEvent(hitToPalyer, damage, isHeadShot);
      }
      Destroy(gameObject);
    }
  }
}
