/*
 * Each frame moves the object toward endPoint at speed units per second and turns its Euler angles
 * toward eulerAngles, through the Rigidbody when one is found, else the transform.
 */
using ObleRex.Shooter.SinglePlayer.Weapons;
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.Effects
{
    /// <summary>
    ///  Клас для показу польоту кулі:
    ///  кожен кадр рухає об'єкт до endPoint
    ///  і повертає його до eulerAngles
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class AmmoFly : MonoBehaviour
    {


        public Vector3 startPosition;
        public Vector3 endPoint;
        public Vector3 eulerAngles;

        /// <summary>
        /// In units per second: at 20 and 60 fps each frame moves about 0.33 units, and MoveTowards
        /// stops exactly at endPoint without overshooting.
        /// </summary>
        public float speed = 20f;
        Rigidbody m_Rigidbody;



        private void Awake()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }
        void Start()
        {
            // Captures the spawn position before the first Update moves the object.
            startPosition = this.transform.position;
        }

        void Update()
        {
            if (m_Rigidbody)
            {
                m_Rigidbody.position = Vector3.MoveTowards(
                   this.transform.position, endPoint, Time.deltaTime * speed);

                // The step is Time.deltaTime, so the angle vector closes at one degree per second,
                // far slower than the movement.
                transform.eulerAngles = Vector3.MoveTowards(
                   transform.eulerAngles, eulerAngles, Time.deltaTime);
            }
            else
            {
                this.transform.position = Vector3.MoveTowards(
                  this.transform.position, endPoint, Time.deltaTime * speed);

                transform.eulerAngles = Vector3.MoveTowards(
                   transform.eulerAngles, eulerAngles, Time.deltaTime);
            }





        }


    }


}
