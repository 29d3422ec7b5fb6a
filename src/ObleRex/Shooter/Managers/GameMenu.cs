namespace ObleRex.Shooter.Managers {
  using System;
  using UnityEngine;
  using UnityEngine.UI;

  /// <summary>
  /// The end-of-round menu: the win panel or the lose panel, with the gold earned. Its replay button
  /// raises OnReplaySuccess.
  /// </summary>
  public class GameMenu : MonoBehaviour {
    public static GameMenu Instance = null;

    public delegate void DelegateReplay();
    public event DelegateReplay OnReplaySuccess;

    public GameObject winPanel;
    public GameObject losePanel;
    public Text textGold;

    private void Awake() {
      Instance = this;
    }

    /// <summary>
    /// A negative gold leaves the gold text as it is.
    /// </summary>
    public void OnEnd(Boolean isWin, Int32 gold, Int32 statistics) {
      if (isWin) {
        winPanel.SetActive(true);
      }
      else {
        losePanel.SetActive(true);
      }
      if (gold >= 0) {
        textGold.text = gold.ToString();
      }
    }

    public void OnClickReplay() {
      losePanel.SetActive(false);
      if (OnReplaySuccess != null) {
        OnReplaySuccess();
      }
    }
  }
}
