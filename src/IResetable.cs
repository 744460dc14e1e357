/// <summary>
/// An object that ObjectPoolWithReset puts back to its first state before handing it out again.
/// </summary>
public interface IResetable
{
    void Reset();
}
