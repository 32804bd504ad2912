using UnityEngine;
using Utils.Joystick;
using System.Collections.Generic;
using System;
using dorveno;

#pragma warning disable 649

namespace dorveno
{
	public class player : tankobject
	{
		/// <summary>
		/// HP заполнение в процентах на UI
		/// </summary>
		float               hpprogress = 1;
		/// <summary>
		/// Является ли танк невидимым
		/// </summary>
		public bool         invisible { get; set; }
		/// <summary>
		/// Данные о танке из бд
		/// </summary>
		public StaticData.vehicle record { get; private set; }
		/// <summary>
		/// Позиция камеры
		/// </summary>
		public Transform    pcamera;

		/// <summary>
		/// Аудио начала движения
		/// </summary>
		public AudioClip    audioIdle;
		/// <summary>
		/// Аудио равномерного звучания мотора
		/// </summary>
		public AudioClip    audioMove;
		/// <summary>
		/// Эффект разрушения
		/// </summary>
		public Transform    explosionEffect;

		/// <summary>
		/// Позиция танка
		/// </summary>
		public static Vector3 ppositon
		{
			get;
			set;
		}

		/// <summary>
		/// Позиция для UI
		/// </summary>
		Vector3         pposition   = Vector3.zero;
		/// <summary>
		/// Движения джойстика
		/// </summary>
		Vector3         lastMove    = Vector3.zero;

		/// <summary>
		/// Изменение HP для UI
		/// </summary>
		public Action<float>        onChangeHP;
		/// <summary>
		/// Изменение позиции
		/// </summary>
		public Action<Vector3>      onChangePosition;
		/// <summary>
		/// Изменение направления движения
		/// </summary>
		public Action<Vector3>      onChangeMoveVector;

		/// <summary>
		/// Получение HP для заполнению в UI
		/// </summary>
		/// <returns>числовое значение 0-1</returns>
		public float getHPProgress()
		{
			var param = RoleParams.GetParam( EParamType.HP );
			// HP fill in the 0..1 range: current HP divided by the revive value. Example: 30 of
			// 120 gives 0.25. A revive value of zero gives infinity or NaN.
			return (param.m_iVal * 100f) / param.m_iReviveValue / 100f;
		}

		/// <summary>
		/// Linear interpolation with no clamping. A progress value outside 0..1 extrapolates past
		/// fMin or fMax.
		/// </summary>
		static float Lerp( float fMin, float fMax, float fProgress )
		{
			return fMin + ( fMax - fMin ) * fProgress;
		}

		private float LastShootTime;

		private Rigidbody   prb;

		/// <summary>
		/// Вектор передвижения контроллером
		/// </summary>
		private Vector3     movevec;
		/// <summary>
		/// Вектор пушки контроллером
		/// </summary>
		private Vector3     cannonvec;
		/// <summary>
		/// Смещение пушки - эффект отдачи
		/// </summary>
		private Vector3     cannon_pos;
		/// <summary>
		/// Величина смещения пушки
		/// </summary>
		private float       cannon_recoildist;
		/// <summary>
		/// Позиция камеры
		/// </summary>
		Vector3             campos;
		/// <summary>
		/// Смещение камеры в проекции
		/// </summary>
		Vector3             campos_offset;
		/// <summary>
		/// Смещение камеры по направлению вектора пушки
		/// </summary>
		Vector3             campos_corrector;
		/// <summary>
		/// Источник звука
		/// </summary>
		private AudioSource paudio;

		/// <summary>
		/// id танка из бд характеристик
		/// </summary>
		private int tid;

		private Quaternion  m_qOldCannonRotation;
		/// <summary>
		/// Позиция тела в начале физического кадра
		/// </summary>
		private Vector3     m_vStartFrameRbPos;
		/// <summary>
		/// Скорость танка
		/// </summary>
		private Vector3     m_vSpeed;
		private int         m_iPhysFrameId;
		private int         m_iCurrPhysFrameId;
		private game        m_game;
		private Quaternion  m_lerpRotation;
		/// <summary>
		/// Цель автоприцела
		/// </summary>
		private Transform   m_attackTarget;
		/// <summary>
		/// Вектор автоприцела
		/// </summary>
		private Vector3     m_correctionVector = Vector3.zero;

