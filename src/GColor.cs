/*
 * Holds a palette of static Color fields and turns small numeric codes into colors. Every field
 * stores channels in the 0–1 range, built either from Color32 bytes or from 0–255 floats divided
 * by 255. The Get… and Vip… lookups are independent switches. Each maps a byte or int to one of
 * those fields or to a color built on the spot, and falls back to a default for codes it doesn't
 * list. FormatHtmlColor and FormatStringColor wrap text in color markup through ColorUtil.ToHex,
 * so they depend on its rrggbbaa output.
 */
using System;
using UnityEngine;
using MyIails;

public class GColor
{
    /// <summary>
    /// Closing tag that FormatHtmlColor appends after the text it colors.
    /// </summary>
    const string END_COLOR = "[-]";
    /// <summary>
    /// Closing tag of the &lt;color=#…&gt; rich-text form written by FormatStringColor.
    /// </summary>
    const string END_STRING_COLOR = "</color>";

    #region 色彩表格

    /// <summary>
    /// Color32 bytes convert implicitly to Color by dividing each channel by 255, so the alpha of
    /// 220 in Game_Color_43, 54 and 86 becomes about 0.863 and those colors draw partly
    /// transparent. The numbering has gaps, and some entries repeat values; Game_Color_5 and
    /// Game_Color_35 are both (178,14,14).
    /// </summary>
    public static readonly Color Game_Color_0 = new Color32(255, 255, 255, 255);
    public static readonly Color Game_Color_1 = new Color32(245, 245, 245, 255);
    public static readonly Color Game_Color_2 = new Color32(30, 13, 6, 255);
    public static readonly Color Game_Color_3 = new Color32(46, 46, 46, 255);
    public static readonly Color Game_Color_4 = new Color32(15, 15, 15, 255);
    public static readonly Color Game_Color_5 = new Color32(178, 14, 14, 255);

    public static readonly Color Game_Color_11 = new Color32(64, 32, 10, 255);
    public static readonly Color Game_Color_12 = new Color32(155, 140, 109, 255);
    public static readonly Color Game_Color_13 = new Color32(152, 98, 00, 255);

    public static readonly Color Game_Color_21 = new Color32(255, 232, 193, 255);

    public static readonly Color Game_Color_31 = new Color32(187, 0, 0, 255);
    public static readonly Color Game_Color_32 = new Color32(255, 142, 150, 255);
    public static readonly Color Game_Color_33 = new Color32(255, 89, 67, 255);
    public static readonly Color Game_Color_34 = new Color32(88, 16, 11, 255);
    public static readonly Color Game_Color_35 = new Color32(178, 14, 14, 255);
    public static readonly Color Game_Color_36 = new Color32(248, 35, 35, 255);

    public static readonly Color Game_Color_41 = new Color32(255, 156, 56, 255);
    public static readonly Color Game_Color_42 = new Color32(241, 118, 44, 255);
    public static readonly Color Game_Color_43 = new Color32(255, 130, 84, 220);

    public static readonly Color Game_Color_51 = new Color32(247, 242, 83, 255);
    public static readonly Color Game_Color_52 = new Color32(255, 200, 24, 255);
    public static readonly Color Game_Color_54 = new Color32(255, 190, 70, 220);

    public static readonly Color Game_Color_61 = new Color32(205, 255, 90, 255);
    public static readonly Color Game_Color_62 = new Color32(146, 231, 63, 255);
    public static readonly Color Game_Color_63 = new Color32(2, 51, 52, 255);
    public static readonly Color Game_Color_64 = new Color32(39, 45, 2, 255);
    public static readonly Color Game_Color_65 = new Color32(168, 255, 185, 255);
    public static readonly Color Game_Color_66 = new Color32(30, 234, 192, 255);
    public static readonly Color Game_Color_67 = new Color32(67, 91, 77, 255);
    public static readonly Color Game_Color_68 = new Color32(55, 109, 12, 255);
    public static readonly Color Game_Color_69 = new Color32(123, 201, 60, 255);

