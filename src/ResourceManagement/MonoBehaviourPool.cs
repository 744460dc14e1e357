/*
 * Pool of components of type T that follow the IRecycled reset and clear calls. The constructor
 * pre-fills the stack up to maxSize. GetObject hands out a popped or new instance after activating
 * it and calling DoReset. PoolObject clears, renames and parks an instance, or destroys it when
 * the stack is full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ResourceManagement
{
    public class MonoBehaviourPool<T> where T : MonoBehaviourEx, IRecycled
    {
        int maxSize;
        Stack<T> poolStack = new Stack<T>();
        GameObject defaultObject;
        Vector3 defaultPosition;
        Quaternion defaultRotation;
        Transform poolTransform;

        public MonoBehaviourPool(Transform poolTransform, int poolSize, GameObject defaultObject, Vector3 defaultPosition, Quaternion defaultRotation)
        {
            this.maxSize = poolSize;
            this.poolTransform = poolTransform;
            this.defaultObject = defaultObject;
            this.defaultPosition = defaultPosition;
            this.defaultRotation = defaultRotation;

            AllocCapacity();
        }

        public T GetObject()
        {
            T obj;
            if (poolStack.Count > 0)
            {
                obj = poolStack.Pop();
            }
            else { // 스택이 비어있다면
                GameObject newObj = GameObject.Instantiate(defaultObject, defaultPosition, defaultRotation) as GameObject;
                GameObject.DontDestroyOnLoad(newObj);
                newObj.transform.SetParent(poolTransform);
                // New instances skip DoClear and start from the template's state.
                obj = newObj.GetComponent<T>();
            }

            obj.gameObject.SetActive(true);
            obj.DoReset();

            return obj;
        }

        public void PoolObject(T component)
        {
            // 외부에서 오브젝트를 클리어할 수 있음으로 초기화 시점을 한번 제공한다.
            IRecycled[] recycledObject = component.gameObject.GetComponents<IRecycled>() as IRecycled[];
            // DoClear runs on every IRecycled component of the object, not only on T.
            if (recycledObject != null) {
                for (int i = 0; i < recycledObject.Length; i++) {
                    recycledObject[i].DoClear();
                }
            }


            component.transform.SetParent(poolTransform);
            // The name comes from the stack size before the push, e.g. "EmptyBlock_3" when two are
            // stored; an object destroyed below is named too.
            component.gameObject.name = defaultObject.name + "_" + (poolStack.Count + 1);
            component.gameObject.SetActive(false);

            // 풀이 가득찼다면...
            if (poolStack.Count >= maxSize) {
                GameObject.Destroy(component.gameObject);
                return;
            }

            poolStack.Push(component);
        }

        public void Clear()
        {
            while (poolStack.Count > 0) {
                GameObject.Destroy(poolStack.Pop().gameObject);
            }
        }

        public void AllocCapacity()
        {
            // 최대치까지 할당한다
            while (poolStack.Count < maxSize) {
                GameObject newObj = GameObject.Instantiate(defaultObject, defaultPosition, defaultRotation) as GameObject;
                GameObject.DontDestroyOnLoad(newObj);
                T component = newObj.GetComponent<T>();

                PoolObject(component);
            }
        }
    }
}
