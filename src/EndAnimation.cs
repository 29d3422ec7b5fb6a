/*
 * Forwards an animation event by sending strMessage to goReciver.
 */
using UnityEngine;

public class EndAnimation : MonoBehaviour {
    public GameObject goReciver;
    public string strMessage;
    public void OnEndAnimation()
    {
        goReciver.SendMessage(strMessage);
    }
}
