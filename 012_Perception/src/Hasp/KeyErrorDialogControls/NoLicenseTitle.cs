/*
 * Title panel whose text and layout come only from designer resources.
 */
using System.Windows.Forms;

namespace Perception.Hasp.KeyErrorDialogControls
{
    public partial class NoLicenseTitle : UserControl
    {
        public NoLicenseTitle()
        {
            InitializeComponent();
        }
    }
}
