/*
 * Turns the object each physics step around its local axes.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Utils
{
    public class ConstRotation : MonoBehaviour
    {
        public float xangle;
        public float yangle;
        public float zangle;

        Vector3 vAngl;

        /// <summary>
        /// The speeds are captured here, so later changes to xangle, yangle or zangle have no
        /// effect.
        /// </summary>
        void Start()
        {
            vAngl = new Vector3(xangle, yangle, zangle);
        }

        void FixedUpdate()
        {
            if (this.gameObject.activeSelf)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so vAngl is in degrees
                // per second.
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + (vAngl * Time.deltaTime));
            }
        }
    }
}
