using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MyIails;

/// <summary>
/// The game's shared helpers: flags, ranges, layers, time and number texts, buttons and objects.
/// Items and the bag are in GFunction.Item.cs, warriors and skills in GFunction.Warrior.cs, scenes,
/// NPCs and screens in GFunction.Scene.cs.
/// </summary>
public static partial class GFunction
{
    /// <summary>
    /// Object layers the game sets by number.
    /// </summary>
    public enum eLayer
    {
        Default = 0,
        UI = 5,
        Player = 8,
        NPC = 9,
        HUD = 12,
        /// <summary>The ground's colliders (BlockColliderController; the main camera shows it).</summary>
        Terrain = 30,
    }

    #region Unit
    /// <summary>
    /// The object held in unit, made first when there is none (lazy creation).
    /// </summary>
    public static T GetUnit<T>(ref T unit) where T : class, new()
    {
        if (unit == null)
            unit = new T();
        return unit;
    }
    #endregion

    #region Flag
    /// <summary>
    /// Sets flag no (numbered from 1) of a bit array, as GUtil.GetFlag reads it.
    /// </summary>
    public static void Add_Flag(ref byte[] flagAy, ushort no)
    {
        if (flagAy == null)
            return;
        flagAy = flagAy.SetFlag(no, true);
    }

    public static void Del_Flag(ref byte[] flagAy, ushort no)
    {
        if (flagAy == null)
            return;
        flagAy = flagAy.SetFlag(no, false);
    }

    /// <summary>
    /// Sets bit idx (from 0) of a byte; GUtil.GetFlag reads it as flag idx + 1.
    /// </summary>
    public static void Add_ByteFlag(ref byte flag, byte idx)
    {
        if (idx < 8)
            flag = (byte)(flag | (1 << idx));
    }

    public static void Del_ByteFlag(ref byte flag, byte idx)
    {
        if (idx < 8)
            flag = (byte)(flag & ~(1 << idx));
    }

    /// <summary>
    /// Adds a payment choice to a set of them.
    /// </summary>
    public static void AddComplexSelect(eComplexSelect select, ref eComplexSelect set)
    {
        set |= select;
    }
    #endregion

    #region Check
    /// <summary>
    /// True when value lies within min and max, both included (whole numbers, or a position's
    /// coordinate against whole bounds).
    /// </summary>
    public static bool CheckClamp(double value, double min, double max)
    {
        return value >= min && value <= max;
    }

    /// <summary>
    /// True when idx is an index of the array.
    /// </summary>
    public static bool CheckAyIdx<T>(T[] ay, int idx)
    {
        return ay != null && idx >= 0 && idx < ay.Length;
    }

