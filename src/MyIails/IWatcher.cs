/*
 * Observer contract that receives state values from an ISubject of the same T.
 */
namespace MyIails
{
	public interface IWatcher<T>
	{
		void OnStateChange(T state);
	}
}
