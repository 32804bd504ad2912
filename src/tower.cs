/*
 * Implements a defensive tower unit on top of tankobject. Init reads the tower row from StaticDb,
 * turns it into HP, damage and attack cooldown in RoleParams, creates a screen-space HP bar, and
 * marks the tower ready. Update does nothing until Init has run. Each frame a friendly tower keeps
 * or searches for an enemy in range whose flying flag matches its anti-air setting, turns its
 * turret, and fires only when a ray along the turret hits an object with another tag. HP changes
 * arrive through OnPropertyChanged, which moves the bar, notifies onChangeHP and destroys the
 * tower at zero.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using dorveno;

public class tower : dorveno.tankobject
{
	public Transform explosionEffect;
    public Transform m_bulletSpawn;
	public Transform turretView;
	/// <summary>
	/// Time of the last target search. Searches run at most once every 0.5 seconds.
	/// </summary>
	float m_searchtimer = 0;

	public float viewField = 20f;
	Transform m_target = null;
	Vector3 m_corrector = UnityEngine.Vector3.zero;
    Ray m_attackray;
    RaycastHit[] m_Hits;
	Vector3 m_vAngl;

	int m_upgradeLevel;

	bool m_inited;
	/// <summary>
	/// When set, the tower targets only flying vehicles; otherwise it targets only ground vehicles.
	/// </summary>
	bool m_isPVO;

	StaticData.tower m_dbtowerData;

    Transform m_HPBar;

    Slider m_HPBarSlider;
	UnityEngine.Camera	m_camera;

	UI.Battle.BattleUi m_bUI;

	Vector3 m_toTarget = Vector3.zero;

	public Action<float> onChangeHP;

	float hpprogress = 1f;

	public Transform HPBar
	{
		get
		{
			return m_HPBar;
		}
		set
		{
			m_HPBar = value;
		}
	}

	public int upgradeLevel { get { return m_upgradeLevel; } }

    public void Init(int towerID)
    {
		// First throws if no tower row has this id.
		m_dbtowerData = StaticDb.Instance.tower.Where(t => t.Value.id.Value.Equals(towerID)).First().Value;
		// The share is hardness divided by 100, so hardness 50 gives 0.5. game.Lerp maps that
		// share between 25 and 200, and the result is scaled by 1.5 and truncated to an int.
		float hardnessShare = m_dbtowerData.hardness.Value/(float)(100);
		int hp = 0;
		hp = (int)(game.Lerp (25, 200, hardnessShare) * 1.5f);
		int damage = m_dbtowerData.damage.Value;
		// The share is inverted, so attackspeed 100 gives share 0 and attackspeed 0 gives share 1.
		// Faster towers therefore sit at the 500 end of the 500 to 1500 cooldown range.
		float cooldownShare = 1f - (m_dbtowerData.attackspeed.Value/(float)(100));
		int attack_cd = (int)game.Lerp(500, 1500, cooldownShare);

        RoleParams.AddRoleParam(EParamType.HP, "hp", hp, hp, hp);
        RoleParams.AddRoleParam(EParamType.DAMAGE, "damage", damage, damage, damage);
		RoleParams.AddRoleParam(EParamType.ATTACK_COOLDOWN, "attack_cd", attack_cd, 10000, attack_cd);

		viewField = m_dbtowerData.attackradius.Value;
		m_isPVO = m_dbtowerData.isPVO.Value == 1 ? true : false;

		ChangeBaseWeapon(m_dbtowerData.weapon.Value);

		// m_bUI is found in Awake, so Init must run after Awake for the HP bar to be created. The
		// bar is made only when BattleUi supplies both a parent and a pattern.
		if (m_bUI.hpBarsTransform != null && m_bUI.hpBarPattern != null)
		{
			//hp bar
			HPBar = Instantiate(m_bUI.hpBarPattern);
            HPBar.SetParent(m_bUI.hpBarsTransform,false);
            m_HPBarSlider = HPBar.GetComponentInChildren<Slider>();
            m_HPBarSlider.value = 1f;
			HPBar.gameObject.SetActive(true);
		}
		// The parent may lack a tower_container, which leaves m_myconteiner null. InGameUpgrade
		// checks for that before using it.
		m_myconteiner = transform.parent.GetComponent<tower_container> ();
        m_inited = true;
    }

	public float getHPProgress()
	{
		Param p = RoleParams.GetParam(EParamType.HP);
		// The multiply and divide by 100 cancel, so this is current HP over revive value, for
		// example 84 of 168 gives 0.5. Negative results are clamped to 0.
		float hpp = ((p.m_iVal*100f)/p.m_iReviveValue)/100f;
		return hpp <= 0f ? 0f : hpp;
	}

	public int	GetTowerDBID()
	{
		if (m_inited)
		{
			return m_dbtowerData.id.Value;
		}
		return -1;
	}

	public bool IsUpgradable()
	{
		// The level is compared with the highest upgrade_level listed for this tower. When no rows
		// exist, Max over nullable ints returns null and the comparison is false, so the tower is
		// not upgradable.
		if (m_upgradeLevel < StaticDb.Instance.tower_upgrades.Where(t => t.Value.tower_id.Value.Equals(m_dbtowerData.id.Value)).Max(tt => (int?)tt.Value.upgrade_level.Value))
			return true;
		return false;
	}

	public void Revive()
	{
		// A tower without a revive price cannot be revived. Otherwise it revives only when the
		// player has enough silver coins, and the price is taken after the revive.
		if (m_dbtowerData.revive_price == null)
			return;
		if (wboglobal.GData.isEnoughSilverCoins (m_dbtowerData.revive_price.Value))
		{
			RoleParams.Revive();
			wboglobal.GData.RemoveSilverCoins (m_dbtowerData.revive_price.Value);
		}
	}

	public void InGameUpgrade()
	{
		// Looks up the row for the next level. Its hardness and damage bonuses are added to the
		// base tower values, not to the values from earlier upgrades.
		var upg = StaticDb.Instance.tower_upgrades.FirstOrDefault(t => t.Value.tower_id.Value.Equals(m_dbtowerData.id.Value) && t.Value.upgrade_level.Value == m_upgradeLevel+1);
		if (wboglobal.GData.isEnoughSilverCoins (upg.Value.price.Value))
		{
			wboglobal.GData.RemoveSilverCoins (upg.Value.price.Value);
			int hardness = m_dbtowerData.hardness.Value+upg.Value.hardness.Value;
			int damage   = m_dbtowerData.damage.Value+upg.Value.damage.Value;
			float hardnessShare = hardness / (float)(100);
			int hp = 0;
			hp = (int)(game.Lerp (25, 200, hardnessShare) * 1.5f);
			// The current HP and damage values are carried over while the max and revive values
			// rise to the upgraded numbers. RoleParams.Revive is then called.
			Param p = new Param();
			p.m_iVal = RoleParams.GetVal(EParamType.HP);
			p.m_iMaxVal = hp;
			p.m_iReviveValue = hp;
			RoleParams.SetParam(EParamType.HP, p);
			p = new Param();
			p.m_iVal = RoleParams.GetVal(EParamType.DAMAGE);
			p.m_iMaxVal = damage;
			p.m_iReviveValue = damage;
			RoleParams.SetParam(EParamType.DAMAGE, p);

			if (m_myconteiner != null)
			{
				m_myconteiner.UpgradeEffectRun();
			}

			RoleParams.Revive();
			// The level only increases after a successful purchase.
			m_upgradeLevel ++;
		}
	}

	protected override void Awake()
    {
        base.Awake();
		m_bUI = FindObjectOfType<UI.Battle.BattleUi>();
        m_camera = UnityEngine.Camera.main;
    }

	protected override void Start()
	{
		base.Start();
		m_searchtimer = Time.time;
		// The idle spin is 120 degrees per second around Y and is used while there is no target.
		m_vAngl = new Vector3(0f, 120f, 0f);
	}

	tower_container m_myconteiner;
	protected override void OnPropertyChanged(string strName)
	{
		base.OnPropertyChanged(strName);
        if (strName.Equals("hp"))
        {
			hpprogress = getHPProgress();
			if (m_HPBarSlider != null)
			{
				m_HPBarSlider.value = hpprogress;
			}
			if (onChangeHP != null)
			{
				onChangeHP(hpprogress);
			}
            // At zero HP the tower deactivates, spawns an explosion at ground height, leaves
            // plTowers, and destroys both its bar and its parent container.
            if ( hpprogress <= 0f)
			{
				gameObject.SetActive(false);
				LevelObjects.Factory.Instance.SpawnEffect(explosionEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0, 0), 7f);
				if (game.Instance.plTowers.Contains(this))
				{
					game.Instance.plTowers.Remove(this);
				}
				if (HPBar != null)
				{
					Destroy(HPBar.gameObject);
				}
				Destroy(transform.parent.gameObject);
			}
		}
	}


    protected override void Update()
	{
		// Everything, including base.Update, is skipped until Init has run.
		if (!m_inited)
			return;

		base.Update();

		if (m_target!=null && !m_target.gameObject.activeSelf)
		{
			m_target = null;
		}

        if (m_HPBar != null)
        {
			Vector3 txpos = m_camera.WorldToScreenPoint(transform.position);
			// The bar sits 50 pixels above the tower's screen position.
			txpos.y += 50;
			m_HPBar.position = txpos;
        }

		// AI-owned towers always aim at the player.
		if (objTag == dorveno.SO_TYPE.AI)
		{
			m_target = dorveno.game.mplayer.transform;
		}
		else if (objTag == SO_TYPE.FRIEND)
		{
			if (m_target != null)
			{
				m_toTarget = m_target.position - transform.position;
				if (m_toTarget.magnitude > viewField)
				{
				    m_target = null;
				}
			}

			// A new search happens only when there is no target and at least 0.5 seconds have
			// passed since the last search.
			if (m_target == null && m_searchtimer+0.5f<Time.time)
			{
                if (game.Instance.allenemys != null)
                {
					foreach (enemy emy in game.Instance.allenemys)
					{
						if (emy == null || !emy.gameObject.activeSelf)
							continue;
						
						if (m_isPVO)
						{
							if (StaticDb.Instance.vehicle[emy.vehicleID].isflying.Value != 1)
								continue;
						}
						else
						{
							if (StaticDb.Instance.vehicle[emy.vehicleID].isflying.Value == 1)
								continue;
						}

					    m_toTarget = emy.transform.position - transform.position;
					    // The first enemy in list order within range is taken, not the nearest
					    // one.
					    if (m_toTarget.magnitude <= viewField)
					    {
							m_target = emy.transform;
							break;
						}
			        }
				}
				// The timer is reset even when no enemy was found, which keeps the 0.5 second
				// throttle in place.
				m_searchtimer = Time.time;
			}
		}

		if (m_target == null)
		{
			if (gameObject.activeSelf)
			{
				turretView.localRotation = Quaternion.Euler(turretView.localRotation.eulerAngles + (m_vAngl * Time.deltaTime));
			}
			return;
		}

		Vector3 tpos;
		Vector3 ownPos = transform.position;
		Vector3 tgPos = m_target.position;
		// Anti-air towers aim in 3D from the turret. Ground towers flatten both points to height
		// 0.4, so the turret only yaws and the ray is cast at that height.
		if (m_isPVO == true)
		{
			m_toTarget = tgPos - turretView.position;
			turretView.rotation = Quaternion.Lerp(turretView.rotation, Quaternion.LookRotation(m_toTarget.normalized), Time.deltaTime * 5);
			tpos = m_bulletSpawn.position;
		}
		else
		{
			ownPos.y = 0.4f;
			tgPos.y = 0.4f;
			m_toTarget = tgPos - ownPos;
			turretView.rotation = Quaternion.Lerp(turretView.rotation, Quaternion.LookRotation(m_toTarget.normalized), Time.deltaTime * 5);
			tpos = transform.position;
			tpos.y = 0.4f;
		}

		m_attackray = new Ray(tpos, turretView.forward);
		Debug.DrawRay(tpos, turretView.forward * viewField, Color.red);
		// The ray is 1.5 times the view range long. Any hit object with a different tag allows
		// firing, not only the current target.
		m_Hits = Physics.RaycastAll(m_attackray, viewField * 1.5f);
		if (m_Hits.Length > 0)
		{
			bool go_toattack = false;
			foreach (RaycastHit rh in m_Hits)
			{
				tankobject hitObject = rh.transform.GetComponent<tankobject>();
				if (hitObject != null)
				{
					if (hitObject.objTag != objTag)
					{
						go_toattack = true;
						break;
					}
				}
			}

			if (go_toattack)
			{
				// The weapon leads to a bullet and then a bullet type. Bullet type id 4 also
				// receives the target position.
				if (StaticDb.Instance.bullet_type[StaticDb.Instance.bullet[StaticDb.Instance.weapon[m_dbtowerData.weapon.Value].bullet_id.Value].bullet_type_id.Value].id.Value == 4)
				{
					TryAttack(m_bulletSpawn.position, turretView.forward, m_target.position);
				}
				else
				{
					TryAttack(m_bulletSpawn.position, turretView.forward);
				}
			}

		}
	}
}
