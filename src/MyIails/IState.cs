/*
 * Generic state contract with enter, execute and exit hooks. Each hook receives the FSM passed in.
 */
namespace MyIails
{
	public interface IState<T>
	{
		void Enter(FSM<T> e);

		void Execute(FSM<T> e);

		void Exit(FSM<T> e);
	}
}
