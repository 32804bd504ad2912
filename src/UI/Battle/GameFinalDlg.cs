using UnityEngine;

namespace UI.Battle
{
    /// <summary>
    /// Final dialog of a battle; BattleUi only holds a reference to it.
    /// </summary>
    public class GameFinalDlg : MonoBehaviour
    {
    }
}