		/// <summary>
		/// Иннициализация
		/// </summary>
		protected override void Start()
		{
			base.Start();

			// Training mode is read from this object every frame in Update, so a scene without a
			// game object fails there.
			m_game              = UnityEngine.Object.FindObjectOfType<game>();
			LastShootTime       = Time.time;

			prb                 = GetComponent<Rigidbody>();
			paudio              = GetComponent<AudioSource>();
			pcamera             = GameObject.Find("Main Camera").transform;

			/// для локали
			currUpgrade_HP      = 0;
			currUpgrade_DAMAGE  = 0;

			invisible           = false;
			tid                 = wboglobal.GData.selectedDBID;

			/// инстанс танка
			tank                = Instantiate<LevelObjects.TankView>( LevelObjects.Factory.Instance.m_tanks[tid] ); 
			// The tank model is parented to this transform and zeroed locally, so it moves with
			// the rigidbody root.
			tank.transform.SetParent( transform );
			tank.transform.position         = Vector3.zero;
			tank.transform.localPosition    = Vector3.zero;

			/// смещение пушки в идле
			cannon_pos          = tank.m_cannon.localPosition;

			// копируем коробку коллизии в корневой трансформ
			game.CopyComponent( tank.GetComponent<BoxCollider>(), gameObject );

			movevec             = Vector3.zero;
			cannonvec           = Vector3.zero;

			campos              = pcamera.position;
			campos_offset       = new Vector3( 15, 0, 0 );
			campos_corrector    = Vector3.zero;

			ppositon            = transform.localPosition;

			/// вычисление хар-к из бд
			record              = StaticDb.Instance.vehicle[ tid ];
	
			// HP and damage both add the same upgrade value to their base stat.
			var currHP          = wboglobal.GData.getTankUpgrade( tid ) + record.hardness.Value;
			var currD           = wboglobal.GData.getTankUpgrade( tid ) + record.damage.Value;
			// The speed stat 0..100 maps to 7..14. Example: 50 gives Lerp(7,14,0.5)=10.5,
			// truncated to 10.
			var currS           = (int)Lerp( 7, 14, record.speed.Value / 100f );/// двигатель
			var currAS          = 1 - record.attackspeed.Value / 100f;/// перезарядка
			// A faster attack stat gives a shorter cooldown. Example: attackspeed 40 gives currAS
			// 0.6 and a cooldown of Lerp(500,1500,0.6)=1100.
			var currCD          = (int)Lerp( 500, 1500, currAS );

			/// 1/10*10=1/1 - формат значения в RoleParam

			RoleParams.AddRoleParam( EParamType.HP,             "hp",           currHP, currHP,  currHP );
			RoleParams.AddRoleParam( EParamType.MOVE_SPEED,     "move_speed",   currS, 100,      currS ); 
			// FixedUpdate reads tankspeed directly, so movement uses the base speed value rather
			// than the MOVE_SPEED param.
			tankspeed           = currS;

			RoleParams.AddRoleParam( EParamType.DAMAGE_MULT,    "damage_mult",  100, 1000,       100 );
			RoleParams.AddRoleParam( EParamType.DAMAGE,         "damage",       currD, 4000,     currD );

			RoleParams.AddRoleParam( EParamType.ATTACK_COOLDOWN, "attack_cd",
				currCD, 10000, currCD );

			// A negative specweaponid means the tank has no special weapon.
			if( record.specweaponid.Value >= 0 )
				print( ChangeWeapon( record.specweaponid.Value ) );

		}
		/// <summary>
		/// Процедура обработки.
		/// В ней защита танка от невидимого состояния и получения пушкой вектора
		/// с помощью контроллера.
		/// </summary>
		protected override void Update()
		{
			base.Update();

			// In training mode this skips joystick input, aiming, the camera and firing.
			// FixedUpdate still runs with whatever movevec it already holds.
			if( m_game.gameMode == game.GameMode.Training )
				return;

			/// запихиваем данные со стика в вектора
			/// движения и стрельбы

			float moveX     = Joystick.GetValue( "move" ).x;
			float moveY     = Joystick.GetValue( "move" ).y;

			float cannonX   = Joystick.GetValue( "attack" ).x;
			float cannonY   = Joystick.GetValue( "attack" ).y;
			float cannonF   = Joystick.GetValue( "attack" ).w;

			// Screen Y maps to world -X and screen X maps to world Z, matching a camera offset
			// along +X.
			movevec.Set( -moveY, 0, moveX );
			cannonvec.Set( -cannonY, 0, cannonX );

			// Small deflections below a squared length of 0.1 keep their partial length, so only
			// near-full pushes are normalized to length 1.
			if( movevec.sqrMagnitude > 0.1f )
				movevec.Normalize();

			if( cannonvec.sqrMagnitude > 0.1f )
				cannonvec.Normalize();

			float fireStrength = Joystick.GetValue( "attack" ).z;
			// The z value read above is overwritten at once, so the fire strength is the stick
			// length after normalization.
			fireStrength = cannonvec.magnitude;

			/// это стык для ПК
			if( cannonF < 0 )
			{
				// A negative w means the attack values are screen coordinates, as from a mouse.
				// Aim is projected onto the y=0 plane.
				var positionInScreen = new Vector3( cannonX, cannonY, 0 );

				var virtualPlane     = new Plane( Vector3.up, 0 );

				var ray              = Camera.main.ScreenPointToRay( positionInScreen );

				var hitLength        = 0f;

				if( virtualPlane.Raycast( ray, out hitLength ) )
				{            
					var aimDelta = ray.GetPoint( hitLength ) - tank.m_cannon.position;
					aimDelta.y   = 0;
					cannonvec    = aimDelta.normalized;
				}
			}

			/// линия 35 градусов, высота танка и длина луча
			m_correctionVector      = GetAssistVector( 35, 30, cannonvec, out m_attackTarget );

			// Vector3.Equals is an exact comparison, so only an exact zero vector falls through to
			// the next branch.
			if( !m_correctionVector.Equals( Vector3.zero ) )
				tank.m_cannon.rotation  = Quaternion.Lerp( tank.m_cannon.rotation, Quaternion.LookRotation( m_correctionVector, Vector3.up ), Time.deltaTime * 14 );
			else if( !cannonvec.Equals( Vector3.zero ) )
				tank.m_cannon.rotation  = Quaternion.Lerp( tank.m_cannon.rotation, Quaternion.LookRotation( cannonvec, Vector3.up ), Time.deltaTime * 14 );
			else
				tank.m_cannon.rotation  = Quaternion.Lerp( tank.m_cannon.rotation, Quaternion.LookRotation( transform.forward, Vector3.up ), Time.deltaTime * 5 );

			/// корректировка местоположения камеры
			ppositon = transform.localPosition;

			// For 3 seconds after the last trigger the camera leads along the cannon. After that
			// it drifts back to the hull forward, more slowly.
			if( Time.time - LastShootTime > 3 )
				campos_corrector = Vector3.Lerp( campos_corrector, transform.forward * 7, Time.deltaTime * 0.5f );
			else
				campos_corrector = Vector3.Lerp( campos_corrector, tank.m_cannon.forward * 7, Time.deltaTime * 2f );

			// Camera height is kept from its start value; campos_offset.y is added every frame and
			// is zero here.
			campos.Set( 
				transform.localPosition.x + campos_offset.x + campos_corrector.x,
				campos.y + campos_offset.y,
				transform.localPosition.z + campos_offset.z + campos_corrector.z );

			pcamera.position = campos;

			/// условия для стрельбы
			bool fire_cond = false;

			/// глупый стик с ПК
			if( cannonF < 0 )
			{
				if( Input.touchCount == 1 )
				{
					// With screen input, one touch fires only while the tank is not moving. Two or
					// more touches always fire.
					if( movevec == Vector3.zero )
					{
						fire_cond = true;
					}
				}
				else if( Input.touchCount > 1 )
				{
					fire_cond = true;
				}
			}
			/// новый стик
			if( cannonF >= 0 && fireStrength >= 0.7f )
				fire_cond = true;

			if( fire_cond )
			{
				// The shot timer resets on every fire attempt, even one blocked by cooldown, so
				// the camera keeps leading along the cannon.
				LastShootTime = Time.time;
				if( TryAttack( tank.m_bulletSpawn.position, tank.m_cannon.forward.normalized ) )
				{
					cannon_recoildist       = 0.5f;
					// The cannon is kicked back 0.5 units. FixedUpdate lerps it back to the idle
					// cannon_pos.
					tank.m_cannon.position  = tank.m_cannon.position - tank.m_cannon.forward * cannon_recoildist;
				}
			}

		}
		/// <summary>
		/// Обновление с фиксированной частотой
		/// </summary>
		void FixedUpdate()
		{
			/// вычисление скорости

			var _stepmove       = movevec * tankspeed * Time.fixedDeltaTime;
			var _newpos         = transform.position + _stepmove;
			// The position is clamped to y=0, so the tank always stays on the ground plane.
			_newpos.y           = 0;
			// The tank turns 20% toward the move direction each physics step. A zero movevec gives
			// LookRotation a zero vector.
			prb.MoveRotation( Quaternion.LookRotation( Vector3.Lerp( tank.transform.forward, movevec, 0.2f ) ) );
			prb.MovePosition( _newpos );


			/// вычисление проворота текстуры колес и гусениц,
			/// работает если назначен Renderer материалов тела

			m_iPhysFrameId++;

			var _rbcurrpos      = prb.position;
			// The counters are always unequal after the increment, so the speed is refreshed every
			// physics step.
			var _rbdelta        = _rbcurrpos - m_vStartFrameRbPos;
			/// сравнение кадров
			if( m_iPhysFrameId != m_iCurrPhysFrameId )
			{
				m_vStartFrameRbPos  = _rbcurrpos;
				m_vSpeed            = _rbdelta * 1.0f / Time.fixedDeltaTime;
				m_iCurrPhysFrameId  = m_iPhysFrameId;
			}

			float speedMagnitude    = m_vSpeed.magnitude;

			if( tank.m_bodyRenderer != null && speedMagnitude > 0.1f )
			{
				// Renderer.materials returns per-renderer instances, so scrolling does not change
				// the shared materials.
				Material[] mats = tank.m_bodyRenderer.materials;
				for( int i = 0; i < mats.Length; ++i )
				{
					Vector2 texOffset = mats[i].GetTextureOffset( "_MainTex" );

					// Track texture scrolls forward or backward depending on whether the velocity
					// points along the hull forward.
					if( Vector3.Dot( m_vSpeed.normalized, tank.transform.forward ) > 0f )
					{
						texOffset.y += speedMagnitude * Time.fixedDeltaTime;
					}
					else
					{
						texOffset.y -= speedMagnitude * Time.fixedDeltaTime;
					}

					mats[i].SetTextureOffset( "_MainTex", texOffset );
				}
			}

			/// обработка звуков мотора

			if( movevec.magnitude > 0.1f )
			{
				// Switching from the idle clip to moving stops the idle clip first, so the move
				// clip starts on the next check.
				if( paudio.clip == audioIdle )
					paudio.Stop();

				if( !paudio.isPlaying )
				{
					if( tank.m_audioMove != null )
						paudio.clip = tank.m_audioMove;
					else
						paudio.clip = audioMove;

					paudio.Play();
				}
			}
			else if( movevec.magnitude < 0.1f )
			{
				// A magnitude of exactly 0.1 matches neither branch, so the audio is left
				// unchanged.
				if( paudio.clip != audioIdle )
				{
					paudio.Stop();
					paudio.clip = audioIdle;
				}

				if( !paudio.isPlaying )
					paudio.Play();
			}

			/// обработка вызова событий для UI

			if( hpprogress != getHPProgress() )
			{
				hpprogress = getHPProgress();
				// The UI delegates are invoked without a null check, so subscribers must be
				// assigned before the first physics step.
				onChangeHP.Invoke( hpprogress );
			}

			if( pposition != transform.localPosition )
			{
				pposition = transform.localPosition;
				onChangePosition.Invoke( pposition );
			}

			if( lastMove != movevec )
			{
				lastMove = movevec;
				onChangeMoveVector.Invoke( lastMove );
			}

			/// анимация смещения пушки от отдачи

			if( tank.m_cannon.localPosition != cannon_pos )
				tank.m_cannon.localPosition = Vector3.Lerp( tank.m_cannon.localPosition,
					cannon_pos, Time.fixedDeltaTime * 6 );
		}
		
