/*
 * Adds a ToHex extension on Color that writes its channels as an eight-digit lowercase rrggbbaa
 * hex string.
 */
using System;
using UnityEngine;

public static class ColorUtil
{
    public static String ToHex(this Color clr)
    {
        Byte r = (Byte)Math.Min(clr.r * 255, 255);
        Byte g = (Byte)Math.Min(clr.g * 255, 255);
        Byte b = (Byte)Math.Min(clr.b * 255, 255);
        Byte a = (Byte)Math.Min(clr.a * 255, 255);
        return String.Format("{0:x2}{1:x2}{2:x2}{3:x2}", r, g, b, a);
    }
}
