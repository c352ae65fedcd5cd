// Plain stand-in for Unity's UI Image, UnityEvent and the event system (EventSystem, PointerEventData, pointer handlers).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>A UI image on a RectTransform; holds its colour and sprite.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Image : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Sprite m_Sprite;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}

namespace UnityEngine.Events
{
    /// <summary>An event whose listeners the scene would bind; the scene is not here and the code adds none, so Invoke calls nothing.</summary>
    [Serializable]
    public class UnityEvent
    {
        public void Invoke() { }
    }

    /// <summary>An event with one argument; as UnityEvent, Invoke calls nothing.</summary>
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        public void Invoke(T0 arg0) { }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Marks a pointer event handler.</summary>
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>The scene's event system; nothing is under the pointer here, so raycasts find nothing.</summary>
    public class EventSystem : MonoBehaviour
    {
        static EventSystem _current;

        /// <summary>The event system of the scene (made on first use, as a scene would hold one).</summary>
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    _current = go.AddComponent<EventSystem>();
                }
                return _current;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    /// <summary>Data of a pointer event.</summary>
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    /// <summary>One hit of a raycast.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
