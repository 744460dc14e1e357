/*
 * Contract that gives the bag row count and refreshes a row of sItemIcon slots, passed by ref.
 */
using MyIails;

namespace MyIails
{
	public interface IItemUnit
	{
		int BagRowNum { get; }
		void UpdateUnit(int count, ref sItemIcon[] itemUnit);
	}
}
