/*
 * Declares loading by integer id with a callback, and release by id, for resources of type T.
 */
using UnityEngine;
namespace ResourceManagement
{
    public class ResManager<T>
    {
        public void LoadResoure(int resId, OnResLoaded<T> callback, ResAllocKind allockd) 
        {}

        public void Release(int resId)
        {}
    }
}
