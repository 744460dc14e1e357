using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by ID, filled from the text table when the data loads (GData.LoadData calls
/// Load). The few texts needed before the data exists (network and version messages) are fixed
/// here.
/// </summary>
public static class GText
{
    public const string MESSAGETITLE = "系統提示";
    public const string TEXT_CONFIRM = "確定";
    public const string TEXT_CANCEL = "取消";
    public const string LOGINFB_ERROR = "Facebook登入失敗，請稍後再試";

    /// <summary>
    /// Longest character name; the name fields take seven characters.
    /// </summary>
    private const int MAX_NAME_LENGTH = 7;
    /// <summary>
    /// "Input may not be empty or break the rules."
    /// </summary>
    private const uint TEXT_INPUT_REJECTED = 21486;

    private static Dictionary<uint, string> mTextDic = new Dictionary<uint, string>();

    /// <summary>
    /// Replaces the texts with the rows of the text table; a later row wins over an earlier one
    /// with the same ID.
    /// </summary>
    public static void Load(sLoadText[] texts)
    {
        mTextDic.Clear();
        if (texts == null)
            return;

        for (int i = 0; i < texts.Length; ++i)
            mTextDic[texts[i].stringID] = texts[i].Text ?? string.Empty;
    }

    /// <summary>
    /// A missing ID shows as "[ID]" so it is seen on screen, and is logged.
    /// </summary>
    public static string Get(uint id)
    {
        string text;
        if (mTextDic.TryGetValue(id, out text))
            return text;

        D.warn("GText.Get: no text {0}", id);
        return "[" + id + "]";
    }

    public static string Get(int id)
    {
        return Get((uint)id);
    }

    /// <summary>
    /// The text with its "{0}", "{1}"... filled by args in order.
    /// </summary>
    public static string Get(uint id, params string[] args)
    {
        string text = Get(id);
        if (args == null || args.Length == 0)
            return text;

        for (int i = 0; i < args.Length; ++i)
            text = text.Replace("{" + i + "}", args[i]);
        return text;
    }

    public static string Get(int id, params string[] args)
    {
        return Get((uint)id, args);
    }

    /// <summary>
    /// The text wrapped in a rich-text colour tag.
    /// </summary>
    public static string ColorText(string text, Color color)
    {
        return GColor.FormatStringColor(color, text);
    }

    /// <summary>
    /// A string as the server sends it in a fixed-size field: it ends at the first NUL, and the
    /// padding after it is dropped. Null gives an empty string.
    /// </summary>
    public static string GetRealString(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        int end = text.IndexOf('\0');
        if (end >= 0)
            text = text.Substring(0, end);
        return text;
    }

    /// <summary>
    /// True (and a message shown) when any of the texts holds a listed word.
    /// </summary>
    public static bool CheckHaveDirtyWord(params string[] texts)
    {
        if (!HasDirtyWord(texts))
            return false;

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, Get(TEXT_INPUT_REJECTED));
        return true;
    }

    /// <summary>
    /// The chat room's check of a message: true (and a message shown) when it holds a listed word.
    /// </summary>
    public static bool CheckChatroomDirtyWord(string[] texts)
    {
        if (!HasDirtyWord(texts))
            return false;

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, Get(TEXT_INPUT_REJECTED));
        return true;
    }

    /// <summary>
    /// True when the name can be used for a character: not empty, at most seven characters, no
    /// blanks or control characters and no listed word. Otherwise a message is shown.
    /// </summary>
    public static bool CheckPlayCreatName(string name)
    {
        string realName = GetRealString(name);
        bool ok = realName.Length > 0 && realName.Length <= MAX_NAME_LENGTH;
        for (int i = 0; ok && i < realName.Length; ++i)
        {
            if (char.IsWhiteSpace(realName[i]) || char.IsControl(realName[i]))
                ok = false;
        }

        if (ok && !HasDirtyWord(realName))
            return true;

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, Get(TEXT_INPUT_REJECTED));
        return false;
    }

    /// <summary>
    /// Word indexes of the dirty-word table start at 1.
    /// </summary>
    private static bool HasDirtyWord(params string[] texts)
    {
        if (texts == null)
            return false;

        GData data = Singleton<GData>.Inst;
        int count = data.GetDirtyWordCount();
        for (int t = 0; t < texts.Length; ++t)
        {
            if (string.IsNullOrEmpty(texts[t]))
                continue;

            for (int a = 1; a <= count; ++a)
            {
                string word = data.GetDirtyWord((ushort)a).DirtyWord;
                if (!string.IsNullOrEmpty(word) && texts[t].IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
        }
        return false;
    }
}
