namespace TalvaTix
{
    /// <summary>
    /// Checks its own setup and registers a ValidatorIssue for each problem.
    /// </summary>
    public interface IValidatable
    {
        void AssertVariableDataIsValid();
    }
}
