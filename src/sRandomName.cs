/*
 * Holds one random-name entry with an ID, a first part, boy and girl names and two extra name
 * parts.
 */
using System;

[Serializable]
public struct sRandomName
{
	public UInt16				ID;		// 随机名编号
	public String				FirstName;		// 前
	public String				BoyName;		// 男
	public String				GirlName;		// 女
	public String				SPNameA;		// a
	public String				SPNameB;		// b

	public sRandomName( Boolean flag )
	{
		ID = 0;
		FirstName = String.Empty;
		BoyName   = String.Empty;
		GirlName  = String.Empty;
		SPNameA   = String.Empty;
		SPNameB   = String.Empty;
	}
}
