// Stand-in of the Unity engine: the UI controls and the event system's pointer handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string shown;
        public Color color;

        public string text
        {
            get => shown;
            set
            {
                if (shown != value)
                {
                    shown = value;
                    Host.Log(gameObject.name + " reads " + value);
                }
            }
        }
    }

    public class Image : Behaviour
    {
        public Color color;
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0f;
        public float maxValue = 1f;

        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (current != clamped)
                {
                    current = clamped;
                    Host.Log(FormattableString.Invariant($"{gameObject.name} at {clamped:0.##}"));
                }
            }
        }
    }

    public class Toggle : Behaviour
    {
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    Host.Log(gameObject.name + (value ? " checked" : " unchecked"));
                }
            }
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        int current;
        public List<OptionData> options = new List<OptionData>();

        public int value
        {
            get => current;
            // Unlike Unity, setting the value here neither refreshes the shown caption nor raises
            // onValueChanged, so RefreshShownValue must be called separately.
            set => current = Math.Max(0, Math.Min(value, options.Count - 1));
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void RefreshShownValue()
        {
            if (options.Count > 0)
            {
                Host.Log(gameObject.name + " shows " + options[current].text + " of " + options.Count);
            }
        }

        /// <summary>
        /// Empty in this stub, while Unity's Hide closes the open option list.
        /// </summary>
        public void Hide()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
