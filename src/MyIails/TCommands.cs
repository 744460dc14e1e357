using UnityEngine;
using System;
using UnityEngine.UI;

namespace MyIails
{
	//************************************
	//*** Net Core Structure Definition
	//************************************

	#region //▇ 命令佇列 ← TCommands
	public struct TCommands
	{
		public TNetMessageProc[,] NetMsgProcs;			//使用者介面函式

		/// <summary>
		/// Cmds works as a queue, with CmdHead and CmdTail as its indices.
		/// </summary>
		public TNetMsg[] Cmds;						//命令佇列
		public int CmdHead;						//      Index
		public int CmdTail;
		public int Who;							//      Player's who... not account!

		public byte MsgNo; 						//送交的封包 MsgNo & SubNo
		public byte SubNo;						//
	}

	#endregion

}
