namespace Perception.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// A list box that can redraw one item after the object behind it changed its text.
    /// </summary>
    public class RefreshingListBox : ListBox
    {
        /// <summary>
        /// Takes the item's text anew; an index outside the list is ignored.
        /// </summary>
        public new void RefreshItem(int index)
        {
            if (index < 0 || index >= Items.Count)
                return;
            base.RefreshItem(index);
        }
    }
}
