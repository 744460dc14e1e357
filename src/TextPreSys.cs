/*
 * Gathers words as dictionary keys and asks Unity's built-in Arial font to place all their
 * characters in its font texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TextPreSys : Singleton<TextPreSys>
{
    /// <summary>
    /// Only the keys are used by CreateTexture.
    /// </summary>
    public Dictionary<String, int> mWordDic = new Dictionary<string, int>();

    
    public void CreateTexture()
    {
        string strTotal = string.Empty;
        // Joins every key into one string and logs its length before the request.
        foreach (KeyValuePair<String,int> pair in mWordDic)
        {
            strTotal += pair.Key;
        }
        Font dotfont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        
        D.log("Total Use Word : {0}", strTotal.Length);

        dotfont.RequestCharactersInTexture(strTotal);
    }

    public Dictionary<String, int> WordDic
    {
        get
        {
            return mWordDic;
        }
    }
}
