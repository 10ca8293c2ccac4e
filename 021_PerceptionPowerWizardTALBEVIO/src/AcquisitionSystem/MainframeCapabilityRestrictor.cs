/*
 * Blocks the capabilities of registered mainframes. The constructor registers this object as the
 * CtrlMainFrame capabilities updater. RegisterMainframe and UnregisterMainframe maintain the list
 * of mainframes to restrict, and Update is called for each capability query. A fixed set of
 * status, name and last-result capabilities always passes unchanged. Any other capability of a
 * registered mainframe is replaced by RestrictionHelper.RestictCapability, and unregistered
 * mainframes are never altered. Dispose removes the updater registration.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    internal class MainframeCapabilityRestrictor : ICapabilitiesUpdater<CtrlMainFrameCapabilities>, IDisposable
    {
        #region Private members and construction
        private bool _disposedValue;
        private readonly object m_objCapslock = new object();
        /// <summary>
        /// Mainframes whose capabilities are restricted, guarded by m_objCapslock; the Contains
        /// checks keep each one in the list at most once.
        /// </summary>
        private List<CtrlMainFrame> _registeredMainframes = new List<CtrlMainFrame>();

        public MainframeCapabilityRestrictor()
        {
            //Register this as the updater
            CtrlMainFrame.RegisterCapabilitiesUpdater(this);
        }
        #endregion Private members and construction

        #region Internal / Public members

        /// <summary>
        /// Internal method to register a mainframe with the restriction. Must be called when the mainframe is used in the formula.
        /// </summary>
        /// <param name="mainframe"></param>
        internal void RegisterMainframe(CtrlMainFrame mainframe)
        {
            lock (m_objCapslock)
            {
                // Registering a mainframe that is already present returns early, without
                // refreshing the updaters.
                if (_registeredMainframes.Contains(mainframe))
                    return;
                //Add to the restrction
                _registeredMainframes.Add(mainframe);
            }
            // Runs outside the lock once the list holds the new mainframe; no per-mainframe
            // changed event is fired here.
            RestrictionHelper.UpdateRegisteredCapabilitiesUpdaters();
        }

        /// <summary>
        /// Internal method to unregister a mainframe with the restriction. Must be called when the mainframe is not used in the formula anymore.
        /// </summary>
        /// <param name="mainframe"></param>
        internal void UnregisterMainframe(CtrlMainFrame mainframe)
        {
            // Removal neither refreshes the updaters nor fires an event, so nothing here prompts
            // callers to query capabilities again.
            lock (m_objCapslock)
            {
                if (_registeredMainframes.Contains(mainframe))
                {
                    //Remove from the restrction
                    _registeredMainframes.Remove(mainframe);
                }
            }
        }
        #endregion Internal / Public members

        #region ICapabilitiesUpdater
        /// <summary>
        /// Returns unchanged for senders that are not mainframes, or while
        /// RestrictionHelper.UnblockAllSettings is set. The allow-list switch below runs before the
        /// lock is taken, so its capabilities pass even for registered mainframes.
        /// </summary>
        void ICapabilitiesUpdater<CtrlMainFrameCapabilities>.Update(CtrlMainFrameCapabilities SettingItem, object sender, ref Capabilities args)
        {
            //Try to cast to the mainframe
            var mainframe = sender as CtrlMainFrame;
            if (mainframe == null)
                //if not possible return
                return;

            //Check if the restriction is bypassed
            if (RestrictionHelper.UnblockAllSettings)
                return;


            //Directly allow some settings....
            switch (SettingItem)
            {
                // Each listed case returns and leaves args as reported; allowing another
                // capability means adding a case to this list.
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_ISDATAVALID:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_ISONLINECOMMUNICATION:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_CURRENTACTIONNAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_HASCONTROLLINGRIGHTS:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_DATAPROFILENAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTDATAPROFILENAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTFINALDATAPROFILENAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTERRORDATAPROFILENAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_ISOPERATIONBUSY://23
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTERRORINFORECORDERNUMBER:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTFINALINFORECORDERNUMBER:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTERRORMIDAMTYPE:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTFINALMIDAMTYPE://213
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_CURRENTDATAPROFILELENGTH:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_CONFIGURATIONFILENAME:
                   return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTSYNCSTATUSCODE://46
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_MACHINENAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_MANAGERNAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_MANAGERADDRESS:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_LASTERRORACTIONNAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_IDENTFILENAME:
                    return;
                case CtrlMainFrameCapabilities.CTRL_MAINFRAME_CAPABILITIES_CONFIGURATIONLENGTH://204 
                    return;
                // Capabilities not listed fall through to the registration check.
                default:
                    break;
            }

            //Check if we must restrict the mainframe, if it is one of the registered mainframes limit it
            lock (m_objCapslock)
            {

                if (_registeredMainframes == null)
                    return;

                // Only registered mainframes are restricted; for any other mainframe, args stays
                // as reported.
                if (_registeredMainframes.Contains(mainframe))
                {
                    args = RestrictionHelper.RestictCapability(args);
                }
            }
        }
        #endregion ICapabilitiesUpdater

        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only a disposing call unregisters the updater, and _disposedValue makes later calls do
        /// nothing. The mainframe list is not cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    CtrlMainFrame.UnregisterCapabilitiesUpdater(this);
                }

                _disposedValue = true;
            }
        }
        #endregion IDisposable Support
    }
}
