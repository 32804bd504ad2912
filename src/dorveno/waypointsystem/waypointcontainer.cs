/*
 * Keeps a list of waypoints for the scene. In the editor it draws a red 5-unit cube at each
 * waypoint's stored position field.
 */
using UnityEngine;
using System.Collections.Generic;

namespace dorveno.waypointsystem
{
    public class waypointcontainer : MonoBehaviour
    {

        public List<waypoint> iwaypoints = new List<waypoint>(); //any points
        private waypoint[] pathes;

        public void FillPathes(waypoint from, waypoint to, waypoint[] sethere = null)
        {
            if(from == to)
            {
                return ;
            }
            if(sethere == null)
            {
                sethere = new waypoint[from.allow_wps.Count];
            }
        }

        void Start()
        {

        }

        public void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            foreach (waypoint wp in iwaypoints)
            {
                // Uses the stored position field rather than transform.position, unlike waypoint's
                // own gizmo, so the two cubes differ when the field is out of date.
                Gizmos.DrawCube(wp.position, Vector3.one * 5);
            }
        }
    }
}
