

/*
 * Contract for switching a paged view to the page at a byte index.
 */
namespace MyIails
{
	public interface IArchPage
	{
		void SetPage(byte page);
	}
}
