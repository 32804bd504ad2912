/*
 * Mirrors SimpleElement objects onto a UI minimap. Each element gets a marker instantiated from
 * the prefab chosen by its m_eType, parented under the layer given by m_iLayerId and tinted by its
 * color. Markers are kept in a dictionary keyed by element: OnEnableTile creates or shows them,
 * OnDisableTile hides them, OnDestroyTile removes them, and UpdatePos or RebuildMap repositions
 * them. SetPos turns world x/z into grid cells and mirrors them for team 1. ClickToBigMap toggles
 * between a corner view and a doubled, centred view that pauses the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using dorveno;

namespace UI.MiniMap
{
    public class View: MonoBehaviour
    {
        /// <summary>
        /// Indexed by (int)tile.m_eType when a marker is first created.
        /// </summary>
        public RectTransform[] m_arPrefabs;
        /// <summary>
        /// UI units per map cell; SetPos multiplies cell coordinates by this.
        /// </summary>
        public int m_iCellSize  = 10;
        /// <summary>
        /// Indexed by tile.m_iLayerId to choose the marker's parent.
        /// </summary>
        public RectTransform[] m_layers;
        /// <summary>
        /// OnDestroyTile removes the entry with its element.
        /// </summary>
        private Dictionary<SimpleElement, TileInfo> m_arTiles = new Dictionary<SimpleElement, TileInfo>();
        public CanvasScaler m_scaler;



        
        /// <summary>
        /// A value of 1 makes SetPos mirror both axes; any other value leaves them unchanged.
        /// </summary>
        private int     m_iTeam = 0;


        private RectTransform   m_minimapRect;
        /// <summary>
        /// True while the map sits in the corner; ClickToBigMap flips it.
        /// </summary>
        private bool m_smallMap = true;
        /// <summary>
        /// Image colour read in Awake and restored when the big map closes.
        /// </summary>
        private Color m_smallColor;

        void Awake()
        {
            m_minimapRect = GetComponent<RectTransform>();
            m_smallColor = GetComponent<Image>().color;
        }

        /// <summary>
        /// The first call for an element builds and positions its marker. Later calls only
        /// reactivate the existing marker without repositioning it, so a moved element also needs
        /// UpdatePos.
        /// </summary>
        public void OnEnableTile(SimpleElement tile)
        {
            TileInfo tileinfo;
            if(!m_arTiles.TryGetValue(tile, out tileinfo))
            {
                tileinfo = new TileInfo();
                m_arTiles.Add(tile, tileinfo);



                tileinfo.m_element = Instantiate(m_arPrefabs[(int)tile.m_eType]);
                tileinfo.m_element.SetParent(m_layers[tile.m_iLayerId], false);

                // Forces unit scale whatever scale the prefab had.
                tileinfo.m_element.transform.localScale = Vector3.one;

                if (tileinfo.m_element.GetComponent<Image>() != null)
                {
                    // Colours multiply component by component, so a white prefab takes the
                    // element's colour exactly. For example, (1,0.5,1,1) times (0,1,1,1) gives
                    // (0,0.5,1,1).
                    tileinfo.m_element.GetComponent<Image>().color = tileinfo.m_element.GetComponent<Image>().color * tile.m_color;
                }

                SetPos(tile, tileinfo);
            }
            else if(tileinfo.m_element != null)
            {
                tileinfo.m_element.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the marker but keeps its entry, so a later OnEnableTile reuses it.
        /// </summary>
        public void OnDisableTile(SimpleElement tile)
        {
            TileInfo tileinfo;
            if(m_arTiles.TryGetValue(tile, out tileinfo) && tileinfo.m_element != null)
            {
                tileinfo.m_element.gameObject.SetActive(false);
            }
        }

        public void OnDestroyTile(SimpleElement tile)
        {
            TileInfo tileinfo;
            if(m_arTiles.TryGetValue(tile, out tileinfo) && tileinfo.m_element != null)
            {
                Destroy(tileinfo.m_element.gameObject);
            }
            // The entry is removed even if its marker was already gone, so a later OnEnableTile
            // builds a fresh one.
            m_arTiles.Remove(tile);
        }

        /// <summary>
        /// Changing team repositions every marker already on the map.
        /// </summary>
        public void SetTeam(int iTeam)
        {
            m_iTeam = iTeam;
            RebuildMap();
        }

        public void RebuildMap()
        {
            foreach (var entry in m_arTiles)
            {
                SetPos(entry.Key, entry.Value);
            }
        }

        public void UpdatePos(SimpleElement tile)
        {
            TileInfo tileinfo;
            if (m_arTiles.TryGetValue(tile, out tileinfo))
            {
                SetPos(tile, tileinfo);
            }
        }


        /// <summary>
        /// Division and int cast truncate toward zero. With cellSize 2 and a position at x 5, z 9,
        /// the cell is x=2, y=4. With team 1 on a 10x10 map this becomes x=7, y=5, and with
        /// m_iCellSize 10 the marker sits at (50, -70). World z therefore runs rightward and world
        /// x downward on the minimap.
        /// </summary>
        void SetPos(SimpleElement tile, TileInfo tileInfo)
        {
            int x = (int)(tile.transform.position.x / dorveno.game.map.cellSize);
            int y = (int)(tile.transform.position.z / dorveno.game.map.cellSize);


            if (m_iTeam == 1)
            {
                y = (dorveno.game.map.height - y - 1);
                x = (dorveno.game.map.width - x - 1);
            }


            tileInfo.m_element.localPosition = new Vector3(y * m_iCellSize, -x * m_iCellSize, 0f);
        }

        /// <summary>
        /// Uses the same cell mapping as SetPos with double spacing. It also multiplies the
        /// marker's current scale by 2, so each call doubles it again.
        /// </summary>
        void SetPosX2(SimpleElement tile, TileInfo tileInfo)
        {
            int x = (int)(tile.transform.position.x / dorveno.game.map.cellSize);
            int y = (int)(tile.transform.position.z / dorveno.game.map.cellSize);


            if (m_iTeam == 1)
            {
                y = (dorveno.game.map.height - y - 1);
                x = (dorveno.game.map.width - x - 1);
            }


            tileInfo.m_element.localPosition = new Vector3(y * m_iCellSize*2, -x * m_iCellSize*2, 0f);
            tileInfo.m_element.localScale = tileInfo.m_element.localScale * 2;
        }



        /// <summary>
        /// Opening sets timeScale to 0, which halts anything driven by scaled time. The pivot moves
        /// to the centre before the scale doubles, then the rect is placed at screen centre on a
        /// black background. Closing restores timeScale 1, unit scale, a top-left pivot at the
        /// screen's top-left corner and the saved colour.
        /// </summary>
        public void ClickToBigMap()
        {

            if (m_smallMap)
            {
                Time.timeScale = 0f;
                m_minimapRect.pivot = new Vector2(0.5f, 0.5f);
                transform.localScale *= 2;




                GetComponent<Image>().color = Color.black;



                m_minimapRect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);


                m_smallMap = false;
            }
            else
            {
                Time.timeScale = 1f;
                m_minimapRect.pivot = new Vector2(0f, 1f);
                transform.localScale = Vector3.one;


                GetComponent<Image>().color = m_smallColor;


                m_minimapRect.position = new Vector3(0, Screen.height, 0f);

                m_smallMap = true;
            }
            
        }

        
    };
};
