/*
 * Sets up the dungeon selection screen. Awake unlocks dungeons and seasons and saves, and Start
 * picks which of the start, ready, not-ready and buy buttons are shown. Start also decides whether
 * the Seasons button blinks: it blinks when the season whose prev_id equals the selected season is
 * already in the available list, unless the selected season is in the stop-blinking list.
 * FixedUpdate then flips the button sprite, restores the selector when the options dialog closes,
 * and refreshes the dungeon name and start button whenever the selected dungeon ID changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using dorveno;
using System.Linq;
using UI;

namespace wbodungeonlist
{
    public class scene_dungeonselector : MonoBehaviour
    {
        public Transform    selectorui;
        public Transform    optionsDlg;
        public Transform    buymoneyDlg;

        public Button       btnNotRedy;
        public Button       btnRedy;
        public Button       btnStart;

        public Button       btnBuy;

        public Transform    iconCoin;
        public Transform    iconCube;

        public Transform    dlgTraining;

        public Text         dungeonName;

        private Sprite      m_defaultSprite;
        private Sprite      m_highlightSprite;
        private float       m_changeTime;
        private bool        m_spriteState;
        private bool        m_blinking;

        public ButtonContentAnimator    btnSeasons;

        /// <summary>
        /// Cached dungeon ID. The value -1 makes the first FixedUpdate refresh the name and start
        /// button, as long as the selected ID is not -1.
        /// </summary>
        int lastid = - 1;

        void Awake()
        {
            /// Для искешпледа
            wboglobal.GData.UnlockDungeons();
            wboglobal.GData.UnlockSeasons();
            wboglobal.GData.Save();
        }
        // Use this for initialization
        void Start()
        {
			lastid				= -1;

            // Keeps both sprites for blinking. The highlighted sprite is saved before the button's
            // own highlight state is replaced with the default sprite.
            m_defaultSprite     = btnSeasons.image.sprite;
            m_highlightSprite   = btnSeasons.spriteState.highlightedSprite;

            // Экстремально тупой баг!
            // меняем спрайты Image и SpriteState меняется на то же значение
            var spriteState                         = btnSeasons.spriteState;
            spriteState.highlightedSprite           = m_defaultSprite;
            btnSeasons.spriteState                  = spriteState;

            // The elements carry Key and Value, so FirstOrDefault returns a pair with a null Value
            // when no season follows the selected one. That is why Value is checked for null
            // below.
            var nextSeason            = StaticDb.Instance.seasons.FirstOrDefault( 
                s => s.Value.prev_id.Value == wboglobal.GData.selectedSeasonDBID );

            /// Был ли следующий сезон уже в списке? 1
            if( nextSeason.Value != null )
                m_blinking      = wboglobal.GData.avaliableSeasonsDBID.Contains( nextSeason.Value.id.Value );
            else
                m_blinking      = false;

            /// Мигали ли уже кнопки прошлого сезона? 2
            if( wboglobal.GData.stopblinkingSeasonsDBID.Contains( wboglobal.GData.selectedSeasonDBID) )
                m_blinking      = false;
            /// Управление отображением кнопок В БОЙ\ГОТОВ\НЕ ГОТОВ
            btnNotRedy.gameObject.SetActive( false );
            btnRedy.gameObject.SetActive( false );
            btnBuy.gameObject.SetActive( false );

            btnStart.gameObject.SetActive( true );
        }
        /// <summary>
        /// Возвращает кнопку В БОЙ
        /// </summary>
        public void showbtnBattle()
        {
            btnNotRedy.gameObject.SetActive( false );
            btnRedy.gameObject.SetActive( false );
            btnStart.gameObject.SetActive( true );
            btnBuy.gameObject.SetActive( false );
        }
        /// <summary>
        /// Подсветка кнопки "Сезоны"
        /// </summary>
        void FixedUpdate()
        {
            // Мигание кнопки Сезоны
            if( m_changeTime < Time.time && m_blinking )
            {
                // m_changeTime starts at 0, so the first tick shows the highlight at once. After
                // that the sprite alternates every 0.5 s while m_blinking is true.
                if( m_spriteState )
                    btnSeasons.image.sprite = m_defaultSprite;
                else
                    btnSeasons.image.sprite = m_highlightSprite;

                m_spriteState       = !m_spriteState;
                m_changeTime        = Time.time + 0.5f;
            }

            // Nothing else here clears the flag, so the selector comes back only after the options
            // dialog deactivates itself.
            if( optionsDlgActive && !optionsDlg.gameObject.activeSelf )
            {
                selectorui.gameObject.SetActive( true );
                optionsDlgActive = false;
            }

			// The name and the start button's state are recomputed only on ticks where the
			// selected dungeon ID differs from the cached one.
			if( lastid != wboglobal.GData.selectedDungeonDBID )
			{
				lastid				= wboglobal.GData.selectedDungeonDBID;

				if( dungeonName != null )
				{
					// The localization key is built from the ID, so ID 3 looks up
					// "DUNGEON.NAME_3".
					dungeonName.text	= LocalizedText.GetText( "DUNGEON.NAME_" + lastid );
				}

		        if( wboglobal.GData.IsPlayerHaveDungeon() )
		        {
		            btnStart.interactable		= true;
		        }
		        else
		        {
		            btnStart.interactable		= false;
		        }
			}
        }

        bool optionsDlgActive = false;
        /// <summary>
        /// Вывод диалога настроек
        /// </summary>
        public void OnShowOptionsDlg()
        {
            optionsDlg.gameObject.SetActive( true );
            selectorui.gameObject.SetActive( false );
            optionsDlgActive = true;
        }
        /// <summary>
        /// Вывод диалога покупки кубов
        /// </summary>
        public void OnPressShowBuyGoldCubesDlg()
        {
            ShowBuyDlg( false );
        }
        /// <summary>
        /// Вывод диалога покупки монет
        /// </summary>
        public void OnPressShowBuySilverCoinsDlg()
        {
            ShowBuyDlg( true );
        }

        /// <summary>
        /// Activates the purchase dialog first and then calls one of its two BuyCoinsDlg handlers.
        /// True calls OnPressBuyGold and false calls OnPressBuyMoney.
        /// </summary>
        void ShowBuyDlg( bool coins )
        {
            buymoneyDlg.gameObject.SetActive( true );

            if( coins )
                buymoneyDlg.GetComponent<BuyCoinsDlg>().OnPressBuyGold();
            else
                buymoneyDlg.GetComponent<BuyCoinsDlg>().OnPressBuyMoney();
        }

        public void OnPressBack()
        {
            wboglobal.GData.Save();
            SceneManager.LoadScene( "selectcharacter" );
        }
        /// <summary>
        /// Saves before loading the tower-set scene so the selection survives the scene change.
        /// </summary>
        public void OnPressStart()
        {
            wboglobal.GData.Save();
            SceneManager.LoadScene( "selecttowerset" );
        }

        public void btnTrainingClick()
        {
            dlgTraining.gameObject.SetActive(true);
        }

        public void OnPressGOTOSeasons()
        {
            // Records the current season as already seen and saves. Start's stop-blinking check
            // then turns blinking off on later visits.
            wboglobal.GData.stopblinkingSeasonsDBID.Add( wboglobal.GData.selectedSeasonDBID );		/// 2
            wboglobal.GData.Save();
            SceneManager.LoadScene("selectseason");
        }
    }
}
