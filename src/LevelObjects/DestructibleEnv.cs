/*
 * Each piece of destructible scenery registers itself with the game's cell pool when it starts,
 * then switches itself off; after that DestructibleEnvPoolObj turns it on and off by grid cell.
 * Every time it is enabled, its MoveMode decides which routine runs: a random walk, a tree-tip
 * watch, a water-tower height watch, or none. When its own routine sees it pushed, tipped or
 * dropped, it spawns a pooled death effect and destroys itself. A trigger touch by a player or
 * enemy does the same whenever it has a death effect or is TRASH.
 */
using UnityEngine;
using System.Collections;
using dorveno;

namespace LevelObjects
{
	[RequireComponent (typeof(BoxCollider))]
	public class DestructibleEnv : MonoBehaviour
	{
        public enum MoveMode
        {
            NONE,
            RANDOM_WALK,
            TREE,
            TRASH,
            WATER_TOWER,
        }

        /// <summary>
        /// Read in OnEnable to pick the routine. TRASH starts no routine and only changes how a
        /// trigger touch destroys the object.
        /// </summary>
        public MoveMode m_eMoveMode = MoveMode.NONE;
        /// <summary>
        /// Distance moved per 0.07-second walk tick, so a speed of 0.1 gives about 1.4 units per
        /// second.
        /// </summary>
        public float m_fSpeed;
        /// <summary>
        /// Limit on x or z, measured from where the current enable began, beyond which a walker
        /// turns back.
        /// </summary>
        public float m_fMoveDist;
        public Transform m_deathEffect;
		/// <summary>
		/// When set, the rigidbody is put to sleep on each enable, whatever the mode.
		/// </summary>
		public bool m_bRest = false;

        /// <summary>
        /// Written by the pool's Add and read by its Remove to find this object's cell again.
        /// </summary>
        public int CellPosX { get; private set; }
        public int CellPosY { get; private set; }

        void Start () 
		{
			// Registering before deactivating matters: the pool files the object by its current
			// position and later reactivates it.
			game.Instance.DestructibleEnvPool.Add(this);
			gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // Removal is skipped once the game reports the pool as released.
            if (!game.Instance.DestructibleEnvPoolObjReleased)
                game.Instance.DestructibleEnvPool.Remove(this);
        }

        public void SetCellPos(int x, int y)
        {
            CellPosX = x;
            CellPosY = y;
        }

        /// <summary>
        /// Unity stops an object's coroutines when it is deactivated, so each re-enable starts a
        /// fresh routine that captures a new start position.
        /// </summary>
        void OnEnable()
        {
            if (m_bRest)
                GetComponent<Rigidbody>().Sleep();

            if (m_eMoveMode == MoveMode.RANDOM_WALK)
                StartCoroutine(AnimateRandomWalk());
            if (m_eMoveMode == MoveMode.TREE)
                StartCoroutine(AnimateRandomTree());
            if (m_eMoveMode == MoveMode.NONE)
                GetComponent<Rigidbody>().Sleep();
            if (m_eMoveMode == MoveMode.WATER_TOWER)
                StartCoroutine(AnimateWaterTower());

        }

        IEnumerator AnimateWaterTower()
        {
            yield return null;
            while(true)
            {
                yield return new WaitForSeconds(0.2f);
                // Polled every 0.2 s. Once the tower falls below y 4.5, the effect gets 8 passed
                // as its no-use time and the object is destroyed.
                if (transform.position.y < 4.5f)
                {
                    Factory.Instance.SpawnEffect(
                      m_deathEffect, 
                      transform.position,
                      transform.rotation,
                      8);
                    Object.Destroy(gameObject);

                }
            }

        }

        IEnumerator AnimateRandomTree()
        {
            Vector3 vStartPos = transform.position;
            Vector3 vStartUp = transform.up;
            GetComponent<Rigidbody>().Sleep();

            float fTimeDelay = Random.Range(0.3f, 0.5f);
            yield return null;

            while(true)
            {
                yield return new WaitForSeconds(fTimeDelay);
                float fAnglDif = Vector3.Angle(vStartUp, transform.up);
                // Example: a tree enabled at x 10 and pushed to x 14.5 differs by 4.5, which is
                // over 4, so it is destroyed. A tilt of more than 45 degrees from its starting up
                // axis counts the same way.
                if (Mathf.Abs(vStartPos.x - transform.position.x) > 4 ||
                    Mathf.Abs(vStartPos.z - transform.position.z) > 4
                        ||
                        fAnglDif > 45
                  )
                {
                    Factory.Instance.SpawnEffect(
                        m_deathEffect,
                        transform.position, transform.rotation,
                        5);
                    Object.Destroy(gameObject);


                    break;
                }
            }
        }

		IEnumerator AnimateRandomWalk()
		{
            Vector3 vStartPos = transform.position;

			// The 1f makes this the float overload, so each axis is drawn from -1 to 1 before
			// normalizing.
			Vector3 vDir = new Vector3(Random.Range(-1, 1f), 0, Random.Range(-1, 1f));
			vDir.Normalize();
			transform.rotation = Quaternion.LookRotation(-vDir);

			float fOldDirChangeTime = Time.time;

			yield return null;

			while(true)
			{
				yield return new WaitForSeconds(0.07f);

				transform.position += (vDir * m_fSpeed);

				// Turns are considered only when at least 0.5 s has passed since the last change
				// of direction.
				if (Time.time-fOldDirChangeTime > 0.5f)
				{
					if (Mathf.Abs(transform.position.x-vStartPos.x) > m_fMoveDist ||
						Mathf.Abs(transform.position.z-vStartPos.z) > m_fMoveDist)
					{
						// Integer overload: the pause before reversing is 2, 3 or 4 seconds.
						yield return new WaitForSeconds(Random.Range(2,5));
						vDir = -vDir;
						transform.rotation = Quaternion.LookRotation(-vDir);
						fOldDirChangeTime = Time.time;
					}

					// Integers 0 to 99, so each tick past the half-second has a 3 in 100 chance of
					// a 1 to 3 second pause and a new heading.
					if (Random.Range(0, 100) < 3)
					{
						yield return new WaitForSeconds(Random.Range(1,3f));
						vDir = new Vector3(Random.Range(-1, 1f), 0, Random.Range(-1, 1f));
						vDir.Normalize();
						transform.rotation = Quaternion.LookRotation(-vDir);
						fOldDirChangeTime = Time.time;
					}
				}
			}
		}
			
		void OnTriggerEnter(Collider col)
		{
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Enemy")
			{ 
                // A TRASH object freezes its spawned effect's rigidbody. Without an effect, it
                // lingers for 10 seconds before being destroyed.
                if (m_eMoveMode == MoveMode.TRASH)
                {
                    if (m_deathEffect != null)
                    {
                        var effect = Factory.Instance.SpawnEffect(
                                            m_deathEffect,
                                            transform.position,
                                            transform.rotation,
                                            10);
                        // SpawnEffect returns null when the object is more than 80 units from the
                        // player.
                        if (effect != null)
                        {
                            var rig = effect.GetComponent<Rigidbody>();
                            rig.Sleep();
                            rig.velocity = Vector3.zero;
                        }
                        Object.Destroy(gameObject);
                    }
                    else
                        Object.Destroy(gameObject, 10);
                }
                else if (m_deathEffect != null)
                {
                    // In the other modes, an object with no death effect ignores the touch.
                    Factory.Instance.SpawnEffect(
                        m_deathEffect, 
                        transform.position, 
                        transform.rotation, 
                        5f);
					
					Object.Destroy(gameObject);
				}

			}
		}
	}
}
