// Stand-in for the Unity engine: the wiring of a placeholder prefab - what its inspector would have linked is made blank on demand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// A prefab here names only its root's components. When it is instantiated, each serialized field of an engine-object
    /// type that is still null gets a blank child carrying that type, as the prefab's wiring would; under such objects a
    /// missing child path (Transform.Find) or a missing concrete component (GetComponent) is made blank too.
    internal static class Placeholders
    {
        const int MaxDepth = 4;

        public static bool CanMake(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t != typeof(Transform);

        static bool CanFill(Type t) => t == typeof(GameObject) || CanMake(t) || t == typeof(Transform);

        public static Transform MakePath(Transform from, string path)
        {
            Transform cur = from;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { cur = cur.m_Parent; if (cur == null) return null; continue; }
                Transform next = cur.FindExisting(part) ?? MakeChild(cur, part, cur.m_GameObject.m_PlaceholderDepth).transform;
                cur = next;
            }
            return cur;
        }

        static GameObject MakeChild(Transform parent, string name, int depth)
        {
            var go = new GameObject(name, true, true) { m_Placeholder = true, m_PlaceholderDepth = depth, layer = parent.m_GameObject.layer };
            go.transform.m_Parent = parent;
            parent.m_Children.Add(go.transform);
            if (!parent.m_GameObject.m_IsAsset)
            {
                go.m_IsAsset = false;
                SceneRegistry.Register(go);
                if (go.activeInHierarchy) Lifecycle.Activate(go);
            }
            return go;
        }

        // A blank child carrying type t, named after the field; returns what the field should hold.
        static object Make(Component owner, Type t, string name, int depth)
        {
            if (depth >= MaxDepth) return null;
            GameObject go = MakeChild(owner.transform, name, depth + 1);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
            return go.AddComponent(t);
        }

        // The object the prefab file made under that name (a field's wiring), searched from the top of the placeholder tree.
        static object Named(Component owner, Type t, string name, Transform start = null)
        {
            GameObject go = FindNamed(owner, name, start);
            if (go == null) return null;
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            return go.FindComponent(t) ?? (CanMake(t) ? go.AddComponent(t) : null);
        }

        // Arrays and lists: as many elements as the prefab names name0, name1, ...
        static int NamedCount(Component owner, string name, Transform start = null)
        {
            int n = 0;
            while (FindNamed(owner, name + n, start) != null) n++;
            return n;
        }

        // The nearest such object: under the owner first, then under each parent up to the top of the placeholder tree
        // (so toggles under Sex/ and under Arms/ each find their own `m_Group`); from start instead when given.
        static GameObject FindNamed(Component owner, string name, Transform start = null)
        {
            for (Transform from = start ?? owner.transform; from != null; from = from.m_Parent)
            {
                var stack = new Stack<Transform>();
                stack.Push(from);
                while (stack.Count > 0)
                {
                    Transform t = stack.Pop();
                    if (!Object.IsAlive(t) || t.m_GameObject.m_PlaceholderDepth != 0 && t != from) continue;   // blank objects made here aren't wiring
                    if (t.name == name && t.m_GameObject.m_PlaceholderDepth == 0) return t.m_GameObject;
                    for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
                }
                if (from.m_Parent == null || !from.m_Parent.m_GameObject.m_Placeholder) break;
            }
            return null;
        }

        /// Fills the null serialized fields of a component of a placeholder object (before its Awake).
        public static void FillComponent(Component c, int depth)
        {
            if (c is Transform || depth >= MaxDepth) return;
            // A renderer in a prefab always carries a material; a blank one stands for it.
            if (c is Renderer r && r.sharedMaterials.Length == 0) r.sharedMaterial = new Material((Shader)null);
            FillFields(c, c, depth, 0);
        }

        // start: where the fields' objects are looked for first (an array element's own object, `field0`, ...)
        static void FillFields(Component owner, object target, int depth, int nest, Transform start = null)
        {
            if (nest > 3) return;
            foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (CanFill(ft))
                {
                    if (target == owner && owner.m_LeftEmpty != null && owner.m_LeftEmpty.Contains(f.Name)) continue;
                    if (v == null || v is Object o && !Object.IsAlive(o)) f.SetValue(target, Named(owner, ft, f.Name, start) ?? (ft == typeof(UI.ToggleGroup) ? null : Make(owner, ft, f.Name, depth)));   // a toggle in no group is common: only a group the file names is wired
                }
                else if (ft.IsArray)
                {
                    Type et = ft.GetElementType();
                    if (v == null || ((Array)v).Length == 0) f.SetValue(target, v = Array.CreateInstance(et, NamedCount(owner, f.Name, start)));
                    var a = (Array)v;
                    for (int i = 0; i < a.Length; i++) a.SetValue(FillElement(owner, et, a.GetValue(i), f.Name + i, depth, nest, start), i);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type et = ft.GetGenericArguments()[0];
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(ft));
                    var l = (IList)v;
                    if (l.Count == 0) for (int i = NamedCount(owner, f.Name, start); i > 0; i--) l.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
                    for (int i = 0; i < l.Count; i++) l[i] = FillElement(owner, et, l[i], f.Name + i, depth, nest, start);
                }
                else if (!ft.IsPrimitive && !ft.IsEnum && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly)
                {
                    // a serializable struct or class of the game's: Unity never leaves it null
                    if (v == null)
                    {
                        if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null && !ft.IsValueType) continue;
                        v = Activator.CreateInstance(ft, true);
                    }
                    GameObject own = FindNamed(owner, f.Name, start);   // its fields' objects under the object named after it first
                    FillFields(owner, v, depth, nest + 1, own != null ? own.transform : start);
                    f.SetValue(target, v);
                }
            }
        }

        // start: an enclosing element's object, under which an array of its own is looked for first
        static object FillElement(Component owner, Type et, object e, string name, int depth, int nest, Transform start = null)
        {
            if (CanFill(et))
                return e == null || e is Object o && !Object.IsAlive(o) ? Named(owner, et, name, start) ?? Make(owner, et, name, depth) : e;
            if (!et.IsPrimitive && !et.IsEnum && et != typeof(string) && !typeof(Object).IsAssignableFrom(et) && et.Assembly != typeof(Object).Assembly && Cloner.Serializable(et))
            {
                // Unity's serializer never leaves an element of a serializable class null
                if (e == null && !et.IsValueType && et.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    e = Activator.CreateInstance(et, true);
                GameObject own = FindNamed(owner, name, start);
                if (e != null) FillFields(owner, e, depth, nest + 1, own != null ? own.transform : start);
            }
            return e;
        }
    }
}
