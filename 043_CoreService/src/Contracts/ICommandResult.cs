namespace CoreService
{
    public interface ICommandResult
    {
        CommandName Command
        {
            get;
            set;
        }
    }
}
