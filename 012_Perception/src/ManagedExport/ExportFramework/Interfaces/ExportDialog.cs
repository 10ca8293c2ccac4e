/*
 * Lets the user pick an export format, file name, overwrite flag, part and channels, and passes
 * them on through a serialization callback. Setup must run first: it keeps the display and
 * callback and fills the controls from the callback's choices and the exporter's stored setup.
 * SaveSettings writes the controls back. DoExport then reads the format and choices from the
 * callback, not from the controls, so it exports what was last saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Perception.ManagedExport.ExportFramework.Helpers;
using Perception.Scripting;
using RecordingInterface;

namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// The export dialog (File > Export recording): format, file name (with the %recname% and
    /// %recstore% placeholders), overwrite, part and channel choice. SaveSettings keeps the choices
    /// in the callback and the exporter; DoExport exports the chosen channels and part.
    /// </summary>
    public class ExportDialog : Form
    {
        protected readonly ComboBox m_Format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        protected readonly TextBox m_FileName = new TextBox { Dock = DockStyle.Top };
        protected readonly CheckBox m_Overwrite = new CheckBox { Text = "Overwrite existing files", Dock = DockStyle.Top };
        protected readonly ComboBox m_Part = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        protected readonly ComboBox m_Channels = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        protected readonly FlowLayoutPanel m_Buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private IExportSerializationCallback m_Callback;
        private TimeDisplayLib.ITimeDisplay m_Display;

        public ExportDialog()
        {
            Width = 460;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            m_Format.Items.AddRange(ExportToHelper.FormatNames);
            // The part and channel lists hold the enum member names, which SaveSettings parses
            // back.
            m_Part.Items.AddRange(Enum.GetNames(typeof(ExportPartStyle)));
            m_Channels.Items.AddRange(Enum.GetNames(typeof(ExportChannelsStyle)));
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Right-to-left flow puts the first added button, Cancel, at the right edge and OK to
            // its left.
            m_Buttons.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
            // Controls docked to the same side stack in reverse order of adding, so from the top
            // down they show format, file name, overwrite, part and channels.
            Controls.AddRange(new Control[] { m_Channels, m_Part, m_Overwrite, m_FileName, m_Format, m_Buttons });
        }

        /// <summary>The exporter of the chosen format.</summary>
        protected IExporterEx Exporter { get { return ExportToHelper.Instance.GetExporter(m_Format.SelectedItem as string) as IExporterEx; } }

        public void Setup(TimeDisplayLib.ITimeDisplay display, IExportSerializationCallback callback, IExportDialogSetupCallback setup, string title)
        {
            m_Display = display;
            m_Callback = callback;
            Text = title;
            // If the stored format name has no match, nothing is selected, so the first format is
            // taken.
            m_Format.SelectedItem = ExportToHelper.CreateExportFormatName(callback.SelectedExportFormat);
            if (m_Format.SelectedIndex < 0) m_Format.SelectedIndex = 0;
            IExporterEx exporter = Exporter;
            if (exporter != null)
            {
                // A stored setup from the callback overrides the exporter's own setup before the
                // file name and overwrite flag fill the controls.
                if (!string.IsNullOrEmpty(callback.SelectedExportSetup)) exporter.LoadSettings(callback.SelectedExportSetup);
                m_FileName.Text = exporter.FormattedFileName;
                m_Overwrite.Checked = exporter.OverwriteFiles;
            }
            // A value not among the names leaves the list unselected. SaveSettings then falls back
            // to the complete recording or to all channels of the active recording.
            m_Part.SelectedItem = callback.PartStyle.ToString();
            m_Channels.SelectedItem = callback.ChannelsStyle.ToString();
            // Without a setup callback, both options are shown.
            m_Part.Visible = setup == null || setup.PartsOptionVisible;
            m_Channels.Visible = setup == null || setup.ChannelsOptionVisible;
        }

        /// <summary>Writes the choices into the callback and keeps them as the format's setup.</summary>
        public virtual void SaveSettings()
        {
            IExporterEx exporter = Exporter;
            m_Callback.SelectedExportFormat = m_Format.SelectedItem as string;
            m_Callback.PartStyle = (ExportPartStyle)Enum.Parse(typeof(ExportPartStyle), m_Part.SelectedItem as string ?? "CompleteRecording");
            m_Callback.ChannelsStyle = (ExportChannelsStyle)Enum.Parse(typeof(ExportChannelsStyle), m_Channels.SelectedItem as string ?? "AllChannelsOnTheActiveRecording");
            if (exporter == null) return;
            exporter.FormattedFileName = m_FileName.Text;
            exporter.OverwriteFiles = m_Overwrite.Checked;
            // The setup is kept twice: in the exporter's own store and as text in the callback,
            // which Setup loads into the exporter the next time.
            exporter.SaveSettings();
            string setup;
            exporter.SaveSettings(out setup);
            m_Callback.SelectedExportSetup = setup;
        }

        /// <summary>
        /// Exports the chosen channels and part of the recording, found on the display as the export
        /// script action finds them; false with the reason (the action's message where a choice
        /// can't be met) when it fails.
        /// </summary>
        public bool DoExport(IRecording recording, Dictionary<string, string> placeHolders, IWin32Window owner, out string errorMessage)
        {
            IExporterEx exporter = ExportToHelper.Instance.GetExporter(m_Callback.SelectedExportFormat) as IExporterEx;
            if (exporter == null) { errorMessage = "Unknown export format: " + m_Callback.SelectedExportFormat; return false; }
            // The choices are copied into a fresh script action, which resolves them against the
            // display and gives the channel names, begin and end. Sweep index -1 is passed.
            var action = new ExportToScriptAction();
            IExportSerializationCallback choices = action;
            choices.PartStyle = m_Callback.PartStyle;
            choices.ChannelsStyle = m_Callback.ChannelsStyle;
            choices.SelectedChannels = m_Callback.SelectedChannels;
            string[] names;
            double begin, end;
            int sweepIndex = -1;
            if (!action.GetExportDataSourcesAndTimes(m_Display, out names, out begin, out end, out errorMessage, ref sweepIndex)) return false;
            exporter.Export(recording, DataSourceHelper.GetDataSrcFromDataSourceArray(names), begin, end, placeHolders);
            // The result's description is passed out whether or not the export succeeded; the
            // return value tells which.
            errorMessage = exporter.Result.LocalDescription;
            return exporter.Result.Success;
        }
    }
}
