/*
 * Marks one node of a waypoint graph. allow_wps lists the nodes reachable from it. In the editor
 * it draws a 5-unit cube, yellow when selected and red otherwise, with a line to each listed
 * neighbour.
 */
using UnityEngine;
using System.Collections.Generic;

namespace dorveno.waypointsystem
{
    public class waypoint : MonoBehaviour
    {

        public Vector3 position;
        public int wpID;
        /// <summary>
        /// Links are one-way: a node appears here only when reachable from this node, and another
        /// node must list this one to get the reverse link.
        /// </summary>
        public List<waypoint> allow_wps = new List<waypoint>();
        public bool selected;
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnDrawGizmos()
        {
            if (selected)
                Gizmos.color = Color.yellow;
            else
                Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, Vector3.one * 5);
            foreach (waypoint wp in allow_wps)
            {
                Gizmos.DrawLine(transform.position, wp.transform.position);
            }
        }
    }
}
