namespace Perception.Interfaces
{
    /// <summary>
    /// Reports its own problems, and (as aggregate) those of the providers below it.
    /// </summary>
    public interface IProblemProvider
    {
        string Name { get; }

        ProblemProviderType ProviderType { get; }

        int ProblemCount { get; }

        int AggregateProblemCount { get; }

        /// <summary>
        /// The problem of that number, from 1.
        /// </summary>
        IProblem Problem(int Index);

        /// <summary>
        /// The aggregate problem of that number, from 1.
        /// </summary>
        IProblem AggregateProblem(int Index);

        event ProblemDelegate ProblemAdded;

        event ProblemDelegate ProblemRemoved;

        event ProblemDelegate AggregateProblemAdded;

        event ProblemDelegate AggregateProblemRemoved;

        event ProblemProviderNameDelegate ProviderNameChanged;
    }
}
