/*
 * Gives read-only access to an integer event ID.
 */
namespace MyIails
{
    public interface IEventIDGetter
    {
        int EventID { get; }
    }
}
