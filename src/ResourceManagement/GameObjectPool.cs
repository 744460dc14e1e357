/*
 * Keeps inactive copies of one prefab on a stack for reuse. New pops the most recently stored
 * copy, or instantiates a fresh scene-persistent one at the pool's position and rotation, and then
 * activates it. Store parks a copy under the pool transform and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ResourceManagement
{
    public class GameObjectPool
    {
        GameObject _prefab;
        Vector3 _pos;
        Quaternion _rotate;
        Transform _poolTransform;
        Stack<GameObject> _stack;

        public GameObjectPool(GameObject prefab, Vector3 pt, Quaternion rot, Transform poolTransform = null)
        {
            this._prefab = prefab;
            this._pos = pt;
            this._rotate = rot;
            this._poolTransform = poolTransform;
            this._stack = new Stack<GameObject>();
            // Clones inherit this inactive state, so the SetActive call in New is what first
            // enables each fresh copy.
            this._prefab.SetActive(false);
        }

        public GameObject New()
        {
            GameObject obj;
            if (_stack.Count > 0)
            {
                obj = _stack.Pop();
            }
            else
            {
                obj = GameObject.Instantiate(_prefab, _pos, _rotate) as GameObject;
                GameObject.DontDestroyOnLoad(obj);
            }
            obj.SetActive(true);

            return obj;
        }

        public void Store(GameObject obj)
        {
            obj.transform.SetParent(_poolTransform);
            obj.SetActive(false);
            _stack.Push(obj);
        }

        public void Clear()
        {
            // Only copies currently stored are destroyed; copies handed out by New are untouched.
            while (_stack.Count > 0)
            {
                GameObject.Destroy(_stack.Pop());
            }
        }
    }
}
