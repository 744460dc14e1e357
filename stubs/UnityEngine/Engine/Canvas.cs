// Stand-in for the Unity engine: Canvas, RenderMode, Font and TextAnchor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    /// <summary>
    /// The root of a UI tree. A root canvas in screen space drives its own RectTransform as Unity
    /// does: the screen's size divided by the scale factor and, in ScreenSpaceCamera, placed
    /// planeDistance in front of its camera and scaled to fill the camera's view.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private bool m_PixelPerfect;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;
        [NonSerialized] private float m_ScaleFactor = 1f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; UpdateRootRect(); } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; UpdateRootRect(); } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; UpdateRootRect(); } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.0001f, value); UpdateRootRect(); }
        }

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform != null ? transform.parent : null;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform != null ? transform.parent : null; t != null; t = t.parent)
                {
                    var found = t.GetComponents<Canvas>();
                    if (found.Length > 0) root = found[0];
                }
                return root;
            }
        }

        /// <summary>
        /// This runs only when renderMode, worldCamera, planeDistance or scaleFactor is set, so a
        /// later change of screen size or camera leaves the rect as it was, while Unity keeps a
        /// root canvas fitted to the screen and camera as they change.
        /// </summary>
        private void UpdateRootRect()
        {
            var rt = transform as RectTransform;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas)
                return;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
            Camera cam = m_Camera;
            if (m_RenderMode == RenderMode.ScreenSpaceCamera && cam != null)
            {
                Transform ct = cam.transform;
                float distance = m_PlaneDistance;
                float worldHeight = cam.orthographic ? cam.orthographicSize * 2f
                    : 2f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float s = worldHeight * m_ScaleFactor / Screen.height;
                rt.position = ct.position + ct.forward * distance;
                rt.rotation = ct.rotation;
                Vector3 parentScale = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
                rt.localScale = new Vector3(s / parentScale.x, s / parentScale.y, s / parentScale.z);
            }
            else
            {
                rt.localScale = Vector3.one * m_ScaleFactor;
                if (rt.parent == null)
                    rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
        }
    }

    /// <summary>A font asset. No glyphs are rasterised; the characters asked for are recorded.</summary>
    public sealed class Font : Object
    {
        [NonSerialized] private HashSet<char> m_Requested;

        public Font() { }
        public Font(string name) { this.name = name; }

        public void RequestCharactersInTexture(string characters, int size = 0)
        {
            if (characters == null) return;
            if (m_Requested == null) m_Requested = new HashSet<char>();
            m_Requested.UnionWith(characters);
        }
    }
}
