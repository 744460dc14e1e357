/*
 * Interfaces for in-app purchases. Per-platform data supplies a cash URL and product IDs. A
 * platform adapter loads product info by index and takes the product ID list. A base contract
 * exposes init state and the account, buys by index and clears.
 */
using System.Security.Cryptography;
using LitJson;
using MyIails.Plugin.GooglePlayAndIOS;
using UnityEngine;

namespace MyIails.Plugin.GooglePlayAndIOS
{
    public interface ICommonCashFlowData
    {
        string CashUrl { get; }

        string[] ProductIDAy { get; }
    }
}
namespace MyIails.Plugin
{
	public interface ICashFlowPlatform
	{
		bool GetCashFlowInfo(int Idx,ref sCashFlowInfo info);
		int ProductCount { get; }
		void PluginInitData(string[] productIDAy);
	}

	public interface ICashFlowBase
	{
		bool IsInit { get; }
		string Account { get; }
		void BuyProduct(ushort Idx);
		void ClearAll();
	}
}
