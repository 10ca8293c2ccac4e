namespace Perception.Controls
{
    using System.Collections.Generic;

    /// <summary>
    /// Hands back the positions (client coordinates of Panel1) the splitter may snap to.
    /// </summary>
    public delegate void SplitterPositionsCallback(out IReadOnlyCollection<int> splitterPositions);
}
