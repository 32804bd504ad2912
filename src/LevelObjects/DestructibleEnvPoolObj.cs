/*
 * Keeps destructible scenery switched on only near the player, using a 100 by 100 grid of 10-unit
 * cells on x and z. Objects add themselves to the cell under their position. A 0.3-second job then
 * enables cells within 4 cells of the player's cell and hides previously enabled ones that fell
 * out of that square. Each Update also measures frame rate over half-second intervals. Slow
 * intervals raise a lag level that only goes up and thins out how many cells get enabled. A lag
 * spike hides everything; once frame rate has recovered, RestoreEnviroment lights the ring just
 * outside the view square and hands back to the job after the player has moved far enough.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UI;

namespace LevelObjects
{
    public class DestructibleEnvPoolObj : MonoBehaviour
    {
        /// <summary>
        /// A grid slot holding every registered object whose position fell in it. The x and y
        /// fields repeat the slot's own indices so distance checks can use them.
        /// </summary>
        protected class Cell
        {
            public int x;
            public int y;
            public List<DestructibleEnv> m_arObjects;

            /// <summary>
            /// Set once, when the cell is first put into m_arActiveCells, and not cleared, so that
            /// list holds each cell that ever received an object exactly once.
            /// </summary>
            public bool m_bIsActive;
        }

        private static readonly int iCellSize = 10;
        /// <summary>
        /// Half-width, in cells, of the square treated as on screen. Cells at a distance of 5 to 9
        /// form the ring that RestoreEnviroment fills.
        /// </summary>
        private static readonly int iCameraSize = 5;

        /// <summary>
        /// Indexed by x/10 and z/10, so it covers positions 0 to 999 on both axes.
        /// </summary>
        private Cell[,] m_arAllDestructible = new Cell[100, 100];

        private List<Cell> m_arActiveCells = new List<Cell>();
        /// <summary>
        /// Cells enabled by the last UpdateCells call or by RestoreEnviroment, checked again on the
        /// next UpdateCells call to decide which ones to hide.
        /// </summary>
        private List<Cell> m_arCurrFrameActiveCells = new List<Cell>();
        private LagLevel m_lagLevel;

        private enum LagLevel : byte
        {
            Good = 0,
            Okay,
            Bad,
        }

        /// <summary>
        /// The setter stores a new level only if it is higher, so within this object the level
        /// never drops back toward Good.
        /// </summary>
        private LagLevel CurrentLagLevel
        {
            get { return m_lagLevel; }
            set
            {
                byte newLevel = (byte)value;
                if (newLevel > (byte)m_lagLevel) m_lagLevel = value;
            }
        }

        /// <summary>
        /// Enable every cell at Good, every second one at Okay, every third at Bad. For example, at
        /// Bad the qualifying cells numbered 0, 3, 6 and so on are shown.
        /// </summary>
        private int GetEnableStep
        {
            get
            {
                if (CurrentLagLevel == LagLevel.Okay)
                    return 2;
                if (CurrentLagLevel == LagLevel.Bad)
                    return 3;
                return 1;
            }
        }

        public void Add(DestructibleEnv env)
        {
            // Integer division after truncation: an object at x 37.2, z 81.9 lands in cell [3, 8].
            int x = (int)env.transform.position.x / iCellSize;
            int y = (int)env.transform.position.z / iCellSize;
            Cell cell;
            if (m_arAllDestructible[x, y] == null)
            {
                cell = new Cell();
                m_arAllDestructible[x, y] = cell;
                cell.x = x;
                cell.y = y;
            }
            else
                cell = m_arAllDestructible[x, y];

            if (cell.m_arObjects == null)
                cell.m_arObjects = new List<DestructibleEnv>();

            if (!cell.m_bIsActive)
            {
                m_arActiveCells.Add(cell);
                cell.m_bIsActive = true;
            }

            // The object's list is always created above, so this add cannot hit a null list.
            m_arAllDestructible[x, y].m_arObjects.Add(env);
            env.SetCellPos(x, y);
        }

        /// <summary>
        /// Any failure to find the cell or list is swallowed, and logged only when running in the
        /// editor.
        /// </summary>
        public void Remove(DestructibleEnv env)
        {
            try
            {
                m_arAllDestructible[env.CellPosX, env.CellPosY].m_arObjects.Remove(env);
            }
            catch (Exception ex)
            {
                if (Application.isEditor)
                    Debug.Log(ex.ToString());
            }
        }

        // Use this for initialization
        void Start()
        {
            // Starts the first frame-rate interval. The job runs only if the option is on now;
            // toggling later goes through the event handler.
            m_timeleft = s_updateInterval;
            OptionsDlg.onAdditionalEnviromentChanged += OnAdditionalEnviromentChanged;
            if (!OptionsDlg.AdditionalEnviromentIsOn)
                return;
            
            StartCoroutine(UpdateCellsJob());
        }

        private void Update()
        {
            CheckFrameRate();
        }

        private IEnumerator MakeLag()
        {
            int frames = 60;
            while (frames > 0)
            {
                float[] values = new float[3000000];
                for (int i = 0; i < values.Length; ++i)
                {
                    values[i] = Mathf.Sqrt(i + 1) * Mathf.Sin(0);
                }
                --frames;
                yield return null;
            }
            yield return null;
        }

        public static readonly float s_updateInterval = 0.5f;
        private int m_skipFrames = 10;

        private float m_accum = 0; // FPS accumulated over the interval
        private int m_frames = 0; // Frames drawn over the interval
        private float m_timeleft; // Left time for current interval
        private bool m_wasLag = false;
        private int m_wasLagCooldown = 0;
        private int m_wasLagCooldownValue = 10;

        /// <summary>
        /// Example: at time scale 1, frames of 0.05 s add 20 each, so the interval averages 20 fps.
        /// An average of 8 sets Okay, and 4 sets Bad.
        /// </summary>
        private void CheckFrameRate()
        {
            if (!OptionsDlg.AdditionalEnviromentIsOn)
                return;

            // Ignores the first 10 frames after start, whose deltas would skew the first average.
            if (m_skipFrames > 0)
            {
                --m_skipFrames;
                return;
            }

            m_timeleft -= Time.deltaTime;
            m_accum += (Time.timeScale/Time.deltaTime);
            ++m_frames;

            if (m_timeleft <= 0.0)
            {
                float fps = m_accum / m_frames;
                if (fps < 10)
                {
                    CurrentLagLevel = LagLevel.Okay;
                    if (fps < 5)
                        CurrentLagLevel = LagLevel.Bad;

                    // Only the first slow interval stops the jobs and hides everything. Later slow
                    // intervals just refill the cooldown.
                    if (!m_wasLag)
                    {
                        // Stopping by name only affects coroutines started with the same name as a
                        // string: RestoreEnviroment is; UpdateCellsJob is started from an
                        // IEnumerator and ends itself on m_wasLag.
                        StopCoroutine("RestoreEnviroment");
                        StopCoroutine("UpdateCellsJob");
                        DisableAll();
                        m_wasLag = true;
                    }
                    m_wasLagCooldown = m_wasLagCooldownValue;
                }
                else if (m_wasLag && m_wasLagCooldown <= 0)
                {
                    StartCoroutine("RestoreEnviroment");
                    m_wasLag = false;
                }
                

                if (m_wasLagCooldown > 0)
                    --m_wasLagCooldown;

                m_timeleft = s_updateInterval;
                m_accum = 0;
                m_frames = 0;
            }
        }

        /// <summary>
        /// Re-enables cells in three passes, one frame apart, so the work is spread out. The passes
        /// cover the left band, then the bands above and below, then the right band, of the ring 5
        /// to 9 cells from the player. The current lag step is applied within each pass.
        /// </summary>
        private IEnumerator RestoreEnviroment()
        {
            if (!OptionsDlg.AdditionalEnviromentIsOn)
                yield break;

            Debug.Log("Restore enviroment");
            int step = GetEnableStep;
            int currentStep = 0;
            
            Vector3 vLpPos = dorveno.player.ppositon;
            int xCell = (int)vLpPos.x / iCellSize;
            int yCell = (int)vLpPos.z / iCellSize;

            foreach (Cell cell in m_arActiveCells)
            {
                // Check that cell visible in player screen
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;

                // The first pass keeps only cells in the player's column or to its left. The third
                // pass keeps those in the column or to its right, so a cell in the player's own
                // column can be visited by both.
                if (xdiff > 0)
                    continue;
                else
                {
                    xdiff = (xdiff > 0) ? xdiff : -xdiff;
                    ydiff = (ydiff > 0) ? ydiff : -ydiff;

                    if (xdiff >= iCameraSize &&
                        xdiff < 2 * iCameraSize &&
                        ydiff < 2 * iCameraSize)
                    {
                        if (currentStep % step == 0)
                        {
                            EnabledCell(cell, true);
                            m_arCurrFrameActiveCells.Add(cell);
                        }

                        ++currentStep;
                    }
                }
            }
            yield return null;

            currentStep = 0;
            foreach (Cell cell in m_arActiveCells)
            {
                // Check that cell visible in player screen
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;
                xdiff = (xdiff > 0) ? xdiff : -xdiff;
                ydiff = (ydiff > 0) ? ydiff : -ydiff;

                // The band directly above and below the player, 5 to 9 cells away on y.
                if (xdiff < iCameraSize
                        && ydiff >= iCameraSize
                        && ydiff < 2 * iCameraSize)
                {
                    if (currentStep % step == 0)
                    {
                        EnabledCell(cell, true);
                        m_arCurrFrameActiveCells.Add(cell);
                    }

                    ++currentStep;
                }
            }
            yield return null;

            currentStep = 0;
            foreach (Cell cell in m_arActiveCells)
            {
                // Check that cell visible in player screen
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;

                if (xdiff < 0)
                    continue;
                else
                {
                    xdiff = (xdiff > 0) ? xdiff : -xdiff;
                    ydiff = (ydiff > 0) ? ydiff : -ydiff;

                    if (xdiff >= iCameraSize &&
                        xdiff < 2 * iCameraSize &&
                        ydiff < 2 * iCameraSize)
                    {
                        if (currentStep % step == 0)
                        {
                            EnabledCell(cell, true);
                            m_arCurrFrameActiveCells.Add(cell);
                        }

                        ++currentStep;
                    }
                }
            }
            yield return null;
            // The position is captured once. Once the player has moved more than 50 units (5 cells
            // of 10) from it, normal updates resume.
            Vector3 startPosition = new Vector3(vLpPos.x, vLpPos.y, vLpPos.z);
            float distance = iCameraSize * iCellSize;
            while (true)
            {
                Vector3 currentPosition = dorveno.player.ppositon;
                if (Vector3.Distance(startPosition, currentPosition) > distance)
                {
                    // With m_wasLag already cleared, this restarts UpdateCellsJob when the option
                    // is on, or hides all cells when it is off.
                    OnAdditionalEnviromentChanged(OptionsDlg.AdditionalEnviromentIsOn);
                    yield break;
                }
                yield return null;
            }
        }

        void OnDestroy()
        {
            OptionsDlg.onAdditionalEnviromentChanged -= OnAdditionalEnviromentChanged;
        }

        /// <summary>
        /// Handles the options toggle: on restarts the periodic job, off hides every cell.
        /// </summary>
        void OnAdditionalEnviromentChanged(bool value)
        {
            StopCoroutine(UpdateCellsJob());
            if (value)
                StartCoroutine(UpdateCellsJob());
            else
                DisableAll();
        }

        /// <summary>
        /// Every 0.3 s refreshes cells around the player. It ends itself when the option is turned
        /// off or a lag spike is flagged.
        /// </summary>
        private IEnumerator UpdateCellsJob()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.3f);
                if (!OptionsDlg.AdditionalEnviromentIsOn)
                    yield break;

                if (m_wasLag)
                    yield break;

                UpdateCells();
            }
        }

        /// <summary>
        /// Example: a player at x 123, z 78 is in cell [12, 7], so cells with x from 8 to 16 and y
        /// from 3 to 11 count as visible. Cell [17, 7] is 5 away and is hidden.
        /// </summary>
        private void UpdateCells()
        {
            int EnableStep = GetEnableStep;
            int iCurrStep = 0;

            Vector3 vLpPos = dorveno.player.ppositon;
            int xCell = (int)vLpPos.x / iCellSize;
            int yCell = (int)vLpPos.z / iCellSize;

            // Only cells enabled last time are checked for hiding, so cells lit by
            // RestoreEnviroment are covered too because it adds to the same list.
            foreach (Cell cell in m_arCurrFrameActiveCells)
            {
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;
                xdiff = (xdiff > 0) ? xdiff : -xdiff;
                ydiff = (ydiff > 0) ? ydiff : -ydiff;

                if (xdiff >= iCameraSize || ydiff >= iCameraSize)
                    EnabledCell(cell, false);
            }
            m_arCurrFrameActiveCells.Clear();

            // The step counter advances in m_arActiveCells order, which is the order cells first
            // received an object. That order decides which visible cells are skipped under lag.
            foreach (Cell cell in m_arActiveCells)
            {
                // Check that cell visible in player screen
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;
                xdiff = (xdiff > 0) ? xdiff : -xdiff;
                ydiff = (ydiff > 0) ? ydiff : -ydiff;

                if (xdiff < iCameraSize && ydiff < iCameraSize)
                {
                    if (iCurrStep % EnableStep == 0)
                    {
                        EnabledCell(cell, true);
                        m_arCurrFrameActiveCells.Add(cell);
                    }
                    else
                        EnabledCell(cell, false);
                    ++iCurrStep;
                }
            }
        }

        /// <summary>
        /// Reactivating an object reruns its OnEnable, which restarts its motion routine.
        /// </summary>
        void EnabledCell(Cell cell, bool bEnable)
        {
            foreach (DestructibleEnv env in cell.m_arObjects)
            {
                env.gameObject.SetActive(bEnable);
            }
        }

        /// <summary>
        /// Clears the tracking list first, so the next UpdateCells has nothing stale to hide.
        /// </summary>
        void DisableAll()
        {
            m_arCurrFrameActiveCells.Clear();
            foreach (Cell cell in m_arActiveCells)
                EnabledCell(cell, false);
        }
    }
}
