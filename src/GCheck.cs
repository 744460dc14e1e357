/*
 * Reports whether a UInt16 index is below GConst.Max_GETWARRIORNUM; zero counts as valid.
 */
using System;
using UnityEngine;

public static class GCheck
{
    public static Boolean CheckManIdx(UInt16 manIdx)
    {
        if (manIdx >= 0 && manIdx < GConst.Max_GETWARRIORNUM)
            return true;

        return false;
    }
}
