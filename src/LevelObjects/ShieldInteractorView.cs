/*
 * When a simple_bullet with a caster enters the trigger, it goes back to its pool at once, unless
 * its caster is the tank this shield is parented to.
 */
using UnityEngine;
using dorveno;
using dorveno.Interactors;
using dorveno.bullets;
using Utils;

namespace LevelObjects
{
    public class ShieldInteractorView : InteractorView {

		void OnTriggerEnter(Collider col)
		{
			simple_bullet bullet = col.GetComponent<simple_bullet>();
			if(bullet != null && bullet.ownerCaster != null)
			{
				tankobject tank = transform.parent.GetComponent<tankobject>();
				if(bullet.ownerCaster != tank)
				{
					bullet.GetComponent<ObjectInPool>().SetNoUse(0f);
				}
			}
		}
	}
}
