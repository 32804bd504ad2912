/*
 * Panel behind a joystick with two roles. In edit mode a press moves the joystick to that point.
 * With m_bTapControll, it publishes the held pointer's screen position under m_strName in
 * Joystick's shared values, with z set to 1 while held and 0 after release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils.Joystick
{
    public class JoystickPanel : Button
    {
        public Joystick m_joystick;
        public string m_strName;

        /// <summary>
        /// 设置摇杆位置，只能滑动手指来获取变量(Z = 0 or Z = 1)
        /// </summary>
        public bool m_bTapControll = false;
        bool m_bEdit = false;

        public void SwitchEditMode()
        {
            m_bEdit = !m_bEdit;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!m_bEdit)
            {
                if (m_bTapControll)
                {
                    m_iPointerId = eventData.pointerId;
                    m_bDown = true;
                }
                return;
            }

            // The joystick is moved only while it is not being dragged.
            if (!m_joystick.IsUsing)
            {
                
                m_joystick.transform.position = eventData.position;
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            
        }

        public override void OnPointerExit(PointerEventData eventData)
        {

        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // Any pointer lifting clears the hold, not only the tracked one.
            m_bDown = false;
        }


        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }

        int m_iPointerId = 0;
        bool m_bDown = false;
        public void Update()
        {
            if (!m_bTapControll)
                return;

            // Starting from the stored value keeps the last x and y after release, so only z
            // changes. While held with no matching touch, x and y also stay as they were.
            Vector4 vals = Joystick.GetValue(m_strName);
            if (m_bDown)
            {
                if (m_iPointerId < 0)
                    vals = Input.mousePosition;
                else
                    foreach (Touch info in Input.touches)
                        if (info.fingerId == m_iPointerId)
                            vals = info.position;
                vals.z = 1;
            }
            else
            {
                vals.z = 0;
            }
            // w is always -1 here, unlike the 0 carried by the Vector3 values that Joystick.Update
            // writes.
            vals.w = -1;
            Joystick.SetValue(m_strName, vals);
        }
    }
}
