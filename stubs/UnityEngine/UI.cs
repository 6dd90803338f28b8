// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: the input field and the event system
// that keeps the selected object.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) { listeners.Add(a); }
        public void Invoke(T v) { foreach (var l in listeners.ToArray()) l(v); }
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public class OnChangeEvent : Events.UnityEvent<string> { }
        [NonSerialized] public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";

        /// <summary>Setting a new text fires onValueChanged, as in Unity.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public bool isFocused { get; private set; }
        /// <summary>
        /// Focus is set at once here; Unity's InputField only becomes focused at its next update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
        public void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        void OnEnable() { current = this; }
        public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; }
    }
}
