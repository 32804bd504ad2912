/*
 * Options panel that edits the quality, sound and additional-environment settings held in
 * wboglobal.GData. Start copies the stored values into the dropdowns and applies them.
 * OnPressApply reads the dropdowns, applies and saves each setting, then hides the panel, while
 * Cancel only hides it. Each OnSelect handler writes its field, calls Save and applies the effect
 * at once. InitOptions applies the stored quality and sound without any UI. A lazily cached static
 * flag mirrors the environment setting and raises onAdditionalEnviromentChanged when it changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using dorveno;


namespace UI
{
    public class OptionsDlg : MonoBehaviour
    {
        public Dropdown m_renderQualityList;
        public Dropdown m_regionList;
        public Dropdown m_soundList;
        public Dropdown m_enviromentList;

        public Transform m_controlsDlg;
        public Transform m_optionsDlg;

        public Toggle m_showFps;

        private int m_clickcounter;

        /// <summary>
        /// A value of 0 in GData.m_AdditionalEnv means on, and anything else means off. The getter
        /// reads GData only while the cache is null, so later GData edits reach it only through the
        /// setter.
        /// </summary>
        public static bool AdditionalEnviromentIsOn
        {
            get
            {
                if (m_additionalEnviromentIsOn == null)
                {
                    m_additionalEnviromentIsOn = wboglobal.GData.m_AdditionalEnv == 0 ? true : false;
                }

                return (bool)m_additionalEnviromentIsOn;
            }
            // Fires on the first assignment while the cache is null, even if the value matches the
            // setting, and afterwards only on a real change. For example, null→true fires,
            // true→true does not, and true→false fires.
            private set
            {
                if (m_additionalEnviromentIsOn == null)
                {
                    FireOnAdditionalEnviromentChanged(value);
                }

                if (m_additionalEnviromentIsOn != null && m_additionalEnviromentIsOn != value)
                {
                    FireOnAdditionalEnviromentChanged(value);
                }

                m_additionalEnviromentIsOn = value;
            }
        }
        /// <summary>
        /// Null means not yet loaded from GData.
        /// </summary>
        private static bool? m_additionalEnviromentIsOn = null;

        /// <summary>
        /// Static, so subscribers stay attached independently of any dialog instance.
        /// </summary>
        public static Action<bool> onAdditionalEnviromentChanged = null;
        private static void FireOnAdditionalEnviromentChanged(bool value)
        {
            if(onAdditionalEnviromentChanged != null)
            {
                onAdditionalEnviromentChanged(value);
            }
        }
        
        /// <summary>
        /// The FPS toggle is stored in PlayerPrefs as 1 or 0, not in GData. Each following handler
        /// calls GData.Save on its own.
        /// </summary>
        public void OnPressApply()
        {
            PlayerPrefs.SetInt("show_fps", m_showFps.isOn ? 1 : 0);

            OnSelectRegion(m_regionList.value);
            OnSelectRenderQuality(m_renderQualityList.value);
            OnSelectAdditionalEnviroment(m_enviromentList.value);
            
            OnSelectSound(m_soundList.value);
            gameObject.SetActive(false);           
        }

        public void OnPressCancel()
        {
            gameObject.SetActive(false);
        }

        public void OnOpenControlsDlg()
        {
            m_controlsDlg.gameObject.SetActive(true);
            m_optionsDlg.gameObject.SetActive(false);
        }


        public void OnCloseControlsDlg()
        {
            m_controlsDlg.gameObject.SetActive(false);
            m_optionsDlg.gameObject.SetActive(true);
        }

        public void OnEnableDevMove()
        {
            m_regionList.interactable = true;
        }

        public void OnPressHelp()
        {
        }

        public void OnSelectRegion(int iItem)
        {
        }

        /// <summary>
        /// The same index is both the level GameCamera watches in GData and Unity's quality index.
        /// The dropdown order must therefore match the project's quality levels.
        /// </summary>
        public void OnSelectRenderQuality(int iItem)
        {
            wboglobal.GData.m_qualityLevel = iItem;
            wboglobal.GData.Save();

            QualitySettings.SetQualityLevel(iItem);
        }

        /// <summary>
        /// 0 means sound on; any other value mutes and pauses the global AudioListener.
        /// </summary>
        public void OnSelectSound(int iItem)
        {
            wboglobal.GData.m_sound = iItem;
            wboglobal.GData.Save();

            if (iItem == 0)
            {
                AudioListener.volume = 1f;
                AudioListener.pause = false;
            }
            else
            {
                AudioListener.volume = 0f;
                AudioListener.pause = true;
            }
        }

        /// <summary>
        /// Goes through the static property, so this can raise onAdditionalEnviromentChanged.
        /// </summary>
        public void OnSelectAdditionalEnviroment(int iItem)
        {
            wboglobal.GData.m_AdditionalEnv = iItem;
            wboglobal.GData.Save();
            AdditionalEnviromentIsOn = iItem == 0 ? true : false;
        }

        void Awake()
        { 
        }

        /// <summary>
        /// Each dropdown is set before its handler runs, so the shown value and the applied state
        /// agree. Each handler also saves GData again.
        /// </summary>
        void Start()
        {
            m_controlsDlg.gameObject.SetActive(false);
            m_optionsDlg.gameObject.SetActive(true);     

            int value = wboglobal.GData.m_qualityLevel;
            m_renderQualityList.value = value;
            OnSelectRenderQuality(value);

            value = wboglobal.GData.m_sound;
            m_soundList.value = value;
            OnSelectSound(value);

            value = wboglobal.GData.m_AdditionalEnv;
            m_enviromentList.value = value;
            OnSelectAdditionalEnviroment(value);
        }

        void Update()
        {  
        }

        /// <summary>
        /// Writes the stored quality level back unchanged, saves and applies it. The sound branch
        /// repeats OnSelectSound's mapping without saving.
        /// </summary>
        public static void InitOptions()
        {
            int value = wboglobal.GData.m_qualityLevel;
            wboglobal.GData.m_qualityLevel = value;
            wboglobal.GData.Save();
            QualitySettings.SetQualityLevel(value);



            value = wboglobal.GData.m_sound;
            if (value == 0)
            {
                AudioListener.volume = 1f;
                AudioListener.pause = false;
            }
            else
            {
                AudioListener.volume = 0f;
                AudioListener.pause = true;
            }
        }
    };
};
