// Stand-in for the Unity engine: UnityEngine.EventSystems EventSystem and the input modules.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps the selected object and the pointer the input module reported last. The headless
    /// player is the input module: it builds a PointerEventData on EventSystem.current and calls
    /// the handlers of the object it presses.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        internal PointerEventData m_LastPointer;

        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                var previous = m_CurrentSelected;
                // In this stub the field changes before the deselect handlers run, so OnDeselect
                // already sees the new object in currentSelectedGameObject. Unity runs deselect
                // first and only then assigns.
                m_CurrentSelected = selected;
                if (previous != null)
                    foreach (var b in previous.GetComponents<MonoBehaviour>())
                        if (b is IDeselectHandler h && b.isActiveAndEnabled)
                            h.OnDeselect(pointer);
                if (selected != null)
                    foreach (var b in selected.GetComponents<MonoBehaviour>())
                        if (b is ISelectHandler h && b.isActiveAndEnabled)
                            h.OnSelect(pointer);
            }
            m_SelectionGuard = false;
        }

        /// <summary>Whether the pointer last reported to this event system is over a UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>
        /// This stub ignores pointerId and reads the last pointer the headless player reported for
        /// every id, unlike Unity, which asks the current input module about that pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return m_LastPointer != null && m_LastPointer.pointerEnter != null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_EventSystems.Contains(this))
                m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }
    }

    public abstract class PointerInputModule : BaseInputModule { }

    public class StandaloneInputModule : PointerInputModule { }

    public class TouchInputModule : PointerInputModule { }
}
