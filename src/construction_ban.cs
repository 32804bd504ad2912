/*
 * Marks a no-build area. On Start it adds a trigger box collider. On each game mode change it
 * tints its material light red in TowerSetup mode and white otherwise.
 */
using UnityEngine;
using dorveno;

public class construction_ban :MonoBehaviour {

	private game m_game;
	private Material m_material = null;

	private Color m_lightred;

	// Use this for initialization
	void Start () {
		m_game = GameObject.FindObjectOfType<game>();
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		collider.center = Vector3.zero;
		Vector3 size = collider.size;
		// Height forced to 1; the other sides keep the size the collider got when added.
		size.y = 1;
		collider.size = size;
		collider.isTrigger = true;
		// Accessing .material gives this renderer its own copy, so the tint does not reach other
		// objects.
		m_material = GetComponent<MeshRenderer>().material;
		m_lightred = new Color(1.0f,0.65f,0.65f);

		m_game.OnGameModeChange_Event += ChangeGM;
	}

	private void ChangeGM()
	{
		if(m_game.gameMode.Equals(game.GameMode.TowerSetup))
		{
			if(m_material.color != m_lightred)
			{
				m_material.color = m_lightred;
			}
		}
		else if(m_material.color != Color.white)
		{
			m_material.color = Color.white;
		}
	}


}
