/*
 * Disposes an object through a ref parameter and nulls the caller's variable, so a second call
 * does nothing.
 */
using System;
using Hbm.Api.Common.Enums;

namespace Perception.CommonApi.APIWrapper.Helpers
{
    internal class Helpers
    {
        internal static void Dispose<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
                obj.Dispose();
            obj = default(T);
        }
    }
}
