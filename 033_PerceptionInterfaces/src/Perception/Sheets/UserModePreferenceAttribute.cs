namespace Perception.Sheets
{
    using System;

    /// <summary>
    /// The user mode an application sheet wants the program to start in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class UserModePreferenceAttribute : Attribute
    {
        public UserModePreferenceAttribute(UserMode userMode)
        {
            UserMode = userMode;
        }

        public UserMode UserMode { get; private set; }
    }
}
