using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Perception.Interfaces.InfoComment;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Xunit;

namespace Perception.PowerWizard.TALBEVIO.Tests
{
    internal static class Helpers
    {
        internal static IPWChannel Channel(this IPWHardwareProvider provider, string name) => provider.Channels.Single(c => c.Name == name);

        internal static IPWFormulaInput Input(this IPWHardwareProvider provider, string name) => (IPWFormulaInput)provider.Channel(name);

        internal static IPWFormulaInput Op(this IPWFormulaFactory factory, PWFormulas type, string name, params IPWFormulaInput[] inputs)
        {
            var op = factory.CreateOperation(type, inputs);
            if (name != null)
                op.Name = name;
            return (IPWFormulaInput)op;
        }

        /// <summary>The written lines of a table: "name=expression", or the expression of an unnamed line.</summary>
        internal static string[] Lines(RTFormulas table) =>
            table.GetRTFormulas().Where(f => !string.IsNullOrEmpty(f.Expression) || !string.IsNullOrEmpty(f.Name))
                .Select(f => string.IsNullOrEmpty(f.Name) ? f.Expression : f.Name + "=" + f.Expression).ToArray();

        /// <summary>EndDefer of the real-time database, which waits until the engine reports the rewritten table as deployed.</summary>
        internal static void EndDefer(IPWFormulaDatabase db)
        {
            var watch = Stopwatch.StartNew();
            Assert.True(db.EndDefer());
            Assert.True(watch.Elapsed.TotalSeconds < 30);
        }
    }

    /// <summary>A text given as both expressions (a region name, a comment, a constant).</summary>
    internal class Text : IPWFormulaInput
    {
        readonly string _text;
        internal Text(string text) { _text = text; }
        public string RealTimeExpression => _text;
        public string PostProcessingExpression => _text;
        public PWSignalType SignalType { get; set; }
    }

    /// <summary>The comment data source of an info sheet.</summary>
    internal class CommentSource : ICommentDataSource
    {
        string _text = string.Empty;
        public string OriginalText { get => _text; set { _text = value; OriginalTextChanged?.Invoke(this, EventArgs.Empty); } }
        public bool ReadOnlyDS { get; set; } = true;
        public event EventHandler OriginalTextChanged;
        public void ActivateDataSource() { ReadOnlyDS = false; }
    }

    /// <summary>
    /// A host object of the program (program, sheet manager, sheet, config setup) for the members a test
    /// gives; every other member answers its type's default.
    /// </summary>
    internal class Host<T> : RealProxy
    {
        readonly Dictionary<string, Func<object[], object>> _members;

        Host(Dictionary<string, Func<object[], object>> members) : base(typeof(T)) { _members = members; }

        internal static T Create(Dictionary<string, Func<object[], object>> members) => (T)new Host<T>(members).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Func<object[], object> member;
            var type = (call.MethodBase as System.Reflection.MethodInfo)?.ReturnType;
            object result = _members.TryGetValue(call.MethodName, out member) ? member(call.Args)
                : type != null && type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
