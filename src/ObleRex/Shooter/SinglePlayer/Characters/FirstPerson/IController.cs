using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.FirstPerson
{
    /// <summary>
    /// Interface oof controller.
    /// </summary>
    public interface IController
    {
        //Aim state
        bool AIM
        {
            // Implementers must support both reading and changing the aim state.
            get;
            set;
        }

        
    }
}
