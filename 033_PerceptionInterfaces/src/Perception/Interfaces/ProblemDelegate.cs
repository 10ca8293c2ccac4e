/*
 * Handler signature that receives a problem together with the provider that reports it.
 */
namespace Perception.Interfaces
{
    public delegate void ProblemDelegate(IProblemProvider provider, IProblem problem);
}
