/*
 * Holds client executable and data version strings, and a delegate type for debug text output.
 */
using UnityEngine;
using MyIails;

namespace MyIails
{
	//************************************
	//* 全域定義
	//************************************
	#region ▇ 客端版號 ← TVersion 內含 string ExeVer, DataVer

	public struct TVersion
	{
		public string ExeVer;
		public string DataVer;
	}

	#endregion

	#region Debug輸出

	public delegate void TLogProc(string text);

	#endregion
}
