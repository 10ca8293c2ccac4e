// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The bars and items of a form. Visible bars are drawn in the form's bar dock controls; clicks on
	/// item links raise ItemClick; an item's shortcut clicks its shown, enabled links when pressed in
	/// the form. Between BeginInit/EndInit and BeginUpdate/EndUpdate the bars are placed only once, at the end.
	/// The layout stream holds, per bar, its name, dock style, row, column and visibility.
	/// </summary>
	public class BarManager : Component, ISupportInitialize
	{
		private ContainerControl m_Form;
		private Bar m_MainMenu;
		private Bar m_StatusBar;
		private int m_LockCount;
		private bool m_LayoutPending;

		public BarManager()
		{
			Bars = new Bars(this);
			Items = new BarManagerItems(this);
			DockControls = new BarDockControls(this);
		}

		public BarManager(IContainer container) : this()
		{
			container?.Add(this);
		}

		public Bars Bars { get; private set; }
		public BarManagerItems Items { get; private set; }
		public BarDockControls DockControls { get; private set; }
		public Docking.DockManager DockManager { get; set; }
		public BarAndDockingController Controller { get; set; }
		public int MaxItemId { get; set; }
		public bool AllowCustomization { get; set; }
		public bool AllowQuickCustomization { get; set; }
		public bool ShowFullMenus { get; set; }
		public bool ShowFullMenusAfterDelay { get; set; }
		public bool UseF10KeyForMenu { get; set; }
		public object Images { get; set; }

		public Bar MainMenu
		{
			get { return m_MainMenu; }
			set { m_MainMenu = value; LayoutBars(); }
		}

		public Bar StatusBar
		{
			get { return m_StatusBar; }
			set { m_StatusBar = value; LayoutBars(); }
		}

		/// <summary>The form whose keys the manager watches for item shortcuts.</summary>
		public ContainerControl Form
		{
			get { return m_Form; }
			set
			{
				Form oldForm = m_Form as Form;
				if (oldForm != null)
					oldForm.KeyDown -= Form_KeyDown;
				m_Form = value;
				Form newForm = m_Form as Form;
				if (newForm != null)
				{
					newForm.KeyPreview = true;
					newForm.KeyDown += Form_KeyDown;
				}
				LayoutBars();
			}
		}

		public event ItemClickEventHandler ItemClick;
		public event ShowToolbarsContextMenuEventHandler ShowToolbarsContextMenu;

		internal bool IsLocked { get { return m_LockCount > 0; } }

		public void BeginInit()
		{
			m_LockCount++;
		}

		public void EndInit()
		{
			Unlock();
		}

		public void BeginUpdate()
		{
			m_LockCount++;
		}

		public void EndUpdate()
		{
			Unlock();
		}

		private void Unlock()
		{
			if (m_LockCount > 0)
				m_LockCount--;
			if (m_LockCount == 0 && m_LayoutPending)
				LayoutBars();
		}

		/// <summary>Draws every visible bar in the dock control of its edge, and empties the others.</summary>
		internal void LayoutBars()
		{
			if (m_LockCount > 0)
			{
				m_LayoutPending = true;
				return;
			}
			m_LayoutPending = false;
			List<Bar> bars = Bars.ToList();
			foreach (BarDockControl dockControl in DockControls)
			{
				List<Bar> docked = bars.FindAll(bar => bar.Visible && bar.DockStyle == dockControl.DockStyle);
				dockControl.Arrange(docked, m_MainMenu);
			}
			foreach (Bar bar in bars)
			{
				if (!bar.Visible && bar.Strip != null && bar.Strip.Parent != null)
					bar.Strip.Parent.Controls.Remove(bar.Strip);
			}
		}

		internal void RaiseItemClick(ItemClickEventArgs e)
		{
			ItemClick?.Invoke(this, e);
		}

		internal void OnToolbarsContextMenu(Bar bar)
		{
			using (PopupMenu menu = new PopupMenu(this))
			{
				ShowToolbarsContextMenu?.Invoke(this, new ShowToolbarsContextMenuEventArgs(bar, menu.ItemLinks));
				if (menu.ItemLinks.Count > 0)
					menu.ShowPopup(Cursor.Position);
			}
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.None)
				return;
			foreach (BarItem item in Items.ToList())
			{
				if (item.ItemShortcut == null || item.ItemShortcut.Key != e.KeyData)
					continue;
				if (!item.Enabled || item.Visibility == BarItemVisibility.Never)
					continue;
				BarItemLink link = null;
				foreach (BarItemLink candidate in item.Links)
				{
					if (candidate.Visible)
					{
						link = candidate;
						break;
					}
				}
				if (link == null)
					continue;
				item.OnLinkClick(link);
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
		}

		public void SaveLayoutToStream(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(true), Indent = true };
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("BarManager");
				foreach (Bar bar in Bars)
				{
					writer.WriteStartElement("Bar");
					writer.WriteAttributeString("BarName", bar.BarName ?? string.Empty);
					writer.WriteAttributeString("DockStyle", bar.DockStyle.ToString());
					writer.WriteAttributeString("DockRow", XmlConvert.ToString(bar.DockRow));
					writer.WriteAttributeString("DockCol", XmlConvert.ToString(bar.DockCol));
					writer.WriteAttributeString("Visible", XmlConvert.ToString(bar.Visible));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>Gives the bars of this manager, matched by BarName, the places a saved layout holds.</summary>
		public void RestoreLayoutFromStream(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			BeginUpdate();
			try
			{
				foreach (XmlElement element in document.SelectNodes("/BarManager/Bar"))
				{
					string name = element.GetAttribute("BarName");
					foreach (Bar bar in Bars)
					{
						if (bar.BarName != name)
							continue;
						bar.DockStyle = (BarDockStyle)Enum.Parse(typeof(BarDockStyle), element.GetAttribute("DockStyle"));
						bar.DockRow = XmlConvert.ToInt32(element.GetAttribute("DockRow"));
						bar.DockCol = XmlConvert.ToInt32(element.GetAttribute("DockCol"));
						bar.Visible = XmlConvert.ToBoolean(element.GetAttribute("Visible"));
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Form = null;
				foreach (Bar bar in Bars.ToList())
					bar.DisposeStrip();
			}
			base.Dispose(disposing);
		}
	}
}
