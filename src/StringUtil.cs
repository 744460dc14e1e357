/*
 * Collects independent string and byte-array helpers, mostly extension methods. They cover zero
 * padding, text encoding, uppercase hexadecimal MD5 hashing, substring extraction, lenient integer
 * parsing and splitting of '@'-separated animation keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

public static class StringUtil
{


    private const byte LEN_MODEL_NAME = 5;
    private const byte LEN_UI_NUMBER = 2;
    private const char PADDING_CHAR = '0';

    //用到的動畫字不含數字，所以排除造型的標記符號，被排除掉
    //私人字型AniFont.ttf中保留@的位置，被設為最左側的值為255一樣不影響
    private const char SPLITE_CHAR_ANIMATION = '@';

    /// <summary>
    /// Pads but never truncates: PadLeftZero(7, 3) gives "007", PadLeftZero(1234, 3) gives "1234".
    /// </summary>
    public static string PadLeftZero(int num, byte totalwidth)
    {
        return num.ToString().PadLeft(totalwidth, PADDING_CHAR);
    }

    public static byte[] ToBytes(this string value)
    {
        return System.Text.Encoding.Default.GetBytes(value);
    }

    public static byte[] ToUTF8Bytes(this string value)
    {
        return System.Text.Encoding.UTF8.GetBytes(value);
    }

    public static string GetToMD5(this byte[] value)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

        byte[] hash = md5.ComputeHash(value);

        string md5str = "";
        // Each byte becomes two uppercase hex digits, e.g. 0x0A gives "0A", so a 16-byte MD5 hash
        // yields 32 characters.
        for (int i = 0; i < hash.Length; i++)
        {
            md5str += Convert.ToString(hash[i], 16).ToUpper().PadLeft(2, '0');
        }

        return md5str.PadLeft(32, '0');
    }

    public static string ToString(this byte[] value, bool boolFlag)
    {
        return System.Text.Encoding.Default.GetString(value);
    }

    public static string GetToMD5(this string value)
    {
        // Hashes UTF-8 bytes, not the Encoding.Default bytes from ToBytes, which may differ for
        // non-ASCII text.
        byte[] byteValue = new UTF8Encoding().GetBytes(value);

        return GetToMD5(byteValue);
    }


    public static string Get8Char(this string value)
    {
        // Throws ArgumentOutOfRangeException for strings shorter than 8 characters.
        return value.Substring(0, 8);
    }

    public static string GetLengthCharFromEnd(this string value, int length)
    {
        // GetLengthCharFromEnd("abcdef", 3) gives "def"; a shorter string is returned whole.
        if (value.Length >= length)
        {
            return value.Substring(value.Length - length, length);
        }
        else
        {
            return value.Substring(0, value.Length);
        }
    }

    public static int ToInt(this string value)
    {
        // Null gives 0, and format or overflow exceptions are caught and also give 0, so 0 cannot
        // be told apart from failure.
        try
        {
            return Convert.ToInt32(value);
        }
        catch
        {
            return 0;
        }
    }

    //Warp:造型名稱
    //依照magic.CSV的設定
    //模型檔會是:wm000XY 共7碼
    //動態模型會是:wa000XY 共7碼
    public static string GetModelName(string modchar, int modid)
    {
        // GetModelName("wm", 12) gives "wm00012".
        string Modelname = modchar + modid.ToString().PadLeft(LEN_MODEL_NAME, PADDING_CHAR);
        return Modelname;
    }

    // 分割Key值 [12@stand] Return 12
    public static int SplitAnimaionSkeleton(string aniname)
    {
        string[] animations = aniname.Split(SPLITE_CHAR_ANIMATION);
        // Reutrn 預設關節Id
        if (animations.Length < 2)
        {
            return 0;
        }
        int skilid = 0;
        // Drops the first character of the part before '@': "[12@stand]" splits into "[12" and
        // "stand]", leaving "12". Pieces after a second '@' are ignored.
        string s = animations[0].ToString().Remove(0, 1);
        if (!int.TryParse(s, out skilid))
        {
            return 0;
        }
        return skilid;
    }

    // 分割Key值 [12@stand] Return stand
    public static string SplitAnimaionName(string aniname)
    {
        string[] animations = aniname.Split(SPLITE_CHAR_ANIMATION);
        if (animations.Length < 2)
        {
            return string.Empty;
        }
        return animations[1].ToLower();
    }
}
