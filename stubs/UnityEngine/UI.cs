// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Dropdown,
// ScrollRect) and its events (UnityEngine.Events: UnityAction, UnityEvent). Nothing is drawn: the
// components hold the state the scripts set and read; the host taps a Button with Click().
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // A list field, so Instantiate copies the listeners with the component.
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : Behaviour
    {
        Image m_Image;
        public bool interactable { get; set; } = true;
        // The Image on the same object unless one was set.
        public Image image { get { return m_Image ? m_Image : GetComponent<Image>(); } set { m_Image = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A tap from the host: like Unity's pointer click, it fires only on an active, interactable button.
        public void Click() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Dropdown : Selectable
    {
        public int value { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool inertia { get; set; } = true;
        public float elasticity { get; set; } = 0.1f;
    }
}
