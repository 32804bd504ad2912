using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// ItemView that reacts to the Player tag.
    /// </summary>
    public class DropView : ItemView
    {
        void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.tag == "Player")
            {
                // Looks on the collider first, then its parent, if it has one.
                var itemView = col.GetComponent<ItemView>() ??
                    (col.transform.parent != null ? col.transform.parent.GetComponent<ItemView>() : null);

                if (itemView == null)
                    return;
            }
        }

        void Update()
        {
        }
    }
}
