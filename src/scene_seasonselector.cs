using UnityEngine;
using UnityEngine.SceneManagement;
using dorveno;
using UI;

/// UI меню выбора сезона
public class scene_seasonselector : MonoBehaviour
{
    public Transform    selectorui;
    public Transform    optionsDlg;
    public Transform    buymoneyDlg;

    public Transform    dlgTraining;

    /// <summary>
    /// Открыт диалог опций, чтобы в него не зайти второй раз
    /// </summary>
    private bool        m_optionsDlgActive = false;

    void Awake()
    {
        /// Для искешпледа
        wboglobal.GData.UnlockSeasons();
    }
    void Start()
    {
    }
    /// <summary>
    /// Обработка показа диалога настроек
    /// </summary>
    void FixedUpdate()
    {
        // The selector UI stays hidden until the options dialog deactivates itself, then it is
        // shown again once.
        if( m_optionsDlgActive && !optionsDlg.gameObject.activeSelf)
        {
            selectorui.gameObject.SetActive(true);
            m_optionsDlgActive = false;
        }
    }
    /// <summary>
    /// Показ диалога настроек
    /// </summary>
    public void OnShowOptionsDlg()
    {
        optionsDlg.gameObject.SetActive( true );
        selectorui.gameObject.SetActive( false );
        m_optionsDlgActive = true;
    }
    /// <summary>
    /// Показ диалога покупки кубиков
    /// </summary>
    public void OnPressShowBuyGoldCubesDlg()
    {
        ShowBuyDlg( false );
    }
    /// <summary>
    /// Показ диалога покупки монет
    /// </summary>
    public void OnPressShowBuySilverCoinsDlg()
    {
        ShowBuyDlg( true );
    }
    /// <summary>
    /// Общий метод вывода диалога покупки монет или кубов
    /// </summary>
    /// <param name="coins"></param>
    void ShowBuyDlg( bool coins )
    {
        buymoneyDlg.gameObject.SetActive( true );

        if( coins )
            buymoneyDlg.GetComponent<BuyCoinsDlg>().OnPressBuyGold();
        else
            buymoneyDlg.GetComponent<BuyCoinsDlg>().OnPressBuyMoney();
    }
    /// <summary>
    /// Кнопка "назад"
    /// </summary>
    public void OnPressBack()
    {
        // Progress is saved before every scene change, since the scene is not additive.
        wboglobal.GData.Save();
        SceneManager.LoadScene( "selectcharacter" );
    }
    /// <summary>
    /// Кнопка "далее"
    /// </summary>
    public void OnPressStart()
    {
        wboglobal.GData.Save();
        // The next step after choosing a season is the dungeon selector.
        SceneManager.LoadScene( "selectdungeon" );
    }
    /// <summary>
    /// Кнопка "тренировка"
    /// </summary>
    public void btnTrainingClick()
    {
        dlgTraining.gameObject.SetActive(true);
    }
    /// <summary>
    /// Магазин World Boxes
    /// </summary>
    public void btnOpenWBOShop()
    {
        Application.OpenURL( "https://play.google.com/store/apps/details?id=WBO_APP_ID_PLACEHOLDER" );
    }
    /// <summary>
    /// Магазин World Boxes Strike
    /// </summary>
    public void btnOpenWBSShop()
    {
        Application.OpenURL( "https://play.google.com/store/apps/details?id=WBS_APP_ID_PLACEHOLDER" );
    }
}
