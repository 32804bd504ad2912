using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The menus' and battle's button type; the scripts use only what Button offers.
    /// </summary>
    public class ButtonContentAnimator : Button
    {
    }
}
