// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The links of a bar, sub-menu or popup menu. Adding an item links it here and makes it an item
	/// of the holder's manager.
	/// </summary>
	public class BarItemLinkCollection : BarItemLinkReadOnlyCollection
	{
		private readonly IBarLinkOwner m_Owner;

		internal BarItemLinkCollection(IBarLinkOwner owner)
		{
			m_Owner = owner;
		}

		internal IBarLinkOwner Owner { get { return m_Owner; } }

		public BarItemLink Add(BarItem item)
		{
			return Add(item, false);
		}

		public BarItemLink Add(BarItem item, bool beginGroup)
		{
			BarManager manager = m_Owner.Manager;
			if (manager != null && item.Manager == null)
				manager.Items.Add(item);
			BarItemLink link = item.CreateLink(m_Owner);
			link.BeginGroup = beginGroup;
			m_Links.Add(link);
			item.m_Links.m_Links.Add(link);
			m_Owner.OnLinksChanged();
			return link;
		}

		/// <summary>Takes the link out; a link that is not here is ignored.</summary>
		internal void Remove(BarItemLink link)
		{
			if (!m_Links.Remove(link))
				return;
			link.Item.m_Links.m_Links.Remove(link);
			link.ClearView();
			m_Owner.OnLinksChanged();
		}

		/// <summary>Makes the items of these links items of the manager the holder joined.</summary>
		internal void RegisterItems(BarManager manager)
		{
			foreach (BarItemLink link in m_Links)
			{
				if (link.Item.Manager == null)
					manager.Items.Add(link.Item);
			}
		}
	}
}
