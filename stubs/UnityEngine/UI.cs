// Stand-in for the Unity engine's UI (Graphic, Image, Text, Selectable, Button, Slider) and EventSystem:
// plain state that the scripts set and the host shows.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float current;

        /// <summary>Raised when value changes, as the scene's wiring of a Unity slider is.</summary>
        public event Action<float> onValueChanged;

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged?.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() => current = this;

        /// <summary>Whether a pointer is over a UI object; this host has no pointer, so never.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => false;
    }
}
