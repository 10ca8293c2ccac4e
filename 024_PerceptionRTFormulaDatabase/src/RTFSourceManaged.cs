/*
 * Wraps an interop source and exposes its channel index, name, recorder index, type and primary
 * colour through IRTFSourceManaged, with fixed fallbacks once the source is gone. The constructor
 * subscribes to the source's PrimaryColorChanged event, and the handler raises it again with this
 * wrapper as the sender. Dispose removes the subscription and drops the source. ILOObject returns
 * the raw interop source to code in this assembly, such as the entry wrapper's RemoveSource.
 */
using System;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase
{

    //---------------------------------------
    //-- The RTFSourceManaged represents the source properties independent of the interop com layer.
    internal class RTFSourceManaged: IRTFSourceManaged, IDisposable
    {
        public event PrimaryColorChangedDelegate PrimaryColorChanged;

        /// <summary>
        /// The wrapped interop source; it is null after disposal or when the wrapper was built with
        /// null.
        /// </summary>
        RTFSource m_Source;

        //-------------------------------------------------------------
        internal RTFSourceManaged(RTFSource source)
        {
            m_Source = source;
            Hook(m_Source);
        }

        //-------------------------------------------------------------
        void Hook(RTFSource source)
        {
            if (source == null)
            {
                return;
            }

            source.PrimaryColorChanged += Source_PrimaryColorChanged;
        }
        //-------------------------------------------------------------
        void Unhook(RTFSource source)
        {
            if (source == null)
            {
                return;
            }

            source.PrimaryColorChanged -= Source_PrimaryColorChanged;
        }


        /// <summary>
        /// Internal, so callers outside the assembly see only the interface; it returns null after
        /// disposal.
        /// </summary>
        internal RTFSource ILOObject
        {
            get
            {
                return m_Source;
            }
        }
        #region IRTFSourceManaged Members

        //-------------------------------------------------------------
        int IRTFSourceManaged.ChannelIndex
        {
            get 
            {
                if (m_Source != null)
                {
                    return m_Source.ChannelIndex;
                }
                // With no source, -1 is returned; RecorderIndex uses the same fallback.
                return -1;
            }
        }

        //-------------------------------------------------------------
        string IRTFSourceManaged.Name
        {
            get 
            {
                if (m_Source != null)
                {
                    return m_Source.Name;
                }
                return string.Empty;
            }
        }

        //-------------------------------------------------------------
        int IRTFSourceManaged.RecorderIndex
        {
            get 
            {
                if (m_Source != null)
                {
                    return m_Source.RecorderIndex;
                }
        
                return -1;
            }
        }

        //-------------------------------------------------------------
        RTFSourceType IRTFSourceManaged.Type
        {
            get 
            {
                if (m_Source != null)
                {
                    return m_Source.Type;
                }
        
                // SOURCE_TYPE_UNKNOWN is the fallback when there is no source.
                return RTFSourceType.SOURCE_TYPE_UNKNOWN;
            }

        }

        //-------------------------------------------------------------
        uint IRTFSourceManaged.PrimaryColor
        {
            get 
            {
                if (m_Source != null)
                {
                    return m_Source.PrimaryColor;
                }
        
                // With no source, 0 is returned, so that case cannot be told apart from a source
                // whose colour value is 0.
                return 0;
            }

        }



        #endregion


        #region IDisposable Members
        bool disposedValue = false;
        /// <summary>
        /// Only the disposing path unhooks and clears the source; the flag makes further calls
        /// return without effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Unhook(m_Source);
                    m_Source = null;
                }

                disposedValue = true;
            }
        }

        //-------------------------------------------------------------
        void IDisposable.Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
        //-------------------------------------------------------------
        void Source_PrimaryColorChanged(object sender, uint primaryColor)
        {
            // The handler is attached only while m_Source is set, so this event stops being raised
            // after Dispose.
            if (PrimaryColorChanged != null)
            {
                PrimaryColorChanged(this, primaryColor);
            }
        }
    }
}
