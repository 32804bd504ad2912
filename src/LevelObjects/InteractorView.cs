/*
 * Carries the ids that Factory.InstanceInteractor assigns, plays an optional pooled effect when it
 * starts, and destroys itself whenever it is disabled.
 */
using UnityEngine;

namespace LevelObjects
{
    public class InteractorView : MonoBehaviour
    {
        public int InteractorId { get; set; }
        public int InstanceId { get; set; }
        public Transform m_effect = null;

        // Use this for initialization
        void Start()
        {
            if (m_effect != null)
                Factory.Instance.SpawnEffect(
                    m_effect, 
                    transform.position,
                    transform.rotation,
                    3);
        }

        void OnDisable()
        {
            Object.Destroy(gameObject);
        }
    }
}
