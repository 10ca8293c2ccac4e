// Stand-in for the MATLAB Runtime's MWArray (MathWorks.MATLAB.NET.Arrays), the base of MATLAB arrays in .NET.
// This stand-in takes and gives plain .NET arrays, so nothing derives from it; it holds the namespace that
// compiled MATLAB components import.
namespace MathWorks.MATLAB.NET.Arrays
{
    public abstract class MWArray
    {
    }
}
