// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A bar of a manager: its main menu (a menu strip), its status bar (a status strip) or a tool bar
	/// (a tool strip). The manager places visible bars in the bar dock control of their DockStyle,
	/// ordered by DockRow, then DockCol.
	/// </summary>
	public class Bar : Component, BarLinksHolder, IBarLinkOwner
	{
		private BarManager m_Manager;
		private string m_Text = string.Empty;
		private bool m_Visible = true;
		private ToolStrip m_Strip;
		private BarViewKind m_StripKind;
		private bool m_LinksDirty = true;
		private int m_UpdateCount;
		private bool m_RedrawQueued;

		public Bar()
		{
			ItemLinks = new BarItemLinkCollection(this);
			LinksPersistInfo = new LinksInfo(ItemLinks);
			OptionsBar = new BarOptions();
			DockStyle = BarDockStyle.Top;
			CanDockStyle = BarCanDockStyle.All;
		}

		public string BarName { get; set; }

		public string Text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? string.Empty;
				if (m_Strip != null)
					m_Strip.Text = m_Text;
			}
		}

		public int DockRow { get; set; }
		public int DockCol { get; set; }
		public BarDockStyle DockStyle { get; set; }
		public BarCanDockStyle CanDockStyle { get; set; }
		public BarOptions OptionsBar { get; private set; }

		public bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; m_Manager?.LayoutBars(); }
		}

		/// <summary>The manager of the bar; setting it adds the bar to the manager's Bars.</summary>
		public BarManager Manager
		{
			get { return m_Manager; }
			set
			{
				if (value == m_Manager)
					return;
				m_Manager?.Bars.Remove(this);
				value?.Bars.Add(this);
			}
		}

		public BarItemLinkCollection ItemLinks { get; private set; }

		public LinksInfo LinksPersistInfo { get; private set; }

		/// <summary>The links that show now.</summary>
		public BarItemLinkReadOnlyCollection VisibleLinks
		{
			get { return new BarItemLinkReadOnlyCollection(ItemLinks.m_Links.FindAll(link => link.IsShown)); }
		}

		public BarItemLink AddItem(BarItem item)
		{
			return ItemLinks.Add(item);
		}

		public virtual void RemoveLink(BarItemLink itemLink)
		{
			ItemLinks.Remove(itemLink);
		}

		/// <summary>Holds back redrawing the bar's links until the matching EndUpdate.</summary>
		public void BeginUpdate()
		{
			m_UpdateCount++;
		}

		public void EndUpdate()
		{
			if (m_UpdateCount > 0)
				m_UpdateCount--;
			if (m_UpdateCount == 0 && m_LinksDirty && m_Strip != null)
				m_Manager?.LayoutBars();
		}

		/// <summary>Places the bar again after DockRow, DockCol or DockStyle changed.</summary>
		public void ApplyDockRowCol()
		{
			m_Manager?.LayoutBars();
		}

		internal void SetManager(BarManager manager)
		{
			m_Manager = manager;
			if (manager != null)
				ItemLinks.RegisterItems(manager);
		}

		BarItem IBarLinkOwner.OwnerItem { get { return null; } }

		void IBarLinkOwner.OnLinksChanged()
		{
			m_LinksDirty = true;
			if (m_Strip == null || m_Manager == null || m_Manager.IsLocked || m_UpdateCount > 0 || m_RedrawQueued)
				return;
			m_RedrawQueued = true;
			BarViews.Defer(m_Strip, () =>
			{
				m_RedrawQueued = false;
				if (m_LinksDirty)
					m_Manager?.LayoutBars();
			});
		}

		internal BarViewKind ViewKind
		{
			get
			{
				if (m_Manager != null && m_Manager.MainMenu == this)
					return BarViewKind.MenuBar;
				if (m_Manager != null && m_Manager.StatusBar == this)
					return BarViewKind.StatusBar;
				return BarViewKind.ToolBar;
			}
		}

		internal ToolStrip Strip { get { return m_Strip; } }

		/// <summary>The strip that draws the bar, made or brought up to date for the bar's role and links.</summary>
		internal ToolStrip GetStrip()
		{
			BarViewKind kind = ViewKind;
			if (m_Strip != null && m_StripKind != kind)
				DisposeStrip();
			if (m_Strip == null)
			{
				m_StripKind = kind;
				if (kind == BarViewKind.MenuBar)
					m_Strip = new MenuStrip();
				else if (kind == BarViewKind.StatusBar)
					m_Strip = new StatusStrip { SizingGrip = false };
				else
					m_Strip = new ToolStrip();
				m_Strip.Dock = System.Windows.Forms.DockStyle.None;
				m_Strip.AutoSize = false;
				m_Strip.GripStyle = ToolStripGripStyle.Hidden;
				m_Strip.Text = m_Text;
				Size glyphSize = m_Manager?.Controller?.PropertiesBar.DefaultGlyphSize ?? Size.Empty;
				if (!glyphSize.IsEmpty)
					m_Strip.ImageScalingSize = glyphSize;
				m_Strip.MouseUp += Strip_MouseUp;
				m_LinksDirty = true;
			}
			if (m_LinksDirty)
			{
				m_LinksDirty = false;
				m_Strip.SuspendLayout();
				BarViews.Fill(m_Strip.Items, ItemLinks, kind);
				m_Strip.ResumeLayout();
			}
			return m_Strip;
		}

		private void Strip_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				m_Manager?.OnToolbarsContextMenu(this);
		}

		internal void DisposeStrip()
		{
			if (m_Strip == null)
				return;
			foreach (BarItemLink link in ItemLinks)
				link.ClearView();
			m_Strip.Dispose();
			m_Strip = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_Manager?.Bars.Remove(this);
				DisposeStrip();
			}
			base.Dispose(disposing);
		}
	}
}
