/*
 * Wraps one NPC icon Image on a local map. Init copies the NPC's index, position, name and kind,
 * names the Image, and applies its sprite and color. ChangeData later refreshes visibility, sprite
 * and color from NpcManager. Clear hands the Image back to the parent UI's town or outskirt pool
 * and drops the reference, so it has to be the last call on an instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalMapComponent
{
    public Sprite IconSprite
    {
        get
        {
            return mImg.sprite;
        }
    }

    public Color SpriteColor
    {
        get
        {
            return mNpcData.spriteColor;
        }
    }

    public string SpriteName
    {
        get
        {
            return mNpcData.spriteName;
        }
    }

    public byte SortOrder
    {
        get
        {
            return mSortOrder;
        }
    }

    /// <summary>
    /// currentPos is what Pos returns; npc.pos is kept in mNpcData but not read back by this class.
    /// </summary>
    public void Init(UI041_WordMap parent, sMapNpc npc, EScene LocalMapKind, Image img, byte sortOrder, Vector2 currentPos)
    {
        mLocalMapKind = LocalMapKind;
        mParentUI = parent;
        mNpcData.index = npc.index;
        mNpcData.pos = npc.pos;
        mNpcData.Name = npc.Name;
        mNpcData.npckind = npc.npckind;
        mImg = img;
        mImg.name = "NpcImg_" + npc.index;
        mCurrentPos = currentPos;
        mSortOrder = sortOrder;

        ChangeSprite(npc.spriteName);
        ChangeSpriteColor(npc.spriteColor);
    }

    public ushort index
    {
        get { return mNpcData.index; }
    }

    public byte Npckind
    {
        get { return mNpcData.npckind; }
    }

    public Vector2 Pos
    {
        get { return mCurrentPos; }
    }

    public string Name
    {
        get { return mNpcData.Name; }
    }

    private EScene mLocalMapKind;
    private UI041_WordMap mParentUI;
    private sMapNpc  mNpcData;
    private Image mImg;
    private byte mSortOrder;
    private Vector2 mCurrentPos;

    /// <summary>
    /// The pool is chosen by the kind given to Init: Town goes back to the town pool, and every
    /// other EScene value goes to the outskirt pool.
    /// </summary>
    public void Clear()
    {
        if (mLocalMapKind == EScene.Town)
        {
            mParentUI.ReturnLocalTownImg(mImg.gameObject);
        }
        else
        {
            mParentUI.ReturnLocalOutSkirtImg(mImg.gameObject);
        }
        mImg.sprite = null;
        mImg = null;
    }

    public void ChangeSpriteColor(Color32 color)
    {
        mNpcData.spriteColor = color;
        mImg.color = color;
    }

    public void ChangeSprite(string spriteName)
    {
        mNpcData.spriteName = spriteName;
        // The name is recorded even when it is null or empty, but the Image then keeps whatever
        // sprite it already had.
        if (string.IsNullOrEmpty(spriteName))
        {
            return;
        }
        mImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(mNpcData.spriteName);
    }

    public void ChangeData(sNpcNotify npcChange)
    {
        if (mImg.gameObject.activeSelf != npcChange.isActive)
        {
            mImg.gameObject.SetActive(npcChange.isActive);
        }

        Color32 newColor = GColor.Game_Color_0;
        string newSpriteName = MonoSingleton<NpcManager>.Inst.GetNpcShowSprite(MonoSingleton<NpcManager>.Inst.GetNpc(npcChange.sceneIndex), out newColor);

        // The sprite is reloaded only when the name changed; the color is applied on every call.
        if (newSpriteName != mNpcData.spriteName)
        {
            ChangeSprite(newSpriteName);
        }

        ChangeSpriteColor(newColor);
    }

    /// <summary>
    /// Making the icon the last sibling draws it above the other icons under the same parent.
    /// </summary>
    public void SetIconLastSible()
    {
        mImg.rectTransform.SetAsLastSibling();
    }
}
