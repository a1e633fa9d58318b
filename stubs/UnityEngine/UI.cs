// Stand-in for UnityEngine.UI (Unity is not on this machine): Graphic, Text, Image, Selectable,
// Button, Toggle, Slider, InputField, ScrollRect, Canvas and the UI "Gradient" effect. They keep
// their values (copied by Instantiate) and raise their events as Unity's do; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// This stub checks only isActiveAndEnabled and has no interactable flag; Unity's
        /// Selectable.IsInteractable also needs its interactable flag set and every parent
        /// CanvasGroup to allow interaction.
        /// </summary>
        public bool IsInteractable() => isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text
        {
            get { return m_Text; }
            set
            {
                // This stub only stores the text, with null kept as an empty string. Unity's
                // InputField setter also applies characterLimit and the line-type rules, and
                // raises onValueChanged, an event this stub does not have.
                string v = value ?? "";
                m_Text = v;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] Vector2 m_Normalized = new Vector2(0f, 1f);
        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { Set(new Vector2(m_Normalized.x, value)); }
        }
        void Set(Vector2 v)
        {
            v = new Vector2(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y));
            m_Normalized = v;
        }
    }

    /// <summary>The "Gradient" mesh effect on cards; only switched on and off.</summary>
    public class Gradient : UIBehaviour { }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
