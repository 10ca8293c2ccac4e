/*
 * Declares a formula store that deploys, removes and renames named regions. These calls sit
 * between BeginDefer and EndDefer, and EndDefer returns a bool. The store also exposes its
 * FormulaFactory and an Initialized flag.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWFormulaDatabase
   {
      void BeginDefer();
      void DeployRegion(string region, IReadOnlyList<IPWFormulaOperation> operations, bool addToFront = false);
      void AddRegionToRemove(string regionToRemove);
      void AddRegionToRename(string oldName, string newName);
      bool EndDefer();

      IPWFormulaFactory FormulaFactory { get; }
      bool Initialized { get; }
   }
}
