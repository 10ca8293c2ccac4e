namespace Perception.EngineCommon
{
    using Perception.ILO.Engine;

    /// <summary>
    /// The way to the acquisition engine: the one acquisition system and its groups.
    /// </summary>
    public static class EngineHelper
    {
        public static CtrlAcquisitionSystem Engine
        {
            get { return CtrlAcquisitionSystemFactory.Create(); }
        }

        public static CtrlGroups Groups
        {
            get { return Engine.Groups; }
        }

        /// <summary>
        /// Whether two engine objects are the same object (both null counts as the same).
        /// </summary>
        public static bool ComObjectsEqual(object first, object second)
        {
            return ReferenceEquals(first, second);
        }

        /// <summary>
        /// Whether any mainframe is connected.
        /// </summary>
        public static bool AreMainFramesAvailable()
        {
            return Engine.MainFrames.Count > 0;
        }

        /// <summary>
        /// How many of the group's recorders are in each acquisition state.
        /// </summary>
        public static GroupAcquisitionState GetGroupAcquisitionState(CtrlGroup group)
        {
            return group.GetGroupAcquisitionState();
        }
    }
}
