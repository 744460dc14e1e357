using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	#region //- 1 - 訊息指派標識

	#region //▇ 訊息結構 ← TNetMsg
	/// <summary>
	/// One network message: the target, the message and sub numbers, and the payload bytes in
	/// Value.
	/// </summary>
	public struct TNetMsg
	{
		public int Who;								//目標玩家代號 Player ID VS ②

		public byte MsgNo;							//訊息編號
		public byte SubNo;							//附屬下層編號

		public ushort GSWho;									//①
		public int GSSN;										//②
		public ByteArray Value;							//訊息內容
	}
	#endregion

	#endregion
}