		/// <summary>
		/// Вычисление вектора прицела
		/// </summary>
		public Vector3 GetAssistVector( float angle, float viewlen, Vector3 origVector, out Transform targetOut )
		{
			// A zero input stays zero after Normalize and is caught just below, so there is no
			// target.
			origVector.Normalize();

			if( origVector == Vector3.zero )
			{
				targetOut       = null;
				return Vector3.zero;
			}

			Vector2 toTarget    = new Vector2();
			Vector2 aimDir      = new Vector2();

			Vector3 boxcastPos  = new Vector3();

			boxcastPos.Set( transform.position.x, 0.6f, transform.position.z );

			/// вычисляем цели в направлении вектра прицела
			List<Transform> targets = new List<Transform>();

			// Box centered viewlen/2 ahead, half-extents viewlen/4 wide and viewlen/2 long, so it
			// covers 0..viewlen forward. Example: 30 gives 7.5 by 15. Zero cast distance means
			// only overlaps are returned. The angle argument is not used.
			RaycastHit[] hits       = 
				Physics.BoxCastAll(boxcastPos + origVector.normalized * viewlen * 0.5f,
					new Vector3( viewlen * 0.25f, 1, viewlen * 0.5f),
					origVector.normalized,
					Quaternion.LookRotation( origVector.normalized ),
					0, 1 << LayerMask.NameToLayer( "enemy" ) );

			foreach( var hit in hits )
				targets.Add( hit.collider.transform );

			if( targets.Count <= 0 )
			{
				targetOut       = null;
				return Vector3.zero;
			}

			toTarget.Set( transform.position.x, transform.position.z );

			float minangle      = float.MaxValue;
			Transform target    = null;
			float angleDiff     = 0;

			aimDir.Set( origVector.x, origVector.z );

			/// находим ближайшего к центру вектора цель
			foreach( var candidate in targets )
			{
				toTarget.Set( candidate.position.x - transform.position.x, candidate.position.z - transform.position.z );

				// Vector2.Angle is already 0..180, so the Abs below has no effect. The target
				// nearest the aim direction wins, not the nearest by distance.
				angleDiff   = Vector2.Angle( aimDir, toTarget );
				angleDiff   = Mathf.Abs( angleDiff );

				if( angleDiff < minangle )
				{
					minangle    = angleDiff;
					target      = candidate;
				}
			}

			/// если не нашли цель
			if( target == null )
			{
				targetOut       = null;
				return Vector3.zero;
			}

			/// вычисляем вектор от tank.m_cannon.position до target.position и 
			/// нормализуем (y = 0)
			targetOut   = target;

			return new Vector3( target.position.x - transform.position.x,
				origVector.y,
				target.position.z - transform.position.z ).normalized;
		}

