/*
 * Header layout of a gate packet, with a ushort header and length followed by message and sub
 * number bytes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	#region //▇ 封包型態 ← TGateHeader
	public struct TGateHeader
	{
		public ushort Header;							//Gate server header
		public ushort PacketLen;
		public byte MsgNo;							//組成Gate封包的Header
		public byte SubNo;
	}
	#endregion
}
