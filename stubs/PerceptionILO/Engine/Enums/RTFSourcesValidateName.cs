// Stand-in for the acquisition engine (Perception.ILO): enum of how RTFSources.MakeValidName checks a name.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum RTFSourcesValidateName
    {
        RTFSourcesValidateName_None = 0,
        RTFSourcesValidateName_DisplayName = 1
    }
}
