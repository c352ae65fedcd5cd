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
    /// <summary>
    /// An event whose listeners the scene would bind; the scene is not here and the code adds none.
    /// Invoke calls only the handler that EngineHost.Tap binds while it clicks the tap's button.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        /// <summary>The handler of the tap being delivered to its button; called once.</summary>
        internal static Action _tapListener;

        public void Invoke() { Fire(); }

        internal static void Fire()
        {
            Action listener = _tapListener;
            _tapListener = null;
            if (listener != null) listener();
        }
    }

    /// <summary>An event with one argument; as UnityEvent.</summary>
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        public void Invoke(T0 arg0) { UnityEvent.Fire(); }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Marks a pointer event handler.</summary>
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>The scene's event system; its raycasts hit the box colliders under the pointer.</summary>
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

        /// <summary>The enabled box colliders of active objects under the pointer's position, through the main camera.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Camera camera = Camera.main;
            if (camera == null) return;
            Vector2 point = camera.ScreenToWorldPoint(eventData.position);
            foreach (Object o in World.LiveObjects(typeof(BoxCollider2D), false))
            {
                BoxCollider2D collider = (BoxCollider2D)o;
                if (collider.enabled && collider.Contains(point)) raycastResults.Add(new RaycastResult { gameObject = collider.gameObject });
            }
        }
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
