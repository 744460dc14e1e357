using System;

namespace MyIails
{
	/// <summary>
	/// A default value has InfoTime equal to DateTime.MinValue and a null Information.
	/// </summary>
	public struct FactionNewsInfoData //幫派新訊息
	{
		public DateTime InfoTime;//訊息時間
		public string Information;//訊息內文
	}
}
