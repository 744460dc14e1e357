/*
 * Records a PK result: the winning camp and two sPkResultMan entries, each with a man ID, a signed
 * score and a name.
 */
using System;


public struct sPkResultMan
{
	public UInt32 ManID;
	public Int32 Score;
	[myatt( 16 )]
	public String Name;

	public sPkResultMan( Boolean flag)
	{
		ManID = 0;
		Score   = 0;
		Name = String.Empty;
	}
}

public struct sPkResult
{
	public Byte WinCamp;
	[myatt( 2 )]
	public sPkResultMan[] CampAy;

	public sPkResult( Boolean flag )
	{
		WinCamp = 0;
		CampAy = new sPkResultMan[2];
		for( Int32 i = 0; i < CampAy.Length; i++ )
		{
			CampAy[i] = new sPkResultMan(true);
		}
	}
}
