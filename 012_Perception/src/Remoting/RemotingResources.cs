/*
 * Supplies the localized server status texts from the embedded RemotingResources table. Each text
 * is looked up by its key through one ResourceManager that is created on first use.
 */
namespace Perception.Remoting
{
    /// <summary>
    /// Texts of the remote-control servers (the status descriptions of ServerStatus).
    /// </summary>
    internal class RemotingResources
    {
        private static global::System.Resources.ResourceManager s_ResourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first access and kept in s_ResourceManager, so every
                // later lookup reuses the same instance for this assembly's resource table.
                return s_ResourceManager ?? (s_ResourceManager = new global::System.Resources.ResourceManager("Perception.Remoting.RemotingResources", typeof(RemotingResources).Assembly));
            }
        }

        /// <summary>
        /// When this is null, GetString uses the current UI culture of the calling thread. Setting
        /// it forces every text to one culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Stopped</summary>
        internal static string ServerStatus_Stopped { get { return ResourceManager.GetString("ServerStatus_Stopped", Culture); } }
        /// <summary>Running</summary>
        internal static string ServerStatus_Running { get { return ResourceManager.GetString("ServerStatus_Running", Culture); } }
    }
}
