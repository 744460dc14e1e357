/*
 * Callback contract that refreshes one ArchUnit.ArchItem, passed by ref, for a given count value.
 */
using UnityEngine;
using MyIails;

namespace MyIails
{
	public interface IArchUnit
	{
		void UpdateUnit(int count, ref ArchUnit.ArchItem unit);
	}
}
