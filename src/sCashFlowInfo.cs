using System;

/// <summary>
/// A product as the platform's store lists it (ICashFlowPlatform.GetCashFlowInfo): its product
/// ID and its price as the store shows it.
/// </summary>
public struct sCashFlowInfo
{
	public string ProductID;
	public string PriceStr;

	public sCashFlowInfo(bool flag)
	{
		ProductID = string.Empty;
		PriceStr = string.Empty;
	}
}
