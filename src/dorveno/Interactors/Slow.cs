/*
 * Gives each live target that has a MOVE_SPEED param its own SET modifier. It fixes the speed at
 * the revive value minus a percentage of it, taken from the absolute bullet power. The dictionary
 * keeps each modifier per target, so End removes the one that belongs to that target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dorveno.Interactors
{
	/// <summary>
	/// Reduces the move speed of the targets.
	/// </summary>
	public class Slow : Interactor
	{
		private Dictionary<sceneobject, Modifier> m_modsRemoveSpeed = new Dictionary<sceneobject, Modifier>();

		public Slow()
		{
		}

		public override void Start()
		{
			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					var param = so.RoleParams.GetParam(EParamType.MOVE_SPEED);
					if (param == null)
						continue;

					float val = Mathf.Abs(m_bullet.Record.power.Value);
					if (val < 0)
					{
						val = 0;
					}
					else if (val > 100)
					{
						val = 100;
					}
					// Example: revive speed 10 and power 30 give val 3, so the speed is set to 7.
					// A power of 100 or more sets it to 0.
					val = param.m_iReviveValue * val / 100f;
					// Each target gets its own modifier, so each holds the value computed for it.
					Modifier mod = new Modifier();
					mod.ApplyType = EApplyType.SET;
					mod.ValueType = EValueType.VALUE;
					mod.Value = param.m_iReviveValue - val;
					m_modsRemoveSpeed[so] = mod;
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

				if (!so.IsDestroyed)
				{
					var param = so.RoleParams.GetParam(EParamType.MOVE_SPEED);
					if (param == null)
						continue;
					Modifier mod;
					// Targets with no stored modifier, such as those that were skipped at Start,
					// are left alone.
					if (m_modsRemoveSpeed.TryGetValue(so, out mod))
						so.RoleParams.RemoveModifier(EParamType.MOVE_SPEED, mod);
				}
			}
			base.End();
		}
	}
}
