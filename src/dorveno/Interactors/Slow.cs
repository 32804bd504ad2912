using UnityEngine;

namespace dorveno.Interactors
{
	/// <summary>
	/// Reduces the move speed of the targets.
	/// </summary>
	public class Slow : Interactor
	{
		private Modifier m_modRemoveSpeed = new Modifier();

		public Slow()
		{
		}

		/// <summary>
		/// The SET modifier fixes speed at the revive speed minus power percent of it. Example:
		/// revive speed 10, power 30 sets speed to 7.
		/// </summary>
		public override void Start()
		{
			m_modRemoveSpeed.ApplyType = EApplyType.SET;
			m_modRemoveSpeed.ValueType = EValueType.VALUE;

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
					val = param.m_iReviveValue * val / 100f;
					// Shared modifier is overwritten per target, so all targets hold the last
					// computed value.
					m_modRemoveSpeed.Value = param.m_iReviveValue - val;
					so.RoleParams.AddModifier(EParamType.MOVE_SPEED, m_modRemoveSpeed);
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
					so.RoleParams.RemoveModifier(EParamType.MOVE_SPEED, m_modRemoveSpeed);
				}
			}
			base.End();
		}
	}
}
