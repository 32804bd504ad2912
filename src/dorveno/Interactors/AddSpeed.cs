/*
 * Gives each live target its own additive MOVE_SPEED modifier, sized as a percentage of its revive
 * speed and signed like the bullet's power. The dictionary keeps each modifier, so End can remove
 * exactly the one that was added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace dorveno.Interactors
{
	public class AddSpeed : Interactor
	{
		private Dictionary<sceneobject, Modifier> m_modsAddSpeed = new Dictionary<sceneobject, Modifier>();

		public AddSpeed()
		{

		}


		public override void Start()
		{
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
					// Example: revive speed 10 and power -40 give 10 / 100 × 40 = 4, which is then
					// negated to -4.
					val = (param.m_iReviveValue / 100f) * val;
					if (m_bullet.Record.power.Value < 0)
					{
						val = -val;
					}
					// Each target gets its own modifier, so each holds the value computed for it.
					Modifier mod = new Modifier();
					mod.ApplyType = EApplyType.ADD;
					mod.ValueType = EValueType.VALUE;
					mod.Value = val;
					m_modsAddSpeed[so] = mod;
					so.RoleParams.AddModifier(EParamType.MOVE_SPEED, mod);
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
				Modifier mod;
				// Targets without a stored modifier, including those that were destroyed at Start,
				// are skipped.
				if (!so.IsDestroyed && m_modsAddSpeed.TryGetValue(so, out mod))
				{
					so.RoleParams.RemoveModifier(EParamType.MOVE_SPEED, mod);
				}
			}
			base.End();
		}
	}
}
