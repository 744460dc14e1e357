// Stand-in for the Unity engine: UnityEngine.EventSystems BaseEventData, PointerEventData, RaycastResult.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public bool used { get; private set; }
        public void Use() { used = true; }
        public void Reset() { used = false; }
    }

    /// <summary>What the input module knows of one pointer press, drag and release.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            clickCount = 0;
            useDragThreshold = true;
            // The input module reports this pointer to its event system (IsPointerOverGameObject).
            if (eventSystem != null)
                eventSystem.m_LastPointer = this;
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        public Camera pressEventCamera
        {
            get { return pointerPressRaycast.eventCamera; }
        }
    }

    /// <summary>A hit of a raycast through the UI or the scene, as the event system records it.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public int index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;

        public bool isValid
        {
            get { return module != null && gameObject != null; }
        }

        /// <summary>The camera of the raycaster that made the hit; unset, that of the hit object's root canvas.</summary>
        public Camera eventCamera
        {
            get
            {
                if (module != null) return module.eventCamera;
                Canvas canvas = gameObject != null ? gameObject.GetComponentInParent<Canvas>() : null;
                if (canvas == null) return null;
                canvas = canvas.rootCanvas;
                var raycasters = canvas.GetComponents<BaseRaycaster>();
                if (raycasters.Length > 0) return raycasters[0].eventCamera;
                return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            }
        }

        public void Clear()
        {
            this = default(RaycastResult);
        }
    }
}
