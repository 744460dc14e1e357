// Stand-in for the Unity engine: script lifetime - Awake/OnEnable/OnDisable/OnDestroy in Unity's order, and the scene's object list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneRegistry
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_Others = new List<Object>();

        public static void Register(GameObject go) => s_Objects.Add(go);
        public static void Unregister(GameObject go) => s_Objects.Remove(go);
        public static void RegisterOther(Object o) => s_Others.Add(o);
        public static GameObject[] SnapshotObjects() => s_Objects.ToArray();
        public static IEnumerable<Object> Others() { s_Others.RemoveAll(o => o.m_Destroyed); return s_Others.ToArray(); }
        public static void ParentChanged(GameObject go) { }
        public static List<GameObject> Roots()
        {
            var l = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (go.transform.m_Parent == null) l.Add(go);
            return l;
        }
        public static int RootIndex(GameObject go) => Roots().IndexOf(go);
    }

    internal static class Lifecycle
    {
        /// A script was added to an object: Awake and OnEnable now if the object is active.
        public static void Added(MonoBehaviour b)
        {
            if (b.m_GameObject.m_IsAsset) return;   // a template or a clone being built: tracked when it joins the scene
            EngineLoop.Track(b);
            if (b.m_GameObject.activeInHierarchy) AwakeEnable(b);
        }

        static void AwakeEnable(MonoBehaviour b)
        {
            if (!Object.IsAlive(b) || !b.m_GameObject.activeInHierarchy) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Messages.Send(b, "Awake"); }
            if (Object.IsAlive(b) && b.m_Enabled && !b.m_EnableSent && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableSent = true;
                Messages.Send(b, "OnEnable");
            }
        }

        /// The object just became active in the hierarchy.
        public static void Activate(GameObject go)
        {
            foreach (GameObject g in new List<GameObject>(go.Walk(false)))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour b) AwakeEnable(b);
        }

        /// The object just became inactive in the hierarchy.
        public static void Deactivate(GameObject go)
        {
            foreach (GameObject g in new List<GameObject>(go.Walk(true)))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour b && Object.IsAlive(b) && !g.activeInHierarchy)
                    {
                        b.StopAllCoroutines();
                        if (b.m_EnableSent) { b.m_EnableSent = false; Messages.Send(b, "OnDisable"); }
                    }
        }

        public static void EnabledChanged(Behaviour beh)
        {
            if (!(beh is MonoBehaviour b) || !Object.IsAlive(b)) return;
            if (b.m_Enabled) AwakeEnable(b);
            else if (b.m_EnableSent) { b.m_EnableSent = false; Messages.Send(b, "OnDisable"); }
        }

        static void Retire(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            EngineLoop.CancelInvoke(b, null);
            if (b.m_EnableSent) { b.m_EnableSent = false; Messages.Send(b, "OnDisable"); }
            if (b.m_Awoken) Messages.Send(b, "OnDestroy");
        }

        public static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o)) return;
            switch (o)
            {
                case GameObject go:
                    var all = new List<GameObject>(go.Walk(true));
                    foreach (GameObject g in all)
                        foreach (Component c in g.m_Components.ToArray())
                            if (c is MonoBehaviour b && Object.IsAlive(b) && b.m_EnableSent) { b.m_EnableSent = false; Messages.Send(b, "OnDisable"); }
                    foreach (GameObject g in all)
                        foreach (Component c in g.m_Components.ToArray())
                            if (c is MonoBehaviour b && Object.IsAlive(b)) Retire(b);
                    if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.m_Components) c.m_Destroyed = true;
                        g.m_Destroyed = true;
                        SceneRegistry.Unregister(g);
                    }
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject '" + t.name + "' instead.");
                    break;
                case Component comp:
                    if (comp is MonoBehaviour mb) Retire(mb);
                    comp.m_GameObject?.m_Components.Remove(comp);
                    comp.m_Destroyed = true;
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }
    }
}
