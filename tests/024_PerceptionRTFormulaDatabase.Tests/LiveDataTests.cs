/*
 * Drives a filled formula table through the program's live-data and editor paths. The first test
 * gives the formula database a test callback manager, starts synchronization through the
 * registered handler, and polls its value snapshot while a min/max subscription records the
 * formula's results. The remaining tests read the resource usage of the table and query the
 * completion provider for variables, formulas and functions.
 */
using System;
using System.Linq;
using System.Threading;
using Perception.Controls.RTFDB;
using Perception.Interfaces.RTFormulas;
using Perception.RPC_Callback;
using Perception.RTFormulaDatabase.Controls;
using Perception.RTFormulaDatabase.Synchronizer;
using PerceptionCommon;
using Xunit;

namespace Perception.RTFormulaDatabase.Tests
{
    [Collection("Engine")]
    public class LiveDataTests
    {
        readonly Engine E;

        public LiveDataTests(Engine engine)
        {
            E = engine;
        }

        /// <summary>The program's callback manager: keeps the handler the formula database registers.</summary>
        class CallbackManager : IRPC_CallbackManager
        {
            /// <summary>
            /// Holds the handler that the database registered; it is set back to null on
            /// unregistering, and the tests call the database through it.
            /// </summary>
            internal IRPC_CallbackHandler Handler;
            /// <summary>
            /// Registration always succeeds, so the database does register its handler.
            /// </summary>
            public bool RegisterHandler(IRPC_CallbackHandler handler) { Handler = handler; return true; }
            public void UnregisterHandler(IRPC_CallbackHandler handler) { Handler = null; }
        }

        [Fact]
        public void FormulaResults_AreSubscribedAndSynchronizedForRemoteControl()
        {
            var table = E.Fill("F1", "U1 * 2 + 1");
            // Storage is enabled on F1 because the test later reads F1's recorded samples from the
            // subscription.
            table["F1"].StorageEnabled = true;
            var rpc = new CallbackManager();
            E.Manager.SetRPCCallBackManager(rpc);
            // Source path of F1 under the mainframe's formula recorder; the snapshot names must
            // equal exactly this string.
            string source = "Active.RTFormulas." + E.MainFrame.FormulaRecorderName + ".F1";
            E.System.Groups.GroupAll.Pause();
            IMinMaxSubscription subscription = null;
            try
            {
                // The subscription is started before synchronization, so samples of F1 exist when
                // the sections are read afterwards.
                subscription = new SubscriptionFactory().SubscribeMinMax(source, string.Empty, 20, 0.1, 0.1, 1000);
                subscription.Start();
                object value = null;
                Assert.Equal(RPC_CallbackResult.Ok, rpc.Handler.PerformCommand(RPC_CallBackCommand.CB_COMMAND_RTFDB_SYNCH_START, ref value));
                double[] values = null;
                // Polls every 100 ms, up to 100 times (about 10 s), until the snapshot has at
                // least two values and the second is a number.
                for (int i = 0; i < 100 && (values == null || values.Length < 2 || double.IsNaN(values[1])); i++)
                {
                    Thread.Sleep(100);
                    value = null;
                    rpc.Handler.GetItem(RPC_CallBackItem.CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT, ref value);
                    values = value as double[];
                }
                Assert.False(double.IsNaN(values[1]));
                value = null;
                rpc.Handler.GetItem(RPC_CallBackItem.CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT_NAMES, ref value);
                Assert.Equal(new[] { source }, (string[])value);
                Assert.Equal(RPC_CallbackResult.Ok, rpc.Handler.PerformCommand(RPC_CallBackCommand.CB_COMMAND_RTFDB_SYNCH_STOP, ref value));

                // Takes the last section found over the whole time range, from 0 to
                // double.MaxValue, and requires more than two samples in it.
                var section = subscription.Sections(new Section(0, double.MaxValue)).Last();
                var data = subscription.Data(section);
                Assert.True(data.CopySamples(0).Length > 2);
            }
            finally
            {
                // The null-conditional calls cover a subscription that failed to be created; the
                // group is stopped whatever happens.
                subscription?.Stop();
                subscription?.Release();
                E.System.Groups.GroupAll.Stop();
            }
        }

        [Fact]
        public void ResourceUsageAndEditorSupport_DescribeTheTable()
        {
            var table = E.Fill("F1", "U1 * 2", "F2", "F1 + 1");
            // The usage list is keyed by table; the two formulas share a single entry located on
            // Recorder A, with a CPU load above zero.
            var usage = RTFDBResourceInformationProvider.Instance.GetList()[table];
            Assert.Equal("Recorder A", usage.Single().Location);
            Assert.True(usage.Single().CPULoad > 0);

            IDataProvider provider = new RTFDBDataProvider(E.MainFrame, table);
            // The '@' prefix selects the function names; without it, completion offers variables
            // such as U2 and formulas such as F1.
            var functions = provider.GetPrefixes().Single(p => p.Prefix == '@');
            Assert.Contains("U2", provider.GetValuesStartingWith("U"));
            Assert.Contains("F1", provider.GetValuesStartingWith("F"));
            Assert.Contains("Cosine", provider.GetValuesStartingWith("Cos", functions));
            // A full path under Active.RTFormulas counts as an exact value.
            Assert.True(provider.IsValueExact("Active.RTFormulas.F2"));
            Assert.StartsWith("Add(", provider.GetDescription("Add", functions));
        }

        [Fact]
        public void FunctionCompletion_ListsTheFunctionsStartingWithTheTypedText()
        {
            IDataProvider provider = new RTFDBDataProvider(E.MainFrame, E.Fill("F1", "U1"));
            var functions = provider.GetPrefixes().Single(p => p.Prefix == '@');
            // The lowercase "sin" still finds "Sine", and "Cosine" is left out, so completion
            // compares only the start of each name and ignores case.
            var sin = provider.GetValuesStartingWith("sin", functions);
            Assert.Contains("Sine", sin);
            Assert.DoesNotContain("Cosine", sin);
            // No function name starts with "Sine[", so nothing is offered.
            Assert.Empty(provider.GetValuesStartingWith("Sine[", functions));
        }
    }
}
