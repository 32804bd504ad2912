using UnityEngine;

namespace wbotanklist
{
    /// <summary>
    /// Tank selection screen ("selectcharacter"). The screen's script is not part of these files;
    /// btnstarterkit only looks it up.
    /// </summary>
    public class scene_tankselector : MonoBehaviour
    {
    }
}
