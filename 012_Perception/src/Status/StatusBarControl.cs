/*
 * Hosts a fixed list of status panel types in a flow layout. The constructor creates each valid
 * type, hooks its StatusChanged event and initializes it with GlobalManager.Instance. Status
 * changes are marshalled to the panel's thread, where they update that panel's tooltip text.
 * Tooltip titles are filled in just before the tooltip is shown. CalculateSize sizes the host by
 * treating the first panel's size plus margins as a uniform cell. The control reports itself as
 * its own single item and exposes every panel's status as name/value properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.Status.Enumerations;
using Perception.Status.Interfaces;
using Perception.Status.Panels;

namespace Perception.Status
{
	internal partial class StatusBarControl : UserControl, Perception.Controls.Interfaces.IItemContainer, Perception.Controls.Interfaces.IItemProperties
	{
		#region Constructor

		public StatusBarControl()
		{
			this.InitializeComponent();

			// The tooltip title is not stored up front; it is read from the panel's
			// ToolTipHeaderText each time a tooltip is about to appear.
			this.m_ToolTip.BeforeShow += this.ToolTip_BeforeShow;
			
			// The order of this array is the order in which the panels appear in the flow layout.
			Type[] panelTypes = new Type[]
			{
				typeof(AmplifierPowerPanel),
				typeof(TimebasePanel),
				typeof(AcquisitionPanel),
				typeof(TriggerPanel),
				typeof(AutomationPanel),
				typeof(CssPanel),
				typeof(ChannelErrorPanel),
				typeof(RTFDBPanel),
				typeof(NetworkRatePanel),
				typeof(DiskRatePanel),
			};

			this.CreatePanels(panelTypes);
		}

		#endregion

		#region Public control-level properties

		/// <summary>
		/// The size needed to show one panel, taken from the first panel created. It stays
		/// Size.Empty if no panel could be created.
		/// </summary>
		public Size Minimum1PanelSize { get { return m_MinimumSize; } }
		
		#endregion

		#region IItemContained and IItemProperties

		public event EventHandler CurrentItemChanged;
		/// <summary>
		/// The container is its own current item, so IItemProperties queries land on this control's
		/// Properties.
		/// </summary>
		public Perception.Controls.Interfaces.IItemProperties CurrentItem
		{
			#region Get

			get
			{
				return this;
			}

			#endregion
		}
		
		public event EventHandler PropertiesChanged;
		/// <summary>
		/// A fresh dictionary is built on every read, so it reflects each panel's tooltip status
		/// text at that moment.
		/// </summary>
		public IDictionary<string, string> Properties
		{
			#region Get

			get
			{
				return this.GetProperties();
			}

			#endregion
		}
		
		#endregion


		#region Private functions members

		/// <summary>
		/// Invalid entries are skipped without error: null types, interfaces, abstract types, types
		/// not assignable to IStatusPanel, and instances that are not UserControls. An exception
		/// from one type is reported and the loop moves on to the next. Each panel is created,
		/// hooked and then initialized. StatusPanel skips invalidation and StatusChanged while its
		/// handle does not exist, so status set during Initialize only counts once the handle is
		/// there.
		/// </summary>
		private void CreatePanels(Type[] PanelTypes)
		{
			if(PanelTypes == null) 
				return;

			List<UserControl> listPanels = new List<UserControl>(PanelTypes.Length);

			foreach(Type typPanel in PanelTypes)
			{
				try
				{
					//check for invalid types
					if(typPanel == null)							continue;
					if(typPanel.IsInterface)						continue;
					if(typPanel.IsAbstract)							continue;
					if(!typeof(IStatusPanel).IsAssignableFrom(typPanel))	continue;

					//create new instance
					IStatusPanel panel = Activator.CreateInstance(typPanel) as IStatusPanel;
					UserControl ctrlPanel = panel as UserControl;

					if(panel != null && ctrlPanel != null)
					{
						//create control
						ctrlPanel.CreateControl();

						//hook events
						panel.StatusChanged += this.Panel_StatusChanged;

						//initialize
						panel.Initialize(GlobalManager.Instance);
						
						//add
						listPanels.Add(ctrlPanel);
					}
				}
				catch(Exception ex)
				{
					Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
			}

			//add all controls
			this.pnlFlow.Controls.AddRange(listPanels.ToArray());

			//calculate minimum size
			if(listPanels.Count > 0)
				this.m_MinimumSize = this.CalculateMinimumSize(listPanels[0]);
		}

		/// <summary>
		/// Panel_StatusChanged drops events raised before this control has a handle, so every
		/// panel's status is replayed here once the handle exists.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if(this.pnlFlow == null)
				return;

			//force update on all panels
			foreach(Control controlItem in this.pnlFlow.Controls)
			{
				IStatusPanel panel = controlItem as IStatusPanel;
				if(panel != null)
					this.Panel_StatusChanged(panel, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Width is the panel width plus its left and right margins plus this control's horizontal
		/// padding; height is built the same way. For example, a 150x57 panel with margins of 2 and
		/// no padding gives 154x61.
		/// </summary>
		private Size CalculateMinimumSize(UserControl PanelControl)
		{
			Size szMinimum = Size.Empty;
			if(PanelControl == null)
				return szMinimum;

			//Panel Size
			szMinimum.Width = PanelControl.Width + PanelControl.Margin.Left + PanelControl.Margin.Right + this.Padding.Left + this.Padding.Right;
			szMinimum.Height = PanelControl.Height + PanelControl.Margin.Top + PanelControl.Margin.Bottom + this.Padding.Top + this.Padding.Bottom;

			return szMinimum;
		}

		/// <summary>
		/// Maximum names the dimension that is fixed by the control's current size; the other
		/// dimension grows. For example, with 10 cells of 154x61 and a control 500 wide, wAll =
		/// 1540 &gt; 500, so maxPerRow = 3, rows = ceil(10/3) = 4, and the result is 462x244. If
		/// all cells fit, the result is a single row (or column).
		/// </summary>
		public Size CalculateSize(SizeProperty Maximum)
		{
			int itmCount = this.pnlFlow.Controls.Count;
			if(itmCount == 0)
				return Size.Empty;

			StatusPanel panelFirst = this.pnlFlow.Controls[0] as StatusPanel;
			if(panelFirst == null)
				return Size.Empty;

			Padding pddMargin = panelFirst.Margin;


			int wItem = (panelFirst.Width + pddMargin.Left + pddMargin.Right);
			int wAll = (itmCount * wItem);

			int hItem = (panelFirst.Height + pddMargin.Top + pddMargin.Bottom);
			int hAll = (itmCount * hItem);

			//calculate flow layout size
			Size szBase = new Size(this.Width, this.Height);
			if(Maximum == SizeProperty.Width)
			{
				//layout items horizontally
				if(wAll > szBase.Width)
				{
					//layout items vertically
					int maxPerRow = this.CalculateMaxItemsPerRow(wItem);
					// The float cast makes the division fractional so Ceiling rounds a partial row
					// up; maxPerRow is at least 1, so this never divides by zero.
					int rows = (int)Math.Ceiling((float)itmCount / maxPerRow);	//force upward

					szBase.Width = maxPerRow * wItem;
					szBase.Height = rows * hItem;
				}
				else
				{
					szBase.Width = wAll;
					szBase.Height = hItem;
				}
			}
			else
			{
				//layout items vertically
				if(hAll > szBase.Height)
				{
					//layout items horizontally
					int maxPerColumn = this.CalculateMaxItemsPerColumn(hItem);
					int columns = (int)Math.Ceiling((float)itmCount / maxPerColumn);	//force upward
					
					szBase.Width = columns * wItem;
					szBase.Height = maxPerColumn * hItem;
				}
				else
				{
					szBase.Width = wItem;
					szBase.Height = hAll;
				}
			}


			return szBase;
		}

		/// <summary>
		/// Integer division floors, and the result is clamped to 1 so a control narrower than one
		/// cell still places one cell per row.
		/// </summary>
		private int CalculateMaxItemsPerRow(int PanelWidth)
		{
			int maxPerRow = this.Width / PanelWidth;
			if(maxPerRow < 1) maxPerRow = 1;

			return maxPerRow;
		}

		private int CalculateMaxItemsPerColumn(int PanelHeight)
		{
			int maxPerColumn = this.Height / PanelHeight;
			if(maxPerColumn < 1) maxPerColumn = 1;

			return maxPerColumn;
		}

		/// <summary>
		/// Keys have the form "&lt;status title&gt;.&lt;tooltip header&gt;" and values are the
		/// tooltip status text. Dictionary.Add throws ArgumentException if two panels produce the
		/// same key.
		/// </summary>
		private IDictionary<string, string> GetProperties()
		{
			//no panels?
			if(this.pnlFlow.Controls.Count == 0)
				return new Dictionary<string, string>(0);

			//iterate panels
			Dictionary<string, string> dicProperties = new Dictionary<string, string>(this.Controls.Count);
			foreach(Control controlItem in this.pnlFlow.Controls)
			{
				IStatusPanel panel = controlItem as IStatusPanel;
				if(panel != null)
					dicProperties.Add(string.Format("{0}.{1}", StatusPanelResources.IDS_STATUS_TITLE, panel.ToolTipHeaderText), panel.ToolTipStatusText);
			}


			return dicProperties;
		}

		/// <summary>
		/// Only status panels are handled. The title is set both on the controller for that control
		/// and on the event arguments for the tooltip being shown.
		/// </summary>
		private void ToolTip_BeforeShow(object sender, DevExpress.Utils.ToolTipControllerShowEventArgs e)
		{
			//find status panel for current control
			IStatusPanel panel = e.SelectedControl as IStatusPanel;
			UserControl panelControl = panel as UserControl;

			//found panel?
			if(panel != null)
			{
				//give tooltip our header text
				this.m_ToolTip.SetTitle(panelControl, panel.ToolTipHeaderText);
				e.Title = panel.ToolTipHeaderText;
			}
		}

		/// <summary>
		/// Events that arrive before this control's handle exists are dropped; OnHandleCreated
		/// replays them. A call from another thread re-posts this same method with BeginInvoke on
		/// the panel's thread and returns.
		/// </summary>
		private void Panel_StatusChanged(object sender, EventArgs e)
		{
			IStatusPanel panel = sender as IStatusPanel;
			UserControl panelControl = panel as UserControl;

			if(!this.IsHandleCreated)
				return;

			if(panel == null || panelControl == null)
				return;


			//Invoke if needed
			if(panelControl.InvokeRequired)
			{
				panelControl.BeginInvoke(new EventHandler(this.Panel_StatusChanged), new object[] { sender, e });
				return;
			}

			
			//add new tooltip text
			this.m_ToolTip.SetToolTip(panelControl, panel.ToolTipStatusText);
			this.m_ToolTip.SetToolTipIconType(panelControl, DevExpress.Utils.ToolTipIconType.Hand);
		}

		/// <summary>
		/// The panels are unsubscribed here. The tooltip controller was created inside components
		/// and is disposed with it, and the base Dispose disposes the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				//unhook events
				foreach(Control controlItem in this.pnlFlow.Controls)
				{
					IStatusPanel panel = controlItem as IStatusPanel;
					if(panel != null)
						panel.StatusChanged -= this.Panel_StatusChanged;
				}

				if(this.components != null)
					this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion



		#region Private instance variables

		//resources
		private Size m_MinimumSize = Size.Empty;	//size of a large panel

		#endregion
	}
}
