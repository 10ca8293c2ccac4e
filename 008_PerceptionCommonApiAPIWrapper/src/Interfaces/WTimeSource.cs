/*
 * Shared base of the time source wrappers; each subclass stores its library time source in this
 * field.
 */
using Hbm.Api.Common.Entities.TimeSources;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public abstract class WTimeSource : ITimeSource
    {
        internal TimeSource m_apiTimeSource;
    }
}
