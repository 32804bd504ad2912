
/*
 * Freezes every live target that is not BONUS or ENV. It uses two shared SET modifiers that force
 * MOVE_SPEED to 0 and ATTACK_COOLDOWN to -1. Every target holds the same two modifier objects, so
 * End removes those exact instances and the same tag checks decide who is skipped. End also passes
 * over null targets and targets whose gameObject is gone.
 */
namespace dorveno.Interactors
{
	/// <summary>
	/// Changes the state of the target to freeze.
	/// </summary>
	public class Freeze : Interactor
	{
		private Modifier m_modReduceSpeed = new Modifier();
		private Modifier m_modReduceCooldown = new Modifier();

		public Freeze()
		{
		}

		public override void Start()
		{
			m_modReduceSpeed.ApplyType = EApplyType.SET;
			m_modReduceSpeed.ValueType = EValueType.VALUE;

			m_modReduceCooldown.ApplyType = EApplyType.SET;
			m_modReduceCooldown.ValueType = EValueType.VALUE;

			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					if (so.objTag == SO_TYPE.BONUS || so.objTag == SO_TYPE.ENV)
						continue;

					// Each pass writes the same value, so setting it inside the loop changes
					// nothing between targets.
					m_modReduceSpeed.Value = 0;
					so.RoleParams.AddModifier(EParamType.MOVE_SPEED, m_modReduceSpeed);
					m_modReduceCooldown.Value = -1;
					so.RoleParams.AddModifier(EParamType.ATTACK_COOLDOWN, m_modReduceCooldown);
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
					if (so.objTag == SO_TYPE.BONUS || so.objTag == SO_TYPE.ENV)
						continue;

					so.RoleParams.RemoveModifier(EParamType.MOVE_SPEED, m_modReduceSpeed);
					so.RoleParams.RemoveModifier(EParamType.ATTACK_COOLDOWN, m_modReduceCooldown);
				}
			}
			base.End();
		}
	}
}
