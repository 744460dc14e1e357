/*
 * Generic factory contract: each GetInstance call returns a T.
 */
namespace MyIails
{
	public interface IFactory<T>
	{
		T GetInstance();
	}
}
