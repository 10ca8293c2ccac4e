/*
 * A modal dialog for choosing which channels take part in harmonic analysis and whether the
 * fundamental frequency is 50 or 60 Hz. The constructor fills two sorted list boxes from the given
 * channels, leaving out any channel already in the selected collection, and checks a radio button
 * for the given frequency. Add and Remove move ChannelListBoxItem entries between the lists and
 * edit the caller's ObservableCollection in place. Those edits therefore stay even if the dialog
 * is cancelled. The chosen frequency is read back through HarmonicsRatedFundamentalFrequency, and
 * ChannelListBoxItem wraps each channel so that the lists display it by UserName.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;
using Perception.Common.Helpers;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

#endregion using

namespace Perception.PowerWizard
{
    public class HarmonicAnalysisSettings :
        Form
    {
        #region construction, destruction and initialization

        /// <summary>
        /// Construct a HarmonicAnalysisSettings object
        /// </summary>
        /// <param name="availableChannels">All available channels for selection</param>
        /// <param name="selectedChannels">All previously selected channels</param>
        /// <param name="fundamentalFrequency">Fundamental frequency in Hz (50 or 60 supported)</param>
        /// <param name="captionName">Channel name of the calculated channel the setup is for.</param>
        public HarmonicAnalysisSettings(
            IReadOnlyList<IPWChannel> availableChannels,
            ObservableCollection<IPWChannel> selectedChannels,
            double fundamentalFrequency,
            string captionName)
        {
            InitializeComponent();

            // The resource string is a format pattern with the calculated channel's name inserted,
            // so each setup dialog names its own channel.
            Text = string.Format(
                Resources.IDS_CAPTION_HARMONICS_SETUP,
                captionName);

            tllHarmonics.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            tllHarmonics.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
            tllSeperator.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            tllSeperator.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

            // Filling the lists before HookUIControls means that populating them cannot trigger
            // the selection handlers.
            SetChannelLists(availableChannels, selectedChannels);

            // This also runs before the handlers are hooked, so checking a radio button here does
            // not reach the CheckedChanged handlers. The property is assigned directly instead.
            SetCheckedFrequncy(fundamentalFrequency);

            HookUIControls();

            // Disposal removes every handler attached in HookUIControls.
            Disposed += OnDisposed;
        }

        #region private

        private void OnDisposed(
            object sender,
            EventArgs e)
        {
            UnhookUIControls();
        }

        private void HookUIControls()
        {
            rad50Hz.CheckedChanged += rad50Hz_CheckedChanged;
            rad60Hz.CheckedChanged += rad60Hz_CheckedChanged;

            btnAdd.Click += btnAdd_Click;
            btnRemove.Click += btnRemove_Click;

            lstAvailable.SelectedIndexChanged += lstAvailable_SelectedIndexChanged;
            lstSelected.SelectedIndexChanged += lstSelected_SelectedIndexChanged;
        }

        private void UnhookUIControls()
        {
            rad50Hz.CheckedChanged -= rad50Hz_CheckedChanged;
            rad60Hz.CheckedChanged -= rad60Hz_CheckedChanged;

            btnAdd.Click -= btnAdd_Click;
            btnRemove.Click -= btnRemove_Click;

            lstAvailable.SelectedIndexChanged -= lstAvailable_SelectedIndexChanged;
            lstSelected.SelectedIndexChanged -= lstSelected_SelectedIndexChanged;
        }

        private void btnAdd_Click(
            object sender,
            EventArgs e)
        {
            if (lstAvailable.SelectedItems != null)
            {
                // The items are collected first and moved afterwards, because removing them from
                // lstAvailable while enumerating its SelectedItems would change the collection
                // being enumerated.
                var selected = new List<object>();
                foreach (var item in lstAvailable.SelectedItems)
                {
                    if (item is ChannelListBoxItem cItem)
                    {
                        // The Contains test keeps a channel from being added twice to the caller's
                        // collection. The list item still moves even when its channel was already
                        // present.
                        if (!_selectedChannels.Contains(cItem.Channel))
                        {
                            _selectedChannels.Add(cItem.Channel);
                        }
                        // Only ChannelListBoxItem entries move. A selected item of any other type
                        // stays where it is.
                        selected.Add(item);
                    }
                }

                foreach (var item in selected)
                {
                    lstAvailable.Items.Remove(item);
                    // Both lists have Sorted set, so the moved item is placed by its display text
                    // instead of being appended at the end.
                    lstSelected.Items.Add(item);
                }
                // This clears any selection that is left, such as selected items of another type,
                // so UpdateButtons below disables Add.
                lstAvailable.SelectedItems.Clear();
            }
            // UpdateButtons runs even when nothing was moved, so the button states always match
            // the current selections.
            UpdateButtons();
        }

        private void btnRemove_Click(
            object sender,
            EventArgs e)
        {
            if (lstSelected.SelectedItems != null)
            {
                var deselected = new List<object>();
                foreach (var item in lstSelected.SelectedItems)
                {
                    if (item is ChannelListBoxItem cItem)
                    {
                        // This mirrors btnAdd_Click. The channel is removed from the caller's
                        // collection only if it is there, but the list item moves either way.
                        if (_selectedChannels.Contains(cItem.Channel))
                        {
                            _selectedChannels.Remove(cItem.Channel);
                        }
                        deselected.Add(item);
                    }
                }

                foreach (var item in deselected)
                {
                    lstSelected.Items.Remove(item);
                    lstAvailable.Items.Add(item);
                }
                // With the selection cleared, UpdateButtons leaves Remove disabled until the user
                // selects something again.
                lstSelected.SelectedItems.Clear();
            }
            UpdateButtons();
        }

        /// <summary>
        /// Any change of selection in either list refreshes the Add and Remove enabled states.
        /// </summary>
        private void lstSelected_SelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            UpdateButtons();
        }

        private void lstAvailable_SelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            UpdateButtons();
        }

        private void rad50Hz_CheckedChanged(
            object sender,
            EventArgs e)
        {
            // Unchecking a radio button also raises CheckedChanged, so the Checked test keeps the
            // button being cleared from writing. For example, clicking 60 Hz while 50 Hz is
            // checked fires this handler with Checked false, which is ignored, and
            // rad60Hz_CheckedChanged, which stores 60.0.
            if (rad50Hz.Checked && HarmonicsRatedFundamentalFrequency != 50.0)
            {
                HarmonicsRatedFundamentalFrequency = 50.0;
            }
        }

        private void rad60Hz_CheckedChanged(
            object sender,
            EventArgs e)
        {
            if (rad60Hz.Checked && HarmonicsRatedFundamentalFrequency != 60.0)
            {
                HarmonicsRatedFundamentalFrequency = 60.0;
            }
        }

        private void SetCheckedFrequncy(
            double dHARatedFundFrequency)
        {
            // The value is stored as given, and any value other than 60.0 checks the 50 Hz button.
            // For example, 55.0 shows 50 Hz while the property keeps 55.0 until the user picks a
            // frequency. rad50Hz already starts checked from the designer.
            HarmonicsRatedFundamentalFrequency = dHARatedFundFrequency;
            if (dHARatedFundFrequency == 60.0)
            {
                rad60Hz.Checked = true;
            }
            else
            {
                rad50Hz.Checked = true;
            }
        }

        private void SetChannelLists(
            IReadOnlyList<IPWChannel> availableChannels,
            ObservableCollection<IPWChannel> selectedChannels)
        {
            // Both fields keep the caller's references. _selectedChannels is the collection that
            // Add and Remove later change.
            _availableChannels = availableChannels;
            _selectedChannels = selectedChannels;
            if (_availableChannels != null)
            {
                lstAvailable.Items.Clear();
                foreach (var pCh in _availableChannels)
                {
                    // A null selected collection counts as empty, so every available channel is
                    // listed. Membership uses Contains on the caller's collection.
                    if (_selectedChannels?.Contains(pCh) ?? false)
                    {
                        // Skip it, don't show in available if it is already selected.
                        continue;
                    }
                    lstAvailable.Items.Add(new ChannelListBoxItem(pCh));
                }
            }

            // When the selected collection is null, lstSelected keeps its designer contents, which
            // are empty.
            if (_selectedChannels != null)
            {
                lstSelected.Items.Clear();
                foreach (var pCh in _selectedChannels)
                {
                    lstSelected.Items.Add(new ChannelListBoxItem(pCh));
                }
            }
            // The freshly filled lists have no selection, so both buttons start disabled.
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // A button is enabled only while its source list has at least one selected item.
            btnAdd.Enabled = lstAvailable.SelectedItems.Count > 0;
            btnRemove.Enabled = lstSelected.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Close this window when the user presses Escape.
        /// </summary>
        /// <param name="keyData"> What key was pressed.</param>
        /// <returns>True if the key was processed.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // This is the same Escape handling as in the other settings dialog: modifiers are
            // masked off, and the dialog closes with Cancel.
            if ((keyData & Keys.KeyCode) == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        #endregion private

        #endregion construction, destruction and initialization

        #region fields, properties and events

        /// <summary>
        /// Get or Set the fundamental frequency of the channels. (50.0 or 60.0 only!)
        /// </summary>
        internal double HarmonicsRatedFundamentalFrequency { get; set; } =
            50.0f;

        #endregion fields, properties and events

        #region methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed;
        /// otherwise, false.
        /// </param>
        protected override void Dispose(
            bool disposing)
        {
            // The components container owns toolTip1, so the tooltip is released only on the
            // managed disposing path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion methods

        #region component designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(
                typeof(HarmonicAnalysisSettings));
            label2 = new System.Windows.Forms.Label();
            rad50Hz = new System.Windows.Forms.RadioButton();
            rad60Hz = new System.Windows.Forms.RadioButton();
            label3 = new System.Windows.Forms.Label();
            lstAvailable = new System.Windows.Forms.ListBox();
            lstSelected = new System.Windows.Forms.ListBox();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            btnAdd = new System.Windows.Forms.Button();
            btnRemove = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnOk = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            tllSeperator = new TransparentLinedLabel();
            tllHarmonics = new TransparentLinedLabel();
            SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // rad50Hz
            // 
            resources.ApplyResources(rad50Hz, "rad50Hz");
            rad50Hz.Checked = true;
            rad50Hz.Name = "rad50Hz";
            rad50Hz.TabStop = true;
            rad50Hz.UseVisualStyleBackColor = true;
            // 
            // rad60Hz
            // 
            resources.ApplyResources(rad60Hz, "rad60Hz");
            rad60Hz.Name = "rad60Hz";
            rad60Hz.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // lstAvailable
            // 
            resources.ApplyResources(lstAvailable, "lstAvailable");
            lstAvailable.FormattingEnabled = true;
            lstAvailable.Name = "lstAvailable";
            lstAvailable.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lstAvailable.Sorted = true;
            // 
            // lstSelected
            // 
            resources.ApplyResources(lstSelected, "lstSelected");
            lstSelected.FormattingEnabled = true;
            lstSelected.Name = "lstSelected";
            lstSelected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lstSelected.Sorted = true;
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // btnAdd
            // 
            btnAdd.Image = global::Perception.PowerWizard.Properties.Resources.DispSetup_MoveRight_24x24;
            resources.ApplyResources(btnAdd, "btnAdd");
            btnAdd.Name = "btnAdd";
            toolTip1.SetToolTip(btnAdd, resources.GetString("btnAdd.ToolTip"));
            // 
            // btnRemove
            // 
            btnRemove.Image = global::Perception.PowerWizard.Properties.Resources.DispSetup_MoveLeft_24x24;
            resources.ApplyResources(btnRemove, "btnRemove");
            btnRemove.Name = "btnRemove";
            toolTip1.SetToolTip(btnRemove, resources.GetString("btnRemove.ToolTip"));
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOk.Name = "btnOk";
            btnOk.UseVisualStyleBackColor = true;
            // 
            // tllSeperator
            // 
            resources.ApplyResources(tllSeperator, "tllSeperator");
            tllSeperator.Name = "tllSeperator";
            // 
            // tllHarmonics
            // 
            resources.ApplyResources(tllHarmonics, "tllHarmonics");
            tllHarmonics.Name = "tllHarmonics";
            // 
            // HarmonicAnalysisSettings
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Window;
            Controls.Add(tllSeperator);
            Controls.Add(tllHarmonics);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(btnRemove);
            Controls.Add(btnAdd);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(lstSelected);
            Controls.Add(lstAvailable);
            Controls.Add(label3);
            Controls.Add(rad60Hz);
            Controls.Add(rad50Hz);
            Controls.Add(label2);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "HarmonicAnalysisSettings";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion component designer generated code

        /// <summary>
        /// This is the caller's collection, not a copy. Add and Remove change it immediately.
        /// </summary>
        private ObservableCollection<IPWChannel> _selectedChannels;
        /// <summary>
        /// Only SetChannelLists reads it, while building lstAvailable.
        /// </summary>
        private IReadOnlyList<IPWChannel> _availableChannels;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rad50Hz;
        private System.Windows.Forms.RadioButton rad60Hz;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// MultiExtended selection lets a single Add or Remove click move several channels at once.
        /// </summary>
        private System.Windows.Forms.ListBox lstAvailable;
        private System.Windows.Forms.ListBox lstSelected;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ToolTip toolTip1;
        private TransparentLinedLabel tllHarmonics;
        private TransparentLinedLabel tllSeperator;
    }

    /// <summary>
    /// Wraps one channel for a ListBox, whose displayed text is the channel's UserName. A null
    /// channel or a null UserName gives null text.
    /// </summary>
    internal class ChannelListBoxItem :
        IComparable
    {
        #region construction, destruction and initialization

        /// <summary>
        /// Construct a ChannelListBoxItem for the provided channel.
        /// </summary>
        /// <param name="channel">The channel this Item represents.</param>
        public ChannelListBoxItem(
            IPWChannel channel)
        {
            Channel = channel;
        }

        #endregion construction, destruction and initialization

        #region fields, properties and events

        public IPWChannel Channel { get; set; }

        #endregion fields, properties and events

        #region methods

        /// <summary>
        /// Compare this item to any other object.
        /// </summary>
        /// <param name="obj">An ChannelListBoxItem to compare to.</param>
        /// <returns>The results of the comparison.</returns>
        public int CompareTo(
            object obj)
        {
            // obj must be a non-null ChannelListBoxItem. Any other type throws
            // InvalidCastException, and null throws NullReferenceException at that.ToString().
            var that = (ChannelListBoxItem)obj;
            // string.Compare is culture-sensitive and orders a null name before any non-null one.
            // Two null names compare as equal.
            return string.Compare(
                ToString(),
                that.ToString());
        }

        /// <summary>
        /// Return a string representation of this item.
        /// </summary>
        /// <returns>A string representing this item.</returns>
        public override string ToString()
        {
            // The null-conditional access returns null instead of throwing when no channel is set.
            return Channel?.UserName;
        }

        #endregion methods
    }
}
