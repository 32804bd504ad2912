/*
 * Runs in-game tower placement and upgrade. Start builds one card per pack slot, filled slots
 * first and greyed empty ones after, and keeps a help finger only on the first card. A card click
 * pauses time, switches to TowerSetup, spawns the tower in a container on the ground under the
 * screen centre and shows the setup panel; Update then drags it, BgClick moves it, and
 * UpdateTowerState marks overlapping spots. In Normal mode, clicking a placed tower opens the
 * upgrade panel in TowerUpgrade mode. The panel buttons go back through RestoreState, which hides
 * the panels, resumes time and restores the hidden controls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using dorveno;
using dorveno.ui;
using static dorveno.wboglobal;
using DG.Tweening;


public class towerpack_ingame : MonoBehaviour
{
	public btntower cardTemplate;
	public Transform towercards_content;
	public Transform towersetup_panel;
	public Transform towerupgrade_panel;
	public Button btnOk;
	public Transform cancelBg;
	public GameObject JoyStick1;
	public GameObject JoyStick2;
    public CanvasGroup helpGroup;
    public Sprite grayButton;

	/// <summary>
	/// Filled slots come first and empty ones after, so a card's index need not match its pack slot
	/// index.
	/// </summary>
	private btntower[] cards;
	/// <summary>
	/// Screen centre in pixels, set once in Start; new towers spawn on the ground under this point.
	/// </summary>
	private Vector3 m_screenCenter;
	private game m_game;
	/// <summary>
	/// Tower being placed or upgraded, set by TowerCardClick or TowerClick and used by every panel
	/// button.
	/// </summary>
	private tower m_tower;
	private Transform m_shadow_container;
	/// <summary>
	/// True only while a press that began within 4 world units of the tower is held in setup mode.
	/// </summary>
	private bool m_drag;
	private Canvas m_canvas;
	private RectTransform m_towersetupRect;
	private Renderer[] m_towerRenderers;
	private BoxCollider m_collider;
	private Vector3 m_panelPos;
	/// <summary>
	/// Joystick visibility saved by HideUnusedContent and put back by ShowUnusedContent.
	/// </summary>
	private bool JoyStick1_BeginState;
	private bool JoyStick2_BeginState;
	/// <summary>
	/// Database id of the tower in the open panel; btnOkClick charges this tower's setup price.
	/// </summary>
	private int lastTowerID = -1;

    /// <summary>
    /// Seconds spent in Normal mode with no UI selection; at 10 the help finger starts pulsing.
    /// </summary>
    float helpTimer;
    /// <summary>
    /// While true the idle timer does not run; it is set once help was shown or placement was used,
    /// and cleared when the finger animation ends.
    /// </summary>
    bool activateHelp;

    void Start()
	{
        m_game = FindObjectOfType<game>();
        m_canvas = FindObjectOfType<Canvas>();
        m_shadow_container = GameObject.Find("shadow_container").transform;

        cards = new btntower[GData.activeTowerPack.Count];

        int index = 0;

        // Example: pack [3, -1, 5] yields cards for tower 3, then tower 5, then one empty card
        // from the second pass.
        for (int i = 0; i < GData.activeTowerPack.Count; i++)
        {
            Debug.Log(i + " ::: " + GData.activeTowerPack[i]);
            if (GData.activeTowerPack[i] >= 0)
            {
                cards[index] = Instantiate(cardTemplate, towercards_content, false);

                LevelObjects.TowerItem ti = LevelObjects.Factory.Instance.m_towers.First(t => t.id.Equals(GData.activeTowerPack[i]));
                if (ti != null)
                {
                    cards[index].towerImage.sprite = ti.img;
                    cards[index].towerImage.gameObject.SetActive(true);
                    cards[index].towerID = ti.id;
                    // The price comes from the static tower table entry with the same id and is
                    // shown on the card.
                    cards[index].setupPrice = StaticDb.Instance.tower.First(t => t.Value.id.Value.Equals(ti.id)).Value.setup_price.Value;
                    cards[index].priceText.text = cards[index].setupPrice.ToString();
                    // Only filled cards get a click callback.
                    cards[index].CardTower_ClickEvent = TowerCardClick;
                }

                index += 1;
            }
        }
            
        // Each empty slot gets a disabled, faint card with no sprite, price or callback, appended
        // after the filled ones.
        for (int i = 0; i < GData.activeTowerPack.Count; i++)
        {
            Debug.Log(i + ": " + GData.activeTowerPack[i]);
            if (GData.activeTowerPack[i] < 0)
            {
                cards[index] = Instantiate(cardTemplate, towercards_content, false);
                SpriteState ss = cards[index].button.spriteState;
                ss.pressedSprite = null;
                ss.disabledSprite = null;
                cards[index].button.spriteState = ss;
                cards[index].button.interactable = false;
                cards[index].button.GetComponent<Image>().color = new Color(0, 0, 0, .15f);
                cards[index].towerImage.sprite = null;
                cards[index].towerImage.gameObject.SetActive(false);
                cards[index].towerID = -1;
                cards[index].setupPrice = 0;
                cards[index].priceText.gameObject.SetActive(false);
                cards[index].CardTower_ClickEvent = null;
                cards[index].priceImage.gameObject.SetActive(false);
                cards[index].transform.SetAsLastSibling();
                index += 1;
            }
        }

        // Only the first filled card keeps its help finger; empty cards and later filled cards
        // destroy theirs, so cards[0] holds the finger when the pack has a filled slot.
        bool firstKept = false;
        foreach (btntower btn in cards)
        {
            if (btn.towerID < 0)
            {
                Destroy(btn.help_finger.gameObject);
                btn.help_finger = null;
            }
            else
            {
                if (firstKept)
                {
                    Destroy(btn.help_finger.gameObject);
                    btn.help_finger = null;
                }
                else
                {
                    firstKept = true;
                }
            }
        }

        m_screenCenter.Set( Screen.width/2f, Screen.height/2f, 0);

		cardTemplate.gameObject.SetActive (false);

		m_towersetupRect = towersetup_panel.GetComponent<RectTransform> ();

        
        helpGroup.alpha = 0;
        // Players who already placed a tower never get the idle help finger.
        if (GData.helpClickSetupTower == true)
        {
            activateHelp = true;
        }
    }



    // Получить перемещаемые координаты активного РТС-блока
    private Vector3 GetWorldPointFromScreen(Vector3 screenPoint)
	{
		// The ray meets the horizontal plane through the origin; when it misses, the method
		// returns Vector3.zero.
		Plane arenaPlane = new Plane (Vector3.up, Vector3.zero);
		float distance;
		Ray ray = Camera.main.ScreenPointToRay (screenPoint);
		if (arenaPlane.Raycast (ray, out distance))
			return ray.GetPoint (distance);	
		else
			return Vector3.zero;
	}

	// Реакция компонента towerpack_ingame на нажание кнопки активной карты
	private void TowerCardClick(int towerID)
	{
		// выход если в режиме установки башни
		if (m_game.gameMode.Equals (game.GameMode.TowerSetup))
			return;
		// Card clicks are ignored while any of these dialogs is open.
		if (beginwavedlg.isActive || endgamedlg.isActive || endwavedlg.isActive || homebasedlg.isActive || gameoverdlg.isActive)
			return;

        // Using a card stops the finger tween and saves that help was used, so the idle finger
        // does not return.
        cards[0].help_finger.DOKill();
        cards[0].help_finger.gameObject.SetActive(false);
        activateHelp = true;
        GData.helpClickSetupTower = true;
        GData.Save();

        // отключим ненужные элементы
		HideUnusedContent();

        // заморозить время
        Time.timeScale = 0;

		// переключим режим игры
		m_game.gameMode = game.GameMode.TowerSetup;
		// Kept so btnOkClick can charge this tower's setup price.
		lastTowerID = towerID;
		if (m_game.OnGameModeChange_Event != null)
			m_game.OnGameModeChange_Event.Invoke ();

		// создадим платформу под башню на виртуальной сцене
		Transform container = LevelObjects.Factory.Instance.InstanceObject("tower_container", GetWorldPointFromScreen( m_screenCenter));
		// The tower is a child of the container, so later moves act on m_tower.transform.parent;
		// the container then goes under the shadow container.
		m_tower = Instantiate( LevelObjects.Factory.Instance.m_towers.First(t => t.id.Equals (towerID)).prefab, Vector3.zero, Quaternion.identity, container);
		container.parent = m_shadow_container;

		// если башня отсутствует в перечне
		if(!game.Instance.plTowers.Contains(m_tower))
			game.Instance.plTowers.Add (m_tower);

		// отобразим элементы активного РТС-блока
		Vector3 p = m_screenCenter; p.y += 100;
		towersetup_panel.gameObject.SetActive (true);
		// The panel starts 100 pixels above the screen centre.
		towersetup_panel.position = p;
		cancelBg.gameObject.SetActive (true);
		// The delayed ShowHelp call is cancelled by RestoreState if the panel closes first.
		Invoke ("ShowHelp", 1.2f);
		helpGroup.alpha = 1;

		// инициализация для вновь добавленной башни
		m_tower.Init(towerID);
		// Renderers and collider are cached for UpdateTowerState, which runs here once to colour
		// the starting spot.
		m_towerRenderers = m_tower.GetComponentsInChildren<Renderer>();
		m_collider =m_tower.GetComponent<BoxCollider> ();
		m_tower.transform.position = Vector3.zero;
		m_tower.transform.localPosition = Vector3.zero;
		UpdateTowerState ();
	}

	// Реакция компонента towerpack_ingame на нажание кнопки башни в режиме игры
	private void TowerClick(tower target)
	{
		// выход если в режиме установки башни
		if (m_game.gameMode.Equals (game.GameMode.TowerSetup) || (m_game.gameMode.Equals (game.GameMode.TowerUpgrade)))
			return;
		if (beginwavedlg.isActive || endgamedlg.isActive || endwavedlg.isActive || homebasedlg.isActive || gameoverdlg.isActive)
			return;

		// отключим ненужные элементы
		HideUnusedContent();

		// заморозить время
		Time.timeScale = 0;

		// переключим режим игры
		m_game.gameMode = game.GameMode.TowerUpgrade;
		// The tower's database id and upgrade level are passed to the upgrade panel's Init.
		lastTowerID = target.GetTowerDBID ();
		m_tower = target;
		if (m_game.OnGameModeChange_Event != null)
			m_game.OnGameModeChange_Event.Invoke ();

		// отобразим элементы активного РТС-блока
		Vector3 sp = Camera.main.WorldToScreenPoint(m_tower.transform.position);
		towerupgrade_panel.GetComponent<towersetupupgrade> ().Init(lastTowerID, target.upgradeLevel);
		towerupgrade_panel.position = sp;
		towerupgrade_panel.gameObject.SetActive (true);
		cancelBg.gameObject.SetActive (true);
	}

    void ShowHelp()
    {
        helpGroup.alpha = 1;
    }

	// обновить состояние башни
	private void UpdateTowerState()
	{
		// исключить пули
		int layerMask = 1 << LayerMask.NameToLayer( "bullet");
		layerMask = ~layerMask;
		// The box matches the tower collider, centred at the container position plus the collider
		// centre, and skips the bullet layer. Up to two overlapping colliders are allowed; with
		// three or more, OK is disabled and the tower turns red.
		Collider[] hitColliders = Physics.OverlapBox( m_tower.transform.parent.position + m_collider.center, m_collider.size*0.5f, Quaternion.identity, layerMask);
		if (hitColliders.Length > 2)
		{
			btnOk.interactable = false;
			foreach (Renderer r in m_towerRenderers)
				r.material.color = Color.red;
		}
		else
		{
			btnOk.interactable = true;
			foreach (Renderer r in m_towerRenderers)
				r.material.color = Color.white;
		}
	}
		
	void Update()
	{
		// режим размещения башни постройки
		if (m_game.gameMode.Equals (game.GameMode.TowerSetup))
		{
			// обработка на перетаскивания башни
			if (Input.GetMouseButtonDown(0))
			{
				// Dragging starts only if the press lands within 4 world units of the container on
				// the ground plane.
				if ( Vector3.Distance( m_tower.transform.parent.position, GetWorldPointFromScreen( Input.mousePosition)) <= 4)
					m_drag = true;
			}
			if (Input.GetMouseButtonUp(0))
			{
				m_drag = false;
				// Help is hidden while dragging and shown again on release.
				if (helpGroup.alpha != 1)
					helpGroup.alpha = 1;
			}
			if (Input.GetMouseButton(0))
			{
				if (m_drag)
				{
					if (helpGroup.alpha != 0)
						helpGroup.alpha = 0;

					m_tower.transform.parent.position = GetWorldPointFromScreen( Input.mousePosition);

					// перемещение активного РТС-блока
					Vector3 p = Camera.main.WorldToScreenPoint (m_tower.transform.parent.position);
					p.y += 100;
					towersetup_panel.position = p;

					// страховка от выхода активного РТС-блока за пределы экрана.
					m_panelPos = towersetup_panel.position;
					m_panelPos.z = 0;
					// Clamps the panel to the screen, with its size converted to pixels by the
					// canvas scale; e.g. a 1920 screen and a 400-wide panel at scale 1.5 cap x at
					// 1320.
					if (m_panelPos.x < 0)
						m_panelPos.x = 0;
					if (m_panelPos.x > Screen.width - m_towersetupRect.rect.width*m_canvas.scaleFactor)
						m_panelPos.x = Screen.width - m_towersetupRect.rect.width*m_canvas.scaleFactor;
					if (m_panelPos.y < 0)
						m_panelPos.y = 0;
					if (m_panelPos.y > Screen.height - m_towersetupRect.rect.height*m_canvas.scaleFactor)
						m_panelPos.y = Screen.height - m_towersetupRect.rect.height*m_canvas.scaleFactor;
					towersetup_panel.position = m_panelPos;
					UpdateTowerState ();
				}
			}
		}
		else
		{
            // With a UI object selected, this return skips both the help timer and the tower
            // raycast for the frame.
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }
            else
            {
                if (m_game.gameMode.Equals(game.GameMode.Normal) && !activateHelp)
                {
                    helpTimer += Time.deltaTime;
                    if (helpTimer >= 10)
                    {
                        activateHelp = true;
                        if (cards[0] != null)
                        {
                            cards[0].help_finger.gameObject.SetActive(true);
                            cards[0].help_finger.localScale = Vector3.one;
                            // The finger pulses from scale 1 to 0.7 over 0.6 seconds for ten
                            // loops; on completion the timer resets so help can come back later.
                            cards[0].help_finger.DOScale(Vector3.one * 0.7f, 0.6f).SetEase(Ease.Linear).SetLoops(10).OnComplete(() =>
                            {
                                activateHelp = false;
                                helpTimer = 0;
                                cards[0].help_finger.gameObject.SetActive(false);
                            });
                        }
                    }
                }
            }
            
			if (Input.GetMouseButtonDown(0))
			{
				// Only a raycast hit on an object with a tower component opens the upgrade panel.
				Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition);
				RaycastHit hitInfo;
				if (Physics.Raycast(ray, out hitInfo))
				{
					tower _tower = hitInfo.transform.gameObject.GetComponent<tower> ();
					if (_tower != null)
					{
						Debug.Log ("Hit by tower: " + hitInfo.transform.name);
						TowerClick (_tower);
					}	
				}
			}
		}
	}

	// реакция активного РТС-блока на нажатие кнопки улучшения башни
	public void btnUpgradeClick()
	{
		// The upgrade runs only if the tower allows it; the panel closes either way.
		if (m_tower.IsUpgradable ())
			m_tower.InGameUpgrade ();
		RestoreState ();
	}

	// реакция активного РТС-блока на нажатие кнопки уничтожения башни
	public void btnDestroyClick()
	{
		// The tower leaves plTowers and its HP bar is destroyed separately before its container is
		// destroyed.
		RestoreState ();
		if (game.Instance.plTowers.Contains (m_tower))
			game.Instance.plTowers.Remove(m_tower);
		if (m_tower.HPBar != null)
			Destroy (m_tower.HPBar.gameObject);
		Destroy (m_tower.transform.parent.gameObject);
	}

	// реакция активного РТС-блока на нажатие кнопки ремонта башни
	public void btnRepairClick()
	{
		m_tower.Revive ();
		RestoreState ();
	}

	// реакция на нажание кнопки активного РТС-блока
	public void btnOkClick()
	{
		// отключение рамки BoundBox башни
		BoundBoxes_BoundBox bb;
		bb = m_tower.GetComponent<BoundBoxes_BoundBox> ();
		if (bb != null)
			bb.enabled = false;

		// Charges the setup price of lastTowerID; the tower stays in plTowers, where
		// TowerCardClick added it.
		GData.RemoveEnergyCoins( StaticDb.Instance.tower.First(t => t.Value.id.Value.Equals (lastTowerID)).Value.setup_price.Value);
		m_tower.transform.parent.GetComponent<tower_container> ().SetupAnimRun ();
      
		RestoreState ();
	}

	// реакция на нажание кнопки отмены из активного РТС-блока
	public void btnCancelClick()
	{
		// Cancel is ignored mid-drag; in setup mode it deletes the unplaced tower as
		// btnDestroyClick does, and in upgrade mode it only closes the panel.
		if (m_drag)
			return;
		if (m_game.gameMode == game.GameMode.TowerSetup)
		{
			RestoreState ();
			if (game.Instance.plTowers.Contains (m_tower))
				game.Instance.plTowers.Remove (m_tower);
			if (m_tower.HPBar != null)
				Destroy (m_tower.HPBar.gameObject);
			Destroy (m_tower.transform.parent.gameObject);
		}
		else if (m_game.gameMode == game.GameMode.TowerUpgrade)
		{
			RestoreState ();
		}
	}

	// реакция на нажание кнопки круглого фона (принимает клики на большой площади экрана)
	public void BgClick()
	{
		if (m_game.gameMode.Equals (game.GameMode.TowerSetup))
		{
			// A background tap in setup mode jumps the tower to the tap point, using the same
			// panel clamp as dragging.
			m_tower.transform.parent.position = GetWorldPointFromScreen( Input.mousePosition);

			// перемещение активного РТС-блока
			Vector3 p = Camera.main.WorldToScreenPoint (m_tower.transform.parent.position);
			p.y += 100;
			towersetup_panel.position = p;

			// страховка от выхода активного РТС-блока за пределы экрана.
			m_panelPos = towersetup_panel.position;
			m_panelPos.z = 0;
			if (m_panelPos.x < 0)
				m_panelPos.x = 0;
			if (m_panelPos.x > Screen.width - m_towersetupRect.rect.width*m_canvas.scaleFactor)
				m_panelPos.x = Screen.width - m_towersetupRect.rect.width*m_canvas.scaleFactor;
			if (m_panelPos.y < 0)
				m_panelPos.y = 0;
			if (m_panelPos.y > Screen.height - m_towersetupRect.rect.height*m_canvas.scaleFactor)
				m_panelPos.y = Screen.height - m_towersetupRect.rect.height*m_canvas.scaleFactor;
			towersetup_panel.position = m_panelPos;
			UpdateTowerState ();
		}

		if (m_game.gameMode == game.GameMode.TowerUpgrade)
		{
			// In upgrade mode, a tap on the background just closes the panel.
			RestoreState ();
		}
	}

	// перевод игрового модуля towerpack_ingame в режим PLAY
	public void RestoreState()
	{
		// Cancels the pending ShowHelp so help does not reappear after the panel closes.
		CancelInvoke ("ShowHelp");
		helpGroup.alpha = 0;
		towersetup_panel.gameObject.SetActive (false);
		towerupgrade_panel.gameObject.SetActive (false);
		cancelBg.gameObject.SetActive (false);
		// The mode is reset before the change event fires, so listeners see Normal.
		m_game.gameMode = game.GameMode.Normal;
		
		// снимаем паузу
		Time.timeScale = 1;
		
		// нотификация
		if (m_game.OnGameModeChange_Event != null)
			m_game.OnGameModeChange_Event.Invoke ();
		
		// отобразим ненужные элементы
		ShowUnusedContent ();
	}

	private void HideUnusedContent()
	{
		// Each joystick's state is saved before hiding and restored by ShowUnusedContent, so the
		// two calls must be paired in this order.
		if (JoyStick1 != null)
		{
			JoyStick1_BeginState = JoyStick1.activeSelf;
			JoyStick1.SetActive (false);
		}
		if (JoyStick2 != null)
		{
			JoyStick2_BeginState = JoyStick2.activeSelf;
			JoyStick2.SetActive (false);
		}
		towercards_content.gameObject.SetActive (false);
	}

	private void ShowUnusedContent()
	{
		towercards_content.gameObject.SetActive (true);
		if (JoyStick1 != null)
		{
			JoyStick1.SetActive (JoyStick1_BeginState);
		}
		if (JoyStick2 != null)
		{
			JoyStick2.SetActive (JoyStick2_BeginState);
		}
	}
}
