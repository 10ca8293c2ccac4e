/*
 * Holds the program's fixed colour values as static read-only fields: WinForms Color values for
 * controls and ArgbColor values for the status fields. SetupDataGridView applies the house colours
 * to a grid in one call.
 */
namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Core.Serialization;

    /// <summary>
    /// The program's colours: the SELDAVIK house colours of its controls and the back and fore
    /// colours of the status fields (OK, warning, error, not applicable).
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Opaque colours built from red, green and blue bytes; SetupDataGridView and
        /// NotificationConsumer read several of them by name, so a change here shows in grids and
        /// notification pop-ups alike.
        /// </summary>
        public static readonly Color SELDAVIK_DARK_BLUE = Color.FromArgb(0, 45, 98);
        public static readonly Color SELDAVIK_NAVY_BLUE = Color.FromArgb(0, 32, 74);
        public static readonly Color SELDAVIK_MACHINE_BLUE = Color.FromArgb(0, 101, 164);
        public static readonly Color SELDAVIK_LIGHT_BLUE = Color.FromArgb(153, 193, 225);
        public static readonly Color SELDAVIK_PASTEL_BLUE = Color.FromArgb(214, 228, 242);
        public static readonly Color SELDAVIK_BABY_BLUE = Color.FromArgb(235, 242, 250);
        public static readonly Color SELDAVIK_SILVER_GRAY = Color.FromArgb(217, 220, 224);
        public static readonly Color SELDAVIK_NEUTRAL_GRAY = Color.FromArgb(178, 180, 182);
        public static readonly Color SELDAVIK_MACHINE_GRAY = Color.FromArgb(128, 133, 138);
        public static readonly Color SELDAVIK_DARK_GRAY = Color.FromArgb(77, 79, 83);
        public static readonly Color SELDAVIK_ALARM_RED = Color.FromArgb(218, 41, 28);
        public static readonly Color SELDAVIK_ALARM_YELLOW = Color.FromArgb(255, 205, 0);
        public static readonly Color SELDAVIK_RACING_GREEN = Color.FromArgb(0, 122, 83);

        /// <summary>
        /// The background of the tabbed documents.
        /// </summary>
        public static readonly Color PastelBlue = SELDAVIK_PASTEL_BLUE;

        /// <summary>
        /// The status colours are ArgbColor values built from one unsigned 32-bit number each, not
        /// System.Drawing colours; each state pairs a back colour with a fore colour.
        /// </summary>
        public static readonly ArgbColor OKStatusBackColor = new ArgbColor(0xFF007A53u);
        public static readonly ArgbColor OKStatusForeColor = new ArgbColor(0xFFFFFFFFu);
        public static readonly ArgbColor WarningStatusBackColor = new ArgbColor(0xFFFFCD00u);
        public static readonly ArgbColor WarningStatusForeColor = new ArgbColor(0xFF000000u);
        public static readonly ArgbColor ErrorStatusBackColor = new ArgbColor(0xFFDA291Cu);
        public static readonly ArgbColor ErrorStatusForeColor = new ArgbColor(0xFFFFFFFFu);
        public static readonly ArgbColor NotApplicableStatusBackColor = new ArgbColor(0xFFD9DCE0u);
        public static readonly ArgbColor NotApplicableStatusForeColor = new ArgbColor(0xFF4D4F53u);

        /// <summary>
        /// Gives a grid the program's look: house-coloured headers, light alternating rows.
        /// </summary>
        public static void SetupDataGridView(DataGridView dataGridView)
        {
            // A null grid is ignored, so callers need no null check of their own.
            if (dataGridView == null)
            {
                return;
            }
            // With visual styles on, the headers are drawn by the theme and the header back
            // colours set below would not show.
            dataGridView.EnableHeadersVisualStyles = false;
            dataGridView.BackgroundColor = Color.White;
            dataGridView.GridColor = SELDAVIK_SILVER_GRAY;
            dataGridView.ColumnHeadersDefaultCellStyle.BackColor = SELDAVIK_DARK_BLUE;
            dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dataGridView.RowHeadersDefaultCellStyle.BackColor = SELDAVIK_PASTEL_BLUE;
            dataGridView.DefaultCellStyle.SelectionBackColor = SELDAVIK_MACHINE_BLUE;
            dataGridView.DefaultCellStyle.SelectionForeColor = Color.White;
            // Alternating rows get the very light blue; other rows keep the default cell colours.
            dataGridView.AlternatingRowsDefaultCellStyle.BackColor = SELDAVIK_BABY_BLUE;
        }
    }
}
