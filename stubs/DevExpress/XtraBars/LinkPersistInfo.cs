// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// An item and whether a group starts before it: what adding to LinksPersistInfo turns into a link.
	/// </summary>
	public class LinkPersistInfo
	{
		private bool m_Visible = true;

		public LinkPersistInfo(BarItem item, bool beginGroup)
		{
			Item = item;
			BeginGroup = beginGroup;
		}

		public BarItem Item { get; private set; }

		public bool BeginGroup { get; private set; }

		/// <summary>The link made from this entry, once it is added to a holder.</summary>
		public BarItemLink Link { get; internal set; }

		public bool Visible
		{
			get { return Link != null ? Link.Visible : m_Visible; }
			set
			{
				m_Visible = value;
				if (Link != null)
					Link.Visible = value;
			}
		}
	}
}
