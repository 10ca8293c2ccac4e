/*
 * Wraps a library automatic time source, created under the API lock and stored in the field shared
 * through WTimeSource.
 */
using Hbm.Api.Common.Entities.TimeSources;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public class WAutoTimeSource : WTimeSource, IAutoTimeSource
    {
        public WAutoTimeSource()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                m_apiTimeSource = new AutoTimeSource();
                m_apiTimeSource = m_apiTimeSource;
            }
        }
    }
}
