/*
 * Connects the shared formula parser to the real-time formula database by acting as the parser's
 * item factory. The caller sets a formula string and then calls DoParse. During parsing the
 * FormulaParseStack calls back into the explicit factory methods. Each of these builds an
 * RT-specific parse stack item carrying this stack's mainframe, channel and, where the item needs
 * it, the sources collection. The parsed tree is read back through TopOfStack.
 */
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.RTFormulaDatabase.ParseStackItems;


namespace Perception.RTFormulaDatabase.Parser
{
    /// <summary>
    /// Optimized parse stack for formula database. Used when traversing parse
    /// tree.
    /// </summary>
    public class RTParseStack : IParseStackItemFactory
    {
        public IRTFormulaDBWrapper MainFrame { get; private set; }
        public RTFormulaChannel Channel { get; private set; }
        internal IRTFSourcesManaged Sources { get; private set; }
        /// <summary>
        /// Null when the parser's top item is not an RTParseStackItem, for example before parsing.
        /// </summary>
        internal RTParseStackItem TopOfStack { get { return m_stack.TopOfStack as RTParseStackItem; } }

        private FormulaParseStack m_stack;

        /// <summary>
        /// Both read through Channel, so they need a non-null channel.
        /// </summary>
        public int LineNumber { get { return Channel.LineNumber; } }
        public string Name { get { return Channel.Name; } }

        /// <summary>
        /// Gets the formula.
        /// </summary>
        /// <value>The formula.</value>
        internal string Formula { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="RTParseStack"/> class.
        /// </summary>
        /// <param name="mf">IMainframe object.</param>
        /// <param name="sources">The sources.</param>
        /// <param name="channel">The channel.</param>
        public RTParseStack(IRTFormulaDBWrapper mf,
                            IRTFSourcesManaged sources,
                            RTFormulaChannel channel)
        {
            // The parse stack is created with this object as its factory, so the parser never
            // creates items by itself.
            m_stack = new FormulaParseStack(this);

            MainFrame      = mf;
            Sources        = sources;
            Channel        = channel;
            Formula        = null;
        }

        /// <summary>
        /// Must be called before DoParse; the string is also kept so Formula reflects what was
        /// parsed.
        /// </summary>
        public void SetFormula(string strFormula)
        {
            m_stack.SetFormula(strFormula);

            // Store formula
            this.Formula = strFormula;
        }

        /// <summary>
        /// Parses the specified formula string into a ParseStack.
        /// </summary>
        /// <returns></returns>
        public ErrorInfos DoParse()
        {
            // Parse errors come back as the returned ErrorInfos rather than as exceptions.
            return m_stack.DoParse();
        }

        #region IParseStackItemFactory Members

        IParseStackItem IParseStackItemFactory.CreateAdd(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemAdd(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateSubtract(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemSubtract(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateMultiply(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemMultiply(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateDivide(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemDivide(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateUnaryMinus(IParseStackItem left)
        {
            // A minus applied directly to a numeric literal becomes a negative literal instead of
            // a unary-minus node, so "-5" yields a single value item.
            if (left is RTParseStackItemNumerical)
                return new RTParseStackItemNegativeNumerical(left as RTParseStackItemNumerical, MainFrame, Sources, Channel);

            return new RTParseStackItemUnaryMinus(MainFrame, Sources, Channel, left);
        }

        IParseStackItem IParseStackItemFactory.CreateFunction(IParseStackItem left, IParseStackItem varlist)
        {
            return new RTParseStackItemFunction(MainFrame, Sources, Channel, left, varlist);
        }

        IParseStackItem IParseStackItemFactory.CreateVarlist(IParseStackItem left)
        {
            return new RTParseStackItemArguments(MainFrame, Channel, left);
        }

        /// <summary>
        /// The start item gets no sources.
        /// </summary>
        IParseStackItem IParseStackItemFactory.CreateStart()
        {
            return new RTParseStackItem(MainFrame, null, Channel, null);
        }

        IParseStackItem IParseStackItemFactory.CreateNumerical(Token token)
        {
            return new RTParseStackItemNumerical(MainFrame, Sources, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateFunctionName(Token token)
        {
            return new RTParseStackItemFunctionName(MainFrame, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateString(Token token)
        {
            // No item is created for string tokens; the parser receives null.
            return null;
        }

        IParseStackItem IParseStackItemFactory.CreateVariable(Token token)
        {
            return new RTParseStackItemVariable(MainFrame, Sources, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateTokern(Token token)
        {
            return new RTParseStackItemToken(MainFrame, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateEmptyArgument()
        {
            return new RTParseStackItemEmptyArgument();
        }

        #endregion
    }
}
