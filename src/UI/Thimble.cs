/*
 * Invokes onClick when Unity reports a mouse press on this object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    public class Thimble : MonoBehaviour
    {
        public UnityEvent onClick;
		
		public void OnMouseDown()
		{
            onClick.Invoke();
		}
    }
}
