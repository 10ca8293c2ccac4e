// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	/// <summary>
	/// Tool tips for controls, with a title and an icon per control, on a WinForms ToolTip.
	/// BeforeShow runs just before a tip shows, and the title it leaves is the one shown.
	/// </summary>
	public class ToolTipController : Component
	{
		private readonly ToolTip m_ToolTip = new ToolTip();
		private readonly Dictionary<Control, string> m_Titles = new Dictionary<Control, string>();
		private readonly Dictionary<Control, ToolTipIconType> m_Icons = new Dictionary<Control, ToolTipIconType>();

		public ToolTipController()
		{
			m_ToolTip.Popup += ToolTip_Popup;
		}

		public ToolTipController(IContainer container) : this()
		{
			container?.Add(this);
		}

		public event ToolTipControllerBeforeShowEventHandler BeforeShow;

		public void SetToolTip(Control control, string text)
		{
			m_ToolTip.SetToolTip(control, text);
		}

		public void SetTitle(Control control, string title)
		{
			m_Titles[control] = title;
		}

		public void SetToolTipIconType(Control control, ToolTipIconType iconType)
		{
			m_Icons[control] = iconType;
		}

		private void ToolTip_Popup(object sender, PopupEventArgs e)
		{
			Control control = e.AssociatedControl;
			string title;
			m_Titles.TryGetValue(control, out title);
			ToolTipControllerShowEventArgs args = new ToolTipControllerShowEventArgs(control, title);
			BeforeShow?.Invoke(this, args);
			m_ToolTip.ToolTipTitle = args.Title ?? string.Empty;
			ToolTipIconType icon;
			m_ToolTip.ToolTipIcon = m_Icons.TryGetValue(control, out icon) ? ToIcon(icon) : ToolTipIcon.None;
		}

		private static ToolTipIcon ToIcon(ToolTipIconType icon)
		{
			switch (icon)
			{
				case ToolTipIconType.Hand:
					return ToolTipIcon.Info;
				default:
					return ToolTipIcon.None;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_ToolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
