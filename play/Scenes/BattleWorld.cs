using System.Collections.Generic;
using UnityEngine;
using LevelObjects;
using dorveno;
using UI.MiniMap;

namespace Play
{
    /// <summary>
    /// The battle level: the base at (500, 0, 500) with the player's spawn 10 units west of it and the
    /// enemies' spawn points 45-55 units further west; everything inside 0..1000 on x and z (the props' grid).
    /// </summary>
    public static partial class Battle
    {
        static readonly Vector3 BasePos = new Vector3(500, 0, 500);
        static readonly Vector3 SpawnPos = new Vector3(490, 0, 500);

        /// <summary>The builder of every dungeon scene; the game reads the dungeon from the save.</summary>
        static void Scene()
        {
            Transform canvas = Build.Canvas();
            game g = Build.Node("game", null, Vector3.zero).AddComponent<game>();

            // The ground: falling bullets burst on "Map", and a tower being placed overlaps it and itself
            // (towerpack_ingame blocks the spot at a third collider).
            BoxCollider ground = Build.Node("Map", null, BasePos).AddComponent<BoxCollider>();
            ground.center = new Vector3(0, -0.5f, 0);
            ground.size = new Vector3(1000, 1.1f, 1000);

            // The player's Update keeps the camera's height and puts it 15 units east of the tank, looking at it.
            GameObject cam = Build.Node("Main Camera", null, SpawnPos + new Vector3(15, 30, 0));
            cam.tag = "MainCamera";
            cam.transform.rotation = Quaternion.LookRotation(new Vector3(-15, -30, 0));
            cam.AddComponent<Camera>();
            cam.AddComponent<GameCamera>();
            Build.Node("shadowRenderer", cam.transform, Vector3.zero).AddComponent<DynamicShadowProjector.ShadowTextureRenderer>();

            // Unrotated: player.Start parents the tank model keeping its world rotation, and FixedUpdate
            // turns the body toward the model's forward.
            g.spawnpoint = Build.Node("playerSpawn", null, SpawnPos).transform;
            player p = Player(g.spawnpoint);
            Base();
            g.botspawnpoints = new[]
            {
                SpawnPoint("botSpawnA", new Vector3(440, 0, 500)),
                SpawnPoint("botSpawnB", new Vector3(445, 0, 478), 1),
                SpawnPoint("botSpawnC", new Vector3(445, 0, 522), 2, 3),
            };
            Transform bonuses = Build.Node("bonuses", null, Vector3.zero).transform;
            g.currbonuses = new[]
            {
                Bonus("bonusHp", bonuses, new Vector3(480, 0, 488), 4),
                Bonus("bonusRandom", bonuses, new Vector3(502, 0, 486), -1),
            };
            Props();
            Barrel(new Vector3(506, 0, 514));
            Build.Node("shadow_container", null, Vector3.zero);
            Transform bans = Build.Node("constructionBans", null, Vector3.zero).transform;
            Ban("banBase", bans, BasePos, new Vector3(14, 1, 14));
            Ban("banCrossing", bans, new Vector3(465, 0, 492), new Vector3(6, 1, 6));
            Hud(canvas, p);
        }

        static player Player(Transform spawn)
        {
            GameObject go = Build.Node("player", null, spawn.position);
            go.tag = "Player";
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            go.AddComponent<AudioSource>();
            player p = go.AddComponent<player>();
            p.audioIdle = Build.Sound("player_idle");
            p.audioMove = Build.Sound("player_move");
            Marker(go, SimpleElement.EType.PLAYER, Color.green);
            return p;
        }

