/*
 * Tests the static number-format cache, which keeps formats by pool-entry name. A format is
 * applied to a source that joins the pool later and to new source objects that appear after the
 * preview restarts. The test follows the formats through an XML save, through the clearing that
 * happens when the program's message loop exits, and through loading again. A second test feeds
 * the serialization constructor directly with name and format lists of different lengths.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using DataSrcManager;
using Perception.DataSrc.Core.Extensions;
using Perception.Serialization;
using RecordingInterface;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    /// <summary>
    /// Tests in the "Engine" collection share one Engine fixture and run one after another, so the
    /// live engine's pool state carries over between them.
    /// </summary>
    [Collection("Engine")]
    public class FormattingCacheTests
    {
        readonly Engine m_Engine;

        public FormattingCacheTests(Engine engine)
        {
            m_Engine = engine;
        }

        /// <summary>
        /// Every DataManagerClass reaches the same pool, so a new instance is enough to look up the
        /// entry's current source.
        /// </summary>
        static IDataSrc Source(string name) => new DataManagerClass().PoolEntries[name].DataSource;

        void RestartPreview()
        {
            m_Engine.System.Groups.GroupAll.Stop();
            m_Engine.System.Groups.GroupAll.Pause();
        }

        static byte[] Save()
        {
            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, new DataSourceFormattingCache());
            return stream.ToArray();
        }

        /// <summary>The workbench's number formats: kept per entry, saved, cleared at exit and loaded again.</summary>
        [Fact]
        public void Formats_SurviveNewSourcesAndAWorkbenchSaveAndLoad()
        {
            DataSourceFormattingCache.SetFormatting(Engine.U1, "0.0 V");
            // No pool entry has this name yet, so the format has to wait for a source to arrive.
            DataSourceFormattingCache.SetFormatting("Test.Format.Late", "0.00");
            Assert.Equal("0.0 V", Source(Engine.U1).GetNumberFormatting());

            // A channel that comes after the format, and new sources of the same channel, get the format.
            new DataManagerClass().PoolEntries["Test.Format.Late"].DataSource = new TestSource("Late");
            IDataSrc before = Source(Engine.U1);
            RestartPreview();
            Assert.NotSame(before, Source(Engine.U1));
            Assert.Equal("0.0 V", Source(Engine.U1).GetNumberFormatting());
            Assert.Equal("0.00", Source("Test.Format.Late").GetNumberFormatting());

            // A format set on the source itself is the one kept.
            Source("Test.Format.Late").SetNumberFormatting("0.0000");
            // The snapshot holds "0.0 V" for U1 and "0.0000" for the late channel, because the
            // format set on the source replaced the cached "0.00".
            byte[] saved = Save();

            // The program ends: its message loop on a foreground thread exits.
            var exit = new Thread(() =>
            {
                // Exit on the first idle ends Run at once, so the thread acts like a program
                // shutting down, and the cache clears its formats as a result.
                System.Windows.Forms.Application.Idle += (o, e) => System.Windows.Forms.Application.Exit();
                System.Windows.Forms.Application.Run();
            });
            exit.Start();
            exit.Join();
            RestartPreview();
            Assert.Equal("", Source(Engine.U1).GetNumberFormatting());
            Assert.DoesNotContain("0.0 V", System.Text.Encoding.UTF8.GetString(Save()));

            // Deserializing restores the saved formats into the cache and onto the current
            // sources.
            new XmlFormatter().Deserialize(new MemoryStream(saved));
            Assert.Equal("0.0 V", Source(Engine.U1).GetNumberFormatting());
            Assert.Equal("0.0000", Source("Test.Format.Late").GetNumberFormatting());
        }

        /// <summary>
        /// Exposes the serialization constructor, so the test can build a SerializationInfo by hand
        /// and load from it.
        /// </summary>
        class Loaded : DataSourceFormattingCache
        {
            public Loaded(SerializationInfo info) : base(info, new StreamingContext()) { }
        }

        [Fact]
        public void Load_PairsNamesAndFormatsUpToTheShorterList()
        {
            new DataManagerClass().PoolEntries["Test.Pair.A"].DataSource = new TestSource("A");
            new DataManagerClass().PoolEntries["Test.Pair.B"].DataSource = new TestSource("B");
            var info = new SerializationInfo(typeof(DataSourceFormattingCache), new FormatterConverter());
            info.AddValue("keys", new List<string> { "Test.Pair.A", "Test.Pair.B" });
            // Only one format is given for two names: A gets "0.0", and B is left with no format
            // instead of causing an error.
            info.AddValue("values", new List<string> { "0.0" });
            new Loaded(info);
            Assert.Equal("0.0", Source("Test.Pair.A").GetNumberFormatting());
            Assert.Equal("", Source("Test.Pair.B").GetNumberFormatting());
        }
    }
}
