// Stand-in for the Unity engine: ScriptableObject and StateMachineBehaviour.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            SceneRegistry.RegisterOther(so);
            if (Messages.Find(type, "Awake") is System.Reflection.MethodInfo awake)
                try { awake.Invoke(so, null); } catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            if (Messages.Find(type, "OnEnable") is System.Reflection.MethodInfo enable)
                try { enable.Invoke(so, null); } catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    /// Scripts on an Animator's states, told when the Animator enters or leaves a state.
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// This stub declares only enter and exit; Unity's StateMachineBehaviour also has
        /// OnStateUpdate, OnStateMove and OnStateIK callbacks.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
