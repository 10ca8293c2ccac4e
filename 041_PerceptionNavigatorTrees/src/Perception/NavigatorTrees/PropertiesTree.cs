/*
 * Shows the Properties of an IItemProperties item as property/value rows in a details ListView.
 * Setting Item moves the PropertiesChanged subscription to the new item and refills the list.
 * Later change events refill it again, marshalled to the control's thread when needed.
 */
namespace Perception.NavigatorTrees
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Perception.Controls.Interfaces;

    /// <summary>
    /// The properties pane: a name/value list of the item it is given, filled again when the item reports
    /// that its properties changed.
    /// </summary>
    public class PropertiesTree : ListView
    {
        private IItemProperties m_Item;

        public PropertiesTree()
        {
            View = View.Details;
            FullRowSelect = true;
        }

        /// <summary>The item whose properties are listed; null empties the list.</summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public IItemProperties Item
        {
            get { return m_Item; }
            set
            {
                // Detaching first means that assigning the same item again still leaves exactly
                // one subscription.
                if (m_Item != null)
                {
                    m_Item.PropertiesChanged -= Item_PropertiesChanged;
                }
                m_Item = value;
                if (m_Item != null)
                {
                    m_Item.PropertiesChanged += Item_PropertiesChanged;
                }
                FillList();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Item != null)
            {
                m_Item.PropertiesChanged -= Item_PropertiesChanged;
                m_Item = null;
            }
            base.Dispose(disposing);
        }

        private void Item_PropertiesChanged(object sender, EventArgs e)
        {
            // Change events that arrive after disposal are ignored.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke queues the refill on the control's thread without blocking the
                // thread that raised the event.
                BeginInvoke(new MethodInvoker(FillList));
                return;
            }
            FillList();
        }

        private void FillList()
        {
            BeginUpdate();
            try
            {
                // Cleared before the null checks, so a null item or null Properties leaves an
                // empty list. EndUpdate still runs in the finally block after the early return.
                Items.Clear();
                if (m_Item == null || m_Item.Properties == null)
                {
                    return;
                }
                // The two columns are added only once; if two or more columns already exist, they
                // are left as they are.
                if (Columns.Count < 2)
                {
                    Columns.Clear();
                    Columns.Add("Property", 120);
                    Columns.Add("Value", 200);
                }
                foreach (var property in m_Item.Properties)
                {
                    // A null value shows as an empty cell.
                    Items.Add(new ListViewItem(new[] { property.Key, property.Value ?? string.Empty }));
                }
            }
            finally
            {
                EndUpdate();
            }
        }
    }
}
