// Stand-in for the game's server: the coin draws (UI085) - gold paid for money, a few a day.
using System;

/// <summary>
/// Coin draws (EUISell.MidasTouchOneTime / MidasTouchPluralTimes, UI085): one draw pays
/// MIDAS_MONEY money for UI_PRICE gold; the plural one takes all of the day's draws left at once
/// (DAILY_MAX a day, counted in ERoleCount.MidasTouch) for that many prices and pays that much
/// money. UIQuery reports the money as each entry's last field, which the client reads as what the
/// draw gives; a draw pushes the other draw's new price.
/// </summary>
public sealed partial class GameServer
{
    const uint MIDAS_MONEY = 1000;

    static bool IsMidasTouch(EUISell feature) => feature == EUISell.MidasTouchOneTime || feature == EUISell.MidasTouchPluralTimes;

    /// <summary>
    /// The draws a coin draw feature takes now: 1, the day's left for the plural one; 0 other features.
    /// </summary>
    int MidasDraws(Role role, byte id)
    {
        if (role == null)
            return 0;
        int left = Math.Max(0, DAILY_MAX - ByteCount(role, ERoleCount.MidasTouch));
        return (EUISell)id == EUISell.MidasTouchOneTime ? Math.Min(1, left) : (EUISell)id == EUISell.MidasTouchPluralTimes ? left : 0;
    }

    /// <summary>
    /// A coin draw before UIUse pays its price: the draws counted (pushed) and their money paid
    /// (003-002); none left today: refused (false, nothing paid). Other features: true.
    /// </summary>
    bool UseMidasTouch(Session s, Role role, EUISell feature)
    {
        if (!IsMidasTouch(feature))
            return true;
        int draws = MidasDraws(role, (byte)feature);
        if (draws == 0)
            return false;
        role.ByteCounts[(byte)ERoleCount.MidasTouch] = (byte)(ByteCount(role, ERoleCount.MidasTouch) + draws);
        SendByteCount(s, role, (byte)ERoleCount.MidasTouch);
        role.Money += MIDAS_MONEY * (uint)draws;
        SendValues(s, role, new[] { (byte)ItemSys.eItemValueKind.Money_3 });
        return true;
    }

    /// <summary>
    /// After a paid coin draw, the other draw's new price pushed (PCMD_UPDATE_MONEY, laid out as
    /// UIUse's answer: [byte feature][word universal][byte kind][dword price]), since the draws left
    /// price the plural one. Other features: nothing.
    /// </summary>
    void SendMidasPrice(Session s, Role role, EUISell feature)
    {
        if (!IsMidasTouch(feature))
            return;
        byte other = (byte)(feature == EUISell.MidasTouchOneTime ? EUISell.MidasTouchPluralTimes : EUISell.MidasTouchOneTime);
        Send(s, (byte)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_UPDATE_MONEY,
            new Reply().Byte(other).Word(0).Byte(UIPriceKind(other)).DWord(UIPrice(role, other, 0)));
    }
}
