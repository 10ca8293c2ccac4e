using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;


namespace Perception.PowerWizard
{
    /// <summary>
    /// The Block Connector Properties user control which displays a table layout
    /// containing UI (editable) properties for a given
    /// <see cref="IPWBlockConnector"/> object.
    /// </summary>
    public abstract class BlockConnectorProperties : UserControl
    {
        #region Fields


        /// <summary>
        /// Reference to the <see cref="IPWBlockConnector"/> object
        /// </summary>
        /// <remarks>
        /// Internal for remoting setup purposes
        /// </remarks>
        internal IPWBlockConnector _blockConnector;

        /// <summary>
        /// Reference to the <see cref="IPWSetup"/> object
        /// </summary>
        private IPWSetup _powerWizardSetup;

        /// <summary>
        /// Reference to the <see cref="IPWHardwareManager"/> object
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;

        /// <summary>
        /// True if the properties are collapsed, false if not
        /// </summary>
        private bool _collapsed = false;


        #endregion Fields


        #region Constructor


        /// <summary>
        /// Constructs a new <see cref="BlockConnectorProperties"/> object
        /// </summary>
        public BlockConnectorProperties()
        {
            InitializeComponent();

            // ResizeRedraw is turned off so a resize does not force a repaint of the whole
            // control.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor |ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            // Starts with no connector and no manager: name and caption are empty, there are no
            // connection rows, and adding and editing are disabled until SetupControl supplies the
            // objects.
            SetupUI(null, null);

            // Handled on Disposed so the panel stops listening to the model objects it was given.
            this.Disposed += Properties_Disposed;
            HookUIControls();
        }


        private void Properties_Disposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            // Passing null to each setter unhooks the events of the object it held.
            SetBlockConnector(null);
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
        }


        #endregion



        #region Setting the Block Connector, Hardware Manager and Setup Objects To Use

        /// <summary>
        /// Sets the <see cref="IPWBlockConnector"/>, the <see cref="IPWSetup"/>, and <see cref="IPWHardwareManager"/> objects
        /// to return properties for
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object to 
        /// return properties for</param>
        /// <param name="powerWizardSetup">The <see cref="IPWSetup"/> object to use</param>
        /// <remarks>
        /// Passing null for the values result in all properties to not be visible
        /// </remarks>
        internal void SetupControl(IPWBlockConnector blockConnector, IPWSetup powerWizardSetup)
        {
            // The setup is set first because the hardware manager is read from it. A null setup
            // also yields a null manager, which leaves editing disabled.
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetBlockConnector(blockConnector);
            // SetupUI reads the fields only after all three setters have run, so the UI reflects
            // the new objects.
            SetupUI(_blockConnector, _powerWizardHardwareManager);
        }


        /// <summary>
        /// Sets the <see cref="IPWBlockConnector"/> object to return properties for
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        private void SetBlockConnector(IPWBlockConnector blockConnector)
        {
            // The old connector is unhooked before the field is replaced, so only the current
            // connector's events update this panel.
            UnhookBlockConnector(_blockConnector);
            _blockConnector = blockConnector;
            HookBlockConnector(_blockConnector);
        }


        /// <summary>
        /// Sets the <see cref="IPWSetup"/> object to use
        /// </summary>
        /// <param name="powerWizardSetup">The <see cref="IPWSetup"/> object</param>
        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Sets the <see cref="IPWHardwareManager"/> object to use
        /// </summary>
        /// <param name="powerWizardHardwareManager">The <see cref="IPWHardwareManager"/> object</param>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        #endregion Setting the Block Connector, Hardware Manager and Setup Objects To Use



        #region Setting Up UI Properties


