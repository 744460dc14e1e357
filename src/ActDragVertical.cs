/*
 * Holds one vertical drag entry: an index, four prize rewards, three text fields and a status
 * byte, all reset by the bool constructor.
 */
using System;

public struct ActDragVertical
{
	public Byte Index;
	[myatt(4)]
	public sPrizeReward[] mItemAy;
    public String titleInfo;
    public String CostInfo;
    public String LimitInfo;
    public Byte statusShow;

	public ActDragVertical(Boolean bol)
	{
		Index = 0;
		this.mItemAy = new sPrizeReward[4];
		for (Int32 i = 0; i < 4; i++)
		{
			this.mItemAy[i] = new sPrizeReward(false);
		}
        titleInfo = string.Empty;
        CostInfo = string.Empty;
        LimitInfo = string.Empty;
        statusShow = 0;
	}
}
