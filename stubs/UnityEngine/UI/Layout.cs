// Stand-in for the Unity engine: UnityEngine.UI layout groups, LayoutElement, and UnityEngine.RectOffset.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left, m_Right, m_Top, m_Bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Sizes and values a layout group reads for its child instead of the child's own rect.</summary>
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_PreferredWidth = -1f, m_PreferredHeight = -1f;

        public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    /// <summary>
    /// Places its active children (those not ignoring layout) at the end of each frame, as Unity's
    /// layout rebuild does before drawing.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var rt = transform.GetChild(i) as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                    var le = Element(rt);
                    if (le != null && le.ignoreLayout) continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        // GetComponents looks up without making a blank one on placeholder objects.
        protected static LayoutElement Element(RectTransform rt)
        {
            var found = rt.GetComponents<LayoutElement>();
            return found.Length > 0 ? found[0] : null;
        }

        protected void LateUpdate()
        {
            if (rectTransform != null)
                SetLayout();
        }

        protected abstract void SetLayout();

        /// <summary>Puts a child's rect at (x, y) from the group's top-left corner, size w x h.</summary>
        protected void SetChildAlongAxes(RectTransform child, float x, float y, float w, float h)
        {
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            child.sizeDelta = new Vector2(w, h);
            child.anchoredPosition = new Vector2(x + w * child.pivot.x, -y - h * (1f - child.pivot.y));
        }

        /// <summary>Where a block of the given size starts along an axis, per childAlignment (0 left/upper, 0.5 centre, 1 right/lower).</summary>
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float available = rectTransform.rect.size[axis] - (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
            float surplus = available - requiredSpaceWithoutPadding;
            int a = (int)m_ChildAlignment;
            float alignment = axis == 0 ? (a % 3) * 0.5f : (a / 3) * 0.5f;
            return (axis == 0 ? m_Padding.left : m_Padding.top) + surplus * alignment;
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        /// <summary>Fills rows left to right from the top, as many cells a row as the width holds.</summary>
        protected override void SetLayout()
        {
            var children = rectChildren;
            if (children.Count == 0) return;
            float width = rectTransform.rect.width - m_Padding.horizontal;
            int columns = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            columns = Mathf.Min(columns, children.Count);
            // All rows count towards the vertical alignment here, while Unity caps the row count
            // at the rows the height can hold, so an overflowing grid lines up differently.
            int rows = Mathf.CeilToInt(children.Count / (float)columns);
            float startX = GetStartOffset(0, columns * m_CellSize.x + (columns - 1) * m_Spacing.x);
            float startY = GetStartOffset(1, rows * m_CellSize.y + (rows - 1) * m_Spacing.y);
            for (int i = 0; i < children.Count; i++)
                SetChildAlongAxes(children[i], startX + (i % columns) * (m_CellSize.x + m_Spacing.x),
                    startY + (i / columns) * (m_CellSize.y + m_Spacing.y), m_CellSize.x, m_CellSize.y);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        /// <summary>Lines the children up along one axis at their own (or LayoutElement preferred) sizes.</summary>
        protected void SetLayoutAlongAxis(int axis)
        {
            var children = rectChildren;
            if (children.Count == 0) return;
            var sizes = new List<Vector2>();
            float total = -m_Spacing;
            foreach (var child in children)
            {
                // Without a LayoutElement preferred size the child's current rect size is used,
                // while Unity asks every layout element on the child, such as Text or Image, for
                // min and preferred sizes.
                Vector2 size = child.rect.size;
                var le = Element(child);
                if (le != null && le.preferredWidth >= 0f) size.x = le.preferredWidth;
                if (le != null && le.preferredHeight >= 0f) size.y = le.preferredHeight;
                sizes.Add(size);
                total += size[axis] + m_Spacing;
            }
            float pos = GetStartOffset(axis, total);
            for (int i = 0; i < children.Count; i++)
            {
                Vector2 size = sizes[i];
                // Children are never resized or stretched, and leftover space along the axis is
                // never shared out, unlike Unity's child control and force-expand options, so each
                // child keeps its own or preferred size.
                float across = GetStartOffset(1 - axis, size[1 - axis]);
                if (axis == 0) SetChildAlongAxes(children[i], pos, across, size.x, size.y);
                else SetChildAlongAxes(children[i], across, pos, size.x, size.y);
                pos += size[axis] + m_Spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override void SetLayout() { SetLayoutAlongAxis(1); }
    }
}
