/*
 * Handles the confirm-then-delete flow for efficiency blocks, block connectors and whole blocks in
 * a power wizard diagram. Each delete method builds a message and shows an OK/Cancel box. When
 * ContainsLinkSource finds measurement points or efficiency blocks that still depend on the item,
 * the message lists them. After consent, the method reads what must be cleaned up, such as cycle
 * providers and dependent efficiency blocks, before disposing the item, and then removes those
 * leftovers. The GetListOfSourceUsers overloads turn the dependency lists into indented,
 * newline-separated text for the resource format strings.
 */
using Perception.Common;
using Perception.Core.Extensions;
using Perception.PowerWizard.Interfaces;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    internal static class BlockHelper
    {
        /// <summary>
        /// Prefix put before every entry of the dependency lists, with entries joined by
        /// Environment.NewLine: two points A and B become "   - A", a newline, then "   - B".
        /// </summary>
        private const string cIndentedListItem = "   - ";

        #region delete effeciency block

        /// <summary>
        /// Asks for confirmation and, unless the user picks Cancel, removes the block from the
        /// setup's diagram and disposes it. A null block returns at once without a dialog. A null
        /// setup, diagram or block list skips the removal, but the block is still disposed.
        /// </summary>
        internal static void DeleteEfficiencyBlock(IWin32Window parent, IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup)
        {
            if (efficiencyBlock is null)
                return;

            string message = string.Format(Properties.Resources.IDS_DELETE_EFFBLOCK_MESSAGE, efficiencyBlock.Name, Environment.NewLine);
            string caption = Properties.Resources.IDS_CONFIRM_DELETE_EFF;
            // Any dialog result other than Cancel counts as consent here, whereas the other delete
            // methods test for Cancel and return early.
            if (PerceptionMessageBox.Show(parent, message, caption, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Cancel)
            {
                IPWEfficiencyBlock efficiencyBlockToBeDeleted = efficiencyBlock;
                powerWizardSetup?.Diagram?.EfficiencyBlocks?.Remove(efficiencyBlock);
                efficiencyBlockToBeDeleted?.Dispose();
            }
        }
        #endregion

        #region delete block connector

        /// <summary>
        /// Returns false when there is no connector or the user cancels, and true once the
        /// connector is deleted. Deleting disposes the connector and removes its measurement
        /// point's cycle provider from that provider's parent. It also removes each dependent
        /// efficiency block that is left with no inputs and no outputs.
        /// </summary>
        internal static bool DeleteBlockConnector(IWin32Window parent, IPWBlockConnector? blockConnector, IPWSetup? powerWizardSetup)
        {
            if (blockConnector is null)
                return false;
            string message = string.Empty;

            // Both out lists come back as fresh lists even when the connector has no measurement
            // point, so the loop over linked_eff_blocks further down runs over an empty list
            // rather than null.
            if (ContainsLinkSource(blockConnector, out IList<IPWCycleProviderUser> linked_users, out IList<IPWEfficiencyBlock> linked_eff_blocks))
            {
                string linked_users_list = GetListOfSourceUsers(linked_users);
                string linked_eff_blocks_string = GetListOfSourceUsers(linked_eff_blocks);
                string linked_users_comment = string.Empty;
                string linked_efficiency_comment = string.Empty;

                // Each part of the linked message is filled in only when its list has entries, so
                // a connector used only by efficiency blocks gets an empty cycle-detector part.
                if (!string.IsNullOrEmpty(linked_users_list))
                    linked_users_comment = string.Format(Properties.Resources.IDS_CYCLE_DETECTOR_USED, Environment.NewLine, linked_users_list);
                if (!string.IsNullOrEmpty(linked_eff_blocks_string))
                    linked_efficiency_comment = string.Format(Properties.Resources.IDS_USED_IN_EFFICIENCY, Environment.NewLine, linked_eff_blocks_string);

                message = string.Format(Properties.Resources.IDS_DELETE_BLOCKCONNECTOR_MESSAGE_LINKED, blockConnector.Name, Environment.NewLine, linked_users_comment, linked_efficiency_comment);
            }
            else
            {
                message = string.Format(Properties.Resources.IDS_DELETE_BLOCKCONNECTOR_MESSAGE, blockConnector.Name, Environment.NewLine);
            }

            string caption = Properties.Resources.IDS_CONFIRM_DELETE_CONNECTOR;

            if (PerceptionMessageBox.Show(parent, message, caption, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                return false;

            // Validity is taken before anything changes and is handed to EndDeferDeploy, which
            // closes the deferred-deploy bracket opened on the next line around all the deletions.
            bool isValid = BlockConnectorProperties.IsValid(blockConnector);
            Deployer.Instance.BeginDeferDeploy();

            // The provider is read while the connector is still intact, since the connector is
            // disposed on the next line.
            IPWCycleProvider? provider = blockConnector?.MeasurementPoint?.CycleProvider;
            blockConnector?.Dispose();

            if (provider is not null)
                provider.Parent?.DeleteCycleProvider(provider);

            // Only efficiency blocks that now report zero inputs and zero outputs are removed. A
            // block whose Inputs or Outputs is null fails the comparison and stays.
            foreach (IPWEfficiencyBlock? effBlock in linked_eff_blocks)
            {
                if (effBlock is not null && effBlock.Inputs?.Count == 0 && effBlock?.Outputs?.Count == 0)
                {
                    effBlock?.Diagram?.EfficiencyBlocks?.Remove(effBlock);
                    effBlock?.Dispose();
                }
            }

            Deployer.Instance.EndDeferDeploy(isValid);

            return true;
        }

        /// <summary>
        /// Lists the identifiers of the given users, one per line with the indented prefix. A user
        /// that is not an IPWMeasurementPoint contributes a bare prefix, and a null or empty list
        /// gives an empty string.
        /// </summary>
        private static string GetListOfSourceUsers(IList<IPWCycleProviderUser> linked_users)
        {
            string linkedUsersNames = string.Empty;
            if (linked_users is not null && linked_users.Count > 0)
            {
                linkedUsersNames = cIndentedListItem + (linked_users[0] as IPWMeasurementPoint)?.Identifier;
                for (int i = 1; i < linked_users.Count; i++)
                {
                    linkedUsersNames += Environment.NewLine;
                    linkedUsersNames += cIndentedListItem + (linked_users[i] as IPWMeasurementPoint)?.Identifier;
                }
            }
            return linkedUsersNames;
        }

        /// <summary>
        /// Same layout as the user list, but using efficiency block names: blocks X and Y give "
        /// - X", a newline, then "   - Y".
        /// </summary>
        private static string GetListOfSourceUsers(IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            string linkedEffBlockList = string.Empty;
            if (linked_eff_blocks is not null && linked_eff_blocks.Count > 0)
            {
                linkedEffBlockList += cIndentedListItem + linked_eff_blocks[0].Name;
                for (int i = 1; i < linked_eff_blocks.Count; i++)
                {
                    linkedEffBlockList += Environment.NewLine;
                    linkedEffBlockList += cIndentedListItem + linked_eff_blocks[i].Name;
                }
            }
            return linkedEffBlockList;
        }

        /// <summary>
        /// Combines both lists into one text, user identifiers first and then efficiency block
        /// names. A single newline separates the two parts only when the first part is not empty.
        /// </summary>
        private static string GetListOfSourceUsers(IList<IPWCycleProviderUser> linked_users, IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            string linkedUsersNames = string.Empty;
            if (linked_users is not null && linked_users.Count > 0)
            {
                linkedUsersNames = cIndentedListItem + (linked_users[0] as IPWMeasurementPoint)?.Identifier;
                for (int i = 1; i < linked_users.Count; i++)
                {
                    linkedUsersNames += Environment.NewLine;
                    linkedUsersNames += cIndentedListItem + (linked_users[i] as IPWMeasurementPoint)?.Identifier;
                }
            }
            if (linked_eff_blocks is not null && linked_eff_blocks.Count > 0)
            {
                if (!string.IsNullOrEmpty(linkedUsersNames))
                    linkedUsersNames += Environment.NewLine;

                linkedUsersNames += cIndentedListItem + linked_eff_blocks[0].Name;
                for (int i = 1; i < linked_eff_blocks.Count; i++)
                {
                    linkedUsersNames += Environment.NewLine;
                    linkedUsersNames += cIndentedListItem + linked_eff_blocks[i].Name;
                }
            }
            return linkedUsersNames;
        }

        /// <summary>
        /// Fills both out lists and returns true when the connector's measurement point has cycle
        /// provider users or registered efficiency blocks. The lists start empty, so a missing
        /// connector or measurement point yields false with two empty lists.
        /// </summary>
        private static bool ContainsLinkSource(IPWBlockConnector blockConnector, out IList<IPWCycleProviderUser> linked_users, out IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            var resultcycleProvider = false;
            var resultEfficiency = false;

            linked_users = new List<IPWCycleProviderUser>();
            linked_eff_blocks = new List<IPWEfficiencyBlock>();
            if (blockConnector is not null && blockConnector.MeasurementPoint is not null)
            {
                if (blockConnector.MeasurementPoint is not null) 
                    resultcycleProvider = blockConnector.MeasurementPoint.IsCycleProviderLinkSource(out linked_users);

                resultEfficiency = IsUsedByeffeciencyBlock(blockConnector, out linked_eff_blocks);
            }
            return resultcycleProvider || resultEfficiency;
        }

        /// <summary>
        /// Only a measurement point that is also an IPWEfficiencyItem can have efficiency users.
        /// Its RegisteredUsers are copied into a new list, and the result is true when there is at
        /// least one.
        /// </summary>
        private static bool IsUsedByeffeciencyBlock(IPWBlockConnector blockConnector, out IList<IPWEfficiencyBlock> linked_eff_blocks)
        {
            bool result = false;
            linked_eff_blocks = new List<IPWEfficiencyBlock>();
            if (blockConnector.MeasurementPoint is IPWEfficiencyItem efficiencyItem)
            {
                result = efficiencyItem.RegisteredUsers.Count > 0;
                foreach (IPWEfficiencyBlock b in efficiencyItem.RegisteredUsers)
                {
                    linked_eff_blocks.Add(b);
                }
            }
            return result;
        }
        #endregion

        #region delete block

        /// <summary>
        /// Returns false for a null block or on Cancel. Otherwise it removes and disposes the block
        /// and deletes the cycle providers of the block's connectors. If the diagram then has no
        /// blocks, it adds a fresh block at (0, 0) and makes it the canvas's active object, so the
        /// diagram is not left empty.
        /// </summary>
        internal static bool DeleteBlock(IWin32Window parent, IPWBlock block, IPWSetup powerWizardSetup, Canvas canvas)
        {
            if (block is null)
                return false;

            // Uses the block overload, which leaves out links between the block's own connectors.
            bool isLinkedSource =ContainsLinkSource(block, out var linkedUsers, out var linkedEffBlocks);

            string message = string.Empty;
            if (isLinkedSource)
            {
                var linked_users_list = GetListOfSourceUsers(linkedUsers);
                var linked_eff_blocks_list = GetListOfSourceUsers(linkedEffBlocks);

                string? linked_users_comment = string.Empty;
                string? linked_efficiency_comment = string.Empty;

                if (!string.IsNullOrEmpty(linked_users_list))
                    linked_users_comment = string.Format(Properties.Resources.IDS_CYCLE_DETECTOR_USED, Environment.NewLine, linked_users_list);
                if (!string.IsNullOrEmpty(linked_eff_blocks_list))
                    linked_efficiency_comment = string.Format(Properties.Resources.IDS_USED_IN_EFFICIENCY, Environment.NewLine, linked_eff_blocks_list);

                message = string.Format(Properties.Resources.IDS_DELETE_BLOCK_MESSAGE_LINKED, block.Name, Environment.NewLine, linked_users_comment, linked_efficiency_comment);
            }
            else
            {
                message = string.Format(Properties.Resources.IDS_DELETE_BLOCK_MESSAGE, block.Name, Environment.NewLine);
            }

            string caption = Properties.Resources.IDS_CONFIRM_DELETE_COMPONENT;

            if (PerceptionMessageBox.Show(parent, message, caption, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                return false;

            IPWDiagram? diagram = powerWizardSetup?.Diagram;

            IPWBlock? blockToDelete = block;

            // Providers are gathered before the block is disposed, because they are reached
            // through the block's connectors.
            List<IPWCycleProvider> cycleProvidersToDelete = GetCycleProviders(block);

            diagram?.Blocks?.Remove(block);
            blockToDelete?.Dispose();

            foreach (IPWCycleProvider cycleProviderToDelete in cycleProvidersToDelete)
            {
                if (cycleProviderToDelete is not null)
                    cycleProviderToDelete.Parent?.DeleteCycleProvider(cycleProviderToDelete);
            }

            // A null Blocks collection makes the comparison false, so no replacement block is
            // created in that case.
            if (diagram is not null && diagram.Blocks?.Count == 0)
            {
                // if the last block is deleted, create a new one automatically
                block = diagram.CreateBlock();
                block.Location = new Tuple<int, int>(0, 0);
                diagram.Blocks.Add(block);
                canvas?.SetActiveObjects(block, canvas?.GetBlockContainerForBlock(block));
            }

            return true;
        }

        /// <summary>
        /// Collects the cycle providers of the block's input connectors and then of its outputs,
        /// skipping connectors without a measurement point or provider. Duplicates are kept, and a
        /// null block gives an empty list.
        /// </summary>
        internal static List<IPWCycleProvider> GetCycleProviders(IPWBlock block)
        {
            List<IPWCycleProvider> cycleProviders = new();
            if (block is not null)
            {
                foreach (IPWBlockConnector input in block.Inputs)
                {
                    IPWCycleProvider? provider = input?.MeasurementPoint?.CycleProvider;
                    if (provider is not null)
                        cycleProviders.Add(provider);
                }
                foreach (IPWBlockConnector output in block.Outputs)
                {
                    IPWCycleProvider? provider = output?.MeasurementPoint?.CycleProvider;
                    if (provider is not null)
                        cycleProviders.Add(provider);
                }
            }
            return cycleProviders;
        }

        /// <summary>
        /// Gathers, across all inputs and outputs of the block, the cycle provider users and
        /// efficiency blocks that depend on its measurement points, and returns true if either list
        /// has entries. Users that are measurement points of this same block are excluded first, so
        /// deleting a block does not warn about links that go away with it. Efficiency blocks found
        /// through outputs are added only when no block with the same name is already listed, while
        /// those found through inputs are added as they are.
        /// </summary>
        private static bool ContainsLinkSource(IPWBlock block, out List<IPWCycleProviderUser> linkedUsers, out List<IPWEfficiencyBlock> linkedEffBlocks)
        {
            List<IPWCycleProviderUser> cycleProviderExclusionList = new();
            GetCycleProviderExclusionListFromConnectorsInThisBlock(block, ref cycleProviderExclusionList);
            linkedUsers = new List<IPWCycleProviderUser>();
            linkedEffBlocks = new List<IPWEfficiencyBlock>();
            foreach (IPWBlockConnector input in block.Inputs)
            {
                if (input is not null && input.MeasurementPoint is not null)
                {
                    GetCycleProviderUsers(input.MeasurementPoint, cycleProviderExclusionList, linkedUsers);
                    if (IsUsedByeffeciencyBlock(input, out IList<IPWEfficiencyBlock> linkedEfficiencies))
                    {
                        linkedEffBlocks.AddRange(linkedEfficiencies);
                    }
                }
            }

            foreach (IPWBlockConnector output in block.Outputs)
            {
                if (output is not null && output.MeasurementPoint is not null)
                {
                    GetCycleProviderUsers(output.MeasurementPoint, cycleProviderExclusionList, linkedUsers);
                    if (IsUsedByeffeciencyBlock(output, out IList<IPWEfficiencyBlock> linkedEfficiencies))
                    {
                        foreach (var item in linkedEfficiencies)
                        {
                            if (!ContainsEfficiencyBlock(linkedEffBlocks, item))
                            {
                                linkedEffBlocks.Add(item);
                            }
                        }
                    }
                }
            }
            return linkedUsers.Count + linkedEffBlocks.Count > 0;
        }

        /// <summary>
        /// Matches by Name, not by reference, so two distinct efficiency blocks with the same name
        /// count as one.
        /// </summary>
        private static bool ContainsEfficiencyBlock(List<IPWEfficiencyBlock> linked_eff_blocks, IPWEfficiencyBlock newBlock)
        {
            foreach (var linkedBlock in linked_eff_blocks)
            {
                if (linkedBlock.Name == newBlock.Name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends the users linked to this measurement point, minus any that are in the exclusion
        /// list. The removal works on the list handed back by IsCycleProviderLinkSource before its
        /// entries are copied into linkedUsers.
        /// </summary>
        private static void GetCycleProviderUsers(IPWMeasurementPoint measurementPoint, List<IPWCycleProviderUser> exclusionList, List<IPWCycleProviderUser> linkedUsers)
        {
            if (measurementPoint is null)
                return;

            if (measurementPoint.IsCycleProviderLinkSource(out var users))
            {
                foreach (var item in exclusionList)
                {
                    users.Remove(item);
                }

                linkedUsers.AddRange(users);
            }
        }

        /// <summary>
        /// Builds the exclusion list from the measurement points of every input and output
        /// connector of the block. A measurement point that is not an IPWCycleProviderUser is added
        /// as null by the as cast.
        /// </summary>
        private static void GetCycleProviderExclusionListFromConnectorsInThisBlock(IPWBlock block, ref List<IPWCycleProviderUser> exclusionList)
        {
            if (exclusionList is null)
                exclusionList = new List<IPWCycleProviderUser>();

            foreach (IPWBlockConnector input in block.Inputs)
            {
                if (input is not null && input.MeasurementPoint is not null)
                {
                    exclusionList.Add(input.MeasurementPoint as IPWCycleProviderUser);
                }
            }

            foreach (IPWBlockConnector output in block.Outputs)
            {
                if (output is not null && output.MeasurementPoint is not null)
                {
                    exclusionList.Add(output.MeasurementPoint as IPWCycleProviderUser);
                }
            }
        }

        #endregion
    }
}
