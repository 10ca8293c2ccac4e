/*
 * Tests that a RecordingManager opens a UFF file and a semicolon text file once every
 * IRecordingLoader in the FileLoaders folder is registered with it. The opened channels appear as
 * pool entries, the manager reports the loaders' extensions, and closing a recording drops its
 * pool entry's data source. Samples reads a pool entry through DataManagerClass, the way a display
 * reads it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DataSrcManager;
using Perception.ILO.Engine;
using RecordingInterface;
using Xunit;

namespace Perception.Recording.Loader.UFF58.Tests
{
    public class OpenThroughEngineTests
    {
        /// <summary>As the program's RecordingLoaderManager: each loader in FileLoaders\ registered with the recording manager.</summary>
        private static RecordingManager ManagerWithFileLoaders()
        {
            // Every dll in FileLoaders is loaded, and each concrete exported IRecordingLoader type
            // is created through its parameterless constructor and registered.
            RecordingManager manager = RecordingManagerFactory.Create();
            foreach (string dll in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileLoaders"), "*.dll"))
                foreach (Type type in Assembly.LoadFrom(dll).GetExportedTypes().Where(t => typeof(IRecordingLoader).IsAssignableFrom(t) && !t.IsAbstract))
                    manager.FileLoaders.RegisterLoader((IRecordingLoader)Activator.CreateInstance(type));
            return manager;
        }

        /// <summary>The samples of a pool entry, read as a display reads them.</summary>
        private static double[] Samples(string entry)
        {
            IDataSrc source = new DataManagerClass().PoolEntries[entry].DataSource;
            // The whole sweep range is requested; the segment at index 1 is then read as doubles
            // from its first sample to its last.
            source.Sweeps.GetStartAndEndTime(out double start, out double end);
            source.Data(start, end, out object data);
            IDataSegment segment = ((IDataSegments)data)[1];
            segment.Waveform(DataSourceResultType.dsrDouble, 1, segment.NumberOfSamples, 1, out object samples);
            return (double[])samples;
        }

        [Fact]
        public void TheRecordingManagerOpensUffAndTxtFilesThroughTheLoadersInFileLoaders()
        {
            // Invariant culture makes "0.5" write and parse with a point, whatever the machine's
            // culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            double[] force = { 1, 2, 3, 4, 5, 6, 7, 8 };
            string uff = Uff.Write("engine.uff", Uff.Header("    58", "Test", "NONE", "NONE", true, force, 0, 0.001, "Force", "N"), Uff.AsciiData(true, force));
            // Twelve "time;value" lines, times 0 to 5.5 in steps of 0.5 and values 0 to 110; the
            // loader names the value channel U.
            string txt = Uff.Write("engine.txt", Uff.Text(Enumerable.Range(0, 12).Select(i => i * 0.5 + ";" + i * 10).ToArray()));
            RecordingManager manager = ManagerWithFileLoaders();

            // The second argument becomes the prefix of the pool entry names, as in "Uff.Force"
            // and "Txt.U".
            manager.OpenRecordings.OpenRecording(uff, "Uff", out RmOpenRecording openUff);
            manager.OpenRecordings.OpenRecording(txt, "Txt", out RmOpenRecording openTxt);

            Assert.Equal(force, Samples("Uff.Force"));
            Assert.Equal(Enumerable.Range(0, 12).Select(i => i * 10.0), Samples("Txt.U"));
            Assert.Equal("engine", ((IRecording)openTxt.RecordingInterface).Title);
            manager.GetSupportedExtensions(out Array extensions, out int count);
            // The four extensions must be a subset of the supported set, so further loaders may
            // add more.
            Assert.Subset(extensions.Cast<string>().ToHashSet(), new[] { ".uff", ".unv", ".txt", ".asc" }.ToHashSet());
            manager.OpenRecordings.CloseRecording(uff, "Uff");
            // The pool entry still exists after the close, but its data source is null.
            Assert.Null(new DataManagerClass().PoolEntries["Uff.Force"].DataSource);
        }
    }
}
