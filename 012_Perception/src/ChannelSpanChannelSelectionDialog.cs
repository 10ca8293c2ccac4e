namespace Perception
{
    #region Using Directives

    using System;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Channel selection dialog for <see cref="ChannelSpanScriptAction"/>.
    /// </summary>
    internal partial class ChannelSpanChannelSelectionDialog : Form
    {
        #region Variables

        /// <summary>Gets or sets the names of the available channels.</summary>
        private string[] _availableChannelNames;

        /// <summary>Is the UI busy updating?</summary>
        private bool _isBusy;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Standard constructor for this class
        /// </summary>
        public ChannelSpanChannelSelectionDialog()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets information if the recorder name will be show.
        /// </summary>
        /// <value>
        /// <b>True</b> if the recorder name will be show, otherwise <b>False</b>.
        /// </value>
        public bool ShowRecorderName
        {
            get { return chkShowRecorderName.Checked; }
            set { chkShowRecorderName.Checked = value; }
        }

        /// <summary>
        /// Gets or sets information if the main frame name will be shown.
        /// </summary>
        /// <value>
        /// <b>True</b> if the main frame name will be shown, otherwise <b>False</b>.
        /// </value>
        public bool ShowMainframeName
        {
            get { return chkShowMainframeName.Checked; }
            set { chkShowMainframeName.Checked = value; }
        }

        #endregion Properties

        #region Event Handlers

        /// <summary>
        /// Called when the state of the control has changed.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Data of the event.
        /// </param>
        private void chkShowRecorderName_CheckedChanged(object sender, EventArgs e)
        {
            if (_availableChannelNames != null)
            {
                // Before UpdateSelection the list is still empty, so reading it would wipe the
                // selection passed in; the caller sets these check boxes first, which fires this
                // handler.
                _selectedChannels = GetSelectedChannels();
            }
            if (!chkShowRecorderName.Checked)
            {
                // The mainframe name is only shown together with the recorder name. Unchecking it
                // here runs its handler, which rebuilds the list once, and the list is then
                // rebuilt again below.
                chkShowMainframeName.Checked = false;
            }
            UpdateUI();
        }

        /// <summary>
        /// Called when the state of the control has changed.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Data of the event.
        /// </param>
        private void chkShowMainframeName_CheckedChanged(object sender, EventArgs e)
        {
            if (_availableChannelNames != null)
            {
                // Takes the checks from the list in its old name format before it is rebuilt in
                // the new one, so the selection carries over.
                _selectedChannels = GetSelectedChannels();
            }
            if (chkShowMainframeName.Checked)
            {
                // Keeps the rule that the mainframe name implies the recorder name, matching the
                // three-part format handled in GetChannelName.
                chkShowRecorderName.Checked = true;
            }
            UpdateUI();
        }

        #endregion Event Handlers

        #region Methods

        /// <summary>
        /// Updates the selection of this dialog.
        /// </summary>
        /// <param name="availableChannelNames">
        /// The names of the available channels.
        /// </param>
        /// <param name="channels">
        /// The names of the selected channels.
        /// </param>
        internal void UpdateSelection(string[] availableChannelNames, string channels)
        {
            // Sorting works on a copy so the caller's array keeps its order. Ordinal sorting makes
            // the list order independent of the current culture.
            _availableChannelNames = new string[availableChannelNames.Length];
            Array.Copy(availableChannelNames, _availableChannelNames, availableChannelNames.Length);
            Array.Sort(_availableChannelNames, StringComparer.Ordinal);
            // The list is not refreshed here; it is built on Load, after the check boxes and this
            // selection are set.
            _selectedChannels = channels;
        }

        /// <summary>
        /// Updates the UI
        /// </summary>
        private void UpdateUI()
        {
            // Prevents a nested rebuild while the list is being cleared and refilled.
            if (_isBusy)
            {
                return;
            }

            try
            {
                _isBusy = true;
                checkedListBoxChannels.Items.Clear();
                if (_availableChannelNames != null)
                {
                    for (int i = 0; i < _availableChannelNames.Length; i++)
                    {
                        string channel = GetChannelName(_availableChannelNames[i]);
                        // The stored selection may hold names with one, two or three parts, so
                        // matching in IsSelected is by suffix rather than equality.
                        bool isChecked = IsSelected(channel, _selectedChannels);
                        checkedListBoxChannels.Items.Add(channel, isChecked);
                    }
                }
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// Gets information if a channel is already selected.
        /// </summary>
        /// <param name="channelName">
        /// The name of the channel which should be checked.
        /// </param>
        /// <param name="selectedChannels">
        /// All selected channels.
        /// </param>
        /// <returns>
        /// True if the channel is selected, otherwise false.
        /// </returns>
        private bool IsSelected(string channelName, string selectedChannels)
        {
            if (string.IsNullOrEmpty(selectedChannels))
            {
                return false;
            }
            // Entries are separated by ';' and trimmed, and empty entries are skipped. For
            // example, "Ch A01; ;RecA.Ch A02" gives two entries.
            string[] selectableChannels = selectedChannels.Split(';');
            foreach (string selectableChannel in selectableChannels)
            {
                string check = selectableChannel.Trim();
                if (check.Length == 0)
                {
                    continue;
                }

                // Suffix matching works in both directions and compares raw text, not whole
                // dot-separated parts. It is culture-sensitive and case-sensitive. The shown name
                // "RecA.Ch A01" matches the stored "Ch A01" here, and the shown "Ch A01" matches
                // the stored "MF1.RecA.Ch A01" in the next check.
                if (channelName.EndsWith(check))
                {
                    /* As we don't know the "full" name of a channel
                     * we must be happy if the channelName ends with the selectable channel.
                     * We could be compare it to the name of the channel but not to the channelName itself.
                     */
                    return true;
                }

                if (check.EndsWith(channelName))
                {
                    /* Or the "full" name equals the selectable channel.
                     * In this case the channelName could be a substring.
                     * We could compare it
                     * to the selectable channel (not to the controller channel) to avoid some nasty errors
                     * in the case of sub-strings.
                     */
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the "extended" name of a channel based on the current settings of this class.
        /// </summary>
        /// <param name="channelName">
        /// The name of the channel.
        /// </param>
        /// <returns>
        /// The "extended" name of the channel.
        /// </returns>
        private string GetChannelName(string channelName)
        {
            // Names from ChannelSpanHelper.GetChannelNames are "mainframe.recorder.channel". For
            // "MF1.RecA.Ch A01" this returns the full name, "RecA.Ch A01" or "Ch A01", depending
            // on the check boxes. Names with four or more parts come back unchanged.
            string[] fnames = channelName.Split('.');
            if (fnames.Length == 3)
            {
                if (chkShowMainframeName.Checked)
                {
                    return channelName;
                }

                if (chkShowRecorderName.Checked)
                {
                    return fnames[1] + '.' + fnames[2];
                }
                return fnames[2];
            }

            if (fnames.Length == 2)
            {
                if (chkShowRecorderName.Checked)
                {
                    return fnames[0] + '.' + fnames[1];
                }
                return fnames[1];
            }

            if (fnames.Length == 1)
            {
                return fnames[0];
            }
            return channelName;
        }

        /// <summary>
        /// Gets the channels which are selected
        /// </summary>
        /// <returns></returns>
        internal string GetSelectedChannels()
        {
            // Checked items are joined with ';', in list order. The result is an empty string when
            // nothing is checked. This is the format parsed by IsSelected and
            // ChannelSpanHelper.GetChannel.
            string channels = String.Empty;
            for (int i = 0; i < checkedListBoxChannels.CheckedItems.Count; i++)
            {
                if (string.IsNullOrEmpty(channels))
                {
                    channels = checkedListBoxChannels.CheckedItems[i].ToString();
                }
                else
                {
                    channels = channels + ';' + checkedListBoxChannels.CheckedItems[i];
                }
            }
            return channels;
        }

        /// <summary>
        /// Called when the dialog is loaded.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Data of the event.
        /// </param>
        private void ChannelSpanChannelSelectionDialog_Load(object sender, EventArgs e)
        {
            // The list is built here, so it reflects the check boxes and selection set before
            // ShowDialog.
            UpdateUI();
        }

        /// <summary>
        /// Select all items of the checked list box.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Data of the event.
        /// </param>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SetSelectionAllItems(true);
        }

        /// <summary>
        /// Clear all items in the checked list box.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Data of the event.
        /// </param>
        private void btnClearAll_Click(object sender, EventArgs e)
        {
            SetSelectionAllItems(false);
        }

        /// <summary>
        /// Set all items in the checked list box to one state.
        /// </summary>
        /// <param name="enabled">
        /// <b>True</b> if the items should be checked, otherwise <b>False</b>.
        /// </param>
        private void SetSelectionAllItems(bool enabled)
        {
            for (int i = 0; i < checkedListBoxChannels.Items.Count; i++)
            {
                checkedListBoxChannels.SetItemChecked(i, enabled);
            }
        }
        #endregion Methods

        #region Members

        /// <summary>
        /// An empty string means that no channel is preselected.
        /// </summary>
        private string _selectedChannels = "";

        #endregion Members
    }
}
