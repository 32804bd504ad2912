/*
 * Registers one battle scene per dungeon row and, through AddAssets, which Assets.Register calls,
 * fills the Factory's battle lists. Bullets and interactors are indexed by their row ids,
 * alongside the drop, named level objects and several effects. Prefabs the Factory does not hold,
 * the minimap markers, HP bars and a few effects, are built at the same time and kept in static
 * fields for Scene. Each prefab is a bare GameObject carrying the colliders, physics settings and
 * child transforms its script reads.
 */
using System.Linq;
using UnityEngine;
using LevelObjects;
using Utils;
using dorveno;
using dorveno.bullets;
using UI.MiniMap;

namespace Play
{
    /// <summary>The battle scenes, "dungeon" + the two-digit dungeon id, and the prefabs they use.</summary>
    public static partial class Battle
    {
        // Prefabs the scene's components point at (made with the Factory asset).
        static RectTransform[] s_markers;
        static Transform s_hpBar;
        static Transform s_bossHpBar;
        static Transform s_trashDeath;
        static Transform s_barrelHit;
        static Transform s_barrelRuins;

        public static void Register()
        {
            foreach (long id in StaticDb.Instance.dungeon.Keys)
                Engine.RegisterScene("dungeon" + id.ToString("00"), Scene);
        }

        public static void AddAssets(Factory f)
        {
            // Indexed by bullet id, like the tank list: max id + 1 slots, with unused slots left
            // null.
            f.m_bullets = new Transform[StaticDb.Instance.bullet.Keys.Max() + 1];
            foreach (long id in StaticDb.Instance.bullet.Keys)
                f.m_bullets[id] = Bullet("bullet_" + id);
            // Must exist before the interactor loop, which gives every interactor this same
            // effect.
            f.firedownexplosion = Assets.Effect("firedownexplosion");
            f.m_interactors = new InteractorView[StaticDb.Instance.interactor.Keys.Max() + 1];
            foreach (StaticData.interactor row in StaticDb.Instance.interactor.Values)
                f.m_interactors[row.id.Value] = Interactor(row.name.Value, f.firedownexplosion);
            // A single prefab serves for every drop.
            f.m_drops = new[] { Drop() };
            f.treedeath = Assets.Effect("treedeath");
            f.sheepdeath = Assets.Effect("sheepdeath");
            f.m_arObjects = new[]
            {
                Named("enemy", Enemy()),
                Named("turret", Turret()),
                Named("tower_container", TowerContainer()),
                Named("sloweffect", Particles("sloweffect")),
                Named("fasteffect", Particles("fasteffect")),
            };

            // Kept in this order: player, enemy, tower, base.
            s_markers = new[] { Marker("markerPlayer"), Marker("markerEnemy"), Marker("markerTower"), Marker("markerBase") };
            s_hpBar = HpBar("hpBar");
            s_bossHpBar = HpBar("bossHpBar");
            s_trashDeath = Assets.Effect("trashdeath");
            // A kinematic Rigidbody is not moved by physics, but Unity still reports trigger
            // contacts for it.
            s_trashDeath.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            s_barrelHit = Assets.Effect("barrelhit");
            // A null parent leaves the ruins at the scene root.
            s_barrelRuins = Build.Node("barrelRuins", null, Vector3.zero).transform;
            s_barrelRuins.gameObject.AddComponent<MeshRenderer>();
        }

        static ObjectInfo Named(string name, Transform prefab)
        {
            return new ObjectInfo { m_strName = name, m_prefab = prefab };
        }

