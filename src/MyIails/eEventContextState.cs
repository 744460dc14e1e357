/*
 * Event context states, with Ctxt_Error set apart at 0xFF.
 */
using UnityEngine;

namespace MyIails
{
	///狀態
	public enum eEventContextState
	{
		Ctxt_Idle = 0,
		Ctxt_Run,
		Ctxt_Wait,
		Ctxt_RunEnd,
		Ctxt_Error = 0xFF,
	}
}
