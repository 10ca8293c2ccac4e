namespace Perception.PowerWizard.TALBEVIO.RTFDB
{
    using Perception.PowerWizard.Interfaces;
    using Perception.Core.Diagnostics;

    /// <summary>
    /// Emits the first input's real-time expression unchanged instead of building it from input
    /// names.
    /// </summary>
    internal class RTFDBComment : RTFDBItem
    {
        public RTFDBComment(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get { return Inputs[0].RealTimeExpression; }
        }

        /// <summary>
        /// Leaving this empty keeps comment items from getting an ID assigned.
        /// </summary>
        protected override void UpdateID()
        {
            // do not call base because comment do not have a valid ID
        }
    }
}
