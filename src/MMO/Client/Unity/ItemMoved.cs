/*
 * Holds one item's server-side position, velocity, id, type and move flag. The parameterless
 * constructor fills in zeros, an empty id and false.
 */
using UnityEngine;

namespace MMO.Client.Unity
{
	public class ItemMoved : MonoBehaviour
	{
		public string m_itemId;
		public byte m_itemType;
		public float m_fSvPosX;
		public float m_fSvPosY;
		public float m_fSvVelX;
		public float m_fSvVelY;

		public bool m_bMove;

		public ItemMoved()
			: this(0, string.Empty, 0f, 0f, 0f, 0f, false)
		{ }

		public ItemMoved(byte itemType, string itemId, float x, float y, float vx, float vy, bool move)
		{
			m_itemId = itemId;
			m_itemType = itemType;
			m_fSvPosX = x;
			m_fSvPosY = y;
			m_fSvVelX = vx;
			m_fSvVelY = vy;
			m_bMove = move;
		}
	}
}
