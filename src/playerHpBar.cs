using UnityEngine;
using UnityEngine.UI;
using dorveno;

 /// <summary>
 /// Скрипт полоски HP игрока
 /// </summary>
public class playerHpBar : MonoBehaviour
{
    /// <summary>
    /// Заполнение HP в процентах
    /// </summary>
    public Image progress;
    // Use this for initialization
    void Start()
    {
        progress.fillAmount         = 1.0f;
    }
    /// <summary>
    /// Обработка HP
    /// </summary>
    void Update()
    {
        // The bar reads the static value from game each frame, not player.onChangeHP.
        progress.fillAmount         = game.playerHPprogress;
    }
}
