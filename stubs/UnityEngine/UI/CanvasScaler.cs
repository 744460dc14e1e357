// Stand-in for the Unity engine: UnityEngine.UI CanvasScaler, GraphicRaycaster and DefaultControls.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Each frame works out the scale factor of the root canvas it sits on from the screen size.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] protected float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            // World-space canvases are left untouched here, while Unity still sets their scale
            // factor from the dynamic pixels per unit and passes on the reference pixels per unit.
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
                return;
            float scale = m_ScaleFactor;
            // ConstantPhysicalSize keeps the fixed scaleFactor here, as ConstantPixelSize does,
            // while Unity works that mode's scale out from the screen DPI.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                Vector2 screen = new Vector2(Screen.width, Screen.height);
                float sx = screen.x / m_ReferenceResolution.x, sy = screen.y / m_ReferenceResolution.y;
                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.MatchWidthOrHeight:
                        scale = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(sx, 2f), Mathf.Log(sy, 2f), m_MatchWidthOrHeight));
                        break;
                    case ScreenMatchMode.Expand:
                        scale = Mathf.Min(sx, sy);
                        break;
                    case ScreenMatchMode.Shrink:
                        scale = Mathf.Max(sx, sy);
                        break;
                }
            }
            canvas.scaleFactor = scale;
            canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
        }
    }

    /// <summary>Finds the UI graphics under a screen point; holds its settings (the player picks objects by path).</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] private bool m_IgnoreReversedGraphics = true;

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }

        public override Camera eventCamera
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    return null;
                // A ScreenSpaceCamera canvas with no worldCamera gets Camera.main here, while
                // Unity's GraphicRaycaster returns null for it.
                return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }
    }

    /// <summary>Builds the default UI objects the editor's GameObject/UI menu makes.</summary>
    public static class DefaultControls
    {
        public struct Resources
        {
            public Sprite standard;
            public Sprite background;
            public Sprite knob;
            public Sprite mask;
        }

        private static readonly Vector2 s_ImageElementSize = new Vector2(100f, 100f);

        public static GameObject CreateImage(Resources resources)
        {
            var go = new GameObject("Image");
            var rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = s_ImageElementSize;
            go.AddComponent<Image>();
            return go;
        }
    }
}
