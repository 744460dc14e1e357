/*
 * Contract for initializing and closing an item hint panel.
 */
namespace MyIails
{
	public interface IItemHint
	{
		void InitUI();

		void CloseUI();
	}

}
