// Stand-in for the Unity engine: Instantiate - clones a hierarchy with its components, serialized fields copied, inner references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        public static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component sc && !(sc is Transform))
                    CopyFields(sc, pair.Value, map);
            if (src.m_Placeholder)
                foreach (GameObject g in new List<GameObject>(clone.Walk(true)))
                    foreach (Component c in g.m_Components.ToArray()) Placeholders.FillComponent(c, g.m_PlaceholderDepth);

            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            }
            if (pos.HasValue) t.position = pos.Value;
            if (rot.HasValue) t.rotation = rot.Value;

            // The clone joins the scene; its scripts wake if it is active.
            foreach (GameObject g in clone.Walk(true)) { g.m_IsAsset = false; SceneRegistry.Register(g); }
            foreach (GameObject g in clone.Walk(true))
                foreach (Component c in g.m_Components) if (c is MonoBehaviour mb) EngineLoop.Track(mb);
            if (clone.activeInHierarchy) Lifecycle.Activate(clone);
            return map[original];
        }

        // Builds the object tree (not yet in the scene) and fresh components, recording original -> clone.
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true, src.transform is RectTransform)
            { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag, m_Placeholder = src.m_Placeholder, m_PlaceholderDepth = src.m_PlaceholderDepth };
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && t is RectTransform tr)
            { tr.m_AnchorMin = sr.m_AnchorMin; tr.m_AnchorMax = sr.m_AnchorMax; tr.m_SizeDelta = sr.m_SizeDelta; tr.m_Pivot = sr.m_Pivot; }
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                nc.m_LeftEmpty = c.m_LeftEmpty;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children)
            {
                if (!Object.IsAlive(child)) continue;
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.transform.m_Parent = t;
                t.m_Children.Add(cc.transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) f.SetValue(copy, f.GetValue(original));
            copy.m_Destroyed = false;
            copy.NewInstanceID();
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) SceneRegistry.RegisterOther(copy);
            return copy;
        }

        static bool IsEngine(Type t) => t.Assembly == s_Engine;

        /// The fields Unity serializes on this type (bases included): public or [SerializeField], not [NonSerialized],
        /// of a type Unity can serialize. Engine types declare their runtime-only state [NonSerialized].
        /// With copyAll, fields of engine types count whatever their access (their author marks runtime-only state [NonSerialized]).
        internal static List<FieldInfo> SerializedFields(Type type, bool copyAll = false)
        {
            var key = copyAll ? typeof(List<>).MakeGenericType(type) : type;
            if (s_Fields.TryGetValue(key, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    bool all = copyAll && IsEngine(t);
                    // A backing field marked [field: SerializeField] is compiler-generated, so it
                    // is skipped here, though Unity serializes such auto-property fields.
                    if (!all && (f.IsDefined(typeof(CompilerGeneratedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            s_Fields[key] = list;
            return list;
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays, and lists of lists, pass this check because it recurses on the
            // element type, though Unity does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
            if (IsEngine(t)) return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !t.IsGenericType;
        }

        /// Unity's serializer leaves no serialized array, list or serializable class/struct of a script null: a script
        /// added at run time starts with empty ones (nested to Unity's depth limit).
        internal static void InitSerialized(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (t.IsArray) { if (v == null) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0)); }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(target, Activator.CreateInstance(t)); }
                else if (!t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !IsEngine(t))
                {
                    if (v == null)
                    {
                        if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
                        v = Activator.CreateInstance(t, true);
                    }
                    InitSerialized(v, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType(), true))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case string _: return v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && IsEngine(t)) return v;
            if (depth > 7) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in l) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            // a serializable struct or class: a copy holding cloned fields
            object copy = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
            foreach (FieldInfo f in SerializedFields(t, true)) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
