
/*
 * At Start, calls RoleParams.Revive on every target that is not destroyed.
 */
namespace dorveno.Interactors
{
	public class ReviveObjects : Interactor
	{
		public ReviveObjects()
		{
		}

		public override void Start()
		{
			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					so.RoleParams.Revive();
				}
			}
			base.Start();
		}
	}
}
