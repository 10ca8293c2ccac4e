namespace Perception.Interfaces
{
    /// <summary>
    /// One problem a provider reports.
    /// </summary>
    public interface IProblem
    {
        ProblemType ID { get; }
    }
}
