/*
 * Groups three linked settings objects behind one model: the spectral setup, the display setup and
 * the layout. Both constructors first obtain all three, either by creating them or by reading them
 * from serialization, and then wire them together. After wiring, the spectral setup follows the
 * layout's property changes, and the layout can reach the other two objects. Disposing the model
 * disposes all three.
 */
using Perception.Components;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.DataSrc.Core;
using Perception.Interfaces.DisplayLink;
using System.Runtime.Serialization;

namespace Perception.SpectralDisplay.Data.Model
{
    public class PropertiesDataModel : PropertyChanged, ISpectralDisplayPropertiesModel, ISerializable
    {
        private readonly ISpectralDisplaySpectralSetup _spectralSetup;
        private readonly ISpectralDisplaySetup _displaySetup;
        private readonly ISpectralDisplayLayout _displayLayout;

        //Serialization strings
        private const string c_DisplaySetup = "DisplaySetup";
        private const string c_DisplayLayout = "DisplayLayout";
        private const string c_SpectralSetup = "SpectralSetup";

        public PropertiesDataModel(ITimeReference timeReference, ILicenseProvider licenseProvider) : base()
        {
            _spectralSetup = new SpectralSetupDataModel();
            _displaySetup = new DisplaySetupDataModel();
            // The layout is the only child that receives this model as an argument, along with the
            // time reference and license provider.
            _displayLayout = new LayoutDataModel(this, timeReference, licenseProvider);
            // Wiring must wait until all three objects exist, because each call takes a sibling;
            // SetDisplayLayout also hooks the spectral setup to the layout's FrameSize and
            // SampleRate changes.
            _spectralSetup.SetDisplayLayout(_displayLayout);
            _displayLayout.SetSpectralSetup(_spectralSetup);
            _displayLayout.SetDisplaySetup(_displaySetup);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _spectralSetup.Dispose();
                _displaySetup.Dispose();
                _displayLayout.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        protected PropertiesDataModel(SerializationInfo info, StreamingContext context)
            : base()
        {
            // The three readonly fields are still unassigned here, so the value passed as the
            // second argument is null.
            _displaySetup = info.GetValue(c_DisplaySetup, _displaySetup);
            _displayLayout = info.GetValue(c_DisplayLayout, _displayLayout);
            _spectralSetup = info.GetValue(c_SpectralSetup, _spectralSetup);
            //Hooking
            _spectralSetup.SetDisplayLayout(_displayLayout);
            _displayLayout.SetSpectralSetup(_spectralSetup);
            _displayLayout.SetDisplaySetup(_displaySetup);
        }

        /// <summary>
        /// Writes the same three keys that the deserialization constructor reads; the children
        /// serialize their own settings.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_DisplaySetup, _displaySetup);
            info.AddValue(c_DisplayLayout, _displayLayout);
            info.AddValue(c_SpectralSetup, _spectralSetup);
        }

        public ISpectralDisplaySpectralSetup SpectralSetup
        {
            get
            {
                return _spectralSetup;
            }
        }

        public ISpectralDisplayLayout DisplayLayout
        {
            get
            {
                return _displayLayout;
            }
        }

        public ISpectralDisplaySetup DisplaySetup
        {
            get
            {
                return _displaySetup;
            }
        }
    }
}