    public static readonly Color Game_Color_71 = new Color32(62, 219, 241, 255);
    public static readonly Color Game_Color_72 = new Color32(112, 160, 255, 255);
    public static readonly Color Game_Color_73 = new Color32(98, 188, 230, 255);
    public static readonly Color Game_Color_74 = new Color32(10, 40, 160, 255);
    public static readonly Color Game_Color_75 = new Color32(60, 102, 255, 255);
    public static readonly Color Game_Color_76 = new Color32(0, 142, 213, 255);
    public static readonly Color Game_Color_77 = new Color32(26, 207, 255, 255);
    public static readonly Color Game_Color_78 = new Color32(202, 248, 255, 255);

    public static readonly Color Game_Color_81 = new Color32(209, 120, 246, 255);
    public static readonly Color Game_Color_82 = new Color32(80, 28, 168, 255);
    public static readonly Color Game_Color_83 = new Color32(130, 82, 206, 255);
    public static readonly Color Game_Color_84 = new Color32(171, 37, 255, 255);
    public static readonly Color Game_Color_85 = new Color32(255, 54, 255, 255);
    public static readonly Color Game_Color_86 = new Color32(223, 167, 255, 220);

    public static readonly Color Game_Color_91 = new Color32(153, 153, 153, 255);
    public static readonly Color Game_Color_92 = new Color32(189, 189, 189, 255);
    public static readonly Color Game_Color_93 = new Color32(80, 80, 80, 255);
    public static readonly Color Game_Color_94 = new Color32(240, 240, 240, 255);

    /// <summary>
    /// Low alpha: 167 gives about 0.655 and 93 about 0.365, so these are translucent versions of
    /// black and of Game_Color_62's RGB.
    /// </summary>
    public static readonly Color Game_Color_101 = new Color32(0, 0, 0, 167);
    public static readonly Color Game_Color_102 = new Color32(146, 231, 63, 93);

    /// <summary>
    /// These colors are not readonly, so assigning one changes it for every later reader. Each is
    /// written in 0–255 and divided by 255f, so CarrotRed (246,76,76,255) ends as about
    /// (0.965,0.298,0.298,1) with alpha exactly 1.
    /// </summary>
    public static Color Black = new Color(000f, 000f, 000f, 255) / 255f;
    public static Color CarrotRed = new Color(246f, 076f, 076f, 255) / 255f;
    public static Color LightRed = new Color(255f, 000f, 000f, 255) / 255f;
    public static Color FontRed = new Color(225f, 075f, 075f, 255) / 255f;
    public static Color LightPink = new Color(196f, 122f, 147f, 255) / 255f;
    public static Color PeachPink = new Color(255f, 000f, 255f, 255) / 255f;
    public static Color DarkOrange = new Color(96f, 045f, 018f, 255) / 255f;
    public static Color ParserOrange = new Color(255f, 124f, 000f, 255) / 255f;
    public static Color Yellow = new Color(255f, 255f, 000f, 255) / 255f;
    public static Color LightYellow = new Color(255f, 250f, 219f, 255) / 255f;
    public static Color LemonYellow = new Color(247f, 242f, 083f, 255) / 255f;
    public static Color NoramlGreen = new Color(087f, 255f, 086f, 255) / 255f;
    public static Color Green = new Color(113f, 192f, 105f, 255) / 255f;
    public static Color PureGreen = new Color(000f, 255f, 000f, 255) / 255f;
    public static Color FontOutlineGreen = new Color(002f, 049f, 049f, 255) / 255f;
    public static Color ParserGreen = new Color(010f, 090f, 010f, 255) / 255f;
    public static Color EmeraldGreen = new Color(89f, 217f, 139f, 255) / 255f;
    public static Color PureBlue = new Color(000f, 0f, 255f, 255) / 255f;
    public static Color DarkBlue = new Color(13f, 100f, 188f, 255f) / 255f;
    public static Color ParserBlue = new Color(001f, 066f, 253f, 255f) / 255f;
    public static Color NpcGreen = new Color(161f, 233f, 099f, 255) / 255f;
    public static Color NpcRed = new Color(249f, 066f, 13f, 255) / 255f;
    public static Color NpcBlue = new Color(62f, 219f, 241f, 255) / 255f;
    public static Color ParserPurple = new Color(183f, 120f, 242f, 255) / 255f;
    public static Color LavenderPurple = new Color(205, 126, 210, 255) / 255f;
    public static Color ParserGold = new Color(255f, 192f, 21f, 255) / 255f;
    public static Color BubbleBrown = new Color(150f, 082f, 054f, 255) / 255f;
    public static Color RandomValue = new Color(255f, 226f, 80f, 255f) / 255f;
    public static Color SceneColorMorning = new Color(251f, 243f, 200f, 255f) / 255f;
    public static Color SceneColorNight = new Color(71f, 102f, 128f, 255f) / 255f;


