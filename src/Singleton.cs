using System;

/// <summary>
/// One shared instance of a plain class, made on first use of Inst. Init runs once right after
/// the instance is made; DestroyInst calls OnDestroyInst and drops the instance, so the next Inst
/// makes a fresh one.
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
    private static T mInst = null;

    public static T Inst
    {
        get
        {
            if (mInst == null)
            {
                // Stored before Init so an Init that reaches Inst again gets this instance.
                mInst = new T();
                mInst.Init();
            }
            return mInst;
        }
    }

    /// <summary>
    /// True while an instance exists; reading it never creates one.
    /// </summary>
    public static bool IsExist
    {
        get { return mInst != null; }
    }

    public static void DestroyInst()
    {
        if (mInst == null)
            return;

        T inst = mInst;
        mInst = null;
        inst.OnDestroyInst();
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroyInst()
    {
    }
}
