/*
 * Handler signature that receives a problem provider and its new name.
 */
namespace Perception.Interfaces
{
    public delegate void ProblemProviderNameDelegate(IProblemProvider provider, string newName);
}
