namespace Perception.Controls.Extended_Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// A data grid view that paints through a back buffer, so large grids redraw without flicker.
    /// </summary>
    public class DataGridViewDoubleBuffered : DataGridView
    {
        public DataGridViewDoubleBuffered()
        {
            DoubleBuffered = true;
        }
    }
}
