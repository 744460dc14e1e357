/*
 * Value-type order record: which plugin, game version, payment mode and runtime platform, plus the
 * custom state, the order string and the state string.
 */
using System;
using UnityEngine;

namespace MyIails.Plugin
{
	/// <summary>訂單資料</summary>
	public struct sCashFlowOrderData
	{
		/// <summary>金流</summary>
		public ePlugin CashFlowKind;
		/// <summary>遊戲的版本</summary>
		public eVersionDefine Version;
		/// <summary>金流模式</summary>
		public eCashFlowMode CashFlowMode;
		/// <summary>平台</summary>
		public RuntimePlatform RuntimePlatform;
		/// <summary>自訂義狀態</summary>
		public eCashFlowCsutomState CashFlowCsutomState;
		/// <summary>訂單商品ID</summary>
		public string Order;
		/// <summary>金流狀態</summary>
		public string CashFlowState;

		/// <summary>
		/// MAC is kept as a plain string next to the order fields.
		/// </summary>
		public string MAC;
	}

}
