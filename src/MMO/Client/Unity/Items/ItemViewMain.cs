/*
 * A base view component that exposes the item it shows; only subclasses can set that item.
 */
using UnityEngine;


namespace MMO.Client.Unity.Items
{
    public class ItemViewMain : MonoBehaviour
    {
        public Item Item { get; protected set; }
    }


}
