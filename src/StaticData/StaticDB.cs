/*
 * Declares one class per static table, each with one Variant field per column. StaticDb builds a
 * single StaticData.Data and calls Init on it in its static constructor, so the tables are loaded
 * before the first read through Instance. Gameplay code then reads rows by key, for example
 * StaticDb.Instance.bullet[1] in Bullet and StaticDb.Instance.interactor[id] in Interactor.Init.
 */
using Sql2Cs;
namespace StaticData
{
	public class bullet
	{
		public Variant<int> id;
		public Variant<string> name;
		/// <summary>
		/// Read by Bullet: 1 explodes on contact, and 2 stays at its start position and waits for
		/// an ItemView to touch it.
		/// </summary>
		public Variant<int> bullet_type_id;
		/// <summary>
		/// Units per second. Bullet multiplies it by the seconds since its last tick.
		/// </summary>
		public Variant<float> speed;
		public Variant<float> explosion_radius;
		/// <summary>
		/// Read by the interactors. AddHp and Slow treat it as a percentage clamped to 100.
		/// AddSpeed uses its sign for direction. AddDamageMult adds it to DAMAGE_MULT.
		/// </summary>
		public Variant<int> power;
		/// <summary>
		/// Seconds since launch or reuse after which Bullet stops moving the shot and calls
		/// Explosion.
		/// </summary>
		public Variant<float> life_time;
		public Variant<int> interactor_id;
	}
}
namespace StaticData
{
	public class bullet_type
	{
		public Variant<int> id;
		public Variant<string> name;
	}
}
namespace StaticData
{
	public class daily_reward
	{
		public Variant<int> id;
		public Variant<int> week;
		public Variant<int> day;
		public Variant<int> ingoldcubes;
		public Variant<int> insilvercoin;
		public Variant<int> vehicle;
	}
}
namespace StaticData
{
	public class dungeon
	{
		public Variant<int> id;
		public Variant<string> name;
		public Variant<string> prefab;
		public Variant<string> store_id;
		public Variant<int> price_goldcube;
		public Variant<int> price_silvercoin;
		public Variant<int> show_in_game;
		public Variant<int> progress;
		public Variant<int> startenergy;
		public Variant<int> prev_id;
		public Variant<int> wins_fornextunlock;
		public Variant<int> season_id;
		public Variant<int> sort_order;
		public Variant<int> reward_goldcube_once;
		public Variant<int> reward_silvercoin_once;
	}
}
namespace StaticData
{
	public class exprating_reward
	{
		public Variant<int> id;
		public Variant<int> needexp;
		public Variant<int> reward_goldcube;
		public Variant<int> reward_silvercoin;
	}
}
namespace StaticData
{
	public class interactor
	{
		public Variant<int> id;
		public Variant<string> name;
		/// <summary>
		/// Seconds after Interactor.Init after which Update sets IsEnd.
		/// </summary>
		public Variant<float> max_time;
	}
}
namespace StaticData
{
	public class prices
	{
		public Variant<int> id;
		public Variant<string> itemname;
		public Variant<int> price_ingoldcube;
		public Variant<int> price_insilvercoin;
	}
}
namespace StaticData
{
	public class seasons
	{
		public Variant<int> id;
		public Variant<string> name;
		public Variant<string> description;
		public Variant<int> prev_id;
	}
}
namespace StaticData
{
	public class text
	{
		public Variant<int> id;
		public Variant<string> key;
		public Variant<string> ru;
		public Variant<string> en;
		public Variant<string> pl;
	}
}
namespace StaticData
{
	public class tower
	{
		public Variant<int> id;
		public Variant<string> name;
		public Variant<string> prefab;
		public Variant<int> show_in_game;
		public Variant<int> can_random_buy;
		public Variant<int> hardness;
		public Variant<int> attackradius;
		public Variant<int> attackspeed;
		public Variant<int> damage;
		public Variant<int> price_goldcube;
		public Variant<int> price_silvercoin;
		public Variant<int> setup_price;
		public Variant<int> weapon;
		public Variant<int> isPVO;
		public Variant<int> revive_price;
	}
}
namespace StaticData
{
	public class tower_upgrades
	{
		public Variant<int> id;
		public Variant<int> tower_id;
		public Variant<int> upgrade_level;
		public Variant<int> hardness;
		public Variant<int> damage;
		public Variant<int> price;
	}
}
namespace StaticData
{
	public class vehicle
	{
		public Variant<int> id;
		public Variant<string> name;
		public Variant<string> prefab;
		public Variant<string> store_id;
		public Variant<int> price;
		public Variant<int> show_in_game;
		public Variant<int> can_random_buy;
		public Variant<int> hardness;
		public Variant<int> speed;
		public Variant<int> attackspeed;
		public Variant<int> damage;
		public Variant<int> price_goldcube;
		public Variant<int> price_silvercoin;
		public Variant<int> specweaponid;
		public Variant<int> isflying;
		public Variant<int> unlock_dungeon_id;
	}
}
namespace StaticData
{
	public class waves
	{
		public Variant<int> id;
		public Variant<int> dungeonid;
		public Variant<int> number;
		public Variant<int> vehicleid;
		public Variant<int> hardness;
		public Variant<int> speed;
		public Variant<int> damage;
		public Variant<int> attackspeed;
		public Variant<int> behavior;
		public Variant<int> count;
		public Variant<int> reward_ingoldcube;
		public Variant<int> reward_insilvercoin;
		public Variant<int> oneenemy_reward_ingoldcube;
		public Variant<int> oneenemy_reward_insilvercoin;
		public Variant<int> weaponid;
		public Variant<float> spawntimer;
		public Variant<int> spawnlimit;
		public Variant<int> energy_eachbot;
		public Variant<int> energy;
		public Variant<int> boss;
		public Variant<int> dropexp_chance;
		public Variant<int> dropexp_count;
	}
}
namespace StaticData
{
	public class weapon
	{
		public Variant<int> id;
		public Variant<string> name;
		public Variant<float> cooldown;
		public Variant<int> bullets_per_attack;
		public Variant<int> bullets_count;
		public Variant<int> bullet_id;
		public Variant<int> weapon_type_id;
		public Variant<float> scatter;
		public Variant<int> is_alt;
	}
}
namespace StaticData
{
	public class weapon_type
	{
		public Variant<int> id;
		public Variant<string> name;
	}
}
public class StaticDb
{
	static StaticData.Data m_data;

	/// <summary>
	/// The runtime runs a static constructor once, before the first use of the type, so Init runs
	/// only once even with several callers.
	/// </summary>
	static StaticDb()
	{
		m_data = new StaticData.Data();
		m_data.Init();
	}

	/// <summary>
	/// Gives the Data object built above. Every caller shares it.
	/// </summary>
	public static StaticData.Data Instance
	{
		get { return m_data; }
	}
}
