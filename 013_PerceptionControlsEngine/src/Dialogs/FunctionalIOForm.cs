/*
 * Read-only dialog that lists which signal edge the start-trigger input and the start/stop input
 * of the acquisition setup use. The constructor reads the setup once and adds one caption and edge
 * row per input. The window then sizes itself to the table.
 */
using System.Windows.Forms;
using Perception.Controls.Engine.Properties;
using Perception.Controls.Generic.Extensions;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.Dialogs
{
   /// <summary>
   /// The functional inputs of the acquisition system: the edge of the start-trigger input and of the
   /// start/stop input, as the acquisition setup holds them.
   /// </summary>
   public class FunctionalIOForm : Form
   {
      public FunctionalIOForm(IAcquisitionSystem acquisitionSystem)
      {
         Text = this.ButtonToCaption(Resources.IDS_LINK_FUNCTIONAL_IO);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         ShowIcon = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         // Read once at construction, so later changes to the setup are not shown while the dialog
         // is open.
         IAcquisitionSetup setup = acquisitionSystem.AcquisitionSetup;
         var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
         AddRow(table, Resources.IDS_EVENTIN_CAPTION, setup.ExternalTriggerIn);
         AddRow(table, Resources.IDS_FUNCTIONALIO_STARTSTOP, setup.ExternalStart);
         Controls.Add(table);
         // GrowAndShrink makes the form exactly fit its content, and the user can't resize it.
         AutoSize = true;
         AutoSizeMode = AutoSizeMode.GrowAndShrink;
      }

      private static void AddRow(TableLayoutPanel table, string caption, ExternalInput input)
      {
         // Falling and Rising get localized texts; any other direction shows its enum name.
         string edge = input.Direction == CtrlDirection.Falling ? Resources.IDS_FALLING_EDGE
            : input.Direction == CtrlDirection.Rising ? Resources.IDS_RISING_EDGE : input.Direction.ToString();
         table.Controls.Add(new Label { Text = caption, AutoSize = true });
         table.Controls.Add(new Label { Text = edge, AutoSize = true });
      }
   }
}
