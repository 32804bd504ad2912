/*
 * Adds the bullet's power to the DAMAGE_MULT of every live target through one shared modifier and
 * scales each target's cannon to 1.6. End removes that same modifier and resets the scale to 1.
 * The cannon loops cast every target to tankobject.
 */
using UnityEngine;
using StaticData;
using MMO;

namespace dorveno.Interactors
{
	/// <summary>
	/// Adds a damage multiplier to the targets and enlarges their cannons.
	/// </summary>
	public class AddDamageMult : Interactor
	{
		private Modifier m_mod = new Modifier();

		public AddDamageMult()
		{
		}

		public override void Start()
		{
			m_mod.ApplyType = EApplyType.ADD;
			m_mod.ValueType = EValueType.VALUE;
			// Must be read before base.Start(), which clears m_bullet.
			m_mod.Value = m_bullet.Record.power.Value;
			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					so.RoleParams.AddModifier(EParamType.DAMAGE_MULT, m_mod);
				}
			}

			m_arObjects.ForEach(delegate(sceneobject obj) {
				var t = obj as tankobject;
				if (t.View.m_cannon != null)
					t.View.m_cannon.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
			});
			base.Start();
		}

		public override void End()
		{
			foreach (var so in m_arObjects)
			{
				if (!so.IsDestroyed)
				{
					if (so.gameObject != null)
						so.RoleParams.RemoveModifier(EParamType.DAMAGE_MULT, m_mod);
				}
			}

			// Only the scale goes back to 1 here. Any earlier cannon scale is not kept.
			m_arObjects.ForEach(delegate(sceneobject obj) {
				if (obj.gameObject != null)
				{
					var t = obj as tankobject;
					if (t.View.m_cannon != null)
						t.View.m_cannon.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			});
			base.End();
		}
	}
}
