using UnityEngine;

namespace dorveno.Interactors
{
	/// <summary>
	/// Damages all targets at once and then again every second.
	/// </summary>
	public class EverySecondDOT : Interactor
	{
		private float m_damage;
		private float m_timer;

		public EverySecondDOT()
		{
		}

		/// <summary>
		/// The first hit lands immediately; Update repeats it once per second until the effect
		/// ends.
		/// </summary>
		public override void Start()
		{
			int casterDamage = 1;
			try
			{
				casterDamage = m_bullet.ownerCaster.RoleParams.GetParam(EParamType.DAMAGE).m_iVal;
				if (casterDamage < 1) casterDamage = 1;
			}
			catch { casterDamage = 1; }
			int mult = 100;
			try { mult = m_bullet.ownerCaster.RoleParams.GetVal(EParamType.DAMAGE_MULT); }
			catch { }

			// Example: caster damage 8, power 5 and DAMAGE_MULT 100 (x1; a tower holds none) give
			// 4, cast to int when applied; DAMAGE_MULT 200 gives 8.
			m_damage = (float)casterDamage * (float)m_bullet.Record.power.Value / 10f * mult / 100f;
			if (m_damage < 1f)
				m_damage = 1f;

			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					so.RoleParams.SetVal(EParamType.HP, so.RoleParams.GetParam(EParamType.HP).m_iVal - (int)m_damage);
				}
			}
			m_timer = Time.time + 1f;
			base.Start();
		}

		public override void End()
		{
			base.End();
		}

		public override void Update()
		{
			base.Update();
			if (IsEnd)
				return;

			if (m_timer > Time.time)
				return;

			m_timer = Time.time + 1f;
			// m_damage is clamped to at least 1 in Start, so this never returns.
			if (m_damage < 0f)
				return;

			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					so.RoleParams.SetVal(EParamType.HP, so.RoleParams.GetParam(EParamType.HP).m_iVal - (int)m_damage);
				}
			}
		}
	}
}
