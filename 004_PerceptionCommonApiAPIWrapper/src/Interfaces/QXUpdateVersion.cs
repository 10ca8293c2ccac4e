/*
 * Passes a device's type, version strings and error text to the callback given to
 * RequestCollectionImageVersion.
 */
using System.Runtime.InteropServices;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public delegate void UpdateCollectionImageVersionCallback( int devId, ref QXUpdateVersion pVersion );
    
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct QXUpdateVersion
    {
        public string Type;
        public string Version;
        public string ImageVersion;
        public string ErrorMessage;
    }
}
