/*
 * Stores and replays scripted tween sequences. sTweenPlay holds a scene ID, play ID and a tween
 * array of any length; sTweendPlayStorage holds the same data in a fixed 30-slot array plus
 * TweenCount, and their constructors convert between the two. sTweenedItem is one tween: indexes,
 * a duration, start and end coordinates, kind enums and ten int parameters.
 */
using System;
using System.Collections.Generic;


public struct sTweendPlayStorage
{
	public UInt16 SceneID;        //所属剧情ID
	public UInt16 PlayID;         //自身剧情ID
	public int TweenCount;          //动画个数
	[myatt(30)]
	public sTweenedItem[] TweenAy;// 动画ID

	public sTweendPlayStorage(ref sTweenPlay play)
	{
		this.SceneID = play.SceneID;
		this.PlayID = play.PlayID;
		this.TweenCount = play.TweenAy.Length;
		this.TweenAy = new sTweenedItem[30];
		for (int i = 0; i < 30; i++)
		{
			// Slots at or past TweenCount get zeroed items so all 30 are set; four tweens give
			// four copies and 26 blanks.
			if(i >= this.TweenCount)
			{
				this.TweenAy[i] = new sTweenedItem( false );
			} 
			else
			{
				// Each stored tween goes through the copying constructor, so the storage gets its
				// own param arrays.
				this.TweenAy[i] = new sTweenedItem( play.TweenAy[i] );
			}
		}
	}
}


public struct sTweenPlay
{
	public UInt16 SceneID;        //所属剧情ID
	public UInt16 PlayID;         //自身剧情ID
	public sTweenedItem[] TweenAy;   // 动画ID

    public sTweenPlay(ref sTweendPlayStorage data)
    {
        SceneID = data.SceneID;
        PlayID = data.PlayID;
        TweenAy = new sTweenedItem[data.TweenCount];
        // Only the first TweenCount slots are copied back, so padding is dropped: TweenCount 4
        // yields a four-item array.
        for (int i = 0; i < data.TweenCount; i++)
        {
            TweenAy[i] = new sTweenedItem( data.TweenAy[i] );
        }
    }
    public sTweenPlay(UInt16 sceneID,UInt16 playID ,List<TweenedEditItem> dataList)
    {
        SceneID = sceneID;
        PlayID = playID;
        TweenAy = new sTweenedItem[dataList.Count];
        for (int i = 0; i < dataList.Count; i++)
        {
            TweenAy[i] = new sTweenedItem(dataList[i].TweenData);
        }
    }
}

public struct sTweenedItem
{  

	public UInt16 Sceneindex;   
	public UInt16 targetindex;   
	public int duration;         
	public int x1;     
	public int y1;       
	public int z1;       
	public int x2;      
	public int y2;       
	public int z2;        
    public ETweenTargetKind RoleKind;
	public ETweenTargetKind TargetKind;
	public ETweenActionKind TweenActionKind;
	public ETweenActionCustomKind TweenActionCustomKind;     
    public ETweenAddKind AddKind; //这些tween动画包括 1 逻辑tween 2 前置aniamtion 3.前置function(前置功能包括一些对话 bgm。。。) 4.后置aniamtion 5.后置function(一些特定的功能)

	[myatt(10)]
	public int[] param;

    /// <summary>
    /// The flag is not read; it gives a fully zeroed item with a ten-entry param array.
    /// </summary>
    public sTweenedItem(bool isflag)
    {
		Sceneindex = 0;
        targetindex = 0;
        duration = 0;
        x1 = 0;
        y1 = 0;
        z1 = 0;
        x2 = 0;
        y2 = 0;
        z2 = 0;
        RoleKind = ETweenTargetKind.None;
        TargetKind = ETweenTargetKind.None;
        TweenActionKind = ETweenActionKind.None;
		TweenActionCustomKind = ETweenActionCustomKind.None;
        AddKind = 0;
        param = new int[10];
		for (int i = 0; i < 10; i++)
		{
			param[i] = 0;
		}
    }


    /// <summary>
    /// Copies every field and builds a new ten-entry param array, so later changes to either item's
    /// params do not reach the other; data.param must have at least ten entries.
    /// </summary>
    public sTweenedItem(sTweenedItem data)
    {
		Sceneindex = data.Sceneindex;
        targetindex = data.targetindex;
        duration = data.duration;
        x1 = data.x1;
        y1 = data.y1;
        z1 = data.z1;
        x2 = data.x2;
        y2 = data.y2;
        z2 = data.z2;
        RoleKind = data.RoleKind;
        TargetKind = data.TargetKind;
        TweenActionKind = data.TweenActionKind;
        TweenActionCustomKind = data.TweenActionCustomKind;
        AddKind = data.AddKind;
        param = new int[10];
        for (int i = 0; i < 10; i++)
        {
            param[i] = data.param[i];
        }
    }
}