    #endregion

    #region 字符串颜色表

    /// <summary>
    /// Same 0–255-then-divide scheme, but the divisor is the int 255. It converts to float for the
    /// Color division, so no integer truncation happens. UP_COLOR and RECOVER_COLOR hold the same
    /// value.
    /// </summary>
    public static readonly Color COMON_COLOR = new Color(250, 226, 96, 255) / 255;
    public static readonly Color CRITICAL_COLOR = new Color(255, 59, 53, 255) / 255;
    public static readonly Color DODGE_COLOR = new Color(77, 233, 247, 255) / 255;
    public static readonly Color RECOVER_COLOR = new Color(146, 252, 52, 255) / 255;
    public static readonly Color UP_COLOR = new Color(146, 252, 52, 255) / 255;
    public static readonly Color DOWN_COLOR = new Color(255, 50, 50, 255) / 255;

    public static readonly Color HP_COMMON_COLOR = new Color(156, 255, 88, 255) / 255;
    public static readonly Color HP_LESS_COLOR = new Color(255, 255, 0, 255) / 255;
    public static readonly Color HP_DANGER_COLOR = new Color(255, 0, 0, 255) / 255;

    public static readonly Color SP_LESS_COLOR = new Color(255, 224, 64, 255) / 255;
    public static readonly Color SP_COMMON_COLOR = new Color(255, 141, 64, 255) / 255;
    public static readonly Color SP_FULL_COLOR = new Color(255, 71, 64, 255) / 255;
    public static readonly Color SKILLNAME_COLOR = new Color(255, 246, 234, 255) / 255;

    #endregion

    #region  英雄信息界面属性显示

    /// <summary>
    /// Three sets of background, text and line colors, named COM, UP and DOWN; INFO_ATTR_LINE_COM
    /// has the same value as Game_Color_2.
    /// </summary>
    public static readonly Color INFO_ATTR_BG_COM = new Color(99, 99, 99, 255) / 255;
    public static readonly Color INFO_ATTR_TEXT_COM = new Color(132, 132, 123, 255) / 255;
    public static readonly Color INFO_ATTR_LINE_COM = new Color(30, 13, 6, 255) / 255;

    public static readonly Color INFO_ATTR_BG_UP = new Color(25, 190, 64, 255) / 255;
    public static readonly Color INFO_ATTR_TEXT_UP = new Color(238, 255, 92, 255) / 255;
    public static readonly Color INFO_ATTR_LINE_UP = new Color(10, 123, 23, 255) / 255;

    public static readonly Color INFO_ATTR_BG_DOWN = new Color(199, 25, 25, 255) / 255;
    public static readonly Color INFO_ATTR_TEXT_DOWN = new Color(255, 202, 223, 255) / 255;
    public static readonly Color INFO_ATTR_LINE_DOWN = new Color(127, 21, 17, 255) / 255;

    #endregion

    public static readonly Color Title_Sub_Normal = new Color(68f, 92f, 77f, 255f) / 255f;

