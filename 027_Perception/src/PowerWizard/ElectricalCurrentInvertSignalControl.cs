/*
 * Provides the invert checkbox for a single current channel: it reads and writes InvertCurrent
 * through the channel cast to IPWCurrentChannel.
 */
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
  public class ElectricalCurrentInvertSignalControl : InvertSignalBaseControl
  {
    public ElectricalCurrentInvertSignalControl( IPWChannel channel ) : 
      base( channel ) {
      toolTip.SetToolTip( chkInvert, Resources.IDS_TOOLTIP_INVERT_CURRENT );
    }
    
    protected override bool GetInverted( out bool invertPossible ) {
      IPWCurrentChannel currentSpeedChannel = Channel as IPWCurrentChannel;
      // A channel that is not a current channel reports inversion as impossible and not inverted.
      invertPossible = false;
      if( currentSpeedChannel != null ) {
        invertPossible = currentSpeedChannel.InvertCurrentPossible;
        return currentSpeedChannel.InvertCurrent;
      }
      return false;
    }

    protected override void SetInverted( bool inverted ) {
      // For any other channel type the write is silently ignored.
      if( Channel is IPWCurrentChannel ) {
        ((IPWCurrentChannel)Channel).InvertCurrent = inverted;
      }
    }
  }
}
