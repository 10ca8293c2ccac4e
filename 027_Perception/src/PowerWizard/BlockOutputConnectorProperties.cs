/*
 * Edits the link of a block output connector, mirroring BlockInputConnectorProperties with the
 * ends swapped. The candidates it offers are the input connectors of every block, and a link made
 * through it takes the chosen input as Destination and this editor's own connector as Source.
 * IsLinked and GetBlockConnector read the Destination end to match. The components container is
 * created in the constructor and disposed with the control.
 */
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.PowerWizard
{
    public class BlockOutputConnectorProperties : BlockConnectorProperties
    {
        private IContainer components;

        public BlockOutputConnectorProperties()
        {
            InitializeComponent();
        }

        internal override void AddConnection(IPWBlockConnector blockConnector)
        {
            if (blockConnector is null)
                return;
            if (blockConnector.Connections.Count == 0)
                ((IPWBlockConnectorLink)new BlockConnectorLink()).Source = blockConnector;
            ((IPWBlockConnectorLink)new BlockConnectorLink()).Source = blockConnector;
        }

        /// <summary>
        /// Null blocks are skipped, and the result is a flat list of input connectors in block
        /// order.
        /// </summary>
        internal override IReadOnlyList<IPWBlockConnector> GetBlockConnectors(ObservableCollection<IPWBlock> blocks)
        {
            List<IPWBlockConnector> result = new();
            foreach (IPWBlock block in blocks)
            {
                if(block is not null)
                    result.AddRange(block.Inputs);
            }
            return result;
        }

        internal override bool IsLinked(IPWBlockConnector blockConnector, IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink is null)
                return false;
            return blockConnector == blockConnectorLink.Destination;
        }

        /// <summary>
        /// The chosen connector becomes the Destination and this editor's connector the Source. A
        /// null link is ignored.
        /// </summary>
        internal override void SetBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, IPWBlockConnector blockConnector)
        {
            if (blockConnectorLink is null)
                return;
            blockConnectorLink.Destination = blockConnector;
            blockConnectorLink.Source = this._blockConnector;
        }

        internal override IPWBlockConnector GetBlockConnector(IPWBlockConnectorLink blockConnectorLink)
        {
            if (blockConnectorLink is null)
                return null;
            return blockConnectorLink.Destination;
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
