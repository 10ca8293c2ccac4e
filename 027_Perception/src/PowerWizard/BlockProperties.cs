/*
 * Edits one block in a WinForms panel, showing its name, image, input and output connectors and a
 * delete button. SetupControl stores the setup, its hardware manager, the sheet, the canvas and
 * the block, subscribes to their change events, then refreshes every section through InvokeOnUI.
 * Block property and collection events rebuild only the matching section, and AcquisitionState
 * changes on the hardware manager switch the editing controls on or off. User edits flow back into
 * the block, with renames and new connectors wrapped in a Deployer Begin/EndDeferDeploy pair. When
 * the control is disposed, UI handlers are removed and each reference is cleared through its
 * setter, which also drops model subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    class BlockProperties : UserControl
    {
        #region Control Creation Overrides

        /// <summary>
        /// Adding the composited extended window style makes Windows paint this control and all its
        /// children in one double-buffered pass, which reduces flicker while connector rows are
        /// added or removed.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;    // Turn on WS_EX_COMPOSITED
                return cp;
            }
        } 

        #endregion

        #region Class Variables

        /// <summary>
        /// The block being edited; replace it only through SetBlock so its event subscriptions move
        /// with it.
        /// </summary>
        private IPWBlock _block;
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Replace only through SetPowerWizardHardwareManager, which keeps the AcquisitionState
        /// subscription on the current instance.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        private PowerWizardUserControl _powerWizardSheet;
        private Canvas _canvas;
        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: child controls must exist before InitUI and SetupUI touch them.
        /// SetupUI(null, null) leaves the panel disabled, with only the add rows in the connector
        /// tables. UI handlers are attached last, so this initial fill never reaches handlers such
        /// as imageSelector_ValueChanged, which expect a block to be set.
        /// </summary>
        public BlockProperties()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetupUI(null, null);
            Disposed += OnDisposed;
            HookUIControls();
        }

        /// <summary>
        /// Runs from base.Dispose after the designer components are released. Passing null to each
        /// setter unhooks the previous block and hardware manager, so those model objects stop
        /// calling into a disposed control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            SetBlock(null);
            SetCanvas(null);
            SetPowerWizardSheet(null);
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Unhooks the old instance before storing the new one. With null, nothing is hooked,
        /// because the interface casts in HookPowerWizardHardwareManager yield null.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            _powerWizardSheet = powerWizardSheet;
        }

        private void SetCanvas(Canvas canvas)
        {
            _canvas = canvas;
        }
        #endregion

        #region UI Update Methods

        /// <summary>
        /// Enabled follows the block alone. The editing controls inside are gated separately by the
        /// hardware manager's acquisition state, so a set block can still show read-only controls.
        /// </summary>
        private void SetupUI(IPWBlock block, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                Enabled = block != null;
                SetNameUI(block);
                SetOutputsUI(block);
                SetInputsUI(block);
                SetBlockImageUI(block);
                SetEnabledUI(powerWizardHardwareManager);
            });
        }

        /// <summary>
        /// Called only from the constructor. It fills tooltips and the selector's image list once.
        /// Each default image carries the tuple's first image in its Tag, in the same way the block
        /// image below carries its small version.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI( () =>
            {
                // AutoSize rows let each connector editor take exactly its own content height.
                foreach (RowStyle rs in tlpInput.RowStyles)
                {
                    rs.SizeType = SizeType.AutoSize;
                }

                foreach (RowStyle rs in tlpOutput.RowStyles)
                {
                    rs.SizeType = SizeType.AutoSize;
                }

                toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_BLOCKPROPS_DELETE);
                toolTip.SetToolTip(tbName, Resources.IDS_TOOLTIP_BLOCKPROPS_NAME);
                toolTip.SetToolTip(gbInput, Resources.IDS_TOOLTIP_BLOCKPROPS_INPUTS);
                toolTip.SetToolTip(gbOutput, Resources.IDS_TOOLTIP_BLOCKPROPS_OUTPUTS);
                toolTip.SetToolTip(btnAddInput, Resources.IDS_TOOLTIP_BLOCKPROPS_INPUT_ADD);
                toolTip.SetToolTip(btnAddOutput, Resources.IDS_TOOLTIP_BLOCKPROPS_OUTPUT_ADD);

                List<Image> images = new List<Image>();
                var defaultImages = GetDefaultImages();
                if (defaultImages != null)
                {
                    foreach (var imageSet in defaultImages)
                    {
                        images.Add(imageSet.Item2);
                        images[images.Count - 1].Tag = imageSet.Item1;
                    }
                }

                if (_block != null && _block.LargeImage != null && _block.LargeImage.Length > 0)
                {
                    Image image = Image.FromStream(new MemoryStream(_block.LargeImage));
                    Image miniImage = null;
                    if (_block.SmallImage != null && _block.SmallImage.Length > 0)
                        miniImage = Image.FromStream(new MemoryStream(_block.SmallImage));
                    else
                        miniImage = BlockImageHelper.GetSmallImage(image);
                    image.Tag = miniImage;
                    if (!images.Contains(image))
                        images.Add(image);
                }
                
                imageSelector.Images = images.ToArray();
            });
        }

        private void SetNameUI(IPWBlock block)
        {
            this.InvokeOnUI( () =>
            {
                // A null block shows an empty name box and a caption formatted with an empty
                // string.
                var blockName = block != null ? block.Name : string.Empty;
                tbName.Text = blockName;
                tllHeader.Text = string.Format(Resources.IDS_BLOCKPROPS_CAPTION, blockName);
            });
        }

        /// <summary>
        /// The table holds one row per input plus a final row for the add panel. Example: 3 inputs
        /// and 6 rows gives rows = 4. Rows 5 down to 3 are cleared of editors, RowCount becomes 4,
        /// the add panel moves to row 3, and rows 0–2 are reused or created and bound to
        /// inputs[0..2]. A null block leaves only the add row.
        /// </summary>
        private void SetInputsUI(IPWBlock block)
        {
            this.InvokeOnUI(() =>
            {
                SuspendLayout();

                // With no inputs, rows - 1 is 0, so the binding loop below never indexes the null
                // list.
                var inputs = block?.Inputs;

                int rows = 0;
                if (inputs != null)
                {
                    rows = inputs.Count;
                }

                rows += 1;

                if (tlpInput.RowCount > rows)
                {
                    // Stops at rows - 1 so the row the add panel will occupy is emptied too. The
                    // cast skips the add panel itself, because it is not a
                    // BlockConnectorProperties.
                    for (var i = tlpInput.RowCount - 1; i >= rows -1; i--)
                    {
                        (tlpInput.GetControlFromPosition(0, i) as BlockConnectorProperties)?.Dispose();
                    }
                    tlpInput.RowCount = rows;
                }
                else if (tlpInput.RowCount < rows)
                {
                    tlpInput.RowCount = rows;
                }

                // Moves the add panel to the last row after growing or shrinking the table.
                tlpInput.SetRow(tlpInputAdd, rows - 1);

                for (var i = 0; i < rows - 1; i++)
                {
                    var bcp = tlpInput.GetControlFromPosition(0, i) as BlockConnectorProperties;
                    if (bcp == null)
                    {
                        bcp = new BlockInputConnectorProperties();
                        bcp.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        bcp.AutoSize = true;
                        bcp.Dock = DockStyle.Top;
                        bcp.Margin = new Padding(0, 3, 3, 3);

                        tlpInput.Controls.Add(bcp, 0, i);
                    }
                    // Reused editors are rebound as well, so after an insert or removal each row
                    // shows the connector now at its index.
                    bcp?.SetupControl(inputs[i], _powerWizardSetup);
                }

                ResumeLayout();
            });
        }

        /// <summary>
        /// Mirrors SetInputsUI for outputs, using the same row layout, but creates output connector
        /// editors in tlpOutput with tlpOutputAdd as the last row.
        /// </summary>
        private void SetOutputsUI(IPWBlock block)
        {
            this.InvokeOnUI( () =>
            {
                SuspendLayout();

                var outputs = block?.Outputs;

                int rows = 0;
                if (outputs != null)
                {
                    rows = outputs.Count;
                }

                rows += 1;

                if (tlpOutput.RowCount > rows)
                {
                    for (var i = tlpOutput.RowCount - 1; i >= rows - 1; i--)
                    {
                        (tlpOutput.GetControlFromPosition(0, i) as BlockConnectorProperties)?.Dispose();
                    }
                    tlpOutput.RowCount = rows;
                }
                else if (tlpOutput.RowCount < rows)
                {
                    tlpOutput.RowCount = rows;
                }

                tlpOutput.SetRow(tlpOutputAdd, rows - 1);

                for (var i = 0; i < rows - 1; i++)
                {
                    var bcp = tlpOutput.GetControlFromPosition(0, i) as BlockConnectorProperties;
                    if (bcp == null)
                    {
                        bcp = new BlockOutputConnectorProperties();
                        bcp.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        bcp.AutoSize = true;
                        bcp.Dock = DockStyle.Top;
                        bcp.Margin = new Padding(0, 3, 3, 3);

                        tlpOutput.Controls.Add(bcp, 0, i);
                    }
                    bcp?.SetupControl(outputs[i], _powerWizardSetup);
                }

                ResumeLayout();
            });
        }

        #endregion

        #region Updating Model from changed user input

        /// <summary>
        /// Validity is read before the rename and handed to EndDeferDeploy. Setting Name between
        /// Begin and End groups whatever the change triggers into one deferred step. Both Enter and
        /// focus loss call this, so one edit can apply twice.
        /// </summary>
        private void ApplyName()
        {
            if (_block == null) return;

            var isValid = IsValid(_block);

            Deployer.Instance.BeginDeferDeploy();

            _block.Name = tbName.Text;

            Deployer.Instance.EndDeferDeploy(isValid);
        }

        /// <summary>
        /// True only for a block with at least one connector in InAndOutputs where every connector
        /// reports Valid. A null block, or a null or empty list, gives false.
        /// </summary>
        private bool IsValid(IPWBlock block)
        {
            if (block == null) return false;
            var connectors = block.InAndOutputs;
            if (connectors == null) return false;
            if (connectors.Count == 0) return false;

            foreach (var connector in connectors)
            {
                if (!connector.Valid) return false;
            }
            return true;
        }


        /// <summary>
        /// The block's bytes are decoded into a new Image, or null when there are none. The
        /// selector is only reassigned when ImageComparer finds a difference, so a block with no
        /// image clears it.
        /// </summary>
        private void SetBlockImageUI(IPWBlock block)
        {
            this.InvokeOnUI(() =>
            {
                Image image = null;
                if (block != null && block.LargeImage != null && block.LargeImage.Length > 0)
                    image = Image.FromStream(new MemoryStream(block.LargeImage));

                if (ImageComparer.AreEqual(imageSelector.Value, image)) return;
                imageSelector.Value = image;
            });
        }

        /// <summary>
        /// Only the delete button, name, image and add buttons follow the acquisition state.
        /// Connector editor rows are not changed here.
        /// </summary>
        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // AcquisitionState is read through a null check, so a missing hardware manager
                // compares unequal to Idle and every editing control is disabled.
                bool val = (powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle);

                btnDelete.Enabled = val;
                lblName.Enabled = val;
                tbName.Enabled = val;
                lblImage.Enabled = val;
                imageSelector.Enabled = val;

                btnAddInput.Enabled = val;
                btnAddOutput.Enabled = val;
            });
        }

        #endregion

        #region Public UI access functions

        /// <summary>
        /// The setup is stored first because connector editors receive _powerWizardSetup during
        /// SetupUI. The block is set last, just before the refresh, so its events are already
        /// hooked when the UI is built. A null setup gives a null hardware manager, which leaves
        /// the editing controls disabled.
        /// </summary>
        internal void SetupControl(IPWBlock block, IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardSheet, Canvas canvas)
        {
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetPowerWizardSheet(powerWizardSheet);
            SetCanvas(canvas);
            SetBlock(block);
            SetupUI(_block, _powerWizardHardwareManager);
        }

        /// <summary>
        /// Same action as the header delete button.
        /// </summary>
        internal void DeleteBlock()
        {
            BlockHelper.DeleteBlock(this, _block, _powerWizardSetup, _canvas);
        }

        /// <summary>
        /// Only moves event subscriptions and does not refresh the UI; SetupControl calls SetupUI
        /// right after.
        /// </summary>
        internal void SetBlock(IPWBlock block)
        {
            UnhookBlock(_block);
            _block = block;
            HookBlock(_block);
        }

        internal IPWBlock Block => _block;
        #endregion

        #region Event Hooks

        /// <summary>
        /// Each subscription depends on the interfaces the block supports, and a null block gets
        /// none. The collection handlers attach to the Inputs and Outputs instances that exist at
        /// this moment.
        /// </summary>
        private void HookBlock(IPWBlock block)
        {
            var notifier = block as INotifyPropertyChanged;
            if (notifier != null) notifier.PropertyChanged += OnBlockPropertyChanged;
            var inputs = block?.Inputs;
            if (inputs != null) inputs.CollectionChanged += OnInputsCollectionChanged;
            var outputs = block?.Outputs;
            if (outputs != null) outputs.CollectionChanged += OnOutputsCollectionChanged;
            var disposing = block as IPWDisposing;
            if (disposing != null) disposing.Disposing += OnBlockDisposing;
        }

        /// <summary>
        /// Must remove exactly what HookBlock added, on the same collection instances, or handlers
        /// stay attached.
        /// </summary>
        private void UnhookBlock(IPWBlock block)
        {
            var notifier = block as INotifyPropertyChanged;
            if (notifier != null) notifier.PropertyChanged -= OnBlockPropertyChanged;
            var inputs = block?.Inputs;
            if (inputs != null) inputs.CollectionChanged -= OnInputsCollectionChanged;
            var outputs = block?.Outputs;
            if (outputs != null) outputs.CollectionChanged -= OnOutputsCollectionChanged;
            var disposing = block as IPWDisposing;
            if (disposing != null) disposing.Disposing -= OnBlockDisposing;
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var notifier = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifier != null) notifier.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            var disposing = powerWizardHardwareManager as IPWDisposing;
            if (disposing != null) disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var notifier = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifier != null) notifier.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            var disposing = powerWizardHardwareManager as IPWDisposing;
            if (disposing != null) disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
        }

        private void HookUIControls()
        {
            btnDelete.Click += btnDelete_Click;
            
            tbName.KeyDown += tbName_KeyDown;
            tbName.Validated += tbName_Validated;
            
            btnAddInput.Click += btnAddInputConnector_Click;
            btnAddOutput.Click += btnAddOutputConnector_Click;
            imageSelector.ValueChanged += imageSelector_ValueChanged;
        }

        private void UnHookUIControls()
        {
            btnDelete.Click -= btnDelete_Click;

            tbName.KeyDown -= tbName_KeyDown;
            tbName.Validated -= tbName_Validated;

            btnAddInput.Click -= btnAddInputConnector_Click;
            btnAddOutput.Click -= btnAddOutputConnector_Click;
            imageSelector.ValueChanged -= imageSelector_ValueChanged;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Maps a changed property name to the one section that shows it and ignores all other
        /// names. Each refresh reads _block, not sender.
        /// </summary>
        private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                SetNameUI(_block);
                return;
            }

            if (e.PropertyName == "Inputs")
            {
                SetInputsUI(_block);
                return;
            }

            if (e.PropertyName == "Outputs")
            {
                SetOutputsUI(_block);
                return;
            }

            if (e.PropertyName == "LargeImage")
            {
                SetBlockImageUI(_block);
                return;
            }
        }

        /// <summary>
        /// Any add, remove or replace rebuilds the whole output table, which reuses existing editor
        /// rows.
        /// </summary>
        private void OnOutputsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_block == null) return;
            SetOutputsUI(_block);
        }

        private void OnInputsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_block == null) return;
            SetInputsUI(_block);
        }

        /// <summary>
        /// Detaches every handler from the block raising the event, taken from sender rather than
        /// _block.
        /// </summary>
        private void OnBlockDisposing(object sender, EventArgs e)
        {
            UnhookBlock(sender as IPWBlock);
        }

        /// <summary>
        /// Only AcquisitionState changes re-evaluate which editing controls are enabled.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "AcquisitionState")
            {
                SetEnabledUI(_powerWizardHardwareManager);
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            BlockHelper.DeleteBlock(this, _block, _powerWizardSetup, _canvas);
        }

        /// <summary>
        /// Return commits the name at once, without waiting for focus to leave the box.
        /// </summary>
        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ApplyName();
            }
        }

        private void tbName_Validated(object sender, EventArgs e)
        {
            ApplyName();
        }

        /// <summary>
        /// The new connector is named from the current count, so 2 inputs give "in3". Its
        /// measurement point is enabled before Add. Add raises CollectionChanged, which rebuilds
        /// the input rows through OnInputsCollectionChanged.
        /// </summary>
        private void btnAddInputConnector_Click(object sender, EventArgs e)
        {
            if (_block == null) return;
            Deployer.Instance.BeginDeferDeploy();
            IPWBlockConnector connector = new BlockConnector(_block, string.Format("in{0}", _block.Inputs.Count + 1));
            var mp = connector?.MeasurementPoint;
            if (mp != null) mp.Enabled = true;
            _block.Inputs.Add(connector);
            Deployer.Instance.EndDeferDeploy(false);
        }

        private void btnAddOutputConnector_Click(object sender, EventArgs e)
        {
            if (_block == null) return;
            Deployer.Instance.BeginDeferDeploy();
            // Same as the input case, for outputs: 1 output gives "out2", and the new row appears
            // through OnOutputsCollectionChanged.
            IPWBlockConnector connector = new BlockConnector(_block, string.Format("out{0}", _block.Outputs.Count + 1)); var mp = connector?.MeasurementPoint;
            if (mp != null) mp.Enabled = true;
            _block.Outputs.Add(connector);
            Deployer.Instance.EndDeferDeploy(false);
        }

        /// <summary>
        /// Stores both a large and a small rendering of the chosen image as bytes on the block. It
        /// runs only with a block set, because the whole panel is disabled while _block is null.
        /// </summary>
        private void imageSelector_ValueChanged(object sender, ImageEventArgs e)
        {
            Image largeImage = BlockImageHelper.GetLargeImage(e.Image);
            Image smallImage = BlockImageHelper.GetSmallImage(e.Image);

            _block.LargeImage = BlockImageHelper.ImageToBytes(largeImage);
            _block.SmallImage = BlockImageHelper.ImageToBytes(smallImage);
        }

        private List<Tuple<Image, Image >> GetDefaultImages()
        {
            return BlockImageHelper.DefaultImages;
        }

        /// <summary>
        /// A click on the panel background makes this block the canvas's active object.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            this.HandleClick(e.Location);
        }

        void HandleClick(Point location)
        {
            // The parent is passed only when it is a BlockContainer; otherwise null goes along.
            // Nothing happens without a canvas.
            _canvas?.SetActiveObjects(_block, this.Parent as BlockContainer);
        }

        #endregion

        #region Dispose and InitializeComponent - Auto generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose raises the Disposed event, so OnDisposed runs after the components are
            // released.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tbName = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.tllHeader = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.lblName = new System.Windows.Forms.Label();
            this.lblImage = new System.Windows.Forms.Label();
            this.imageSelector = new Perception.Controls.ImageComboBox();
            this.gbInput = new Perception.Controls.GroupBoxEx();
            this.tlpInput = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.tlpInputAdd = new System.Windows.Forms.TableLayoutPanel();
            this.btnAddInput = new System.Windows.Forms.Button();
            this.tllInputSeperator = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.gbOutput = new Perception.Controls.GroupBoxEx();
            this.tlpOutput = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.tlpOutputAdd = new System.Windows.Forms.TableLayoutPanel();
            this.btnAddOutput = new System.Windows.Forms.Button();
            this.tllOutputSeperator = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tableLayoutPanel.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.gbInput.SuspendLayout();
            this.tlpInput.SuspendLayout();
            this.tlpInputAdd.SuspendLayout();
            this.gbOutput.SuspendLayout();
            this.tlpOutput.SuspendLayout();
            this.tlpOutputAdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            this.toolTip.SetToolTip(this.tbName, resources.GetString("tbName.ToolTip"));
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel.Controls.Add(this.pnlHeader, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblName, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lblImage, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.imageSelector, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.gbInput, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.gbOutput, 0, 4);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // pnlHeader
            // 
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.tableLayoutPanel.SetColumnSpan(this.pnlHeader, 2);
            this.pnlHeader.Controls.Add(this.btnDelete);
            this.pnlHeader.Controls.Add(this.tllHeader);
            this.pnlHeader.Name = "pnlHeader";
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.Image = global::Perception.PowerWizard.Properties.Resources.std_close_grey_16x16;
            this.btnDelete.Name = "btnDelete";
            // 
            // tllHeader
            // 
            resources.ApplyResources(this.tllHeader, "tllHeader");
            this.tllHeader.ForeColor = System.Drawing.Color.Black;
            this.tllHeader.LineColor = System.Drawing.Color.LightGray;
            this.tllHeader.Name = "tllHeader";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // lblImage
            // 
            resources.ApplyResources(this.lblImage, "lblImage");
            this.lblImage.Name = "lblImage";
            // 
            // imageSelector
            // 
            this.imageSelector.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.imageSelector.CustomImages = new System.Drawing.Image[0];
            resources.ApplyResources(this.imageSelector, "imageSelector");
            this.imageSelector.ForeColor = System.Drawing.SystemColors.ControlText;
            this.imageSelector.Images = null;
            this.imageSelector.MoreImagesText = "&More Images...";
            this.imageSelector.Name = "imageSelector";
            this.imageSelector.NoImageText = "&No Image";
            this.imageSelector.Value = null;
            // 
            // gbInput
            // 
            resources.ApplyResources(this.gbInput, "gbInput");
            this.gbInput.BorderColor = System.Drawing.Color.Black;
            this.tableLayoutPanel.SetColumnSpan(this.gbInput, 2);
            this.gbInput.Controls.Add(this.tlpInput);
            this.gbInput.Name = "gbInput";
            this.gbInput.TabStop = false;
            // 
            // tlpInput
            // 
            resources.ApplyResources(this.tlpInput, "tlpInput");
            this.tlpInput.Controls.Add(this.tlpInputAdd, 0, 0);
            this.tlpInput.Name = "tlpInput";
            // 
            // tlpInputAdd
            // 
            resources.ApplyResources(this.tlpInputAdd, "tlpInputAdd");
            this.tlpInputAdd.Controls.Add(this.btnAddInput, 0, 1);
            this.tlpInputAdd.Controls.Add(this.tllInputSeperator, 0, 0);
            this.tlpInputAdd.Name = "tlpInputAdd";
            // 
            // btnAddInput
            // 
            resources.ApplyResources(this.btnAddInput, "btnAddInput");
            this.btnAddInput.Image = global::Perception.PowerWizard.Properties.Resources.add_simple_blue_16x16;
            this.btnAddInput.Name = "btnAddInput";
            // 
            // tllInputSeperator
            // 
            resources.ApplyResources(this.tllInputSeperator, "tllInputSeperator");
            this.tllInputSeperator.ForeColor = System.Drawing.Color.Black;
            this.tllInputSeperator.LineColor = System.Drawing.Color.LightGray;
            this.tllInputSeperator.Name = "tllInputSeperator";
            // 
            // gbOutput
            // 
            resources.ApplyResources(this.gbOutput, "gbOutput");
            this.gbOutput.BorderColor = System.Drawing.Color.Black;
            this.tableLayoutPanel.SetColumnSpan(this.gbOutput, 2);
            this.gbOutput.Controls.Add(this.tlpOutput);
            this.gbOutput.Name = "gbOutput";
            this.gbOutput.TabStop = false;
            // 
            // tlpOutput
            // 
            resources.ApplyResources(this.tlpOutput, "tlpOutput");
            this.tlpOutput.Controls.Add(this.tlpOutputAdd, 0, 0);
            this.tlpOutput.Name = "tlpOutput";
            // 
            // tlpOutputAdd
            // 
            resources.ApplyResources(this.tlpOutputAdd, "tlpOutputAdd");
            this.tlpOutputAdd.Controls.Add(this.btnAddOutput, 0, 1);
            this.tlpOutputAdd.Controls.Add(this.tllOutputSeperator, 0, 0);
            this.tlpOutputAdd.Name = "tlpOutputAdd";
            // 
            // btnAddOutput
            // 
            resources.ApplyResources(this.btnAddOutput, "btnAddOutput");
            this.btnAddOutput.Image = global::Perception.PowerWizard.Properties.Resources.add_simple_blue_16x16;
            this.btnAddOutput.Name = "btnAddOutput";
            // 
            // tllOutputSeperator
            // 
            resources.ApplyResources(this.tllOutputSeperator, "tllOutputSeperator");
            this.tllOutputSeperator.ForeColor = System.Drawing.Color.Black;
            this.tllOutputSeperator.LineColor = System.Drawing.Color.LightGray;
            this.tllOutputSeperator.Name = "tllOutputSeperator";
            // 
            // BlockProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "BlockProperties";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            this.gbInput.ResumeLayout(false);
            this.gbInput.PerformLayout();
            this.tlpInput.ResumeLayout(false);
            this.tlpInputAdd.ResumeLayout(false);
            this.gbOutput.ResumeLayout(false);
            this.gbOutput.PerformLayout();
            this.tlpOutput.ResumeLayout(false);
            this.tlpOutputAdd.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private ToolTip toolTip;
        private TableLayoutPanel tableLayoutPanel;
        private Label lblImage;
        private TextBox tbName;
        private ImageComboBox imageSelector;
        private GroupBoxEx gbOutput;
        private DoubleBufferedTableLayoutPanel tlpOutput;
        private TableLayoutPanel tlpOutputAdd;
        private Button btnAddOutput;
        private TransparentLinedLabel tllOutputSeperator;
        private GroupBoxEx gbInput;
        /// <summary>
        /// At runtime SetInputsUI fills this table with connector editors above tlpInputAdd, which
        /// always stays in the last row.
        /// </summary>
        private DoubleBufferedTableLayoutPanel tlpInput;
        private TableLayoutPanel tlpInputAdd;
        private Button btnAddInput;
        private TransparentLinedLabel tllInputSeperator;
        private Label lblName;
        private Panel pnlHeader;
        private Button btnDelete;
        private TransparentLinedLabel tllHeader;
        #endregion
    }

}
