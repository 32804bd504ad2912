/*
 * Sets game.mplayer.invisible on at Start and off at End, and logs each change.
 */
using dorveno;
using UnityEngine;

namespace dorveno.Interactors
{
	public class Invisible : Interactor
	{
		public Invisible()
		{
		}

		public override void Start()
		{
			Debug.Log("INVISIBLE!!!!!!!!!!");
			game.mplayer.invisible = true;
			base.Start();
		}

		public override void End()
		{
			Debug.Log("END INVISIBLE!!!!!!!!!!");
			game.mplayer.invisible = false;
			base.End();
		}
	}
}