		/// <summary>
		/// Проверка - внутри ли области границы
		/// </summary>
		public static bool IsPointInClockwiseTriangle( Vector2 p, Vector2 p0, Vector2 p1, Vector2 p2 )
		{
			// Point-in-triangle test with signed area terms. Points on an edge count as outside.
			float s1 = p0.y * p2.x - p0.x * p2.y + ( p2.y - p0.y ) * p.x + ( p0.x - p2.x ) * p.y;
			float s2 = p0.x * p1.y - p0.y * p1.x + ( p0.y - p1.y ) * p.x + ( p1.x - p0.x ) * p.y;

			if( s1 <= 0 || s2 <= 0 )
				return false;

			float s3 = -p1.y * p2.x + p0.y * ( -p1.x + p2.x ) + p0.x * ( p1.y - p2.y ) + p1.x * p2.y;

			return s1 + s2 < s3;
		}

		/// <summary>
		/// Генерация события альтернативного огня с характеристиками игрока
		/// </summary>
		public void TryAltAttack()
		{
			TryAltAttack(
				tank.m_bulletSpawn.position,
				tank.m_cannon.forward );
		}
		/// <summary>
		/// Генерация события специального огня с характеристиками игрока
		/// </summary>
		public void TrySpecAttack()
		{
			TrySpecAttack( transform.position, tank.m_cannon.forward );
		}
	}
}
