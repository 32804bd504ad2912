using StaticData;
using UnityEngine;

namespace dorveno.Interactors
{
	/// <summary>
	/// Changed the hit point for all targets.
	/// </summary>
	public class ApplyDamage : Interactor
	{
		public ApplyDamage()
		{
		}

		/// <summary>
		/// Damage is the caster's DAMAGE times power over 10, times its DAMAGE_MULT per cent, at
		/// least 1; a caster without a readable DAMAGE counts as 1, one without DAMAGE_MULT (a
		/// tower) as 100. Example: 20, 15 and 100 give 30; 20, 10 and 200 give 40.
		/// </summary>
		public override void Start()
		{
			int val = 1;
			try
			{
				val = m_bullet.ownerCaster.RoleParams.GetParam(EParamType.DAMAGE).m_iVal;
				if (val < 1) val = 1;
			}
			catch { val = 1; }
			int mult = 100;
			try { mult = m_bullet.ownerCaster.RoleParams.GetVal(EParamType.DAMAGE_MULT); }
			catch { }

			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed && so.gameObject.activeSelf)
				{
					try
					{
						var tw = m_bullet.ownerCaster as tower;
						// A hero-owned tower hitting a boss does only 1 damage to it; the targets
						// after the boss in the list still take their damage.
						if (tw != null && m_bullet.ownerCaster.objTag == SO_TYPE.HERO)
						{
							var e = so as enemy;
							if (e != null && e.isBoss)
							{
								so.RoleParams.SetVal(EParamType.HP, so.RoleParams.GetParam(EParamType.HP).m_iVal - 1);
								continue;
							}
						}
					}
					catch { }

					float damage = (float)val * (float)m_bullet.Record.power.Value / 10f * mult / 100f;
					if (damage < 1f)
						damage = 1f;

					so.RoleParams.SetVal(EParamType.HP, so.RoleParams.GetParam(EParamType.HP).m_iVal - (int)damage);
				}
			}
			base.Start();
		}

		public override void End()
		{
			base.End();
		}
	}
}