        /// <summary>A pooled bullet on the "bullet" layer: it moves itself, its trigger meets what it hits.</summary>
        static Transform Bullet(string name)
        {
            GameObject go = new GameObject(name);
            // Looked up by name, so the layer must already be defined; Host.Setup defines it
            // before calling Assets.Register.
            go.layer = LayerMask.NameToLayer("bullet");
            go.AddComponent<ObjectInPool>();
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.radius = 0.3f;
            c.isTrigger = true;
            Rigidbody rb = go.AddComponent<Rigidbody>();
            // Unity raises trigger events only when one of the pair has a Rigidbody; kinematic
            // with gravity off means only the bullet's script moves it.
            rb.isKinematic = true;
            rb.useGravity = false;
            go.AddComponent<AudioSource>().clip = Build.Sound(name + "_shot");
            simple_bullet b = go.AddComponent<simple_bullet>();
            b.m_explosionEffect = Assets.Effect(name + "_explosion");
            b.m_hitExplosionEffect = Assets.Effect(name + "_hit");
            // A bare child for m_mineBipBipView to point at.
            b.m_mineBipBipView = Build.Node("blink", go.transform, Vector3.zero).transform;
            Build.Node("shell", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            return go.transform;
        }

        /// <summary>The view hung under a target while an interactor lasts, spawning its effect; the shield's stops bullets.</summary>
        static InteractorView Interactor(string name, Transform effect)
        {
            GameObject go = new GameObject("interactor_" + name);
            InteractorView view;
            // Only the shield gets a collider: a trigger sphere of radius 3 around the target,
            // with the shield view type.
            if (name == "shield")
            {
                SphereCollider c = go.AddComponent<SphereCollider>();
                c.radius = 3f;
                c.isTrigger = true;
                view = go.AddComponent<ShieldInteractorView>();
            }
            else
                view = go.AddComponent<InteractorView>();
            view.m_effect = effect;
            Build.Node("particles", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
            return view;
        }

        static dropexp Drop()
        {
            GameObject go = new GameObject("dropexp");
            // A trigger of radius 1, so the drop is met by contact rather than blocking movement.
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.radius = 1f;
            c.isTrigger = true;
            Build.Node("crystal", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            return go.AddComponent<dropexp>();
        }

        /// <summary>The enemy's body: game puts the tank model under it (FirstInit copies the model's collider).</summary>
        static Transform Enemy()
        {
            GameObject go = new GameObject("enemy");
            // The tag Host.Setup defines; the prefab has no collider of its own here.
            go.tag = "Enemy";
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<AudioSource>();
            enemy e = go.AddComponent<enemy>();
            e.explosionEffect = Assets.Effect("enemy_explosion");
            e.audioIdle = Build.Sound("enemy_idle");
            e.audioMove = Build.Sound("enemy_move");
            // Marks it on the minimap as an enemy, in red.
            Marker(go, SimpleElement.EType.ENEMY, Color.red);
            return go.transform;
        }

        static Transform Turret()
        {
            GameObject go = new GameObject("turret");
            BoxCollider box = go.AddComponent<BoxCollider>();
            // A 2-unit cube resting on the origin (y 0 to 2); the head at y 1.5 sits inside it,
            // and the spawn point 1.5 ahead of the head lies past the box's front at z 1.
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(2, 2, 2);
            Build.Node("base", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            turret t = go.AddComponent<turret>();
            t.turretView = Build.Node("turretHead", go.transform, new Vector3(0, 1.5f, 0)).transform;
            t.turretView.gameObject.AddComponent<MeshRenderer>();
            t.m_bulletSpawn = Build.Node("bulletSpawn", t.turretView, new Vector3(0, 0, 1.5f)).transform;
            t.explosionEffect = Assets.Effect("turret_explosion");
            // 0..100 like a tower's stats; 1 gives the 20 damage of a starting tank (the default 50 gives 1000).
            t.damage = 1;
            Marker(go, SimpleElement.EType.TOWER, Color.green);
            return go.transform;
        }

        /// <summary>The platform a tower stands on while it is placed; it carries the tower's minimap mark.</summary>
        static Transform TowerContainer()
        {
            GameObject go = new GameObject("tower_container");
            go.AddComponent<Animation>();
            tower_container tc = go.AddComponent<tower_container>();
            tc.setupEffect = Build.Node("setupEffect", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
            tc.upgradeHardnessEffect = Build.Node("upgradeHardnessEffect", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
            tc.upgradeDamageEffect = Build.Node("upgradeDamageEffect", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
            // The same green TOWER mark as the turret, so a placed platform shows as a tower on
            // the minimap.
            Marker(go, SimpleElement.EType.TOWER, Color.green);
            return go.transform;
        }

        static Transform Particles(string name)
        {
            GameObject go = new GameObject(name);
            Build.Node("particles", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
            return go.transform;
        }

        static RectTransform Marker(string name)
        {
            // A 6 by 6 pixel image with no parent, left at the root.
            GameObject go = Build.Ui(name, null, 0, 0, 6, 6);
            go.AddComponent<UnityEngine.UI.Image>().sprite = Build.Blank;
            return (RectTransform)go.transform;
        }

        static void Marker(GameObject go, SimpleElement.EType type, Color color)
        {
            SimpleElement se = go.AddComponent<SimpleElement>();
            se.m_eType = type;
            se.m_color = color;
        }

        /// <summary>The HP bar over a tower or a boss: BattleUi's pattern, a Slider inside.</summary>
        static Transform HpBar(string name)
        {
            GameObject go = Build.Ui(name, null, 0, 0, 60, 8);
            // Full at creation: value 1 is the top of the slider's default 0 to 1 range.
            Build.Ui("hpSlider", go.transform, 0, 0, 60, 8).AddComponent<UnityEngine.UI.Slider>().value = 1f;
            return go.transform;
        }
    }
}
