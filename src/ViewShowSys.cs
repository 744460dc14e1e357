/*
 * Holds the sprite, start position, display kind, move time and end callback for a shown picture.
 * SetData fills these, but not End, before opening UI 139.
 */
using UnityEngine;
using System;

public class ViewShowSys : Singleton<ViewShowSys>
{
    public EShowPosKind ShowKind;
    public Sprite Spriet;
    public Vector3 Begin;
    public Vector3 End;
    public float MoveTime = 1.0f;
    public Action Call;

    public void SetData(string picName, Vector3 begin, EShowPosKind kind, float movetime = 1.0f, System.Action EndCall = null)
    {
        Spriet = MonoSingleton<UGUIManager>.Inst.GetSprite(picName);
        Begin = begin;
        ShowKind = kind;
        MoveTime = movetime;
        Call = EndCall;
        MonoSingleton<UGUIManager>.Inst.OpenUI(139);
    }
}
