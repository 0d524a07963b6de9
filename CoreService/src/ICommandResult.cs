/*
 * Result contract carrying the command identifier and a read-only operation outcome.
 */
namespace CoreService
{
    public interface ICommandResult
    {
        CommandName Command
        {
            get;
            set;
        }

        CoreServiceTypes.Common.OperationResult OperationResult { get; }
    }
}
