using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.FirstPerson
{
    /// <summary>
    /// The player's controller. Player switches it off in the shop and on death; it holds the aim
    /// state.
    /// </summary>
    public class FirstPersonController : MonoBehaviour, IController
    {
        public bool AIM { get; set; }
    }
}
