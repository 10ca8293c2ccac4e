// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The LinksPersistInfo of a holder: its links seen as (item, begin-group) entries. Adding an entry
	/// adds the link at once, so this list and ItemLinks are always the same links.
	/// </summary>
	public class LinksInfo : IEnumerable
	{
		private readonly BarItemLinkCollection m_Links;

		internal LinksInfo(BarItemLinkCollection links)
		{
			m_Links = links;
		}

		public int Count { get { return m_Links.Count; } }

		public LinkPersistInfo this[int index] { get { return m_Links[index].PersistInfo; } }

		public void Add(LinkPersistInfo info)
		{
			BarItemLink link = m_Links.Add(info.Item, info.BeginGroup);
			bool visible = info.Visible;
			info.Link = link;
			link.PersistInfo = info;
			link.Visible = visible;
		}

		public IEnumerator GetEnumerator()
		{
			List<LinkPersistInfo> infos = new List<LinkPersistInfo>(m_Links.Count);
			foreach (BarItemLink link in m_Links)
				infos.Add(link.PersistInfo);
			return infos.GetEnumerator();
		}
	}
}
