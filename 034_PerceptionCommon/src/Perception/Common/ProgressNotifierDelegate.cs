/*
 * Declares the handler signature for progress notifications carrying ProgressNotifierEventArgs.
 */
namespace Perception.Common
{
    using Perception.Common.EventArgs;

    public delegate void ProgressNotifierDelegate(object sender, ProgressNotifierEventArgs e);
}
