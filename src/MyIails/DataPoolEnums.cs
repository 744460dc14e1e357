/*
 * Defines bit-flag enums for choosing plugins and combined payment options, and plain enums for
 * region and build configuration.
 */
using UnityEngine;

namespace MyIails
{
	/// <summary>
	/// Each plugin has its own bit, so several combine with bitwise OR. Each EnumOrder is the bit
	/// position plus one, with None at 0: TalkData is 1 &lt;&lt; 11, Order 12.
	/// </summary>
	[System.Flags]
	public enum ePlugin
	{
		[EnumOrder(Order = 0)]None = 0,  
		[EnumOrder(Order = 1)]FaceBook = 1 << 0,  
		[EnumOrder(Order = 2)]MyCard = 1 << 1,
		[EnumOrder(Order = 3)]Alipay = 1 << 2,
		[EnumOrder(Order = 4)]NineCard = 1 << 3,
		[EnumOrder(Order = 5)]Platform = 1 << 4,
		[EnumOrder(Order = 6)]Audio = 1 << 5,
		[EnumOrder(Order = 7)]GCM = 1 << 6,
		[EnumOrder(Order = 8)]GetMacAddress = 1 << 7,
		[EnumOrder(Order = 9)]GooglePlayServicesLib = 1 << 8,
		[EnumOrder(Order = 10)]YiJie = 1 << 9,
		[EnumOrder(Order = 11)]ReYun = 1 << 10,
        [EnumOrder(Order = 12)]TalkData = 1 << 11,
	}

	/// <summary>
	/// These bits differ from the same names in ePlugin. MyCard is 1 here but 2 there, so a cast
	/// between the two enums does not keep the meaning.
	/// </summary>
	[System.Flags]
	public enum eComplexSelect
	{
		None = 0,
		MyCard = 1 << 0,
		Alipay = 1 << 1,
		NineCard = 1 << 2,
	}

	public enum eArea
	{
		None = 0,
		TW = 1,
		HK = 2,
		MA = 3,
		CN = 4,
		TH = 5,
		All = 6,
	}

	public enum eVersionDefine
	{
		None = 0,
		TSM_Debug = 1,
		QA = 2,
		Release = 3,
		All = 4,
	}
}
