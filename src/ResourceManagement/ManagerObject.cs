/*
 * Lazily creates one persistent GameObject named "ManagerObject" and lets managers attach to it as
 * components.
 */
using UnityEngine;
namespace ResourceManagement
{
    public static class ManagerObject
    {
        static GameObject _instance;
        public static GameObject Singleton
        {
            get {
                // Unity's null check is also true for a destroyed object, so a destroyed host is
                // recreated.
                if (_instance == null) {
                    _instance = new GameObject(typeof(ManagerObject).Name);
                    GameObject.DontDestroyOnLoad(_instance);
                }

                return _instance;
            }
        }

        public static T AddManager<T>() where T : MonoBehaviour
        {
            return Singleton.AddComponent<T>();
        }
    }
}
