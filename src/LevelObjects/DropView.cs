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
                // Looks on the collider first, then its parent. The parent lookup throws if the
                // collider has no parent.
                var script = col.GetComponent<ItemView>() ??
                    col.transform.parent.GetComponent<ItemView>();

                if (script == null)
                    return;
            }
        }

        void Update()
        {
        }
    }
}
