// Stand-in for Unity's UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events).
// Not Unity's code: written from what the scripts call. Nothing is drawn; the widgets keep their
// state, a Button's click runs its listeners, and scene-wired (persistent) listeners are copied by
// Instantiate the way Unity serializes them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public bool m_HasArgument;
        public string m_StringArgument;
        public int m_IntArgument;
        public bool m_BoolArgument;
        public int m_ArgumentKind;

        internal void Invoke()
        {
            if (m_Target == null)
                return;
            object arg = m_ArgumentKind == 1 ? (object)m_StringArgument : m_ArgumentKind == 2 ? (object)m_IntArgument : m_BoolArgument;
            Type[] types = m_HasArgument ? new[] { arg.GetType() } : new Type[0];
            MethodInfo m = m_Target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
            try
            {
                m.Invoke(m_Target, m_HasArgument ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Engine.LogException(e.InnerException);
            }
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }

        /// <summary>Wires a call the way a scene file holds it (the start program builds scenes with it).</summary>
        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name });
        }

        public void AddPersistentListener(UnityAction<string> call, string argument)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name, m_HasArgument = true, m_ArgumentKind = 1, m_StringArgument = argument });
        }

        public void AddPersistentListener(UnityAction<int> call, int argument)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name, m_HasArgument = true, m_ArgumentKind = 2, m_IntArgument = argument });
        }

        public void AddPersistentListener(UnityAction<bool> call, bool argument)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name, m_HasArgument = true, m_ArgumentKind = 3, m_BoolArgument = argument });
        }

        public void Invoke()
        {
            foreach (PersistentCall p in m_PersistentCalls.ToArray())
                p.Invoke();
            foreach (UnityAction a in m_calls.ToArray())
            {
                try { a(); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        GameObject m_CurrentSelected;

        /// <summary>The UI object last pressed (Selectable.OnPointerDown selects it); a press elsewhere clears it.</summary>
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public void SetSelectedGameObject(GameObject selected) { m_CurrentSelected = selected; }

        protected override void OnEnable() { current = this; }

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
        }
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is not stored.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public int pointerId { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;
        [SerializeField] Sprite m_Highlighted, m_Pressed, m_Disabled;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public SpriteState spriteState
        {
            get { return new SpriteState { highlightedSprite = m_Highlighted, pressedSprite = m_Pressed, disabledSprite = m_Disabled }; }
            set { m_Highlighted = value.highlightedSprite; m_Pressed = value.pressedSprite; m_Disabled = value.disabledSprite; }
        }

        /// <summary>The target graphic as an Image; the editor sets it to the button's own Image.</summary>
        public Image image
        {
            get { return (targetGraphic as Image) ?? GetComponent<Image>(); }
            set { targetGraphic = value; }
        }

        /// <summary>
        /// Only the widget's own flag counts here, while Unity also requires every enclosing
        /// CanvasGroup to allow interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        /// <summary>A press selects the widget, as Unity selects a clicked button.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A click reaches the listeners only while the button is active and interactable, as in Unity.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain field: setting it raises no value-changed event and touches no toggle group,
        /// unlike Unity's isOn setter.
        /// </summary>
        public bool isOn;
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        /// <summary>
        /// A plain field: unlike Unity's Dropdown.value setter, setting it neither clamps to the
        /// option range nor raises a value-changed event.
        /// </summary>
        public int value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();

        public List<OptionData> options { get { return m_Options; } }

        public void AddOptions(List<string> options)
        {
            foreach (string o in options)
                m_Options.Add(new OptionData { text = o });
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field: unlike Unity's Slider.value, it is not clamped to a minimum and maximum,
        /// and setting it raises no value-changed event.
        /// </summary>
        public float value;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public class CanvasScaler : UIBehaviour { }
}
