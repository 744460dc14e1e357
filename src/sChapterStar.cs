/*
 * Holds a star count and a star total.
 */
using System;


//挂机结算显示数据
public struct sChapterStar
{
	public Byte Star;
	public Byte StarSum;

	public sChapterStar( Boolean bol )
	{
		Star = 0;
		StarSum = 0;
	}
}
