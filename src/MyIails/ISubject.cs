/*
 * Observer subject contract: register and unregister IWatcher instances, and notify with a state
 * value.
 */
namespace MyIails
{
	public interface ISubject<T>
	{
		void Register(IWatcher<T> watch);

		void UnRegister(IWatcher<T> watch);

		void Notify(T state);
	}

}
