/*
 * Assigns channels by their ID strings to a configuration setup, one PWChannelType at a time.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWPreConfigureConfigSetupInfo
   {
      void SetChannels(PWChannelType channelType, string[] ids);
   }
}
