/*
 * Shows a settings panel with one invert control for each current-type channel of a config setup.
 * When a config setup is applied, SetConfigSetupChannels unsubscribes from the channels it held
 * before, fetches the current channels and subscribes to their PropertyChanged events. A change to
 * InvertCurrent or InvertCurrentPossible on a channel then refreshes that channel's row. Labels
 * take the form "i_n (name)", or "i (name)" when only one current channel exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard
{
  public class ElectricalCurrentInvertProperties : ChannelsBaseProperties
  {
    /// <summary>
    /// The list most recently hooked, kept so its handlers can be removed before it is replaced; it
    /// is null before the first setup or when the setup is null.
    /// </summary>
    IReadOnlyList<IPWChannel> _currentChannels;
    private System.ComponentModel.IContainer components;

    public ElectricalCurrentInvertProperties() {
      InitializeComponent();
    }

    /// <summary>
    /// Fires when one of the current channel members change
    /// </summary>
    void OnCurrentChannelPropertyChanged( object sender, PropertyChangedEventArgs e ) {
      // Any other property change is ignored, so only invert-related edits refresh the row of the
      // sending channel.
      switch( e.PropertyName ) {
        case nameof( IPWCurrentChannel.InvertCurrent ):
        case nameof( IPWCurrentChannel.InvertCurrentPossible ):
          var channel = sender as IPWChannel;
          SetChannelPropertiesUI( channel );
          break;
      }
    }

    protected override IReadOnlyList<IPWChannel> GetChannels( IPWConfigSetup configSetup ) {
      // Gives null for a null setup, and both the hook and unhook helpers accept null.
      return configSetup?.GetChannels( PWChannelType.Current );
    }

    protected override void InitUIAbstract() {
    }

    protected override void SetConfigSetupChannels( IPWConfigSetup configSetup ) {
      // Unhooking must come before the field is overwritten, or the old channels would keep
      // calling the handler with no way to remove it.
      UnhookConfigSetupChannels( _currentChannels );
      _currentChannels = GetChannels( configSetup );
      HookConfigSetupChannels( _currentChannels );
    }
    
    protected override string GetChannelName( IReadOnlyList<IPWChannel> powerWizardChannels, int channelIndex ) {
      if( powerWizardChannels == null ) {
        return string.Empty;
      }
      // An index at or past the end gives an empty label instead of throwing.
      if( channelIndex >= powerWizardChannels.Count ) {
        return string.Empty;
      }

      IPWChannel channel = powerWizardChannels[channelIndex];
      // Example: index 0 of three channels, the first named "A", gives "i_1 (A)", and a null
      // channel gives "i_1 ()".
      string channelName = $"i_{channelIndex + 1} ({channel?.Name})";

      // Special case - if there is only one current channel, don't include the index number, it will be confusing
      if( powerWizardChannels.Count == 1 ) {
        // With one channel named "A", the label becomes "i (A)".
        channelName = $"i ({channel?.Name})";
      }

      return channelName;
    }

    [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
    internal override IChannelPropertiesControl CreateChannelPropertiesControl( IPWChannel channel ) {
      return new ElectricalCurrentInvertSignalControl( channel );
    }

    void HookConfigSetupChannels( IReadOnlyList<IPWChannel> currentChannels ) {

      if( currentChannels != null ) {
        foreach( var c in currentChannels ) {
          // A channel that does not implement INotifyPropertyChanged is skipped, so its row is not
          // refreshed when its invert state changes elsewhere.
          var inpc = c as INotifyPropertyChanged;
          if( inpc != null ) {
            inpc.PropertyChanged += OnCurrentChannelPropertyChanged;
          }
        }
      }
    }

    void UnhookConfigSetupChannels( IReadOnlyList<IPWChannel> currentSpeedChannels ) {

      if( currentSpeedChannels != null ) {
        foreach( var c in currentSpeedChannels ) {
          var inpc = c as INotifyPropertyChanged;
          if( inpc != null ) {
            inpc.PropertyChanged -= OnCurrentChannelPropertyChanged;
          }
        }
      }
    }
    
    #region Windows Form Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if ( disposing ) {
        // components owns the tooltip created in InitializeComponent.
        components?.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ElectricalCurrentInvertProperties ) );
      this.toolTip = new System.Windows.Forms.ToolTip( this.components );
      this.SuspendLayout();
      // 
      // ElectricalCurrentInvertProperties
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources( this, "$this" );
      this.Name = "ElectricalCurrentInvertProperties";
      this.ResumeLayout( false );
      this.PerformLayout();
    }
    #endregion
  }
}