        static void Base()
        {
            GameObject go = Build.Node("playerbase", null, BasePos);
            BoxCollider zone = go.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.center = new Vector3(0, 2, 0);
            zone.size = new Vector3(10, 4, 10);
            go.AddComponent<playerbase>().hp = 300;
            Build.Node("baseBuilding", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            Marker(go, SimpleElement.EType.BASE, Color.yellow);
        }

        static BotSpawnPoint SpawnPoint(string name, Vector3 pos, params int[] waves)
        {
            BotSpawnPoint sp = Build.Node(name, null, pos).AddComponent<BotSpawnPoint>();
            sp.allowedWaves = new List<int>(waves);
            return sp;
        }

        /// <summary>A weapon pickup; the child names are what bonus.getAppplyedBonusById reads. fixedId -1 picks at random.</summary>
        static bonus Bonus(string name, Transform parent, Vector3 pos, int fixedId)
        {
            GameObject go = Build.Node(name, parent, pos);
            // Bullets pass what is on the "Ignore Raycast" layer.
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.center = new Vector3(0, 1, 0);
            c.radius = 2f;
            c.isTrigger = true;
            GameObject view = Build.Node("view", go.transform, Vector3.zero);
            string[] types = { "gun", "shootgun", "sniper", "speed", "hp", "shield", "mine", "x2" };
            Transform[] children = new Transform[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                children[i] = Build.Node(types[i], view.transform, new Vector3(0, 1, 0)).transform;
                children[i].gameObject.AddComponent<MeshRenderer>();
            }
            bonus b = go.AddComponent<bonus>();
            b.objTag = SO_TYPE.BONUS;
            b.m_view = view.transform;
            b.m_types = children;
            b.haveBonus = true;
            b.cooldown = 20f;
            b.radius = 5f;
            b.fixedBonusId = fixedId;
            return b;
        }

        /// <summary>Scenery the pool shows near the player; the tanks break it by driving into it.</summary>
        static void Props()
        {
            Transform props = Build.Node("props", null, Vector3.zero).transform;
            Prop("tree1", props, new Vector3(470, 0, 515), DestructibleEnv.MoveMode.TREE, Factory.Instance.treedeath);
            Prop("tree2", props, new Vector3(476, 0, 476), DestructibleEnv.MoveMode.TREE, Factory.Instance.treedeath);
            Prop("trash", props, new Vector3(494, 0, 484), DestructibleEnv.MoveMode.TRASH, s_trashDeath);
            DestructibleEnv sheep = Prop("sheep", props, new Vector3(512, 0, 478), DestructibleEnv.MoveMode.RANDOM_WALK, Factory.Instance.sheepdeath);
            sheep.m_fSpeed = 0.05f;
            sheep.m_fMoveDist = 5f;
        }

        static DestructibleEnv Prop(string name, Transform parent, Vector3 pos, DestructibleEnv.MoveMode mode, Transform death)
        {
            GameObject go = Build.Node(name, parent, pos);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(2, 2, 2);
            go.AddComponent<Rigidbody>().isKinematic = true;
            Build.Node("model", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            DestructibleEnv env = go.AddComponent<DestructibleEnv>();
            env.m_eMoveMode = mode;
            env.m_deathEffect = death;
            return env;
        }

        /// <summary>Scenery that takes hits: a frame per hit left, then ruins.</summary>
        static void Barrel(Vector3 pos)
        {
            GameObject go = Build.Node("barrel", null, pos);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(2, 2, 2);
            Transform[] frames = new Transform[3];
            for (int i = 0; i < frames.Length; i++)
                frames[i] = Build.Node("barrelFrame" + i, go.transform, Vector3.zero).transform;
            destroyableobject d = go.AddComponent<destroyableobject>();
            d.objTag = SO_TYPE.ENV;
            d.hp = d.hpMax = 3;
            d.bound = new Vector3(2, 2, 2);
            d.isDead = true;
            d.m_hpFrames = frames;
            d.m_damageEffect = s_barrelHit;
            d.m_destroyEffect = s_barrelHit;
            d.m_replaceObject = s_barrelRuins;
        }

        static void Ban(string name, Transform parent, Vector3 pos, Vector3 size)
        {
            GameObject go = Build.Node(name, parent, pos);
            go.transform.localScale = size;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<construction_ban>();
        }
    }
}
