/*
 * The PrintSreen context menu saves numbered PNG screenshots into path, and changing stateWeapons
 * at runtime shows or hides every object in goWeapons.
 */
namespace ObleRex.Shooter.Utils {
  using System;
  using UnityEngine;

  public class ScreenShot : MonoBehaviour {
    private const String strFormat = @"{0}\Screenshot_{1}.png";
    public String path = @"C:\Users\admin\Desktop\StarStrike_скрины";
    public GameObject[] goWeapons;

    public Boolean stateWeapons;
    private Boolean lastStateWeapons;

    private Int32 count;

    [ContextMenu("PrintSreen")]
    private void PrintScreen() {
      // The counter starts at 0 on each run, so numbering restarts at 1.
      count++;
      Application.CaptureScreenshot(String.Format(strFormat, path, count));
    }

    private void Start() {
      lastStateWeapons = stateWeapons;
    }

    private void Update() {
      // Acts only on a change, so the objects are not set every frame.
      if (lastStateWeapons != stateWeapons) {
        lastStateWeapons = stateWeapons;
        State(lastStateWeapons);
      }
    }

    public void State(Boolean isWeapons) {
      foreach (var someWeapons in goWeapons) {
        someWeapons.SetActive(isWeapons);
      }
    }
  }
}
