/*
 * Tests the COM-facing wrapper around a data source and the shared sample convertor. The wrapper
 * is checked in both directions: its IDataSrc members return what the wrapped TestSource gives,
 * and its Fire methods reach handlers that are advised through its non-public events. The
 * convertor test checks that the singleton stays the same until DestroyInstance, which makes the
 * next access build a new convertor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Perception.DataSrc.Core.COM;
using Perception.DataSrc.Core.Waveform;
using RecordingInterface;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    public class ComTests
    {
        /// <summary>Advises a handler as a COM client of the wrapper's event source would.</summary>
        static void Hook(DataSrcIDispatchWrapper w, string name, Delegate handler) =>
            typeof(DataSrcIDispatchWrapper).GetEvent(name, BindingFlags.Instance | BindingFlags.NonPublic).GetAddMethod(true).Invoke(w, new object[] { handler });

        [Fact]
        public void Wrapper_ForwardsToItsSourceAndRaisesItsEvents()
        {
            var source = new TestSource("Wrapped") { CurrentValue = 1.25, Segments = new IDataSegment[] { TestSegment.Ramp(0, 1, 3) } };
            var wrapper = new DataSrcIDispatchWrapper(source);
            IDataSrc w = wrapper;
            object segments;
            w.Data(0, 1, out segments);
            w.GetUTCTime(out int year, out int day, out double time, out bool valid);
            // The expected values come from TestSource: GetValueAtTime doubles its argument (2
            // gives 4.0), Data wraps the one ramp segment (Count 1), and GetUTCTime always reports
            // the year 2024.
            Assert.Equal(new object[] { "Wrapped", 1.25, 4.0, 1, 2024, "V" }, new object[] { w.Name, w.Value, w.GetValueAtTime(2), ((IDataSegments)segments).Count, year, w.YUnit });
            Assert.Same(source.Bag, w.Properties);

            var seen = new List<string>();
            Hook(wrapper, "DataAdded", new IDataSrcEvent_DataAdded((a, b) => seen.Add($"added {a} {b}")));
            Hook(wrapper, "DataChanged", new IDataSrcEvent_DataChanged(() => seen.Add("changed")));
            Hook(wrapper, "InfoChanged", new IDataSrcEvent_InfoChanged(m => seen.Add($"info {(int)m}")));
            Hook(wrapper, "PropertiesChanged", new IDataSrcEvent_PropertiesChanged(() => seen.Add("properties")));
            wrapper.FireDataAdded(1, 2);
            wrapper.FireDataChanged();
            // The mask value is cast from an integer, and the handler reports it back as 2.
            wrapper.FireInfoChanged((DataSrcInfoMaskItem)2);
            wrapper.FirePropertiesChanged();
            Assert.Equal(new[] { "added 1 2", "changed", "info 2", "properties" }, seen);

            // Assert.Throws requires exactly System.Exception, so a null source must raise that
            // base type and not a subclass.
            Assert.Throws<Exception>(() => new DataSrcIDispatchWrapper(null));
        }

        [Fact]
        public void SampleConvertor_IsSharedAndConvertsThroughTheConverter()
        {
            var convertor = AsyncSampleConvertor.Instance.Convertor;
            Assert.Same(AsyncSampleConvertor.Instance, AsyncSampleConvertor.Instance);
            Assert.Same(convertor, AsyncSampleConvertor.Instance.Convertor);

            object data;
            // The segment holds the samples 0, 10 and 20 one second apart, and the call asks for
            // five doubles with linear conversion.
            convertor.ConvertSamples(new TestSegment(0.0, 1.0, 0, 10, 20), DataSourceResultType.dsrDouble, 1, 5, 1,
                                     RecordingLoaders.ConversionMode.Linear, -1, 0, 4, 40, out data);
            Assert.Equal(new double[] { 0, 10, 20, 30, 40 }, data);

            // After DestroyInstance the next Instance access builds a new convertor, so the one
            // captured above is no longer returned.
            AsyncSampleConvertor.DestroyInstance();
            Assert.NotSame(convertor, AsyncSampleConvertor.Instance.Convertor);
        }
    }
}
