/*
 * Loads sprite assets through RMS at startup and keeps one static map from sprite name to Sprite
 * for lookup. LoadSprite first awaits six base loads one after another, then starts seven slot
 * loads without waiting; each slot load copies its SpriteSlot's sprites into the map. Every load
 * raises the shared static counter, and the outer coroutine waits until it reaches 13. GetSprite
 * and GetSpriteNameAy only read the map, so they find nothing until the slot loads have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class SpriteSlot : ScriptableObject
{
    /// <summary>
    /// Sprites copied into the name map by LoadSprite; each needs a unique name, since the map is
    /// filled with Dictionary.Add, which throws on a repeated key.
    /// </summary>
    public Sprite[] InfoAy;
}

public class SpriteManager : MonoSingleton<UGUIManager>
{
    static float loadedCount = 0;
    const float totalCount = 13f;
    public static float loadProgress
    {
        get
        {
            // Finished loads out of 13, which is 6 base assets plus 7 slot assets; after 4 base
            // loads it reads 4 / 13, about 0.31.
            return loadedCount / totalCount;
        }
    }

    static Dictionary<string, Sprite> mSpriteAy = new Dictionary<string, Sprite>();

    public IEnumerator LoadSprite()
    {
        RMS.AddRMSLock("heads");
        RMS.AddRMSLock("icons");
        RMS.AddRMSLock("items");
        RMS.AddRMSLock("skills");

        //主img優先加入
        yield return CoroutineMgr.StartCoroutineEx(LoadBaseSprite("H_10001")).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadBaseSprite("bk002")).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadBaseSprite("Item_00101")).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadBaseSprite("Skill_001")).coroutine;

        RMS.AddRMSLock("basefont");
        RMS.AddRMSLock("battlefont");
        
        yield return CoroutineMgr.StartCoroutineEx(LoadBaseSprite("NotoSansCJK")).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadBaseSprite("BattleNumber")).coroutine;

        CoroutineMgr.StartCoroutineEx(LoadSprite("common_slot"));
        CoroutineMgr.StartCoroutineEx(LoadSprite("common2_slot"));
        CoroutineMgr.StartCoroutineEx(LoadSprite("HEADS_slot"));
        CoroutineMgr.StartCoroutineEx(LoadSprite("Item_1_slot"));
        CoroutineMgr.StartCoroutineEx(LoadSprite("Item_2_slot"));
        CoroutineMgr.StartCoroutineEx(LoadSprite("skill_slot"));
        CoroutineMgr.StartCoroutineEx(LoadSprite("symbol_slot"));

        // The seven slot loads run in parallel, so the counter is the only signal that all 13
        // loads have counted themselves.
        while (loadedCount != totalCount)
            yield return null;
    }

    //str -> e.g. H_10001
    IEnumerator LoadBaseSprite(string spriteMainName)
    {
        RMSUnityObject rmsObj = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<UnityEngine.Object>(spriteMainName, rmsObj)).coroutine;
        loadedCount++;
    }

    //str -> e.g. HEADS_slot
    IEnumerator LoadSprite(string spriteName)
    {
        RMSUnityObject rmsObj = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<UnityEngine.Object>(spriteName, rmsObj)).coroutine;
        // Unity's Object truth test is false for null or a destroyed object, so a failed load
        // skips the copy but is still counted below.
        if (rmsObj.data as UnityEngine.Object)
        {
            var slot = rmsObj.data as SpriteSlot;
            for (int i = 0; i < slot.InfoAy.Length; i++)
                mSpriteAy.Add(slot.InfoAy[i].name, slot.InfoAy[i]);
        }
        rmsObj.DelObj();
        loadedCount++;
    }

    public void ClearSprite()
    {
        mSpriteAy = new Dictionary<string, Sprite>();
        D.log("Sprite Num :" + mSpriteAy.Count.ToString());
    }

    public Sprite GetSprite(string sprName)
    {
        if (String.IsNullOrEmpty(sprName))
            return null;

        if (!mSpriteAy.ContainsKey(sprName))
        {
            D.error("GetSprite Not Found : "+ sprName);
            return null;
        }
        return mSpriteAy[sprName];
    }

    public string[] GetSpriteNameAy(string startName)
    {
        // Orders by the digits left after stripping every non-digit, so H_10001 sorts as 10001;
        // Convert.ToInt32 throws if a matching name has no digits or a number too large for int.
        return mSpriteAy.Keys.Where(X => X.StartsWith(startName)).OrderBy(X => Convert.ToInt32(Regex.Replace(X, "[^0-9]", string.Empty))).ToArray();
    }
}
