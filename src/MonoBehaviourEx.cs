using UnityEngine;

/// <summary>
/// MonoBehaviourEx
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
        // ===== GameObject
        private GameObject cachedGameObject;

        /// <summary>
        /// Hides MonoBehaviour.gameObject so callers get the cached reference instead of going
        /// through the engine property each time.
        /// </summary>
        public new GameObject gameObject
        {
                get
                {
                        // Uses Unity's overloaded null check, so a destroyed object also counts as
                        // null and the cache is refilled from base.
                        if (this.cachedGameObject == null)
                        {
                                this.cachedGameObject = base.gameObject;
                        }
                        return this.cachedGameObject;
                }
        }

        // ===== Transform
        private Transform cachedTransform;

        /// <summary>
        /// Hides MonoBehaviour.transform with a cached copy; the shorthand properties below all
        /// read through this one.
        /// </summary>
        public new Transform transform
        {
                get
                {
                        // Same refill rule as gameObject: an empty or destroyed cache is replaced
                        // on the next read.
                        if (this.cachedTransform == null)
                        {
                                this.cachedTransform = base.transform;
                        }
                        return this.cachedTransform;
                }
        }

        // ===== Shorthand
        /// <summary>
        /// Shorthand for transform.localPosition.
        /// </summary>
        public Vector3 localPosition { get { return this.transform.localPosition; } }
        /// <summary>
        /// Shorthand for transform.position.
        /// </summary>
        public Vector3 position { get { return this.transform.position; } }
        /// <summary>
        /// Shorthand for transform.localScale.
        /// </summary>
        public Vector3 localScale { get { return this.transform.localScale; } }
        /// <summary>
        /// Shorthand for transform.lossyScale.
        /// </summary>
        public Vector3 lossyScale { get { return this.transform.lossyScale; } }
        /// <summary>
        /// Shorthand for transform.localRotation.
        /// </summary>
        public Quaternion localRotation { get { return this.transform.localRotation; } }
        /// <summary>
        /// Shorthand for transform.rotation.
        /// </summary>
        public Quaternion rotation { get { return this.transform.rotation; } }
        /// <summary>
        /// Shorthand for transform.rotation.eulerAngles.
        /// </summary>
        public Vector3 angle { get { return this.transform.rotation.eulerAngles; } }
}
