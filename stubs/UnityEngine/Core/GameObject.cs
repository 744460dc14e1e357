// Stand-in for the Unity engine: GameObject - components, active state, hierarchy lookups, GameObject.Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;       // a prefab template or a clone being built: not in the scene, no messages
        [NonSerialized] internal bool m_Placeholder;   // made from a placeholder prefab: missing children/components are made blank
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal int m_PlaceholderDepth;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name;
            m_IsAsset = asset;
            Transform t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            if (!asset) SceneRegistry.Register(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed) return false;
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Lifecycle.Activate(this);
            else if (was && !now) Lifecycle.Deactivate(this);
        }

        /// <summary>
        /// CompareTag is a plain string comparison in this stub, so a tag that is not defined
        /// simply compares unequal, whereas Unity reports an error for a tag that is not defined in
        /// the project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        // ---- AddComponent ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform))
                return transform is RectTransform rt ? rt : Transform.ReplaceWithRect(this);
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add '" + componentType + "'");
                return null;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && FindComponent(componentType) != null)
                return FindComponent(componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && FindComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (componentType.Assembly != typeof(Object).Assembly) Cloner.InitSerialized(c);
            if (m_Placeholder) Placeholders.FillComponent(c, m_PlaceholderDepth);
            if (c is MonoBehaviour mb) Lifecycle.Added(mb);
            return c;
        }

        // ---- GetComponent ----
        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        internal Component FindOrMake(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && m_Placeholder && !m_IsAsset && Placeholders.CanMake(type)) c = AddComponent(type);
            return c;
        }

        /// <summary>
        /// On a placeholder object that is not an asset, this stub's GetComponent can add the
        /// missing component (through FindOrMake) and return it. Unity's GetComponent never adds a
        /// component and returns null when there is none.
        /// </summary>
        public T GetComponent<T>() => (T)(object)FindOrMake(typeof(T));
        public Component GetComponent(Type type) => FindOrMake(type);
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (IsAlive(c) && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (IsAlive(c) && c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (Component c in m_Components) if (IsAlive(c) && type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in Walk(includeInactive))
            {
                Component c = go.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (GameObject go in Walk(includeInactive))
                foreach (Component c in go.m_Components) if (IsAlive(c) && c is T t) results.Add(t);
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            foreach (GameObject go in Walk(includeInactive))
                foreach (Component c in go.m_Components) if (IsAlive(c) && type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy && t.m_GameObject != this) continue;
                Component c = t.m_GameObject.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// This object and its descendants, depth first; inactive branches skipped unless asked for (the start object always counts).
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            stack.Push(transform);
            bool first = true;
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!IsAlive(t)) continue;
                if (!first && !includeInactive && !t.m_GameObject.m_ActiveSelf) continue;
                if (first && !includeInactive && !t.m_GameObject.activeInHierarchy && !m_IsAsset) { first = false; continue; }
                first = false;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        // ---- Find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            foreach (GameObject go in SceneRegistry.SnapshotObjects())
            {
                if (!IsAlive(go) || !go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.name == path && (!rooted || go.transform.m_Parent == null)) return go;
                    continue;
                }
                if (go.name != path.Substring(0, slash) || (rooted && go.transform.m_Parent != null)) continue;
                Transform t = go.transform.FindExisting(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

    }
}
