// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A command of a bar manager. It shows through its links; every property it has is drawn at once
	/// on all of them. A click on a link raises ItemClick on the item, then on the manager.
	/// </summary>
	public class BarItem : Component
	{
		private BarManager m_Manager;
		private int m_Id = -1;
		private string m_Caption = string.Empty;
		private bool m_Enabled = true;
		private BarItemVisibility m_Visibility = BarItemVisibility.Always;
		private Image m_Glyph;
		private int m_ImageIndex = -1;
		private SuperToolTip m_SuperTip;
		private BarItemPaintStyle m_PaintStyle;
		private int m_Width;
		private BarShortcut m_ItemShortcut;
		private string m_ShortcutKeyDisplayString;
		private BarItemLinkAlignment m_Alignment;
		private BorderStyles m_Border;
		internal readonly BarItemLinkReadOnlyCollection m_Links = new BarItemLinkReadOnlyCollection();

		public BarItem()
		{
			Appearance = new AppearanceObject();
			ItemAppearance = new BarItemAppearances();
			ItemInMenuAppearance = new BarItemAppearances();
			Appearance.Changed += (sender, e) => RefreshViews();
			ItemAppearance.Changed += (sender, e) => RefreshViews();
			ItemInMenuAppearance.Changed += (sender, e) => RefreshViews();
		}

		public BarManager Manager
		{
			get { return m_Manager; }
			set
			{
				if (value == m_Manager)
					return;
				m_Manager?.Items.Remove(this);
				value?.Items.Add(this);
			}
		}

		internal void SetManager(BarManager manager)
		{
			m_Manager = manager;
		}

		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		public object Tag { get; set; }

		public string Description { get; set; }

		public string Caption
		{
			get { return m_Caption; }
			set { m_Caption = value ?? string.Empty; RefreshViews(); }
		}

		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; RefreshViews(); }
		}

		public BarItemVisibility Visibility
		{
			get { return m_Visibility; }
			set { m_Visibility = value; RefreshViews(); }
		}

		/// <summary>The item's own image; when none is set, ImageIndex picks one from the manager's Images.</summary>
		public Image Glyph
		{
			get { return m_Glyph; }
			set { m_Glyph = value; RefreshViews(); }
		}

		public int ImageIndex
		{
			get { return m_ImageIndex; }
			set { m_ImageIndex = value; RefreshViews(); }
		}

		/// <summary>The manager's image list.</summary>
		public object Images { get { return m_Manager?.Images; } }

		/// <summary>True when ImageIndex names an image of Images.</summary>
		public bool IsImageExist
		{
			get
			{
				ImageList images = Images as ImageList;
				return images != null && m_ImageIndex >= 0 && m_ImageIndex < images.Images.Count;
			}
		}

		public SuperToolTip SuperTip
		{
			get { return m_SuperTip; }
			set { m_SuperTip = value; RefreshViews(); }
		}

		public BarItemPaintStyle PaintStyle
		{
			get { return m_PaintStyle; }
			set { m_PaintStyle = value; RefreshViews(); }
		}

		/// <summary>Width of the item's links in bars; 0 sizes them to their content.</summary>
		public int Width
		{
			get { return m_Width; }
			set { m_Width = value; RefreshViews(); }
		}

		public BarShortcut ItemShortcut
		{
			get { return m_ItemShortcut; }
			set { m_ItemShortcut = value; RefreshViews(); }
		}

		public string ShortcutKeyDisplayString
		{
			get { return m_ShortcutKeyDisplayString; }
			set { m_ShortcutKeyDisplayString = value; RefreshViews(); }
		}

		public BarItemLinkAlignment Alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; m_Links.m_Links.ForEach(link => link.Owner.OnLinksChanged()); }
		}

		/// <summary>Frame of the item's links in the status bar.</summary>
		public BorderStyles Border
		{
			get { return m_Border; }
			set { m_Border = value; RefreshViews(); }
		}

		public AppearanceObject Appearance { get; private set; }
		public BarItemAppearances ItemAppearance { get; private set; }
		public BarItemAppearances ItemInMenuAppearance { get; private set; }

		/// <summary>The font the item's links are drawn with.</summary>
		public Font Font
		{
			get { return Appearance.EffectiveFont ?? m_Manager?.Form?.Font ?? Control.DefaultFont; }
		}

		/// <summary>The links that show this item.</summary>
		public BarItemLinkReadOnlyCollection Links { get { return m_Links; } }

		public event ItemClickEventHandler ItemClick;

		/// <summary>Clicks the item as a user would, through its first link; a disabled item ignores it.</summary>
		public void PerformClick()
		{
			OnLinkClick(m_Links.Count > 0 ? m_Links[0] : null);
		}

		internal void OnLinkClick(BarItemLink link)
		{
			if (!m_Enabled)
				return;
			OnClickCore();
			ItemClickEventArgs e = new ItemClickEventArgs(this, link);
			ItemClick?.Invoke(this, e);
			BarManager manager = link != null ? link.Manager : m_Manager;
			manager?.RaiseItemClick(e);
		}

		/// <summary>What the item itself does on a click, before ItemClick is raised.</summary>
		internal virtual void OnClickCore()
		{
		}

		internal virtual BarItemLink CreateLink(IBarLinkOwner owner)
		{
			return new BarItemLink(this, owner);
		}

		/// <summary>Adds the view(s) of one link to a tool strip.</summary>
		internal virtual void AddViews(ToolStripItemCollection target, BarItemLink link, BarViewKind kind)
		{
			ToolStripItem view = CreateView(link, kind);
			target.Add(view);
			link.SetView(view, kind);
		}

		internal virtual ToolStripItem CreateView(BarItemLink link, BarViewKind kind)
		{
			ToolStripItem view;
			if (kind == BarViewKind.Menu || kind == BarViewKind.MenuBar)
				view = new ToolStripMenuItem();
			else if (kind == BarViewKind.StatusBar)
				view = new ToolStripStatusLabel();
			else
				view = new ToolStripButton();
			view.Click += (sender, e) => OnLinkClick(link);
			return view;
		}

		/// <summary>Draws the item's state on one view of a link.</summary>
		internal virtual void UpdateView(ToolStripItem view, BarItemLink link, BarViewKind kind)
		{
			bool inMenu = kind == BarViewKind.Menu;
			view.Text = m_Caption;
			view.Enabled = m_Enabled;
			view.Available = link.IsShown;
			view.Image = GetImage();
			view.DisplayStyle = GetDisplayStyle(kind, view.Image != null);
			view.ToolTipText = m_SuperTip?.GetText();

			BarItemAppearances states = inMenu ? ItemInMenuAppearance : ItemAppearance;
			Color back = states.Normal.EffectiveBackColor;
			Color fore = states.Normal.EffectiveForeColor;
			view.BackColor = back.IsEmpty ? Appearance.EffectiveBackColor : back;
			view.ForeColor = fore.IsEmpty ? Appearance.EffectiveForeColor : fore;
			Font font = Appearance.EffectiveFont;
			if (font != null)
				view.Font = font;

			if (!inMenu)
			{
				view.Alignment = m_Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
				view.AutoSize = m_Width <= 0;
				if (m_Width > 0)
					view.Width = m_Width;
			}

			ToolStripMenuItem menuItem = view as ToolStripMenuItem;
			if (menuItem != null)
			{
				string keys = m_ShortcutKeyDisplayString;
				if (string.IsNullOrEmpty(keys) && m_ItemShortcut != null)
					keys = m_ItemShortcut.ToString();
				menuItem.ShortcutKeyDisplayString = keys;
				menuItem.ShowShortcutKeys = inMenu && !string.IsNullOrEmpty(keys);
			}

			ToolStripStatusLabel label = view as ToolStripStatusLabel;
			if (label != null)
			{
				label.BorderSides = m_Border == BorderStyles.NoBorder ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
				label.BorderStyle = m_Border == BorderStyles.Style3D ? Border3DStyle.Sunken : Border3DStyle.Etched;
			}
		}

		private Image GetImage()
		{
			if (m_Glyph != null)
				return m_Glyph;
			return IsImageExist ? ((ImageList)Images).Images[m_ImageIndex] : null;
		}

		private ToolStripItemDisplayStyle GetDisplayStyle(BarViewKind kind, bool hasImage)
		{
			switch (m_PaintStyle)
			{
				case BarItemPaintStyle.Caption:
					return ToolStripItemDisplayStyle.Text;
				case BarItemPaintStyle.CaptionGlyph:
					return ToolStripItemDisplayStyle.ImageAndText;
				case BarItemPaintStyle.CaptionInMenu:
					return (kind == BarViewKind.Menu || !hasImage) ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
				default:
					// A tool-bar button shows its glyph alone when it has one; menus and the status bar show the caption.
					return (kind == BarViewKind.ToolBar && hasImage) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
			}
		}

		internal void RefreshViews()
		{
			foreach (BarItemLink link in m_Links.m_Links)
				link.UpdateView();
		}

		/// <summary>Takes every link of this item out of its holder.</summary>
		internal void RemoveAllLinks()
		{
			foreach (BarItemLink link in m_Links.m_Links.ToArray())
			{
				BarLinksHolder holder = link.Owner as BarLinksHolder;
				holder?.ItemLinks.Remove(link);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_Manager != null)
					m_Manager.Items.Remove(this);
				else
					RemoveAllLinks();
			}
			base.Dispose(disposing);
		}
	}
}
