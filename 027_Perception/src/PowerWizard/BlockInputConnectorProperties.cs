/*
 * Edits the link of a block input connector. The candidates it offers are the output connectors of
 * every block, and a link made through it takes the chosen output as Source and this editor's own
 * connector as Destination. IsLinked and GetBlockConnector read the Source end for the same
 * reason, and BlockOutputConnectorProperties mirrors all of this with the ends swapped. The
 * components container is created in the constructor and disposed with the control.
 */
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.PowerWizard
{
    public class BlockInputConnectorProperties : BlockConnectorProperties
    {
        private IContainer components;

        public BlockInputConnectorProperties()
        {
            InitializeComponent();
        }

        internal override void AddConnection(IPWBlockConnector blockConnector)
        {
            if (blockConnector is null)
                return;
            if (blockConnector.Connections.Count == 0)
                ((IPWBlockConnectorLink)new BlockConnectorLink()).Destination = blockConnector;
            ((IPWBlockConnectorLink)new BlockConnectorLink()).Destination = blockConnector;
        }

        /// <summary>
        /// Null blocks are skipped, and the result is a flat list of output connectors in block
        /// order.
        /// </summary>
        internal override IReadOnlyList<IPWBlockConnector> GetBlockConnectors(ObservableCollection<IPWBlock> blocks)
        {
            List<IPWBlockConnector> result = new();
            foreach (IPWBlock block in blocks)
            {
                if(block is not null)
                    result.AddRange(block.Outputs);
            }
            return result;
        }

        internal override bool IsLinked(IPWBlockConnector blockConnector, IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink is null)
                return false;
            return blockConnector == blockConnectorLink.Source;
        }

        /// <summary>
        /// The chosen connector becomes the Source and this editor's connector the Destination. A
        /// null link is ignored.
        /// </summary>
        internal override void SetBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, IPWBlockConnector blockConnector)
        {
            if (blockConnectorLink is null)
                return;
            blockConnectorLink.Source = blockConnector;
            blockConnectorLink.Destination = this._blockConnector;
        }

        internal override IPWBlockConnector GetBlockConnector(IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink is null)
                return null;
            return blockConnectorLink.Source;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
