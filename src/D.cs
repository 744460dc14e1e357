using UnityEngine;

/// <summary>
/// The game's log: each call goes to the engine log. With arguments the message is a format
/// string ("Total Use Word : {0}").
/// </summary>
public static class D
{
    public static void log(object message, params object[] args)
    {
        Debug.Log(Format(message, args));
    }

    public static void debug(object message, params object[] args)
    {
        Debug.Log(Format(message, args));
    }

    public static void warn(object message, params object[] args)
    {
        Debug.LogWarning(Format(message, args));
    }

    public static void error(object message, params object[] args)
    {
        Debug.LogError(Format(message, args));
    }

    private static string Format(object message, object[] args)
    {
        string text = message == null ? "null" : message.ToString();
        if (args == null || args.Length == 0)
            return text;

        try
        {
            return string.Format(text, args);
        }
        catch (System.FormatException)
        {
            // A message that is not a valid format string is shown as written, arguments after it.
            return text + " " + string.Join(", ", System.Array.ConvertAll(args, a => a == null ? "null" : a.ToString()));
        }
    }
}
