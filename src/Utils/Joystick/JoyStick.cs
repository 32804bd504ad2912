/*
 * On-screen joystick built on a UI Button. Pointer events start and end a drag. Each frame, Update
 * follows that pointer: the mouse for a negative pointer ID, otherwise the touch with the matching
 * finger ID. It moves the stick image and computes Value, whose x and y give direction and whose z
 * is a 0/1 flag. Every frame each joystick writes Value into a static dictionary keyed by m_name;
 * GetValue reads it and JoystickPanel also writes it through SetValue. m_bReturn chooses between a
 * stick that springs back with a proportional value and one held on the rim.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils.Joystick
{
    public class Joystick : Button
    {

        public Image m_stick;
        public string m_name;
        public bool m_bReturn;

        public float m_ZThreshold;
        public bool m_bZBorder;
        /// <summary>
        /// Set on pointer down. OnPointerUp only ends the drag for this same pointer, so a second
        /// finger lifting elsewhere does not release the stick.
        /// </summary>
        private int m_iPointerId = 0;

        /// <summary>
        /// 当前是否在控制摇杆移动中
        /// </summary>
        public bool IsUsing { get { return m_bDown; } }

        #region Value
        /// <summary>
        /// Shared by every joystick and by JoystickPanel. Two objects using the same name overwrite
        /// each other's entry.
        /// </summary>
        private static Dictionary<string, Vector4> s_Values = new Dictionary<string, Vector4>();

        /// <summary>
        /// 当前摇杆值
        /// </summary>
        public static Vector4 GetValue(string name)
        {
            // Unknown names read as zero.
            Vector4 ret;
            if (s_Values.TryGetValue(name, out ret))
                return ret;
            else
                return Vector4.zero;
        }
        public static void SetValue(string name, Vector4 val)
        {
            if (s_Values.ContainsKey(name))
                s_Values[name] = val;
            else
                s_Values.Add(name, val);
        }

        public Vector3 Value { get; private set; }
        #endregion

        bool m_bDown = false;
        /// <summary>
        /// Usable radius in pixels, computed in Start; it stays 1 until then.
        /// </summary>
        float m_fSize = 1f;

        public override void OnPointerDown(PointerEventData eventData)
        {
            bool bInZBorder = false;
            // Without m_bZBorder, a central zone counts as Z: the pointer's distance from the
            // centre divided by the radius is below m_ZThreshold. Example: with radius 100 and
            // threshold 0.3, a press 20 px from the centre gives 0.2, so the stick is not moved.
            if (!m_bZBorder)
            {
                if ((transform.position - (Vector3)eventData.position).magnitude / m_fSize < m_ZThreshold)
                {
                    bInZBorder = true;
                }
            }

            m_bDown = true;
            if (!bInZBorder)
            {
                if (!m_bReturn)
                    m_stick.transform.position = eventData.position;
                else
                {
                    m_stick.transform.position = eventData.position;
                    // In return mode a press puts the stick on the rim, in the direction of the
                    // press, whatever its distance.
                    m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                }
            }
            m_iPointerId = eventData.pointerId;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Without return mode, sliding a finger onto the joystick starts a drag as if it were
            // pressed.
            if (m_bReturn)
                return;
            OnPointerDown(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (m_iPointerId == eventData.pointerId)
                OnEndInteract();
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            var rt = transform as RectTransform;
            var stickRt = m_stick.transform as RectTransform;
            // Half the joystick's diagonal minus a quarter of the stick's diagonal. Example: a
            // 200x200 joystick with an 80x80 stick gives about 141.4 - 28.3 = 113.1.
            m_fSize = rt.sizeDelta.magnitude * 0.5f - stickRt.sizeDelta.magnitude * 0.25f;
            if (!s_Values.ContainsKey(m_name))
                s_Values.Add(m_name, Value);
        }

        void OnEndInteract()
        {
            m_bDown = false;
            if (m_bReturn)
                m_stick.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        public void Update()
        {
            if (m_bDown)
            {
                Vector3 curPos = Vector3.zero;
                // If no touch has the tracked finger ID, curPos stays zero.
                if (m_iPointerId < 0)
                    curPos = Input.mousePosition;
                else
                {
                    //把指定点击的点信息抽出
                    foreach (Touch info in Input.touches)
                    {
                        if (info.fingerId == m_iPointerId)
                            curPos = info.position;
                    }
                }
                bool bInZBorder = false;
                if (!m_bZBorder)
                {
                    if ((transform.position - curPos).magnitude / m_fSize < m_ZThreshold)
                    {
                        bInZBorder = true;
                    }
                }

                if (!bInZBorder)
                {
                    m_stick.transform.position = curPos;
                    if (m_bReturn)
                    {
                        // Return mode clamps the stick to the radius, so Value's length runs from
                        // 0 to 1. Example: with radius 100, a stick at local (30, 40) has length
                        // 50, giving Value (0.3, 0.4).
                        if (m_stick.transform.localPosition.magnitude > m_fSize)
                            m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;

                        Value = m_stick.transform.localPosition.normalized * (m_stick.transform.localPosition.magnitude / m_fSize);
                    }
                    else
                    {
                        // Without return mode the stick always sits on the rim, and Value's length
                        // equals the radius, not 1.
                        m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                        Value = m_stick.transform.localPosition.normalized * m_fSize;
                    }
                }

                // With m_bZBorder, z is 1 once Value is longer than m_ZThreshold. Without it, z is
                // 1 while the pointer is in the central zone, where x and y keep their previous
                // values.
                if (m_bZBorder && Value.magnitude > m_ZThreshold)
                {
                    Value = new Vector3(Value.x, Value.y, 1f);
                }
                else if (!m_bZBorder && bInZBorder)
                {
                    Value = new Vector3(Value.x, Value.y, 1f);
                }
                else
                {
                    Value = new Vector3(Value.x, Value.y, 0f);
                }
            }
            else
            {
                // After release, return mode zeroes Value; otherwise the last direction stays and
                // only z is cleared.
                if (m_bReturn)
                    Value = Vector3.zero;
                else
                    Value = new Vector3(Value.x, Value.y, 0);
            }
            s_Values[m_name] = Value;
        }

    }

}