    /// <summary>
    /// True when the two points are no farther apart than distance on the ground (x and z).
    /// </summary>
    public static bool isInDistance(Vector3 a, Vector3 b, float distance)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return dx * dx + dz * dz <= distance * distance;
    }

    /// <summary>
    /// True on a PC build.
    /// </summary>
    public static bool IsStandalone()
    {
        return ProjectDataManager.BuildTarget == eBuildTarget.StandaloneWindows;
    }

    /// <summary>
    /// True when a text ID in data is set (0 and the empty value -1 mean no text).
    /// </summary>
    public static bool SefeStrID(long id)
    {
        return id != 0 && id != -1 && id != int.MaxValue && id != uint.MaxValue;
    }
    #endregion

    #region Layer
    /// <summary>
    /// A camera culling mask: only the given layers, or with except every layer but them.
    /// </summary>
    public static int GetLayerMask(bool except, params int[] layers)
    {
        int mask = 0;
        for (int i = 0; i < layers.Length; ++i)
        {
            if (layers[i] >= 0 && layers[i] < 32)
                mask |= 1 << layers[i];
        }
        return except ? ~mask : mask;
    }

    /// <summary>
    /// Puts the object and everything under it on the layer.
    /// </summary>
    public static void SetChildObjLayer(GameObject obj, int layer)
    {
        if (obj == null)
            return;

        obj.layer = layer;
        Transform t = obj.transform;
        for (int i = 0; i < t.childCount; ++i)
            SetChildObjLayer(t.GetChild(i).gameObject, layer);
    }
    #endregion

    #region Object
    /// <summary>
    /// A copy of the object under the same parent, named name.
    /// </summary>
    public static GameObject CloneObject(GameObject prefab, string name)
    {
        if (prefab == null)
            return null;

        GameObject obj = UnityEngine.Object.Instantiate(prefab, prefab.transform.parent, false) as GameObject;
        obj.name = name;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Sprite names by prefix kind: 0 item, 1 head, 2 skill, 3 frame.
    /// </summary>
    private static readonly string[] SpritePrefixFormat = { "Item_{0:00000}", "H_{0:0000}", "Skill_{0:0000}", "bk{0:000}" };

    public static string CombinePrefix(byte prefix, ushort id)
    {
        if (prefix >= SpritePrefixFormat.Length)
            return string.Empty;
        return string.Format(SpritePrefixFormat[prefix], id);
    }
    #endregion

    #region Button
    /// <summary>
    /// Button names end in their number ("Btn03" gives 3), the page index the callers keep as a
    /// byte; a name without digits gives 0 (the first page).
    /// </summary>
    public static byte BtnNameConverIdx(string name)
    {
        if (string.IsNullOrEmpty(name))
            return 0;

        int end = name.Length;
        int start = end;
        while (start > 0 && char.IsDigit(name[start - 1]))
            --start;
        if (start == end)
            return 0;
        return byte.Parse(name.Substring(start, end - start));
    }

    /// <summary>
    /// The enum value named by the number at the end of a button's name.
    /// </summary>
    public static T GetBtnConverKind<T>(string name) where T : struct
    {
        return GetBtnConverKind<T>(BtnNameConverIdx(name));
    }

    /// <summary>
    /// A button's index is the enum's order (EnumOrder where the enum has it), not its value.
    /// </summary>
    public static T GetBtnConverKind<T>(int idx) where T : struct
    {
        return (T)Enum.ToObject(typeof(T), EnumUtil.AutoSelectConverToValue<T>(idx));
    }

    public static void SetButtonListen(ref Button btn, UnityAction call)
    {
        Listen(btn, call);
    }

    /// <summary>
    /// The click handler gets the tag, as the type its parameter takes.
    /// </summary>
    public static void SetButtonListen(ref Button btn, Action<int> call, int tag)
    {
        Listen(btn, () => call(tag));
    }

    public static void SetButtonListen(ref Button btn, Action<uint> call, long tag)
    {
        Listen(btn, () => call((uint)tag));
    }

    public static void SetButtonListen(ref Button btn, Action<ushort> call, ushort tag)
    {
        Listen(btn, () => call((ushort)tag));
    }

    public static void SetButtonListen(ref Button btn, Action<byte> call, byte tag)
    {
        Listen(btn, () => call((byte)tag));
    }

    private static void Listen(Button btn, UnityAction call)
    {
        if (btn == null)
            return;
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(call);
    }

    /// <summary>
    /// Runs call when the button is held (LongPressButton.OnLongpress).
    /// </summary>
    public static void SetLongPressButtonListen(ref LongPressButton btn, UnityAction call)
    {
        Listen(btn == null ? null : btn.OnLongpress, call);
    }

    public static void SetLongPressButtonListen(ref LongPressButton btn, Action<int> call, int tag)
    {
        Listen(btn == null ? null : btn.OnLongpress, () => call(tag));
    }

    /// <summary>
    /// Runs call on a short press (LongPressButton.OnClick).
    /// </summary>
    public static void SetLongPressClickButtonListen(ref LongPressButton btn, Action<int> call, int tag)
    {
        Listen(btn == null ? null : btn.OnClick, () => call(tag));
    }

    /// <summary>
    /// Runs call when a held button is let go (LongPressButton.OnLongUp).
    /// </summary>
    public static void SetLongUpButtonListen(ref LongPressButton btn, UnityAction call)
    {
        Listen(btn == null ? null : btn.OnLongUp, call);
    }

    private static void Listen(UnityEvent evt, UnityAction call)
    {
        if (evt == null)
            return;
        evt.RemoveAllListeners();
        evt.AddListener(call);
    }
    #endregion

    #region Time
    /// <summary>
    /// A Delphi date (days since 30 Dec 1899, the part after the point the time of day).
    /// </summary>
    public static DateTime DelphiTimeToDateTime(double delphiTime)
    {
        return DateTime.FromOADate(delphiTime);
    }

    /// <summary>
    /// A Delphi date of the server's clock, comparable with GData.ServerDateTime.
    /// </summary>
    public static DateTime DelphiTimeToServerDateTime(double delphiTime)
    {
        if (delphiTime <= 0)
            return DateTime.MinValue;
        return DateTime.FromOADate(delphiTime);
    }

    /// <summary>
    /// Time from now until end.
    /// </summary>
    public static TimeSpan DateTimeToTimeSpan(DateTime now, DateTime end)
    {
        return end - now;
    }

    /// <summary>
    /// Time left until end as hours:minutes:seconds (GConst.SYSTEM_NOTIME_GAP when none).
    /// </summary>
    public static string DateTimeToString(DateTime now, DateTime end)
    {
        TimeSpan span = end - now;
        if (span.TotalSeconds <= 0)
            return GConst.SYSTEM_NOTIME_GAP;
        return string.Format(GConst.SYSTEM_TIMEGAP_HMS, (int)span.TotalHours, span.Minutes, span.Seconds);
    }

    /// <summary>
    /// A date and time as shown for an activity's start and end ("2024/05/01 12:00").
    /// </summary>
    public static string DateTimeToString(DateTime time)
    {
        return time.ToString("yyyy/MM/dd HH:mm");
    }

    /// <summary>
    /// Time left of an activity: days first when a day or more is left.
    /// </summary>
    public static string ActDateTimeToString(DateTime now, DateTime end)
    {
        TimeSpan span = end - now;
        if (span.TotalSeconds <= 0)
            return GConst.SYSTEM_NOTIME_GAP;
        if (span.Days > 0)
            return string.Format(GText.Get(TEXT_DAYS_LEFT), span.Days) + " " + string.Format(GConst.SYSTEM_TIMEGAP_HMS, span.Hours, span.Minutes, span.Seconds);
        return string.Format(GConst.SYSTEM_TIMEGAP_HMS, span.Hours, span.Minutes, span.Seconds);
    }

    /// <summary>
    /// Name of a day of the week (0 Sunday to 6 Saturday).
    /// </summary>
    public static string GetWeekDateStr(int day)
    {
        return GText.Get((uint)(TEXT_WEEKDAY_BASE + ((day % 7) + 7) % 7));
    }
    #endregion

    #region Number text
    /// <summary>
    /// A count written short: 12,345 gives "1.2萬" with unit, "12345" without... large numbers take
    /// the ten-thousand (萬) and hundred-million (億) units.
    /// </summary>
    public static string GetShortenerNumber(long num, bool unit = false)
    {
        if (num >= 100000000)
            return FormatShort(num / 100000000d, "億");
        if (num >= 10000 && (unit || num >= 100000))
            return FormatShort(num / 10000d, "萬");
        return num.ToString();
    }

    private static string FormatShort(double value, string unitText)
    {
        double floor = Math.Floor(value * 10) / 10;
        return floor.ToString(floor % 1 == 0 ? "0" : "0.0") + unitText;
    }

    private static readonly string[] ChineseDigits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

    /// <summary>
    /// A number from 0 to 99 in Chinese numerals (a month number: 12 gives 十二).
    /// </summary>
    public static string GetNumberText(int num)
    {
        if (num < 0 || num > 99)
            return num.ToString();
        if (num <= 10)
            return ChineseDigits[num];

        int tens = num / 10;
        int ones = num % 10;
        string text = (tens > 1 ? ChineseDigits[tens] : string.Empty) + ChineseDigits[10];
        return ones > 0 ? text + ChineseDigits[ones] : text;
    }

    /// <summary>
    /// Puts the text table's texts into a screen's Text fields: a field whose text is a text ID
    /// ("20105") shows that text.
    /// </summary>
    public static void TranslateText(Text[] texts)
    {
        if (texts == null)
            return;

        for (int i = 0; i < texts.Length; ++i)
        {
            uint id;
            if (texts[i] != null && uint.TryParse(texts[i].text, out id))
                texts[i].text = GText.Get(id);
        }
    }
    #endregion
}