    /// <summary>
    /// Built per channel rather than by dividing the whole Color, so alpha is given directly as 1.
    /// </summary>
    public static Color Color5 = new Color(193 / 255f, 155 / 255f, 240 / 255f, 1);

    /// <summary>
    /// 格式化html颜色字符串格式
    /// </summary>
    /// <param name="clr"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public static String FormatHtmlColor(Color clr, String context)
    {
        // Produces "[rrggbbaa]text[-]"; with Game_Color_0 and "Hi" the result is
        // "[ffffffff]Hi[-]". The text is inserted as is, so brackets inside it are not escaped.
        return String.Format("[{0}]{1}{2}", clr.ToHex(), context, END_COLOR);
    }

    /// <summary>
    /// 格式化string颜色字符串格式
    /// </summary>
    /// <param name="clr"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public static String FormatStringColor(Color clr, String context)
    {
        // Produces rich-text markup: Game_Color_0 with "Hi" gives "<color=#ffffffff>Hi</color>".
        // Alpha is always included as the last two hex digits.
        return String.Format("<color=#{0}>{1}{2}", clr.ToHex(), context, END_STRING_COLOR);
    }

    /// <summary>
    /// Maps only codes 1, 33, 51 and 66 to palette entries. Any other number, negative ones
    /// included, falls back to Game_Color_1, the same result as code 1.
    /// </summary>
    public static Color GetColor(int no)
    {
        switch (no)
        {
            case 1: return Game_Color_1;
            case 33: return Game_Color_33;
            case 51: return Game_Color_51;
            case 66: return Game_Color_66;
            default: return Game_Color_1;
        }
    }

    /// <summary>
    /// Converts the byte through EnumUtil.ToEnum and picks a color per eColorLv value. Gold is
    /// built fresh on each call from (243,223,5), and any level not listed returns Game_Color_1.
    /// </summary>
    public static Color GetColorLv(byte colorLv)
    {
        switch (EnumUtil.ToEnum<eColorLv>(colorLv))
        {
            case eColorLv.Green: return Game_Color_62;
            case eColorLv.Blue: return Game_Color_73;
            case eColorLv.Purple: return Game_Color_81;
            case eColorLv.Gold: return new Color(243, 223, 5, 255) / 255;
            case eColorLv.Red: return Game_Color_33;
            default: return Game_Color_1;
        }
    }

    /// <summary>
    /// Only Purple, Gold and Red get effect colors, each with alpha 220. Every other level, Green
    /// and Blue included, gets opaque Game_Color_1.
    /// </summary>
    public static Color GetImageEffectColor(byte colorLv)
    {
        switch (EnumUtil.ToEnum<eColorLv>(colorLv))
        {

            case eColorLv.Purple: return Game_Color_86;
            case eColorLv.Gold: return Game_Color_54;
            case eColorLv.Red: return Game_Color_43;
            default: return Game_Color_1;
        }
    }

    /// <summary>
    /// Kinds 2, 3 and 4 return white whatever the type. Other kinds use the same type table as
    /// GetSkillBGColor, so changing one table without the other makes the two disagree.
    /// </summary>
    public static Color GetSkillKindColor(byte kind, byte type)
    {
        if (kind == 2 || kind == 3 || kind == 4)
        {
            return Game_Color_0;
        }

        // Type 0, types 7 and 9, and values above 10 have no case and get Game_Color_0.
        switch (type)
        {
            case 1: return Game_Color_35;
            case 2: return Game_Color_13;
            case 3: return Game_Color_68;
            case 4: return Game_Color_74;
            case 5: return Game_Color_76;
            case 6: return Game_Color_84;
            case 8: return Game_Color_62;
            case 10: return Game_Color_85;
            default: return Game_Color_0;
        }
    }

