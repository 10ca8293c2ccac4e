using System.Windows.Controls;

namespace Perception.Controls.Generic
{
    /// <summary>
    /// Playground window over controls
    /// </summary>
    public partial class Playground : UserControl
    {
        /// <summary>
        /// Placeholder view for trying controls out.
        /// </summary>
        public Playground()
        {
            InitializeComponent();
        }
    }
}
