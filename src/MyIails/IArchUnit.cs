using UnityEngine;
using UI_FSMSys;
using HighlightPLus;
using UI_Option;
using ArchData;
using MyIails;
using TWLibrary.Unit;

namespace MyIails
{
	public interface IArchUnit
	{
		/// <summary>
		/// unit is passed by ref, so the implementer writes back into the caller's variable.
		/// </summary>
		void UpdateUnit(int count, ref ArchUnit.ArchItem unit);
	}
}
