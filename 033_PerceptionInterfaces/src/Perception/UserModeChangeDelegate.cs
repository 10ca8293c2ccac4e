/*
 * Signature for handlers told of a user mode change, given the old and the new mode.
 */
namespace Perception
{
    public delegate void UserModeChangeDelegate(UserMode oldMode, UserMode newMode);
}
