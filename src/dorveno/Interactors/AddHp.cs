/*
 * At Start, raises each live target's HP by a percentage of its revive HP taken from the bullet's
 * power.
 */
namespace dorveno.Interactors
{
	public class AddHp : Interactor
	{
		float m_fPower;

		public AddHp()
		{
		}

		public override void Start()
		{
			m_fPower = m_bullet.Record.power.Value;
			foreach (var so in m_arObjects)
			{
				if (so == null) continue;
				if (so.gameObject == null) continue;
				if (!so.IsDestroyed)
				{
					var param = so.RoleParams.GetParam(EParamType.HP);
					// Negative power becomes 30, and power above 100 becomes 100. Example: HP 50,
					// revive value 200, power 25 gives 50 + 2 × 25 = 100.
					if (m_fPower < 0)
					{
						m_fPower = 30;
					}
					else if (m_fPower > 100)
					{
						m_fPower = 100;
					}
					so.RoleParams.SetVal(EParamType.HP, (int)(param.m_iVal + (param.m_iReviveValue / 100f) * m_fPower));
				}
			}
			base.Start();
		}
	}
}
