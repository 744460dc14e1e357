// Stand-in for the Unity engine: UnityEngine.UI BaseMeshEffect, Shadow, Outline and Mask.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Changes the mesh of the Graphic beside it when that graphic rebuilds.</summary>
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic
        {
            get { var g = GetComponents<Graphic>(); return g.Length > 0 ? g[0] : null; }
        }

        protected override void OnEnable()
        {
            if (graphic != null) graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null) graphic.SetVerticesDirty();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Adds a copy of the mesh under it, moved by effectDistance and tinted effectColor.</summary>
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }

        /// <summary>Copies verts[start..end) to the end of the list, offset by (x, y) and recoloured.</summary>
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; ++i)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);
                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;
                Color32 c = color;
                if (m_UseGraphicAlpha)
                    c.a = (byte)(c.a * verts[i].color.a / 255);
                vt.color = c;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    /// <summary>Four shadows, one at each diagonal of effectDistance.</summary>
    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int start = 0, end = verts.Count;
            foreach (var d in new[] { new Vector2(1f, 1f), new Vector2(1f, -1f), new Vector2(-1f, 1f), new Vector2(-1f, -1f) })
            {
                ApplyShadow(verts, effectColor, start, end, effectDistance.x * d.x, effectDistance.y * d.y);
                start = end;
                end = verts.Count;
            }
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    /// <summary>Clips its children to its rect when drawn; holds whether its own graphic shows.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}
