/*
 * Contract for the left and right buttons of the melting screen.
 */
using MyIails;

namespace MyIails
{
	public interface IMeltingBtn
	{
		void LeftBtn();

		void RightBtn();
	}
}
