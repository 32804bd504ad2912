/*
 * Builds the "ObjectsFactory" asset in code and registers it as a resource. It makes one
 * placeholder tank prefab per vehicle id and one tower prefab per tower row. Each prefab is a bare
 * GameObject with colliders, empty renderers and the child transforms its script fields point at.
 * Register fills the tank and tower lists itself and sets empty arrays for the rest, then hands
 * the Factory to Battle.AddAssets, which replaces those arrays with battle prefabs. Effect is used
 * by both files for pooled one-shot effects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LevelObjects;
using Utils;

namespace Play
{
    /// <summary>
    /// The "ObjectsFactory" asset that Resources serves, with placeholder prefabs: blank models, colliders
    /// and the wiring the scripts read.
    /// </summary>
    public static class Assets
    {
        public static void Register()
        {
            // Set before any prefab is made and cleared only after Battle.AddAssets has added its
            // prefabs, so every object the Factory points at is built with the flag on.
            Engine.BuildingAssets = true;
            Factory f = ScriptableObject.CreateInstance<Factory>();
            f.name = "ObjectsFactory";
            // Tanks are indexed by vehicle id (player.Start reads m_tanks[selectedDBID]).
            f.m_tanks = new TankView[StaticDb.Instance.vehicle.Keys.Max() + 1];
            foreach (long id in StaticDb.Instance.vehicle.Keys)
                f.m_tanks[id] = Tank("tank_" + id);
            f.m_towers = StaticDb.Instance.tower.Values
                .Select(t => new TowerItem { id = t.id.Value, prefab = Tower("tower_" + t.id.Value), img = Build.Blank })
                .ToList();
            // These four empty arrays are placeholders that Battle.AddAssets below overwrites, so
            // they must be set before that call, not after it.
            f.m_arObjects = new ObjectInfo[0];
            f.m_bullets = new Transform[0];
            f.m_interactors = new InteractorView[0];
            f.m_drops = new dropexp[0];
            Battle.AddAssets(f);
            Engine.BuildingAssets = false;
            Engine.RegisterResource("ObjectsFactory", f);
        }

        /// <summary>A pooled effect: its particles play and it returns to its pool after a few seconds.</summary>
        public static Transform Effect(string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ObjectInPool>().m_fAvtoDeleteTime = 3f;
            Build.Node("particles", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
            return go.transform;
        }

        static TankView Tank(string name)
        {
            GameObject go = new GameObject(name);
            BoxCollider box = go.AddComponent<BoxCollider>();
            // Centre at y 1 with height 2 puts the box's bottom on the tank's origin, spanning y 0
            // to 2, 3 wide and 4 long (z -2 to 2).
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(3, 2, 4);
            TankView view = go.AddComponent<TankView>();
            GameObject body = Build.Node("body", go.transform, Vector3.zero);
            view.m_body = body.transform;
            view.m_bodyRenderer = body.AddComponent<MeshRenderer>();
            GameObject cannon = Build.Node("cannon", go.transform, new Vector3(0, 1.5f, 0));
            cannon.AddComponent<MeshRenderer>();
            view.m_cannon = cannon.transform;
            // 2.5 forward of the cannon, past the collider's front face at z 2, so shots start
            // outside the tank's own box.
            view.m_bulletSpawn = Build.Node("bulletSpawn", cannon.transform, new Vector3(0, 0, 2.5f)).transform;
            view.m_audioMove = Build.Sound("move");
            Build.Node("exhaust", go.transform, new Vector3(0, 1, -2)).AddComponent<ParticleSystem>();
            return view;
        }

        static tower Tower(string name)
        {
            GameObject go = new GameObject(name);
            BoxCollider box = go.AddComponent<BoxCollider>();
            // A 3-unit cube raised by half its height so it stands on the origin; the turret at y
            // 2 sits inside it, and the spawn point 2 ahead lies beyond the box's 1.5 half-depth.
            box.center = new Vector3(0, 1.5f, 0);
            box.size = new Vector3(3, 3, 3);
            Build.Node("base", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            tower t = go.AddComponent<tower>();
            t.turretView = Build.Node("turret", go.transform, new Vector3(0, 2, 0)).transform;
            t.turretView.gameObject.AddComponent<MeshRenderer>();
            t.m_bulletSpawn = Build.Node("bulletSpawn", t.turretView, new Vector3(0, 0, 2)).transform;
            t.explosionEffect = Effect("tower_explosion");
            return t;
        }
    }
}
