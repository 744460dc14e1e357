using UnityEngine;

/// <summary>
/// One shared component of type T. Inst takes the one already in the scene, or else makes a
/// GameObject named ResName that holds it and is kept across scene loads. Init runs once, right
/// after Inst first finds or makes the instance; OnDestroyInst runs when that object is destroyed.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T mInst = null;

    public static T Inst
    {
        get
        {
            // A destroyed instance compares equal to null, so a new one is made after it.
            if (mInst == null)
            {
                T inst = FindObjectOfType<T>();
                if (inst == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    inst = obj.AddComponent<T>();
                    obj.name = inst.ResName;
                    DontDestroyOnLoad(obj);
                }

                // Stored before Init so an Init that reaches Inst again gets this instance.
                mInst = inst;
                mInst.Init();
            }
            return mInst;
        }
    }

    /// <summary>
    /// Name of the GameObject that holds the instance.
    /// </summary>
    public virtual string ResName
    {
        get { return typeof(T).Name; }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroyInst()
    {
    }

    private void OnDestroy()
    {
        // Components that only share the type argument (SpriteManager on UGUIManager) are not
        // the instance and leave it alone.
        if (!ReferenceEquals(mInst, this))
            return;

        mInst = null;
        OnDestroyInst();
    }
}