        /// <summary>
        /// Setups all of the UI properties based on the given <see cref="IPWBlockConnector"/>
        /// and <see cref="IPWHardwareManager"/> objects
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object to use</param>
        /// <param name="powerWizardHardwareManager">The <see cref="IPWHardwareManager"/> object to use</param>
        /// <remarks>
        /// Passing null either one of the property objects results in all properties to
        /// not be visible
        /// </remarks>
        private void SetupUI(IPWBlockConnector blockConnector, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                SetNameUI(blockConnector);
                SetIdentifierUI(blockConnector);
                SetConnectionsUI(blockConnector);
                SetEnabledUI(blockConnector, powerWizardHardwareManager);
            });
        }


        /// <summary>
        /// Sets up initial UI properties
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                Collapsed = false;

                // With a null connector the target is zero rows, so the row the designer placed at
                // row 0 is disposed here. From then on, all rows are built in code.
                SetConnectionsUI(null);

                toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_DELETE);
                toolTip.SetToolTip(btnCollapse, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_COLLAPSE_EXPAND);
                toolTip.SetToolTip(lblName, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_NAME);
                toolTip.SetToolTip(tbName, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_NAME);
                toolTip.SetToolTip(lblConnections, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_CONNECTIONS);
                toolTip.SetToolTip(btnAddConnection, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_CONNECTIONS_ADD);
            });
        }


        /// <summary>
        /// Sets the name UI based on the given <see cref="IPWBlockConnector"/> object
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        private void SetNameUI(IPWBlockConnector blockConnector)
        {
            this.InvokeOnUI(() =>
            {
                string name = blockConnector == null ? string.Empty : blockConnector.Name;
                tbName.Text = name;
            });
        }


        /// <summary>
        /// Sets the identifier UI based on the given <see cref="IPWBlockConnector"/> object
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        private void SetIdentifierUI(IPWBlockConnector blockConnector)
        {
            this.InvokeOnUI(() =>
            {
                string identifier = blockConnector == null ? string.Empty : blockConnector.Identifier;
                tllConnector.Text = string.Format(Resources.IDS_BLOCKCONNECTORPROPS_CAPTION, identifier);
            });
        }


        /// <summary>
        /// Sets the connections UI based on the given <see cref="IPWBlockConnector"/> object
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        private void SetConnectionsUI(IPWBlockConnector blockConnector)
        {
            this.InvokeOnUI(() =>
            {
                // One row per connection (at least one row when there is a block connector)
                ObservableCollection<IPWBlockConnectorLink> connections = blockConnector?.Connections;

                int maxRow = 0;
                if (connections != null)
                {
                    // One row per link, but never fewer than one while a connector is set, so a
                    // connector with no links still shows an empty combo for picking its first
                    // link. For example, 0 links give 1 row, 3 links give 3 rows, and a null
                    // connector gives 0 rows.
                    maxRow = Math.Max(1, connections.Count);
                }

                // Surplus rows are removed from the bottom up, so RowStyles.RemoveAt(i) always
                // removes the last style and the remaining indices stay valid. Each control's
                // handlers are detached before it is disposed.
                if (tlpConnections.RowCount > maxRow)
                {
                    // we have too many rows
                    for (int i = tlpConnections.RowCount-1; i >= maxRow; i--)
                    {
                        ComboBox combobox = tlpConnections.GetControlFromPosition(0, i) as ComboBox;
                        if (combobox != null)
                        {
                            combobox.SelectionChangeCommitted -= Connection_SelectionChangeCommitted;
                            combobox.DropDown -= Connection_DropDown;
                            combobox.Dispose();
                        }

                        Button deleteButton = tlpConnections.GetControlFromPosition(1, i) as Button;
                        if (deleteButton != null)
                        {
                            deleteButton.Click -= Connection_DeleteClicked;
                            deleteButton.Dispose();
                        }

                        tlpConnections.RowStyles.RemoveAt(i);
                    }
                    tlpConnections.RowCount = maxRow;
                }
                else if (tlpConnections.RowCount < maxRow)
                {
                    // we have too few
                    int startingRow = tlpConnections.RowCount;
                    tlpConnections.RowCount = maxRow;
                    for (int i = startingRow; i < maxRow; i++)
                    {
                        // Each new row is 26 pixels high, with the combo in column 0 and its
                        // delete button in column 1. The shrink loop and the event handlers find
                        // controls and link indexes by these cell positions, so the layout must
                        // not change.
                        tlpConnections.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));

                        ComboBox combobox = new ComboBox();
                        combobox.DropDownStyle = ComboBoxStyle.DropDownList;
                        combobox.Margin = new Padding(0, 0, 6, 0);
                        combobox.Dock = DockStyle.Top;
                        tlpConnections.Controls.Add(combobox, 0, i);

                        Button deleteButton = new Button();
                        deleteButton.Size = new System.Drawing.Size(20, 20);
                        deleteButton.Text = string.Empty;
                        deleteButton.FlatStyle = FlatStyle.Flat;
                        deleteButton.Image = Resources.minus_simple_blue_16x16;
                        deleteButton.Padding = new Padding(0, 0, 1, 1);
                        deleteButton.Margin = new Padding(0);
                        deleteButton.Dock = DockStyle.Top;
                        tlpConnections.Controls.Add(deleteButton, 1, i);

                        toolTip.SetToolTip(combobox, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_CONNECTION_SELECTION);
                        toolTip.SetToolTip(deleteButton, Resources.IDS_TOOLTIP_BLOCKCONNECTORPROPS_CONNECTION_DELETE);

                        combobox.SelectionChangeCommitted += Connection_SelectionChangeCommitted;
                        combobox.DropDown += Connection_DropDown;
                        deleteButton.Click += Connection_DeleteClicked;
                    }
                }

                if (connections != null)
                {
                    for (int i = 0; i < tlpConnections.RowCount; i++)
                    {
                        ComboBox combobox = tlpConnections.GetControlFromPosition(0, i) as ComboBox;
                        if (combobox != null)
                        {
                            // Handlers are detached while the items are rebuilt and reattached
                            // afterwards, so each combo keeps exactly one subscription however
                            // often this runs.
                            combobox.SelectionChangeCommitted -= Connection_SelectionChangeCommitted;
                            combobox.DropDown -= Connection_DropDown;

                            int selectedIndex = 0;
                            IPWBlockConnectorLink connection = null;
                            // Rows past connections.Count get a null link. This is the single row
                            // shown for a connector with no links.
                            if (i < connections.Count)
                            {
                                connection = connections[i];
                            }
                            IPWBlockConnector connectedBlockConnector = GetBlockConnector(connection);
                            
                            // Only the current target, or the empty entry, is loaded here. The
                            // full candidate list is built when the drop-down opens.
                            ComboBoxHelper.DisposeAndClearItems(combobox);
                            if (connectedBlockConnector != null)
                            {
                                combobox.Items.Add(new ComboBoxBlockConnectorFormatter(connectedBlockConnector));
                            }
                            else
                            {
                                combobox.Items.Add(new ComboBoxBlockConnectorFormatter(null));
                            }
                            combobox.SelectedIndex = 0;
                            combobox.SelectedIndex = selectedIndex;
                            combobox.SelectionChangeCommitted += Connection_SelectionChangeCommitted;
                            combobox.DropDown += Connection_DropDown;
                        }
                    }
                }
                // Adding a link needs a connector to add it to.
                btnAddConnection.Enabled = blockConnector != null;
            });
        }


        /// <summary>
        /// Gets and sets whether the properties are collapsed or not
        /// </summary>
        private bool Collapsed
        {
            get
            {
                return _collapsed;
            }
            set
            {
                _collapsed = value;
                // The header stays visible when collapsed, so the expand button can still be
                // reached.
                btnCollapse.Image = Collapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
                pnlMain.Visible = pnlAddRemove.Visible = !Collapsed;
            }
        }


        /// <summary>
        /// Apply the name value to the model object
        /// </summary>
        private void ApplyName()
        {
            // This runs on Return and again on Validated, so one edit can apply the same name
            // twice.
            if (_blockConnector == null)
            {
                return;
            }

            // Validity is read before the rename and handed to EndDeferDeploy. The rename sits
            // between Begin and End so deployment is deferred around it.
            bool valid = BlockConnectorProperties.IsValid(_blockConnector);

            Deployer.Instance.BeginDeferDeploy();
            _blockConnector.Name = tbName.Text;
            Deployer.Instance.EndDeferDeploy(valid);
        }


        /// <summary>
        /// Determines if the <see cref="IPWBlockConnector"/> object is valid or not
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        /// <returns>True if valid, false if not</returns>
        internal static bool IsValid(IPWBlockConnector blockConnector)
        {
            // A null connector is treated as invalid.
            if (blockConnector == null)
            {
                return false;
            }

            return blockConnector.Valid;
        }


        #endregion Setting Up UI Properties


        #region Helper Methods

        /// <summary>
        /// Gets whether the specified <see cref="IPWBlockConnector"/> is already connected to the specified list of <see cref="IPWBlockConnector"/>'s
        /// </summary>
        /// <param name="connections">The list of <see cref="IPWBlockConnectorLink"/> objects</param>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        /// <returns>True if already connected, false if not</returns>
        private bool AlreadyConnected(ObservableCollection<IPWBlockConnectorLink> connections, IPWBlockConnector blockConnector)
        {
            // A null list or a null connector counts as not connected.
            if (connections == null)
            {
                return false;
            }

            if (blockConnector == null)
            {
                return false;
            }
            
            foreach (IPWBlockConnectorLink connection in connections)
            {
                // Compares by reference against the connector each link resolves to through
                // GetBlockConnector.
                if (blockConnector == GetBlockConnector(connection))
                {
                    return true;
                }
            }
            return false;
        }


        #endregion Helper Methods


        #region Setting Up UI Enabled Properties


        /// <summary>
        /// Sets the enabled UI properties based on the given <see cref="IPWBlockConnector"/> and <see cref="IPWHardwareManager"/> objects
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        /// <param name="powerWizardHardwareManager">The <see cref="IPWHardwareManager"/> object</param>
        /// <remarks>
        /// Depending upon the acquisition state of the <see cref="IPWHardwareManager"/> object
        /// determines whether the UI properties are enabled or not.
        /// </remarks> 
        private void SetEnabledUI(IPWBlockConnector blockConnector, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Editing requires both a connector and a manager whose acquisition state is Idle.
                // A null manager makes the lifted comparison false. The collapse button is not
                // touched here, so the panel can still be folded during acquisition.
                bool enabled = (blockConnector != null) &&
                    (powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle);
                btnDelete.Enabled = enabled;
                pnlMain.Enabled = enabled;
                pnlAddRemove.Enabled = enabled;
            });

        }


        #endregion Setting Up UI Enabled Properties


        #region Hooking/Unhooking Events


        /// <summary>
        /// Hooks the specified object events
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        private void HookBlockConnector(IPWBlockConnector blockConnector)
        {
            if (blockConnector is INotifyPropertyChanged bc)
            {
                bc.PropertyChanged += OnBlockConnectorPropertyChanged;
            }

            // Adding or removing links raises CollectionChanged on the collection, not
            // PropertyChanged on the connector, so both events are hooked.
            if (blockConnector?.Connections is INotifyCollectionChanged connections)
            {
                connections.CollectionChanged += OnBlockConnectorCollectionChanged;
            }

            // When the connector reports disposing, its events are unhooked, so it no longer calls
            // into this panel.
            if (blockConnector is IPWDisposing disposing)
            {
                disposing.Disposing += OnBlockConnectorDisposing;
            }
        }


        /// <summary>
        /// Unhooks the specified object events
        /// </summary>
        /// <param name="blockConnector">The <see cref="IPWBlockConnector"/> object</param>
        private void UnhookBlockConnector(IPWBlockConnector blockConnector)
        {
            if (blockConnector is INotifyPropertyChanged bc)
            {
                bc.PropertyChanged -= OnBlockConnectorPropertyChanged;
            }

            if (blockConnector?.Connections is INotifyCollectionChanged connections)
            {
                connections.CollectionChanged -= OnBlockConnectorCollectionChanged;
            }

            if (blockConnector is IPWDisposing disposing)
            {
                disposing.Disposing -= OnBlockConnectorDisposing;
            }
        }


        /// <summary>
        /// Hooks the specified object events
        /// </summary>
        /// <param name="powerWizardHardwareManager">The <see cref="IPWHardwareManager"/> object</param>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged pwh)
            {
                pwh.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }


        /// <summary>
        /// Unhooks the specified object events
        /// </summary>
        /// <param name="powerWizardHardwareManager">The <see cref="IPWHardwareManager"/> object</param>
        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged pwh)
            {
                pwh.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }


        /// <summary>
        /// Hooks the property UI control events
        /// </summary>
        private void HookUIControls()
        {
            tbName.KeyDown += tbName_KeyDown;
            tbName.Validated += tbName_Validated;
            btnAddConnection.Click += btnAddConnection_Click;
            btnDelete.Click += btnDelete_Click;
            btnCollapse.Click += btnCollapse_Click;
        }


        /// <summary>
        /// Unhooks the property UI control events
        /// </summary>
        private void UnHookUIControls()
        {
            tbName.KeyDown -= tbName_KeyDown;
            tbName.Validated -= tbName_Validated;
            btnAddConnection.Click -= btnAddConnection_Click;
            btnDelete.Click -= btnDelete_Click;
            btnCollapse.Click -= btnCollapse_Click;
        }


        #endregion Hooking/Unhooking Events


        #region Event Handlers



        /// <summary>
        /// Called when the <see cref="IPWBlockConnector"/> object has
        /// one of its properties change
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void OnBlockConnectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name": SetNameUI(_blockConnector); break;
                case "Connections":  SetConnectionsUI(_blockConnector); break;
                case "Identifier": SetIdentifierUI(_blockConnector); break;
            }
        }


        /// <summary>
        /// Called when the <see cref="IPWBlockConnector"/> object has
        /// one of its collection properties change
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void OnBlockConnectorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Guards against a collection change arriving while no connector is set.
            if (_blockConnector == null)
            {
                return;
            }

            SetConnectionsUI(_blockConnector);
        }


        /// <summary>
        /// Called when the <see cref="IPWBlockConnector"/> object's <see cref="IPWDisposing"/> implementation
        /// is disposing
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void OnBlockConnectorDisposing(object sender, EventArgs e)
        {
            UnhookBlockConnector(sender as IPWBlockConnector);
        }


        /// <summary>
        /// Called when the <see cref="IPWHardwareManager"/> object has
        /// one of its properties change
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the acquisition state affects what can be edited.
                case "AcquisitionState": SetEnabledUI(_blockConnector, _powerWizardHardwareManager); break;
            }
        }


        /// <summary>
        /// Called when the <see cref="IPWHardwareManager"/> object's <see cref="IPWDisposing"/> implementation
        /// is disposing
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            // When the manager reports disposing, its events are unhooked, so it no longer calls
            // into this panel.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }



        #region UI Event Handlers


        /// <summary>
        /// Called when the Connection UI combo box selection is committed
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void Connection_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox == null)
            {
                return;
            }

            ComboBoxBlockConnectorFormatter item = combobox.SelectedItem as ComboBoxBlockConnectorFormatter;
            if (item == null)
            {
                return; 
            }

            TableLayoutPanelCellPosition position = tlpConnections.GetPositionFromControl(combobox);
            
            IPWBlockConnectorLink connection = null;
            // The combo's row is the link index. The row past the end, shown for a connector with
            // no links, gets a new BlockConnectorLink instead.
            if (position.Row < _blockConnector.Connections.Count)
            {
                connection = _blockConnector.Connections[position.Row];
            }

            if (connection == null)
            {
                connection = new BlockConnectorLink();
            }

            // item.Value is null when the empty entry was chosen.
            SetBlockConnectorLink(connection, item.Value);
        }


        /// <summary>
        /// Called when the Connection UI combo box drop down is activated
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void Connection_DropDown(object sender, EventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox == null)
            {
                return;
            }

            IPWBlockConnector connectedBlockConnector = (combobox.SelectedItem as ComboBoxBlockConnectorFormatter)?.Value;

            // The current target is put first and reselected, followed by the empty entry, so
            // opening the list does not change the selection.
            ComboBoxHelper.DisposeAndClearItems(combobox);

            if (connectedBlockConnector != null)
            {
                combobox.Items.Add(new ComboBoxBlockConnectorFormatter(connectedBlockConnector));
            }
            combobox.Items.Add(new ComboBoxBlockConnectorFormatter(null));

            combobox.SelectedIndex = 0;

            // Candidates are gathered every time the list opens, so they reflect the diagram as it
            // is at that moment.
            IReadOnlyList<IPWBlockConnector> blockConnectorObjs = GetBlockConnectors(_blockConnector?.Block?.Diagram?.Blocks);
            if (blockConnectorObjs != null)
            {
                ObservableCollection<IPWBlockConnectorLink> connections = _blockConnector?.Connections;
                foreach (IPWBlockConnector blockConnectorObj in blockConnectorObjs)
                {
                    if (blockConnectorObj != null)
                    {
                        // Connectors on this connector's own block are excluded. So are the
                        // current target, which is already listed, and any connector this one
                        // already links to.
                        if (blockConnectorObj?.Block != _blockConnector?.Block)
                        {
                            if ((blockConnectorObj != connectedBlockConnector) && (!AlreadyConnected(connections, blockConnectorObj)))
                            {
                                combobox.Items.Add(new ComboBoxBlockConnectorFormatter(blockConnectorObj));
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Called when the Connection UI delete button is clicked
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void Connection_DeleteClicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            TableLayoutPanelCellPosition position = tlpConnections.GetPositionFromControl(button);

            IPWBlockConnectorLink connection = null;
            // The button's row is the link index. The placeholder row has no link, so clicking its
            // button does nothing.
            if (position.Row < _blockConnector.Connections.Count)
            {
                connection = _blockConnector.Connections[position.Row];
            }

            if (connection != null)
            {
                // Both ends are cleared before the link is disposed.
                connection.Source = null;
                connection.Destination = null;
            }

            connection?.Dispose();
        }

        /// <summary>
        /// Called when the name UI text box has a keydown
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ApplyName();
            }
        }



        /// <summary>
        /// Called when the name UI text box is validated
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void tbName_Validated(object sender, EventArgs e)
        {
            ApplyName();
        }

        /// <summary>
        /// Called when the add connection UI button is clicked
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void btnAddConnection_Click(object sender, EventArgs e)
        {
            AddConnection(_blockConnector);
        }

        /// <summary>
        /// Called when the delete UI button is clicked
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Deletion of the connector itself is left to BlockHelper, which gets this panel and
            // the current setup.
            BlockHelper.DeleteBlockConnector(this, _blockConnector, _powerWizardSetup);
        }



        /// <summary>
        /// Called when the collapse UI button is clicked
        /// </summary>
        /// <param name="sender">Who sent this message</param>
        /// <param name="e">Additional event arguments</param>
        private void btnCollapse_Click(object sender, EventArgs e)
        {
            Collapsed = !Collapsed;
        }


        #endregion UI Event Handlers


        #endregion Event Handlers

        #region Abstracts

        /// <summary>
        /// Called from the add button, which is enabled only while a connector is set.
        /// </summary>
        internal abstract void AddConnection(IPWBlockConnector blockConnector);

        /// <summary>
        /// Receives either an existing link or, for the placeholder row, a new one. The chosen
        /// connector is null when the empty entry was picked.
        /// </summary>
        internal abstract void SetBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, IPWBlockConnector blockConnector);

        internal abstract bool IsLinked(IPWBlockConnector blockConnector, IPWBlockConnectorLink blockConnectorLink);

        /// <summary>
        /// Receives null when the connector has no block or diagram. A null result leaves only the
        /// current target and the empty entry in the list.
        /// </summary>
        internal abstract IReadOnlyList<IPWBlockConnector> GetBlockConnectors(ObservableCollection<IPWBlock> blocks);

        /// <summary>
        /// Called with null for the placeholder row in SetConnectionsUI.
        /// </summary>
        internal abstract IPWBlockConnector GetBlockConnector(IPWBlockConnectorLink blockConnectorLink);

        #endregion

        #region Windows UI Generated Code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllConnector;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnCollapse;
        private System.Windows.Forms.Panel pnlMain;
        private Perception.Controls.DoubleBufferedTableLayoutPanel tlpConnections;
        private System.Windows.Forms.ComboBox cmbConnection1;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblConnections;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel pnlAddRemove;
        private System.Windows.Forms.Button btnAddConnection;
        private System.Windows.Forms.Button btnDeleteConnection;

        /// <summary>
        /// Deconstructor
        /// </summary>
        /// <param name="disposing">True if disposing, false if not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Used internally to obtain designer support - do not change
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockConnectorProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tbName = new System.Windows.Forms.TextBox();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnCollapse = new System.Windows.Forms.Button();
            this.tllConnector = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tlpConnections = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.btnDeleteConnection = new System.Windows.Forms.Button();
            this.cmbConnection1 = new System.Windows.Forms.ComboBox();
            this.lblConnections = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.pnlAddRemove = new System.Windows.Forms.Panel();
            this.btnAddConnection = new System.Windows.Forms.Button();
            this.pnlHeader.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.tlpConnections.SuspendLayout();
            this.pnlAddRemove.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            this.toolTip.SetToolTip(this.tbName, resources.GetString("tbName.ToolTip"));
            // 
            // pnlHeader
            // 
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Controls.Add(this.btnDelete);
            this.pnlHeader.Controls.Add(this.btnCollapse);
            this.pnlHeader.Controls.Add(this.tllConnector);
            this.pnlHeader.Name = "pnlHeader";
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.Image = global::Perception.PowerWizard.Properties.Resources.std_close_grey_16x16;
            this.btnDelete.Name = "btnDelete";
            // 
            // btnCollapse
            // 
            resources.ApplyResources(this.btnCollapse, "btnCollapse");
            this.btnCollapse.Image = global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.btnCollapse.Name = "btnCollapse";
            // 
            // tllConnector
            // 
            resources.ApplyResources(this.tllConnector, "tllConnector");
            this.tllConnector.ForeColor = System.Drawing.Color.Black;
            this.tllConnector.LineColor = System.Drawing.Color.LightGray;
            this.tllConnector.Name = "tllConnector";
            // 
            // pnlMain
            // 
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Controls.Add(this.tlpConnections);
            this.pnlMain.Controls.Add(this.tbName);
            this.pnlMain.Controls.Add(this.lblConnections);
            this.pnlMain.Controls.Add(this.lblName);
            this.pnlMain.Name = "pnlMain";
            // 
            // tlpConnections
            // 
            resources.ApplyResources(this.tlpConnections, "tlpConnections");
            this.tlpConnections.Controls.Add(this.btnDeleteConnection, 1, 0);
            this.tlpConnections.Controls.Add(this.cmbConnection1, 0, 0);
            this.tlpConnections.Name = "tlpConnections";
            // 
            // btnDeleteConnection
            // 
            resources.ApplyResources(this.btnDeleteConnection, "btnDeleteConnection");
            this.btnDeleteConnection.Image = global::Perception.PowerWizard.Properties.Resources.minus_simple_blue_16x16;
            this.btnDeleteConnection.Name = "btnDeleteConnection";
            // 
            // cmbConnection1
            // 
            resources.ApplyResources(this.cmbConnection1, "cmbConnection1");
            this.cmbConnection1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnection1.FormattingEnabled = true;
            this.cmbConnection1.Name = "cmbConnection1";
            // 
            // lblConnections
            // 
            resources.ApplyResources(this.lblConnections, "lblConnections");
            this.lblConnections.Name = "lblConnections";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // pnlAddRemove
            // 
            resources.ApplyResources(this.pnlAddRemove, "pnlAddRemove");
            this.pnlAddRemove.Controls.Add(this.btnAddConnection);
            this.pnlAddRemove.Name = "pnlAddRemove";
            // 
            // btnAddConnection
            // 
            resources.ApplyResources(this.btnAddConnection, "btnAddConnection");
            this.btnAddConnection.Image = global::Perception.PowerWizard.Properties.Resources.add_simple_blue_16x16;
            this.btnAddConnection.Name = "btnAddConnection";
            // 
            // BlockConnectorProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlAddRemove);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlHeader);
            resources.ApplyResources(this, "$this");
            this.Name = "BlockConnectorProperties";
            this.pnlHeader.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.tlpConnections.ResumeLayout(false);
            this.pnlAddRemove.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
