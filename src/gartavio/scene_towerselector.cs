/*
 * Drives the tower selection screen by polling the shared game data in wboglobal.GData each frame.
 * When the selected tower id changes, it refreshes the tower name, shows either the start button
 * or a priced buy button, and sets the add/remove label. The dialog handlers hide or restore the
 * selector and header panels. The options dialog is the exception: Update notices when it has been
 * closed by polling its active state. OnPressAddRemove edits the pack in GData and asks towerPack
 * to redraw, and both scene exits save GData before loading the next scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UI;
using dorveno;

namespace gartavio
{
	public class scene_towerselector : MonoBehaviour
	{
		public Transform selectorui;
		public Transform headerui;
		public Transform optionsDlg;
		public Transform buymoneyDlg;
		public Transform buytankDlg;
		public Transform buystarterkitDlg;
		public Transform freemoneyDlg;
		public Transform btnStart;
		public Transform btnBuy;
		public Text btnAddText;
		public Text btnRemoveText;
		public towerpack towerPack;
		public Transform iconCoin;
		public Transform iconCube;
		public Text	towerName;
		public Transform dlgTraining;

		/// <summary>
		/// Starts at -1 so the first Update refreshes the panel, unless the selected id is itself
		/// -1.
		/// </summary>
		int 	lastTowerId = -1;
		/// <summary>
		/// Set by OnShowOptionsDlg and read by Update to detect that the options dialog was turned
		/// off somewhere else.
		/// </summary>
		bool 	optionsDlgActive = false;

		/// <summary>
		/// Cached balances, compared each frame against GData. The start value of -1000 makes the
		/// first Update see a change for any balance except -1000.
		/// </summary>
		int m_currsilvercoin = -1000;
		int m_currgoldcoin = -1000;

		/// <summary>
		/// Taken in Start from the parent of btnAddText. Unity runs Start before the first Update,
		/// so Update can use it.
		/// </summary>
		ButtonContentAnimator m_addremoveButton;

		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
			// The flag is cleared and the entry time stored before Save, so the starter kit dialog
			// opens only on the first entry of a saved profile.
			if (wboglobal.GData.isafirstenter)
			{
				wboglobal.GData.isafirstenter = false;
				wboglobal.GData.firstentertime = DateTime.Now;
				OnShowBuyStsrterKITDlg();
				wboglobal.GData.Save();
			}

			m_addremoveButton = btnAddText.transform.parent.GetComponent<ButtonContentAnimator>();
		}

		public void showbtnBattle()
		{
			btnStart.gameObject.SetActive(true);
			btnBuy.gameObject.SetActive(false);
		}

		// Update is called once per frame
		void Update()
		{
			// No close callback exists for the options dialog, so an inactive dialog with the flag
			// still set means it was closed. Clearing the flag makes this restore run once.
			if (optionsDlgActive && !optionsDlg.gameObject.activeSelf)
			{
				selectorui.gameObject.SetActive(true);
				optionsDlgActive = false;
			}

			// The panel is rebuilt only when the selection changes, not every frame.
			if (wboglobal.GData.selectedTowerDBID != lastTowerId)
			{
				lastTowerId = wboglobal.GData.selectedTowerDBID;
				if(towerName != null){
					// The localization key is built from the id, for example id 3 gives
					// "TOWER.NAME_3".
					towerName.text = LocalizedText.GetText("TOWER.NAME_"+lastTowerId);
				}
				if (wboglobal.GData.IsPlayerHaveTower())
				{
					btnStart.gameObject.SetActive(true);
					btnBuy.gameObject.SetActive(false);
					m_addremoveButton.interactable = true;
					if (wboglobal.GData.IsInPack(lastTowerId))
					{
						btnAddText.gameObject.SetActive(false);
						btnRemoveText.gameObject.SetActive(true);
					}
					else
					{
						btnAddText.gameObject.SetActive(true);
						btnRemoveText.gameObject.SetActive(false);
					}
				}
				else
				{
					// For a tower the player does not own, the add/remove button is disabled and
					// shows Add, and the buy button carries the price.
					btnStart.gameObject.SetActive(false);
					btnBuy.gameObject.SetActive(true);
					m_addremoveButton.interactable = false;
					btnAddText.gameObject.SetActive(true);
					btnRemoveText.gameObject.SetActive(false);

					wboglobal.Price price = wboglobal.GData.GetTowerPrice();
					// Only a GOLDCUBE price shows the cube icon; every other price type shows the
					// coin icon.
					if (price.type == wboglobal.ptype.GOLDCUBE)
					{
						iconCoin.gameObject.SetActive(false);
						iconCube.gameObject.SetActive(true);
					}
					else
					{
						iconCoin.gameObject.SetActive(true);
						iconCube.gameObject.SetActive(false);
					}

					// The price count is written into the buy button's child object named "Text".
					btnBuy.FindChild("Text").GetComponent<Text>().text = price.count.ToString();
				}
			}

			// Any balance change re-enables add/remove for an owned tower. Nothing here disables
			// it when the balance changes.
			if (m_currsilvercoin != wboglobal.GData.silvercoin || m_currgoldcoin != wboglobal.GData.goldcube)
			{
				if (wboglobal.GData.IsPlayerHaveTower())
				{
					m_addremoveButton.interactable = true;
				}

				m_currsilvercoin = wboglobal.GData.silvercoin;
				m_currgoldcoin = wboglobal.GData.goldcube;
			}
		}

		/// <summary>
		/// Called by tower cards after they remove a tower. The label describes the selected tower,
		/// so it is only updated when that tower is the selected one.
		/// </summary>
		public void CheckTower(int towerID)
		{
			if (wboglobal.GData.selectedTowerDBID == towerID)
			{
				if (wboglobal.GData.IsInPack(towerID))
				{
					btnAddText.gameObject.SetActive(false);
					btnRemoveText.gameObject.SetActive(true);
				}
				else
				{
					btnAddText.gameObject.SetActive(true);
					btnRemoveText.gameObject.SetActive(false);
				}
			}
		}

		public void OnShowOptionsDlg()
		{
			optionsDlg.gameObject.SetActive(true);
			selectorui.gameObject.SetActive(false);
			optionsDlgActive = true;
		}

		public void OnPressShowBuyGoldCubesDlg()
		{
			ShowBuyDlg(false);
		}

		public void OnPressShowBuySilverCoinsDlg()
		{
			ShowBuyDlg(true);
		}

		/// <summary>
		/// The flag picks which page BuyCoinsDlg opens on. onExit is subscribed on every open and
		/// removed in CloseBuyDlg, so handlers do not pile up across repeated opens.
		/// </summary>
		void ShowBuyDlg(bool coins)
		{
			selectorui.gameObject.SetActive(false);
			headerui.gameObject.SetActive(false);

			buymoneyDlg.gameObject.SetActive(true);
			if (coins)
			{
				buymoneyDlg.GetComponent<BuyCoinsDlg>().OnPressBuyGold();
			}
			else
			{
				buymoneyDlg.GetComponent<BuyCoinsDlg>().OnPressBuyMoney();
			}
			buymoneyDlg.GetComponent<BuyCoinsDlg>().onExit += CloseBuyDlg;
		}

		public void CloseBuyDlg()
		{
			selectorui.gameObject.SetActive(true);
			headerui.gameObject.SetActive(true);
			buymoneyDlg.gameObject.SetActive(false);
			buymoneyDlg.GetComponent<BuyCoinsDlg>().onExit -= CloseBuyDlg;
		}

		public void OnShowBuyTankDlg()
		{
			buytankDlg.gameObject.SetActive(true);
			selectorui.gameObject.SetActive(false);
			headerui.gameObject.SetActive(false);
		}

		public void OnCloseBuyTankDlg()
		{
			// This close path resets achievedTankDBID to -1, while OnCloseBuyTankWithSelectDlg
			// closes the dialog without touching it.
			wboglobal.GData.achievedTankDBID = -1;
			selectorui.gameObject.SetActive(true);
			headerui.gameObject.SetActive(true);
			buytankDlg.gameObject.SetActive(false);
		}

		/// <summary>
		/// Only shows the kit dialog and leaves the selector and header visible.
		/// OnCloseBuyStsrterKITDlg sets both active again.
		/// </summary>
		public void OnShowBuyStsrterKITDlg()
		{
			buystarterkitDlg.gameObject.SetActive(true);
		}

		public void OnCloseBuyStsrterKITDlg()
		{
			buystarterkitDlg.gameObject.SetActive(false);
			selectorui.gameObject.SetActive(true);
			headerui.gameObject.SetActive(true);
		}

        public void OnShowFreeMoneyDlg()
		{
			freemoneyDlg.gameObject.SetActive(true);
            selectorui.gameObject.SetActive(false);
            headerui.gameObject.SetActive(false);
		}

        public void OnCloseFreeMoneyDlg()
		{
            freemoneyDlg.gameObject.SetActive(false);
			selectorui.gameObject.SetActive(true);
			headerui.gameObject.SetActive(true);
		}

		public void OnRefreshBuyTankDlg()
		{
			// Turning the dialog off and on again makes Unity call OnDisable and OnEnable on its
			// components, so they can rebuild their contents.
			buytankDlg.gameObject.SetActive(false);
			buytankDlg.gameObject.SetActive(true);
		}

		public void OnCloseBuyTankWithSelectDlg()
		{
			selectorui.gameObject.SetActive(true);
			headerui.gameObject.SetActive(true);
			buytankDlg.gameObject.SetActive(false);
		}

		public void OnPressOpenFb()
		{
			Application.OpenURL("https://www.facebook.com/examplegamepage/");
		}

		public void OnPressAddRemove()
		{
			Debug.Log("dorveno.wboglobal.GData.selectedTowerDBID: " + wboglobal.GData.selectedTowerDBID);
			// Only a tower the player owns can be toggled in or out of the pack.
			if (!wboglobal.GData.IsPlayerHaveTower(wboglobal.GData.selectedTowerDBID))
				return;
			if (wboglobal.GData.IsInPack(wboglobal.GData.selectedTowerDBID))
			{
				wboglobal.GData.RemoveTowerFromPack(wboglobal.GData.selectedTowerDBID);
				btnAddText.gameObject.SetActive(true);
				btnRemoveText.gameObject.SetActive(false);
			}
			else
			{
				btnAddText.gameObject.SetActive(false);
				btnRemoveText.gameObject.SetActive(true);
				wboglobal.GData.AddTowerToPack(wboglobal.GData.selectedTowerDBID);
				// The PlayerPrefs key acts as a one-time marker, so the AddTower analytics event
				// is sent only for the first tower ever added on this device.
				if(!PlayerPrefs.HasKey("a_addtower")){
					PlayerPrefs.SetInt("a_addtower",0);
					UnityEngine.Analytics.Analytics.CustomEvent("AddTower");
				}

			}
			// The pack view is redrawn after either branch so it matches the pack in GData.
			towerPack.Redraw();
		}

		public void OnPressBack()
		{
			dorveno.wboglobal.GData.Save();
			SceneManager.LoadScene("selectdungeon");
		}

		public void OnPressStart()
		{
			dorveno.wboglobal.GData.Save();
			// The scene name is built from the dungeon id padded to two digits, for example id 7
			// loads "dungeon07".
			SceneManager.LoadScene("dungeon" + wboglobal.GData.selectedDungeonDBID.ToString("00"));
		}

		public void btnTrainingClick(){
			dlgTraining.gameObject.SetActive(true);
		}
	}
}
