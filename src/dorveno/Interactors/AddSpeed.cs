using System;
using UnityEngine;

namespace dorveno.Interactors
{
	public class AddSpeed : Interactor
	{
		private Modifier m_modAddSpeed = new Modifier();

		public AddSpeed()
		{

		}


		/// <summary>
		/// Speed change is the absolute power, capped at 100, as a percentage of the revive speed,
		/// negated for negative power. Example: revive speed 10, power -30 adds -3.
		/// </summary>
		public override void Start()
		{
			m_modAddSpeed.ApplyType = EApplyType.ADD;
			m_modAddSpeed.ValueType = EValueType.VALUE;
			m_modAddSpeed.Value = m_bullet.Record.power.Value;
			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					var param = so.RoleParams.GetParam(EParamType.MOVE_SPEED);
					float val = Mathf.Abs(m_bullet.Record.power.Value);
					if (val < 0)
					{
						val = 0;
					}
					else if (val > 100)
					{
						val = 100;
					}
					val = (param.m_iReviveValue / 100f) * val;
					if (m_bullet.Record.power.Value < 0)
					{
						val = -val;
					}
					// The shared modifier is overwritten per target, so every target ends up
					// holding the value computed for the last one.
					m_modAddSpeed.Value = val;
					so.RoleParams.AddModifier(EParamType.MOVE_SPEED, m_modAddSpeed);
				}
			}
			base.Start();
		}

		public override void End()
		{
			foreach (var so in m_arObjects)
			{
				if (so == null) continue;
				if (so.gameObject == null) continue;
				if (!so.IsDestroyed)
				{
					so.RoleParams.RemoveModifier(EParamType.MOVE_SPEED, m_modAddSpeed);
				}
			}
			base.End();
		}
	}
}
