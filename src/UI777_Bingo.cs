/*
 * Shows the bingo board and animates its highlight from the shared BingoSys state. OnShow asks
 * BingoSys to open the map. SetBingoUI fills each cell's icon, background and text from BingoSys's
 * cell list, plus up to three featured slots. The buttons start a run or change the map. While
 * BingoSys.curStatus is Playing, Update moves the highlight one cell per frame, and under Stop it
 * pins the highlight to stopIdx.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI777_Bingo : BaseUGUI
{
    public enum EBingo_OnClick : byte
    {
        Back,
        Start,
        Change,
        Double,
        Token,
    }

    public GameObject pnl_Bingo ;
    public Text txtTitle;
    public Text bingoCoinNum;
    /// <summary>
    /// These three per-cell arrays are sized from BingoSys's cell list when the component is
    /// created. They must stay as long as bingoInfoAy, because SetBingoUI and the highlight loops
    /// index them cell by cell.
    /// </summary>
    public Image[] bingoIconAy = new Image[Singleton<BingoSys>.Inst.bingoInfoAy.Length];
    public Image[] bingoBgAy = new Image[Singleton<BingoSys>.Inst.bingoInfoAy.Length];
    public Image[] bingoSelAy = new Image[Singleton<BingoSys>.Inst.bingoInfoAy.Length];
    public Image[] bingoSpIconAy = new Image[3];
    public Image[] bingoSpBgAy = new Image[3];
    public Text[] bingoInfoTxtAy = new Text[7];
    public Text[] bingoRareTxtAy = new Text[7];

    public void OnClickEvent(int idx)
    {
        // idx is cast through byte, so 0 to 4 map to Back through Token in declaration order;
        // button bindings must pass indices in that order.
        switch((EBingo_OnClick)(byte)idx)
        {
            case EBingo_OnClick.Back:
                MonoSingleton<UGUIManager>.Inst.LastPage();
                break;

            case EBingo_OnClick.Start:
                // The static status is set before PlayBingo, so the next Update already calls
                // MovingBingo.
                BingoSys.curStatus = BingoSys.EBingo_Status.Playing;
                Singleton<BingoSys>.Inst.PlayBingo();
                break;

            case EBingo_OnClick.Change:
                Singleton<BingoSys>.Inst.ChangeBingoMap();
                break;

            case EBingo_OnClick.Double:
                break;

            case EBingo_OnClick.Token:
                break;
        }
    }

    public override string ResName
    {
        get { return "UI777"; }
    }

    public void SetBingoUI()
    {
        sItemType itemData = new sItemType();
        pnl_Bingo.gameObject.SetActive(true);
        byte stype = 0;
        byte spIdx = 0;
        for(int i = 0; i < Singleton<BingoSys>.Inst.bingoInfoAy.Length; i++)
        {
            itemData = Singleton<GData>.Inst.GetItemType( Singleton<BingoSys>.Inst.bingoInfoAy[i].ItemID );
            if(itemData.ID > 0)
                bingoIconAy[i].sprite = GFunction.GetItemIcon( itemData.ID );
            // The background is set even when ID is 0, using the colour level of whatever
            // GetItemType returned.
            bingoBgAy[i].sprite = GFunction.GetColorLvIcon( itemData.ColorLv );

            // spIdx counts only featured cells, so the first three featured cells fill the
            // featured slots.
            if(itemData.Kind > 0 && spIdx < 3)
            {
                bingoSpIconAy[spIdx].sprite = GFunction.GetItemIcon( itemData.ID );
                bingoSpBgAy[spIdx].sprite = GFunction.GetColorLvIcon( itemData.ColorLv );
                spIdx++;
            }

            // stype rises once per cell, in step with i, so only cells 0 to 6 get info and rarity
            // text, matching the seven-element text arrays.
            if(itemData.ID > 0 && stype < 7)
            {
                bingoInfoTxtAy[i].text = GText.Get(itemData.Name)+" x "+Singleton<BingoSys>.Inst.bingoInfoAy[i].ItemNum;
                bingoRareTxtAy[i].text = Singleton<BingoSys>.Inst.GetBingoSpText( Singleton<BingoSys>.Inst.bingoInfoAy[i].Kind );
            }
            stype++;

            D.log( Singleton<BingoSys>.Inst.bingoInfoAy[i].ItemID + GText.Get(itemData.Name)+" x "+Singleton<BingoSys>.Inst.bingoInfoAy[i].ItemNum );
        }
    }

    public void MovingBingo()
    {
        for(int i = 0; i < bingoSelAy.Length; i++)
        {
            // The highlight shows curIdx as it was before this frame's increment.
            bingoSelAy[i].gameObject.SetActive( Singleton<BingoSys>.Inst.curIdx == i );
        }

        // curIdx stops rising at 15: from 14 it becomes 15 and then stays there, so the highlight
        // rests on cell 15 until the status changes.
        if(Singleton<BingoSys>.Inst.curIdx < 15)
            Singleton<BingoSys>.Inst.curIdx++;
    }

    public void StopBingo()
    {
        for(int i = 0; i < bingoSelAy.Length; i++)
        {
            bingoSelAy[i].gameObject.SetActive( Singleton<BingoSys>.Inst.stopIdx == i );
        }
        // curIdx is set to the stop cell, so it matches the highlighted cell.
        Singleton<BingoSys>.Inst.curIdx = Singleton<BingoSys>.Inst.stopIdx;
    }

    private void Update()
    {
        // The status is a static field on BingoSys and is polled every frame; Normal leaves the
        // highlights untouched.
        switch(BingoSys.curStatus)
        {
            case BingoSys.EBingo_Status.Normal:
                break;
            case BingoSys.EBingo_Status.Playing:
                MovingBingo();
                break;
            case BingoSys.EBingo_Status.Stop:
                StopBingo();
                break;
        }
    }

    protected override void OnShow( bool show )
    {
        if( show )
        {
            Singleton<BingoSys>.Inst.OpenBingoMap();
        }
    }

    /// <summary>
    /// Opened with a page (a daily mission's link on UI109 gives its parameter): the page has one
    /// view, so it opens as it does without one.
    /// </summary>
    protected override void OnShow( params int[] pageAy )
    {
        OnShow( true );
    }
}
