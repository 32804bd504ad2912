/*
 * Base effect. Init takes the record, the targets and the source bullet and starts the clock.
 * Start ends with m_bullet set to null, so subclasses must read the bullet before calling
 * base.Start(). Update marks the effect as ended once max_time has passed.
 */
using StaticData;
using System.Collections.Generic;
using dorveno.bullets;
using UnityEngine;

namespace dorveno.Interactors
{
	public class Interactor
	{
		private static int s_nextInstanceId = 0;

		protected string m_casterId;
		protected StaticData.interactor m_record;
		protected List<sceneobject> m_arObjects;
		protected simple_bullet m_bullet;

		private float m_fStartTime;

		public List<sceneobject> itobjs
		{
			get { return m_arObjects; }
		}

		public bool IsEnd { get; private set; }

		public int InstanceId { get; private set; }

		public virtual void Init(int iRecordId, List<sceneobject> arObjects, simple_bullet bullet)
		{
			// Ids come from a static counter that counts up from 0 across all interactors.
			InstanceId = s_nextInstanceId++;
			m_record = StaticDb.Instance.interactor[iRecordId];
			m_bullet = bullet;
			m_arObjects = arObjects;
			m_fStartTime = Time.time;
		}

		public virtual void Start()
		{
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			foreach (var io in m_arObjects)
			{
				if (!ht.ContainsKey(io))
					ht.Add(io, 0);
			}
			// From here on, m_bullet is null for subclasses.
			m_bullet = null;
		}

		public virtual void End()
		{
		}

		public virtual void Update()
		{
			// Once IsEnd is set, nothing in this class clears it.
			if ((Time.time - m_fStartTime) > m_record.max_time.Value)
			{
				IsEnd = true;
			}
		}
	}
}
