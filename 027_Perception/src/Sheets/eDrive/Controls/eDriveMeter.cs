/*
 * Derives a meter from DigitalMeter that keeps a reference to an eDriveSetup when built with the
 * two-argument constructor, while the parameterless constructor leaves that reference null.
 */
using System.Windows.Forms;
using Perception;
using Perception.ILO;
using Perception.Controls.Engine;
using Perception.Controls.DigitalMeter;


namespace Perception.Sheets.eDrive.Controls
{
    internal class eDriveMeter : Perception.Controls.DigitalMeter.DigitalMeter
    {
        eDriveSetup m_eDriveSetup = null;
        public eDriveMeter()            
        {            
        }
        public eDriveMeter(string poolEntryName, eDriveSetup eDriveSetup)            
        {
            m_eDriveSetup = eDriveSetup;
        }
    }
}
