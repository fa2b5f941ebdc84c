// Stand-in for Unity's UI module (UnityEngine.UI: Graphic, Image, Text, Button, Slider) and UnityEngine.Events.UnityEvent.
// Nothing is drawn: the components hold their values for the game and for the example's "show".
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float m_value, m_max = 1f;
        public float maxValue { get => m_max; set { m_max = value; this.value = m_value; } }
        public float value { get => m_value; set => m_value = Mathf.Clamp(value, 0f, m_max); }
    }
}
