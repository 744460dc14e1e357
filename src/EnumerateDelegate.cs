using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Maps each value of the enum TKey to one delegate: the i-th delegate given belongs to the i-th
/// value in the enum's declaration order (not its numeric order), so enums whose values do not
/// run from zero map just as well.
/// </summary>
public class EnumerateDelegate<TKey, TDelegate> where TKey : struct
{
    private Dictionary<TKey, TDelegate> mActions = new Dictionary<TKey, TDelegate>();

    public EnumerateDelegate(params TDelegate[] actions)
    {
        FieldInfo[] fields = typeof(TKey).GetFields(BindingFlags.Public | BindingFlags.Static);
        if (fields.Length != actions.Length)
            D.warn("EnumerateDelegate<{0}>: {1} values, {2} delegates", typeof(TKey).Name, fields.Length, actions.Length);

        for (int i = 0; i < fields.Length && i < actions.Length; ++i)
        {
            TKey key = (TKey)fields[i].GetValue(null);
            if (!mActions.ContainsKey(key))
                mActions.Add(key, actions[i]);
        }
    }

    public TDelegate Action(TKey key)
    {
        TDelegate action;
        if (!mActions.TryGetValue(key, out action))
            D.error("EnumerateDelegate<{0}>: no delegate for {1}", typeof(TKey).Name, key);
        return action;
    }
}
