/*
 * Drives a pooled projectile view. Every 0.02 s it advances the bullet along its forward axis by
 * the record's speed times the real elapsed time, until life_time runs out. A bullet of type 2 is
 * held at its start position and blinks a marker, while one of type 1 reacts to the first
 * collision. The view follows the attached Item's Moved event. The pool's awake callback restarts
 * or stops the ticking, so a reused bullet starts from fresh timers and a fresh position.
 */
using StaticData;
using System.Collections.Generic;
using MMO.Client.Unity;
using MMO.Common;
using UnityEngine;
using dorveno;
using Utils;

namespace LevelObjects
{
    public class Bullet : ItemView
	{
		public Transform m_explosionEffect;
		public Transform m_hitExplosionEffect;
		public Transform m_mineBipBipView;
		public tankobject Caster;
		private bullet m_bulletRecord;
		bool m_bExplosion;
		float m_fStartTime;
		Vector3 m_vStartPos;
		AudioSource m_audio;
		/// <summary>
		/// Time of the previous tick, so each step uses the real gap between ticks rather than the
		/// nominal 0.02 s.
		/// </summary>
		float m_fOldUpdateTime;

        public override float DestroyDelay
		{
			get
			{
				return 1f;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			// OnAwakeFromPool resets state when the pool reuses this object, and OnEnd removes the
			// handler again.
			GetComponent<ObjectInPool>().onAwake += OnAwakeFromPool;
			// Every bullet uses the bullet record stored under key 1, whatever was fired.
			m_bulletRecord = StaticDb.Instance.bullet[1];
			m_bExplosion = false;
			m_fStartTime = Time.time;
			m_vStartPos = transform.position;
			m_fOldUpdateTime = Time.time;

			InvokeRepeating("OnUpdateBullet", 0.02f, 0.02f);
		}

		protected override void OnEnd()
		{
			GetComponent<ObjectInPool>().onAwake -= OnAwakeFromPool;
			base.OnEnd();
		}

		/// <summary>
		/// The flag is true when the pool hands the object out. Zeroing the rigidbody stops
		/// leftover physics motion from carrying into the new shot. False cancels the tick, so a
		/// parked bullet stops moving.
		/// </summary>
		protected void OnAwakeFromPool(bool bAwake)
		{
			if(bAwake)
			{
				m_bExplosion = false;
				m_fStartTime = Time.time;
				m_vStartPos = transform.position;
				Rigidbody rigid = GetComponent<Rigidbody>();
				if(rigid != null)
				{
					rigid.angularVelocity = Vector3.zero;
					rigid.velocity = Vector3.zero;
				}
				m_fOldUpdateTime = Time.time;
				InvokeRepeating("OnUpdateBullet", 0.02f, 0.02f);
			}
			else
			{
				CancelInvoke("OnUpdateBullet");
			}
		}

		void OnUpdateBullet()
		{
			if(m_bExplosion)
				return;
			if (game.mplayer == null)
				return;
			// Example: at speed 20 and a 0.02 s gap, the bullet moves 0.4 units this tick.
			float delta = Time.time - m_fOldUpdateTime;
			if((Time.time - m_fStartTime) < m_bulletRecord.life_time.Value)
			{
				if (!m_bExplosion)
					transform.position = transform.position + transform.forward * m_bulletRecord.speed.Value * delta;
			}
			else
			{
				Explosion (transform.position);
			}
			// A type 2 bullet is put back at its start position after any forward step, so it
			// never travels.
			if(m_bulletRecord.bullet_type_id.Value == 2)
			{
				transform.position = m_vStartPos;
			}
			m_fOldUpdateTime = Time.time;
		}

		protected override void OnAttachItem()
		{
			Item.Moved += Item_Moved;
			Item.LookingTo += Item_LookingTo;
			// Item.Rotation is in radians. Only the yaw is applied.
			transform.rotation = Quaternion.Euler(0f, Item.Rotation * Mathf.Rad2Deg, 0f);
			if (m_bulletRecord.bullet_type_id.Value == 2)
			{
				StartCoroutine(AnimateMine());
			}
			m_audio = GetComponent<AudioSource>();
			if (m_audio != null)
			{
				m_audio.Play();
			}
		}

		protected override void OnDetachItem()
		{
			base.OnDetachItem();
			Item.Moved -= Item_Moved;
			Item.LookingTo -= Item_LookingTo;
			// The effect is placed at height 0.1 and turned 90 degrees about x, so it lies flat.
			// Setting m_bExplosion then stops every later tick.
			Factory.Instance.SpawnEffect(m_explosionEffect, new Vector3(transform.position.x, 0.1f, transform.position.z),
						   Quaternion.Euler(90f, 0f, 0f), 7);
			m_bExplosion = true;
		}

		protected override void OnCollision(Collision col)
		{
			if (Item == null)
				return;

			// A type 1 bullet explodes at its first contact point. A hit effect is added only when
			// the collider, or its parent, carries an ItemView.
			if (m_bulletRecord.bullet_type_id.Value == 1)
			{
				var iv = col.collider.GetComponent<ItemView>();
				if (iv == null && col.collider.gameObject.transform.parent != null)
				{
					iv = col.collider.gameObject.transform.parent.GetComponent<ItemView>();
				}
				if (iv != null)
				{
					// The hit effect is placed one unit back along the reversed horizontal flight
					// direction and faces that way.
					var vShift = -transform.forward;
					vShift.y = 0;
					vShift.Normalize();
					if (m_hitExplosionEffect != null)
						Factory.Instance.SpawnEffect(m_hitExplosionEffect, col.contacts[0].point + vShift,
							Quaternion.LookRotation(vShift), 5);
				}
				Explosion(col.contacts[0].point);
			}
			else if (m_bulletRecord.bullet_type_id.Value == 2)
			{
				// A type 2 bullet goes off only when touched by something with an ItemView on it
				// or on its parent.
				var iv = col.collider.GetComponent<ItemView>();
				if (iv == null && col.collider.transform.parent != null)
				{
					iv = col.collider.transform.parent.GetComponent<ItemView>();
				}
				if (iv != null)
				{
					Explosion(transform.position);
				}
			}
		}

		System.Collections.IEnumerator AnimateMine()
		{
			yield return null;
			while (true)
			{
				yield return new WaitForSeconds(0.4f);
				// Flips the marker every 0.4 s for as long as the coroutine runs.
				m_mineBipBipView.gameObject.SetActive(!m_mineBipBipView.gameObject.activeInHierarchy);
			}
		}

		void Explosion(Vector3 vPos)
		{
		}

		void Item_Moved(Item item, ItemMoved moved)
		{
			transform.position = Item.Position;
		}

		void Item_LookingTo(Item item, Vector3 point)
		{
		}
	}
}
