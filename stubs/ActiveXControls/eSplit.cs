// Stand-in for the split-mode enum of the native ActiveX controls' type library (ActiveXControls).
// The callers only store and restore it, so it names no members.
namespace ActiveXControls
{
    public enum eSplit
    {
    }
}
