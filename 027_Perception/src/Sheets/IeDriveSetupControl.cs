using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.Sheets
{
    /// <summary>
    /// The control the eDrive setup sheet hosts for its application mode: its names and icon, its
    /// menu and toolbar, its part of the sheet's serialization, the pre-start check, restrictions and
    /// the program it runs in.
    /// </summary>
    public interface IeDriveSetupControl : IDisposable
    {
        string MenuName { get; }

        string UserName { get; }

        Icon Icon { get; }

        void UpdateMenuItems();

        void UpdateToolBarItems();

        ToolStripItem[] GetDynamicMenu();

        ToolStripItem[] GetDynamicToolBar();

        void Deserialize(SerializationInfo info, StreamingContext context);

        /// <summary>
        /// Writes the control's settings into info and, when serializationLocation is given, its
        /// setup into the workbench there.
        /// </summary>
        void Serialize(SerializationInfo info, StreamingContext context, string serializationLocation);

        /// <summary>
        /// Loads the setup saved at serializationLocation, after the workbench has been loaded.
        /// </summary>
        void PostLoad(string serializationLocation);

        StartCondition PreStart(IWin32Window WindowHandle, out string StartConditionDetails);

        void SetRestrictions();

        void SetDefaultStorageLocation();

        void Initialize(IProgram IProgram);
    }
}
