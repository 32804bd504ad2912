/*
 * Builds a horizontally scrolled strip of tower cards from the static tower table, one card for
 * each tower whose show_in_game value is above zero. Start clones the item prefab under the
 * content transform, gives each clone its strip index, its database id, the shared podium and a
 * disabled tower view, then widens the content to fit the cards. Update turns the content's x
 * offset into a card index stored in GData.selectedTowerID, which each towerlist_item reads to
 * decide whether it owns the podium. TryBuySelected changes the selector buttons after a
 * successful purchase and reports the first purchase to analytics.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using dorveno;
using static dorveno.wboglobal;

namespace gartavio
{
	public class towerlist : MonoBehaviour
	{

		public Transform go_content;
		public Transform pb_toweritem;
		public Transform go_towerpodium;

		/// <summary>
		/// Content x offset from the last frame; the selection is recomputed only when this
		/// changes.
		/// </summary>
		private float lastXpos;
		/// <summary>
		/// Index of the last selected card, so the change sound plays once per new selection rather
		/// than every frame.
		/// </summary>
		private int lastselID;
		private AudioSource m_change;

		// Use this for initialization
		void Start ()
		{
			m_change = GetComponent<AudioSource>();

			// No rotation; this value is reused as the rotation for every item and tower view.
			Quaternion item_rot = Quaternion.identity;

			lastXpos = 0;
			lastselID = 0;

			int nCounter = 0;
			foreach (var e in StaticDb.Instance.tower)
			{
				// Hidden towers get no card and do not advance nCounter, so strip indices stay
				// contiguous from zero.
				if ( e.Value.show_in_game.Value <= 0)
					continue;
				Transform item = Instantiate(pb_toweritem, Vector3.zero, item_rot);
				item.SetParent(go_content);
				item.position = new Vector3(pb_toweritem.position.x, pb_toweritem.position.y, 0);
				item.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
				item.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				item.transform.localRotation = item_rot;
				// elementID is the card's strip position, compared with GData.selectedTowerID;
				// elementDBID is the tower's database id.
				item.GetComponent<towerlist_item>().elementID = nCounter;
				item.GetComponent<towerlist_item>().elementDBID = e.Value.id.Value;
				item.GetComponent<towerlist_item>().go_towerpodium = go_towerpodium;

				// Only the first card keeps its left spacer, so padding appears only at the two
				// ends of the strip.
				if(nCounter != 0)
				{
					item.FindChild("leftspacer").gameObject.SetActive(false);
				}
				// Only the last shown tower keeps its right spacer.
				if(nCounter < StaticDb.Instance.tower.Count(t => t.Value.show_in_game.Value > 0) - 1)
				{
					item.FindChild("rightspacer").gameObject.SetActive(false);
				}


				nCounter++;

				item.transform.localScale = Vector3.one;

				int towerID = e.Value.id.Value;

				tower _tower = LevelObjects.Factory.Instance.InstanceTowerView(towerID, item.FindChild("towerview").transform);

				_tower.transform.localPosition = Vector3.zero;
				_tower.transform.localRotation = item_rot;
                // Disabling the tower component stops its own per-frame logic while it is only a
                // preview in the menu.
                _tower.enabled = false;

				item.GetComponent<towerlist_item>().towerpref = _tower;

			}

			// Width is card count times cell width, e.g. 5 cards with 300-unit cells give 1500;
			// the height is kept.
			go_content.GetComponent<RectTransform>().sizeDelta = new Vector2(nCounter * go_content.GetComponent<GridLayoutGroup>().cellSize.x, go_content.GetComponent<RectTransform>().rect.height);
		}

		void Update()
		{
			if (go_content.GetComponent<RectTransform>().localPosition.x != lastXpos)
			{
				lastXpos = go_content.GetComponent<RectTransform>().localPosition.x;
				// Example: an offset of -650 with 300-unit cells gives floor(650 / 300) = 2, the
				// third card; Abs keeps the index non-negative.
				GData.selectedTowerID = Mathf.FloorToInt( Mathf.Abs( lastXpos) / go_content.GetComponent<GridLayoutGroup>().cellSize.x);
				if(GData.selectedTowerID != lastselID)
				{
					m_change.Play();
					lastselID = GData.selectedTowerID;
				}
			
			}
		}

		public void TryBuySelected()
		{
			// Buttons change only when GData.TryBuyTower returns true; the selector is found two
			// levels up the hierarchy.
			if (GData.TryBuyTower ())
			{
				// update button state
				transform.parent.parent.GetComponent<scene_towerselector>().btnStart.gameObject.SetActive(true);
				transform.parent.parent.GetComponent<scene_towerselector>().btnBuy.gameObject.SetActive(false);

				// notify
				if (!PlayerPrefs.HasKey("a_buytower"))
				{
					PlayerPrefs.SetInt ("a_buytower", 0);
					Analytics.CustomEvent ("BuyTower");
				}
			}
		}



	}
}
