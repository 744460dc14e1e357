/*
 * Contract for showing item details by button index, with selection and refresh members.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	public interface IBagItemInfoDisPlay
	{
		int NowSelect { set; }

		bool SetLeftPageFlag { get; }

		void ItemInfoDisplay(int btnIdx);

		void ItemUpDate();
	}
}
