using System;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// An object's state that views attach to. The owner of the item sets Position and Rotation
    /// and invokes the delegates.
    /// </summary>
    public class Item
    {
        public Action<Item, ItemMoved> Moved;
        public Action<Item, Vector3> LookingTo;
        /// <summary>
        /// interactorId, instanceId
        /// </summary>
        public Action<Item, int, int> AddInteractor;
        /// <summary>
        /// instanceId
        /// </summary>
        public Action<Item, int> RemoveInteractor;

        /// <summary>
        /// Radians around the y axis.
        /// </summary>
        public float Rotation;
        public Vector3 Position;
    }
}
