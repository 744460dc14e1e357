/*
 * Delegates for handling a network message and for decoding one from a receive buffer, both by
 * ref.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	#region //▇ 訊息表型態 ← TNetMessageProc   
	public delegate void TNetMessageProc(ref TNetMsg Msg);
	#endregion

	public delegate bool TDecodePacketProc(ref TNetMsg Cmd, ref ByteArray RecBuf);

}
