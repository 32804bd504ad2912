using UnityEngine;

namespace UI.MiniMap
{
    /// <summary>
    /// View's marker made for one SimpleElement.
    /// </summary>
    public class TileInfo
    {
        public RectTransform m_element;
    }
}
