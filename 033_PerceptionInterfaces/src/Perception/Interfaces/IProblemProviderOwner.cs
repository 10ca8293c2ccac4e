namespace Perception.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds problem providers (a mainframe holds its formula database) and passes their problems up.
    /// </summary>
    public interface IProblemProviderOwner
    {
        void AddChildProblemProvider(IProblemProvider provider);

        void RemoveChildProblemProvider(IProblemProvider provider);

        void GetChildProblemProviders(List<IProblemProvider> providers);

        IProblemProviderOwner GetProblemProviderParent();

        void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem);

        void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem);
    }
}