    //获取技能底框
    public static Color GetSkillBGColor(byte type)
    {
        // Same mapping as the type switch in GetSkillKindColor, without the kind check in front of
        // it.
        switch (type)
        {
            case 1: return Game_Color_35;
            case 2: return Game_Color_13;
            case 3: return Game_Color_68;
            case 4: return Game_Color_74;
            case 5: return Game_Color_76;
            case 6: return Game_Color_84;
            case 8: return Game_Color_62;
            case 10: return Game_Color_85;
            default: return Game_Color_0;
        }
    }

    /// <summary>
    /// Only kinds 0, 1 and 2 have distinct colors; 3, 4, 5 and every other value return opaque
    /// white.
    /// </summary>
    public static Color GetNationColor(byte kind)
    {
        switch (kind)
        {
            case 0: return new Color(133, 188, 255, 255) / 255;
            case 1: return new Color(162, 228, 97, 255) / 255;
            case 2: return new Color(255, 91, 83, 255) / 255;
            case 3: return new Color(255, 255, 255, 255) / 255;
            case 4: return new Color(255, 255, 255, 255) / 255;
            case 5: return new Color(255, 255, 255, 255) / 255;
            default: return new Color(255, 255, 255, 255) / 255;
        }
    }

    /// <summary>
    /// Kind 0 uses Game_Color_21. Kinds 1, 6 and 7 share one red, and kinds 2 and 4 share one
    /// yellow. Kinds 3 and 5 and every unlisted kind return white.
    /// </summary>
    public static Color GetStateColor(byte kind)
    {
        switch (kind)
        {
            case 0: return Game_Color_21;
            case 1: return new Color(255, 75, 73, 255) / 255;
            case 2: return new Color(253, 232, 7, 255) / 255;
            case 4: return new Color(253, 232, 7, 255) / 255;
            case 6: return new Color(255, 75, 73, 255) / 255;
            case 7: return new Color(255, 75, 73, 255) / 255;
            default: return new Color(255, 255, 255, 255) / 255;
        }
    }

    /// <summary>
    /// Channels 0 to 6 each get a color, with channel 3 built inline. Channel 0 and any unlisted
    /// channel both return Game_Color_1.
    /// </summary>
    public static Color GetColorChannel(byte channel)
    {
        switch (channel)
        {
            case 0: return Game_Color_1;
            case 1: return Game_Color_51;
            case 2: return Game_Color_42;
            case 3: return new Color(80, 226, 147, 255) / 255;
            case 4: return Game_Color_72;
            case 5: return Game_Color_32;
            case 6: return Game_Color_71;
            default: return Game_Color_1;
        }
    }

    /// <summary>
    /// Only the listed levels get the yellow (255,255,70). Levels in between, such as 10, 11 and
    /// 14, fall back to Game_Color_1.
    /// </summary>
    public static Color VipNameTopColor(byte lv)
    {
        switch (lv)
        {

            case 7:
            case 8:
            case 9:
            case 12:
            case 13:
            case 15:
            case 20:
                return new Color(255, 255, 70, 255) / 255;

            default:
                return Game_Color_1;
        }
    }

    /// <summary>
    /// Levels map in bands: 4–9 to (30,165,60), 10–13 to (56,112,255), 14–15 to (140,15,255), 16–18
    /// to (255,185,0) and 19–20 to (255,60,30). Levels 0–3 and anything above 20 get (165,180,195).
    /// For example, level 12 falls in the second band and level 21 gets the default.
    /// </summary>
    public static Color VipNameBottomColor(byte lv)
    {
        switch (lv)
        {
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return new Color(30, 165, 60, 255) / 255;

            case 10:
            case 11:
            case 12:
            case 13:
                return new Color(56, 112, 255, 255) / 255;

            case 14:
            case 15:
                return new Color(140, 15, 255, 255) / 255;

            case 16:
            case 17:
            case 18:
                return new Color(255, 185, 0, 255) / 255;

            case 19:
            case 20:
                return new Color(255, 60, 30, 255) / 255;

            default:
                return new Color(165, 180, 195, 255) / 255;
        }
    }
}
