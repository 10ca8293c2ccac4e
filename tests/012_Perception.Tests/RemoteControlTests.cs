/*
 * Checks remote control from outside the program: get and set requests sent through the callback
 * manager singleton reach the program's own handler or a handler registered for that item. It also
 * checks that the RPC server singleton moves between running and stopped with matching status
 * text, and that extensions handed to the DDE handler map to file types. Two small handler classes
 * act as registered handlers: one answers the comment item from a field, the other claims an item
 * the program already answers. The first test restores the processing flag it changes, because the
 * managers are shared across tests.
 */
using Perception.Processing;
using Perception.RPC_Callback;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests
{
    /// <summary>Remote control: the callback manager hands get, set and command requests to the program's handler and to registered ones.</summary>
    public class RemoteControlTests
    {
        /// <summary>
        /// Keeps the comment item in a public field, so a set followed by a get through the manager
        /// returns what was set; it claims no commands, and PerformCommand always fails.
        /// </summary>
        private sealed class CommentHandler : IRPC_CallbackHandler
        {
            public string Comment = "first";
            public System.Collections.Generic.IEnumerable<RPC_CallBackItem> SupportedItems => new[] { RPC_CallBackItem.RPC_CID_COMMENT };
            public System.Collections.Generic.IEnumerable<RPC_CallBackCommand> SupportedCommands => new RPC_CallBackCommand[0];
            public RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value) { value = Comment; return RPC_CallbackResult.Ok; }
            public RPC_CallbackResult SetItem(RPC_CallBackItem item, object value) { Comment = (string)value; return RPC_CallbackResult.Ok; }
            public RPC_CallbackResult PerformCommand(RPC_CallBackCommand command, ref object value) { return RPC_CallbackResult.Failed; }
        }

        /// <summary>
        /// Claims IsProcessingEnabled, an item the program's own handler already answers, so
        /// registering it is expected to be refused; every method fails.
        /// </summary>
        private sealed class ClaimsProcessing : IRPC_CallbackHandler
        {
            public System.Collections.Generic.IEnumerable<RPC_CallBackItem> SupportedItems => new[] { RPC_CallBackItem.IsProcessingEnabled };
            public System.Collections.Generic.IEnumerable<RPC_CallBackCommand> SupportedCommands => new RPC_CallBackCommand[0];
            public RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value) { return RPC_CallbackResult.Failed; }
            public RPC_CallbackResult SetItem(RPC_CallBackItem item, object value) { return RPC_CallbackResult.Failed; }
            public RPC_CallbackResult PerformCommand(RPC_CallBackCommand command, ref object value) { return RPC_CallbackResult.Failed; }
        }

        [Fact]
        public void Requests_ReachTheProgramsHandlerAndRegisteredOnes()
        {
            IRPCCallBack callback = RPC_CallbackManager.Instance;
            // Saved because the action list manager is a process-wide singleton; the finally block
            // puts the flag back so other tests see it unchanged.
            bool enabled = ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled;
            try
            {
                // The program's own handler: automated processing on and off, reported as -1/0.
                callback.SetItem(RPC_CallBackItem.IsProcessingEnabled, 1, out RPC_CallbackResult result);
                Assert.Equal(RPC_CallbackResult.Ok, result);
                Assert.True(ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled);
                object value = null;
                callback.GetItem(RPC_CallBackItem.IsProcessingEnabled, ref value, out result);
                Assert.Equal(-1, value);
                // A string value for this item is rejected with Failed instead of being converted.
                callback.SetItem(RPC_CallBackItem.IsProcessingEnabled, "yes", out result);
                Assert.Equal(RPC_CallbackResult.Failed, result);

                // A registered handler answers its own item; an item already answered can't be taken over.
                var comments = new CommentHandler();
                // Registration succeeds for an item nobody answers yet and returns false for a
                // handler whose item is already taken, leaving the first owner in place.
                Assert.True(RPC_CallbackManager.Instance.RegisterHandler(comments));
                Assert.False(RPC_CallbackManager.Instance.RegisterHandler(new ClaimsProcessing()));
                // The set reaches CommentHandler.SetItem, which overwrites the initial "first", so
                // the get that follows returns "second".
                callback.SetItem(RPC_CallBackItem.RPC_CID_COMMENT, "second", out result);
                // Reset to null so the assertion cannot pass on a leftover from the earlier get.
                value = null;
                callback.GetItem(RPC_CallBackItem.RPC_CID_COMMENT, ref value, out result);
                Assert.Equal("second", value);
                // After unregistering, no handler answers the comment item, so the get is expected
                // to end with a result other than Ok.
                RPC_CallbackManager.Instance.UnregisterHandler(comments);
                callback.GetItem(RPC_CallBackItem.RPC_CID_COMMENT, ref value, out result);
                Assert.NotEqual(RPC_CallbackResult.Ok, result);
            }
            finally
            {
                ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled = enabled;
            }
        }

        [Fact]
        public void RpcServer_StartsAndStops_WithItsStatusText()
        {
            // The server is a singleton; Stop runs in finally so a failed assertion does not leave
            // it running for later tests.
            Remoting.RpcServer server = Remoting.RpcServer.Instance;
            Assert.True(server.CanStart);
            server.Start();
            try
            {
                Assert.Equal(Remoting.Enumerations.ServerStatus.Running, server.Status);
                Assert.Equal("Running", server.GetStatusDescription());
                Assert.True(server.CanStop);
            }
            finally
            {
                server.Stop();
            }
            Assert.Equal(Remoting.Enumerations.ServerStatus.Stopped, server.Status);
            Assert.Equal("Stopped", server.GetStatusDescription());
        }

        [Fact]
        public void HandedOverFiles_WorkbenchesOpenAsWorkbenches_RecordingsAsExperiments()
        {
            // Extension matching ignores case, as ".PVWB" shows, and an extension that is not
            // listed maps to Unknown.
            Assert.Equal(FileType.Workbench, DDEHandler.GetFileType(".PVWB"));
            Assert.Equal(FileType.Workbench, DDEHandler.GetFileType(".vwb"));
            Assert.Equal(FileType.Experiment, DDEHandler.GetFileType(".pnrf"));
            Assert.Equal(FileType.Unknown, DDEHandler.GetFileType(".doc"));
        }
    }
}
