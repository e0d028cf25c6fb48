// Stand-in for the Unity engine: UI graphics (Text, Image) and the controls the host clicks (Button, Slider).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Base of UI graphics: a colour and the object's RectTransform (the host gives UI objects one).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        private float m_fillAmount = 1f;
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }

    /// <summary>The host's `click NAME` calls onClick.Invoke().</summary>
    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>Setting value clamps it to min..max and fires onValueChanged when it changes.</summary>
    public class Slider : Behaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        private float m_value;

        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
