/*
 * Request contract whose only member is a readable, writable command identifier.
 */
namespace CoreService
{
    public interface ICommandRequest
    {
        CommandName Command
        {
            get;
            set;
        }
    }
}
