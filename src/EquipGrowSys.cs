/*
 * Handles equipment upgrading for a bag item, in two modes: opening light (开光) via a compound
 * recipe, and evolution. OpenUI or CheckOpenLightBool records the chosen bag item in mItemdata,
 * and the open-light path also stores the matching recipe in mOpenLightStuffInfo. The attribute,
 * value and send methods all read those two fields, so one of those calls must come first.
 * Evolution is allowed only for item kinds missing from the Disable list, which InitDisableData
 * rebuilds from the grow-item table. Requests go out through TPacket, with the evolution result
 * coming back to the Inquiry callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipGrowSys : Singleton<EquipGrowSys>
{

    /// <summary>
    /// Cached lookup of UI page 133; it stays null until EquipGrowUI is first read.
    /// </summary>
    private UI133_EquipGrow mEquipGrowUI;

    /// <summary>
    /// 打开强化视窗后,抓到点击的装备
    /// </summary>
    private ItemInfo mItemdata;

    /// <summary>
    /// 当前装备的开光数据
    /// </summary>
    private sCompoundItem mOpenLightStuffInfo = new sCompoundItem(true);
    /// <summary>
    /// 禁用進化的装备種類
    /// </summary>
    public List<byte> Disable = new List<byte>();

    /// <summary>
    /// 获取装备强化Class
    /// </summary>
    public UI133_EquipGrow EquipGrowUI
    {
        get
        {
            // Lazy fetch: the component is asked for only once, then reused on later reads.
            if (mEquipGrowUI == null)
            {
                mEquipGrowUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent( 133 ) as UI133_EquipGrow;
            }
            return mEquipGrowUI;
        }
    }

    /// <summary>
    /// 当前装备数据
    /// </summary>
    public ItemInfo ItemData
    {
        get
        {
            return mItemdata;
        }
    }

    /// <summary>
    /// 当前装备的开光数据
    /// </summary>
    public sCompoundItem OpenLightStuffInfo
    {
        get
        {
            return mOpenLightStuffInfo;
        }
    }
    /// <summary>
    /// 當點選Slot時,更新選中裝備數據
    /// </summary>
    /// <param name="itemRealIdx"></param>
    public void UpdateItemData( ushort itemRealIdx )
    {
        mItemdata = GFunction.GetBagItemInfoData( itemRealIdx );
    }
    /// <summary>
    /// 打開開光進化介面
    /// </summary>
    /// <param name="mUIKind"></param>
    public void OpenUI( eUIKind mUIKind, ushort itemRealIdx )
    {
        mItemdata = GFunction.GetBagItemInfoData( itemRealIdx );
        switch ( mUIKind)
        {
            case eUIKind.OpenLight:
                // SendCompoundData writes mOpenLightStuffInfo through the out parameter even when
                // it fails, replacing it with an empty sCompoundItem.
                if ( SendCompoundData( mItemdata.ID, out mOpenLightStuffInfo ) )
                {
                    // The chosen mode is passed to page 133 as its only int argument.
                    MonoSingleton<UGUIManager>.Inst.NextPage( 133, new int[] { (int)mUIKind } );
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowMessage( EMessageType.OneBtn, GText.Get( 320589 ) );
                }
                break;
            case eUIKind.Evolution:
                InitDisableData();
                // isDisable returns true when the kind is not listed in Disable, so the page opens
                // only for kinds not blocked by the grow table.
                if ( isDisable(mItemdata.Kind)  )
                {
                    MonoSingleton<UGUIManager>.Inst.NextPage( 133, new int[] { (int)mUIKind } );
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowMessage( EMessageType.OneBtn, GText.Get( 320590 ) );
                }

                break;
        }
    }
    /// <summary>
    /// 取得道具背包裡總數
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public ushort GetBagItemTotalNum( ushort itemID )
    {
        if ( itemID < 0 || itemID > 65535 )
        {
            D.error( "ItemInfo ItemID Error" );
            return 0;
        }
        // Running count of usable pieces, returned as the bag total.
        ushort mIdx = 0;
        // Only stacks with GrowLv 0 and Rank 0 are counted, so upgraded copies never count as
        // stock.
        var ItemArray = Singleton<ItemSys>.Inst.GetBagItemStackAy( itemID ).Where( X => X.GrowLv == 0 ).Where( X => X.Rank == 0 ).ToArray();
        for ( int i = 0; i < ItemArray.Length; i++ )
        {
            if ( ItemArray[i].ID == itemID )
            {
                // Weapons and equipment (kinds from WeaponRangeStart_101 to EquipRangeEnd_115)
                // count one per piece that is not in use. Any other item adds its whole NumStack;
                // for example, two stacks of 3 and 4 give 7.
                if ( Singleton<ItemSys>.Inst.CheckKindRange( ItemArray[i].Kind , ItemSys.eItemKindRange.WeaponRangeStart_101 , ItemSys.eItemKindRange.EquipRangeEnd_115 ) )
                {
                    if ( ItemArray[i].IsUsing == false )
                    {
                        mIdx++;
                    }
                }
                else
                {
                    mIdx += ItemArray[i].NumStack;
                }
            }
        }
        return mIdx;
    }

    /// <summary>
    /// 取得屬性標題
    /// </summary>
    /// <returns></returns>
    public string[] GetAttributesName()
    {
        var mArray = new List<string>();
        sSaveItem Data = Singleton<GPlayerData>.Inst.GetBagItem( mItemdata.RealIdx );
        sItemType ItemTypeData = Singleton<GData>.Inst.GetItemType( mItemdata.ID );
        for ( int i = 0; i < Data.AttrAy.Length; i++ )
        {
            // A base attribute gets a title only when both its table kind and the saved value are
            // nonzero. Like GetBaseValue, the list holds base entries first, then additional ones.
            if ( ItemTypeData.BaseValueAy[i].Kind != 0 && Data.AttrAy[i] != 0 )
            {
                mArray.Add( GFunction.ItemEffect( ItemTypeData.BaseValueAy[i].Kind ) );
            }
        }
        for ( int i = 0; i < ItemTypeData.AddAttrAy.Length; i++ )
        {
            if ( ItemTypeData.AddAttrAy[i].Kind != 0 )
            {
                mArray.Add( GFunction.ItemEffect( ItemTypeData.AddAttrAy[i].Kind ) );
            }
        }
        return mArray.ToArray();
    }
    /// <summary>
    /// 基本屬性設定
    /// </summary>
    /// <returns></returns>
    public string[] GetBaseValue()
    {
        var Array = new List<string>();
        sSaveItem Data = Singleton<GPlayerData>.Inst.GetBagItem( mItemdata.RealIdx );
        sItemType ItemTypeData = Singleton<GData>.Inst.GetItemType( mItemdata.ID );
        // An item with no growth and no rank shows its raw effect values as plain numbers, with no
        // sign or percent.
        if ( Data.GrowLv == 0 && Data.Rank == 0)
        {
            for ( int i = 0; i < Data.AttrAy.Length; i++ )
            {
                if ( Data.AttrAy[i] != 0 )
                {
                    Array.Add( GFunction.GetItemEffectValue( ItemTypeData.BaseValueAy[i].Kind , Data.AttrAy[i] ).ToString() );
                }
            }
            for ( int i = 0; i < ItemTypeData.AddAttrAy.Length; i++ )
            {
                if ( ItemTypeData.AddAttrAy[i].Kind != 0 )
                {
                    Array.Add( GFunction.GetItemEffectValue( ItemTypeData.AddAttrAy[i].Kind , ItemTypeData.AddAttrAy[i].Value ).ToString() );
                }
            }
        }
        else
        {
            for ( int i = 0; i < Data.AttrAy.Length; i++ )
            {
                if ( Data.AttrAy[i] != 0 )
                {
                    // For a grown or ranked item, each value is first scaled by GetGrowUpLevel
                    // from GrowLv, the type's ColorLv and Rank, then formatted by kind.
                    int GrowLevel = GFunction.GetGrowUpLevel( Data.AttrAy[i] , Data.GrowLv , ItemTypeData.ColorLv , Data.Rank );
                    Array.Add( GetAutoSlectPercent( ItemTypeData.BaseValueAy[i].Kind , GFunction.GetItemEffectValue( ItemTypeData.BaseValueAy[i].Kind , GrowLevel , true ) ) );
                }
            }
            for ( int i = 0; i < ItemTypeData.AddAttrAy.Length; i++ )
            {
                if ( ItemTypeData.AddAttrAy[i].Kind != 0 )
                {
                    int GrowLevel = GFunction.GetGrowUpLevel( ItemTypeData.AddAttrAy[i].Value , Data.GrowLv , ItemTypeData.ColorLv , Data.Rank );

                    Array.Add( GetAutoSlectPercent( ItemTypeData.AddAttrAy[i].Kind , GFunction.GetItemEffectValue( ItemTypeData.AddAttrAy[i].Kind , GrowLevel , true ) ) );
                }
            }


        }

        return Array.ToArray();
    }
    /// <summary>
    /// 升級後的屬性設定
    /// </summary>
    /// <returns></returns>
    public string[] GetUpgradeValue()
    {
        var Array = new List<string>();
        sSaveItem Data = Singleton<GPlayerData>.Inst.GetBagItem( mItemdata.RealIdx );
        sItemType ItemTypeData = Singleton<GData>.Inst.GetItemType( mItemdata.ID );
        int Delta = 0;
        // At rank 7 there is no next rank to preview, so five empty strings fill the slots in
        // place of gains.
        if ( Data.Rank == 7 )
        {
            for ( int i = 0; i < 5; i++ )
            {
                Array.Add( string.Empty );
            }
            return Array.ToArray();
        }

        for ( int i = 0; i < Data.AttrAy.Length; i++ )
        {
            if ( Data.AttrAy[i] != 0 )
            {
                // The gain is the grown value at Rank + 1 minus the grown value at the current
                // Rank, with GrowLv and ColorLv held fixed.
                Delta = GFunction.GetGrowUpLevel( Data.AttrAy[i] , Data.GrowLv , ItemTypeData.ColorLv , System.Convert.ToByte( Data.Rank + 1 ) ) - GFunction.GetGrowUpLevel( Data.AttrAy[i] , Data.GrowLv , ItemTypeData.ColorLv , Data.Rank );

                Array.Add( GetAutoSlectPlus( ItemTypeData.BaseValueAy[i].Kind , GFunction.GetItemEffectValue( ItemTypeData.BaseValueAy[i].Kind , Delta , true ) ) );
            }
        }
        // The reset has no effect on the result, because each loop pass assigns Delta again before
        // using it.
        Delta = 0;
        for ( int i = 0; i < ItemTypeData.AddAttrAy.Length; i++ )
        {
            if ( ItemTypeData.AddAttrAy[i].Kind != 0 )
            {
                Delta = GFunction.GetGrowUpLevel( ItemTypeData.AddAttrAy[i].Value , Data.GrowLv , ItemTypeData.ColorLv , System.Convert.ToByte( Data.Rank + 1 ) ) - GFunction.GetGrowUpLevel( ItemTypeData.AddAttrAy[i].Value , Data.GrowLv , ItemTypeData.ColorLv , Data.Rank );

                Array.Add( GetAutoSlectPlus( ItemTypeData.AddAttrAy[i].Kind , GFunction.GetItemEffectValue( ItemTypeData.AddAttrAy[i].Kind , Delta , true ) ) );
            }
        }
        return Array.ToArray();
    }

    /// <summary>
    /// Used for kinds below 29; for example, 5 becomes "+5".
    /// </summary>
    string GetValuePlus( float dataValue )
    {
        return string.Format( "+{0}" , dataValue );
    }
    /// <summary>
    /// Kinds 29 and above get a percent sign. For example, kind 30 with value 5 gives "+5%", while
    /// kind 10 with value 5 gives "+5".
    /// </summary>
    string GetAutoSlectPlus( byte Kind , float Value )
    {
        string Plus = string.Empty;
        if ( Kind >= 29 || Kind == 57 )
        {
            Plus = string.Format( "+{0}%" , Value );
        }
        else
        {
            Plus = GetValuePlus( Value );
        }
        return Plus;
    }
    /// <summary>
    /// Same kind split as GetAutoSlectPlus, but a percent value has no leading plus: kind 30 with
    /// value 5 gives "5%", while kinds below 29 still go through GetValuePlus and gain a plus.
    /// </summary>
    string GetAutoSlectPercent( byte Kind , float Value )
    {
        string Plus = string.Empty;
        if ( Kind >= 29 || Kind == 57 )
        {
            Plus = string.Format( "{0}%" , Value );
        }
        else
        {
            Plus = GetValuePlus( Value );
        }
        return Plus;
    }

    /// <summary>
    /// 檢查是否可以進化
    /// </summary>
    /// <param name="itemRealIdx"></param>
    /// <returns></returns>

    public bool CheckEvolutionBool( ushort itemRealIdx )
    {
        // The check is made on the kind of the item stored in mItemdata; the itemRealIdx argument
        // is not read.
        InitDisableData();
        if ( isDisable(mItemdata.Kind) )
        {
            return true;
        }
        return false;
    }
    public void InitDisableData()
    {
        // If the grow table is missing, the method returns early and Disable keeps whatever it
        // held before.
        if ( Singleton<GData>.Inst.GetGrowItemAy() == null )
            return;
        // The list is rebuilt from scratch, and a kind that appears in several grow entries is
        // added more than once.
        Disable.Clear();
        for ( int i = 0; i < Singleton<GData>.Inst.GetGrowItemAy().Count; i++ )
        {
            if ( Singleton<GData>.Inst.GetGrowItemAy()[i].unEvolutionKind > 0 )
            {
                Disable.Add( Singleton<GData>.Inst.GetGrowItemAy()[i].unEvolutionKind );
            }
        }
    }
    /// <summary>
    /// Returns false as soon as Kind is found in Disable, and true when no entry matches, including
    /// when Disable is empty.
    /// </summary>
    public bool isDisable( byte Kind )
    {
        for ( int i = 0; i < Disable.Count; i++ )
        {
            if ( Disable[i] == Kind )
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// ColorLv values 1 to 5 each map to their own evolution sell type; any other value maps to
    /// None.
    /// </summary>
    public EUISell GetEvolutionKind( byte ColorLv )
    {
        switch ( ColorLv )
        {
            case 1:
                return EUISell.EquipEvolution1;
            case 2:
                return EUISell.EquipEvolution2;
            case 3:
                return EUISell.EquipEvolution3;
            case 4:
                return EUISell.EquipEvolution4;
            case 5:
                return EUISell.EquipEvolution5;
            default:
                return EUISell.None;
        }
    }
    public void SendEvolutionData( ushort nowItemID, ushort nowItemRealIdx, ushort selectItemRealIdx )
    {
        // The buffer carries the real index of the equipment currently selected in the grow UI. It
        // is then copied to the temp buffer, which is sent with the UI-consume request.
        TPacket.PushWord( (ushort)EquipGrowUI.NowSelectEquipRealIdx );
        TPacket.SendBufToTemp();
        Singleton<UIConsumeSys>.Inst.Send_UIConsume( GetEvolutionKind( ItemData.ColorLv ) , TPacket.TempBuf , Inquiry , ItemData.RealIdx );
    }
    /// <summary>
    /// Called back by UIConsumeSys; the UI effect plays only on success, and a failure does nothing
    /// here.
    /// </summary>
    void Inquiry( bool success, EUISell id )
    {
        if ( success )
        {
            EquipGrowUI.ShowEffect();
        }
    }

    /// <summary>
    /// 檢查是否有可開光的裝備
    /// </summary>
    /// <returns></returns>
    public bool CheckOpenLightBool( ushort itemRealIdx )
    {
        // Overwrites both mItemdata and mOpenLightStuffInfo, so it changes what OpenLightStuffInfo
        // and ItemData return later.
        mItemdata = GFunction.GetBagItemInfoData( itemRealIdx );

        if ( SendCompoundData( mItemdata.ID, out mOpenLightStuffInfo ) == true )
        {
            return true;
        }
        return false;
    }
    public bool CheckCanFamouspay(ushort compoundID )
    {
        sCompoundItem ItemCompoundData = Singleton<GData>.Inst.GetCompoundItemData( compoundID );
        bool CanCreat = true;
        // The loop does not stop at the first shortfall; the result is true only if every
        // component's required Num is at most the bag total reported by ItemSys.
        for (int i = 0; i < ItemCompoundData.CompoundItemAy.Length; i++ )
        {
            if ( ItemCompoundData.CompoundItemAy[i].Num > Singleton<ItemSys>.Inst.GetBagItemTotalNum( ItemCompoundData.CompoundItemAy[i].ID ) )
            {
                CanCreat = false;
            }
        }
        return CanCreat;
    }

    /// <summary>
    /// 取得開光合成資料
    /// </summary>
    /// <param name="ItemID"></param>
    /// <param name="compoundData"></param>
    /// <returns></returns>
    public bool SendCompoundData(ushort ItemID, out sCompoundItem compoundData)
    {
        // A recipe matches when its first component is the given item.
        List<sCompoundItem> ItemCompoundAy = Singleton<GData>.Inst.GetCompoundItemList().Where( X => X.CompoundItemAy[0].ID == ItemID ).ToList();
        // Anything other than exactly one match, whether zero or several, is treated as no recipe,
        // and the caller gets a default sCompoundItem.
        if (ItemCompoundAy.Count() !=1)
        {
            compoundData = new sCompoundItem();
            return false;
        }
        compoundData = ItemCompoundAy[0];
        return true;
    }
    public void SendOpenLightData( ushort compoundID , ushort nowItemRealIdx )
    {
        TPacket.PushByte( ( byte ) 133 );
        // The recipe ID, its first component ID and the item's real index all come from the state
        // stored by OpenUI or CheckOpenLightBool. The compoundID and nowItemRealIdx arguments are
        // not read.
        TPacket.PushWord( OpenLightStuffInfo.ID  );

        TPacket.PushByte( ( byte ) 1 );
        TPacket.PushByte( ( byte ) 1 );
        TPacket.PushByte( ( byte ) 0 );
        TPacket.PushWord( OpenLightStuffInfo.CompoundItemAy[ 0 ].ID);

        TPacket.PushWord( ItemData.RealIdx );
        GSocket.SendMsg( 3 , 26 , true );

    }


    /// <summary>
    /// 打开强化视窗种类
    /// </summary>
    public enum eUIKind
    {
        /// <summary>
        /// 开光视窗
        /// </summary>
        OpenLight ,

        /// <summary>
        /// 进化视窗
        /// </summary>
        Evolution ,
    }
}
