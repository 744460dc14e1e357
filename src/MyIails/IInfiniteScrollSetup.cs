using UnityEngine;
using MyIails;

namespace MyIails
{
	/// <summary>
	/// ScrollView 設定
	/// </summary>
	public interface IInfiniteScrollSetup
	{
		/// <summary>刷新 Unit</summary>
		void OnUpdateItem(int itemCount, GameObject obj);

		/// <summary>定義重置 Unit以後的行動</summary>
		void OnPostSetupItems();

		/// <summary> 定義 Unit物件</summary>
		GameObject Unit { get; }
	}
}
