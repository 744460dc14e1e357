// Stand-in for the Unity engine: UnityEngine.UI Graphic and MaskableGraphic.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds colour, material and raycast state. A change marks the vertices dirty; at the end of
    /// the frame (LateUpdate) an active graphic rebuilds its mesh into a VertexHelper through
    /// OnPopulateMesh and the IMeshModifier components beside it, as Unity's canvas update does.
    /// Nothing is drawn.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        [System.NonSerialized] private bool m_VertsDirty = true;
        [System.NonSerialized] private float m_Alpha = 1f;
        [System.NonSerialized] private VertexHelper m_Mesh;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
            }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // No renderer to animate: the fade lands on its end value.
            m_Alpha = alpha;
        }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            m_VertsDirty = true;
        }

        public virtual void SetLayoutDirty() { }

        public virtual void SetNativeSize() { }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected void LateUpdate()
        {
            if (m_VertsDirty && IsActive())
                Rebuild();
        }

        /// <summary>Builds the mesh now: OnPopulateMesh, then each mesh modifier on this object.</summary>
        public void Rebuild()
        {
            m_VertsDirty = false;
            if (m_Mesh == null)
                m_Mesh = new VertexHelper();
            m_Mesh.Clear();
            OnPopulateMesh(m_Mesh);
            var modifiers = new List<MonoBehaviour>();
            GetComponents(modifiers);
            foreach (var m in modifiers)
                if (m is IMeshModifier mod && m.isActiveAndEnabled)
                    mod.ModifyMesh(m_Mesh);
        }

        /// <summary>The default mesh: one quad over the rect in this graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }
}
