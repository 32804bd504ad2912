/*
 * Makes an Image alternate between its starting sprite and m_animSprite every half second while
 * the object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


namespace UI
{
    public class AnimateBtn : MonoBehaviour
    {
        public Sprite m_animSprite = null;
        private Sprite m_default = null;

        void Awake()
        {
            // Read once: a button hidden mid-blink comes back showing m_animSprite, not its own.
            m_default = GetComponent<Image>().sprite;
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so the blinking stops while Time.timeScale is 0, for
        /// example while the battle menu is open.
        /// </summary>
        IEnumerator StartAnimateBtn()
        {
            Image img = GetComponent<Image>();
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                img.sprite = m_animSprite;
                yield return new WaitForSeconds(0.5f);
                img.sprite = m_default;
            }
        }
        void OnEnable()
        {
            this.StartCoroutine(StartAnimateBtn());
        }

    }
}
