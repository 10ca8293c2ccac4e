/*
 * Computes the pixel rectangles used to draw a power block and its decorations, from fixed pixel
 * constants and the sizes passed in, keeping no state between calls. The usual chain starts from
 * the container control: GetBlockRectangle insets it by fixed margins, and the header, close,
 * start and center rectangles are placed inside that block. GetMeasurementPointRectangle stacks
 * one row per connection along the block's left (input) or right (output) edge. The energy-flow
 * and load-indication rectangles then go in the gap between such a row and the container edge.
 * Each input/output dispatcher returns Rectangle.Empty for any other enum value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static System.Math;

namespace Perception.PowerWizard
{
    internal abstract class BlockRectangleCalculator
    {
        internal enum MeasurementPointType { input, output }

        internal static int EmptySpaceBelowBlock { get { return 24; } } // px

        internal static int BlockContainerWidth { get { return 288; } } // px
        internal static int BlockContainerHeight { get { return 285; } } // px

        /// <summary>
        /// Centers a fixed 188 x 260 area in the control; for a 288 x 285 container this gives (50,
        /// 12, 188, 260), the 12 being (285 - 260) / 2 rounded down by integer division.
        /// </summary>
        internal static Rectangle GetEfficiencyRectangle(Control blockContainer)
        {
            int width = 188;
            int height = 260;
            return new Rectangle((blockContainer.Width - width) / 2, (blockContainer.Height - height) / 2, width, height);
        }

        internal const int BLOCKTOPMARGIN = 5; // px
        private const int BLOCKLEFTMARGIN = 50; // px
        private const int BLOCKRIGHTMARGIN = 50; // px
        internal const int BLOCKBOTTOMMARGIN = 20; // px
        internal const int BLOCKCONTAINERHEIGHT = 260; // px
        /// <summary>
        /// Keeps 50 px on each side, 5 px above and 20 px below. Example for 288 x 285: width 288 -
        /// 100 = 188, left (288 - 188) / 2 = 50, height 285 - 5 - 20 = 260, giving (50, 5, 188,
        /// 260).
        /// </summary>
        internal static Rectangle GetBlockRectangle(Control blockContainer)
        {
            int blockWidth = blockContainer.Width - BLOCKLEFTMARGIN - BLOCKRIGHTMARGIN;
            int top = BLOCKTOPMARGIN;
            int bottom = BLOCKBOTTOMMARGIN;
            return new Rectangle((blockContainer.Width - blockWidth) / 2, top, blockWidth, blockContainer.Height - top - bottom);
        }

        private const int BLOCKHEADERHEIGHT = 25; // px
        private const int BLOCKMARGIN = 4; // px
        /// <summary>
        /// Right-aligns the image in the 25 px header band, 4 px from the block's right edge, with
        /// the vertical offset taken from the image width. Example: 16 x 16 image, block Right 238
        /// and Top 5: x = 238 - 16 - 4 = 218, y = 5 + (25 - 16) / 2 + 1 = 10.
        /// </summary>
        internal static Rectangle GetCloseRectangle(Rectangle ownerRectangle, Size imageSize)
        {
            int headerHeight = BLOCKHEADERHEIGHT; // px
            int margin = BLOCKMARGIN; // px
            return new Rectangle(ownerRectangle.Right - imageSize.Width - margin, ownerRectangle.Top + (headerHeight - imageSize.Width) / 2 + 1, imageSize.Width, imageSize.Height);
        }

        /// <summary>
        /// Centers the image on the area below the header, shifted 4 px left before the final +1.
        /// Example: block (50, 5, 188, 260), 32 x 32 image: left = 50 + 94 - 4 = 140, top = 5 + 25
        /// + 235 / 2 = 147, result x = 125, y = 132.
        /// </summary>
        internal static Rectangle GetCenterRectangle(Rectangle ownerRectangle, Size imageSize)
        {
            int headerHeight = BLOCKHEADERHEIGHT; // px
            int margin = BLOCKMARGIN; // px
            int left = (ownerRectangle.Left + ownerRectangle.Width / 2) - margin;
            int top = ownerRectangle.Top + headerHeight + (ownerRectangle.Height - headerHeight) / 2;
            return new Rectangle(left - imageSize.Width / 2 + 1, top - imageSize.Height / 2 + 1, imageSize.Width, imageSize.Height);
        }

        /// <summary>
        /// Left-aligns the image 4 px inside the block in the header band; a portrait image adds
        /// half its extra height to that margin, so a 16 x 20 image sits 6 px in and at top + (25 -
        /// 20) / 2 + 1 = top + 3.
        /// </summary>
        internal static Rectangle GetStartRectangle(Rectangle ownerRectangle, Size imageSize)
        {
            int headerHeight = BLOCKHEADERHEIGHT; // px
            int margin = BLOCKMARGIN; // px
            if (imageSize.Height > imageSize.Width)
                margin += (imageSize.Height - imageSize.Width) / 2;
            return new Rectangle(ownerRectangle.Left + margin, ownerRectangle.Top + (headerHeight - imageSize.Height) / 2 + 1, imageSize.Width, imageSize.Height);
        }

        internal static Rectangle GetBlockHeaderRectangle(Rectangle blockRectangle)
        {
            int height = BLOCKHEADERHEIGHT; // px
            return new Rectangle(blockRectangle.Left, blockRectangle.Top, blockRectangle.Width, height);
        }

        private const int MEASUREMENTPOINTWIDTH_COLLAPSED = 20; // px
        internal const int MEASUREMENTPOINTWIDTH_EXPANDED = 180; // px
        internal const int MEASUREMENTPOINTMARGIN = 4; // px
        internal const int MEASUREMENTPOINTOFFSET = 20; // px
        internal const int BLOCKCONTAINERLEFTMARGIN = 1; // px
        internal const int BLOCKCONTAINERTOPMARGIN = 1; // px
        internal const int BLOCKCONTAINERRIGHTMARGIN = 2; // px
        internal const int BLOCKCONTAINERBOTTOMMARGIN = 2; // px
        internal static Rectangle GetMeasurementPointRectangle(MeasurementPointType measurementPointType, Rectangle blockRectangle,
            int connectionIndex, int connections, bool expanded)
        {
            switch (measurementPointType)
            {
                case MeasurementPointType.input:
                    return GetInputMeasurementPointRectangle(blockRectangle, connectionIndex, connections, expanded);
                case MeasurementPointType.output:
                    return GetOutputMeasurementPointRectangle(blockRectangle, connectionIndex, connections, expanded);
                default:
                    return Rectangle.Empty;
            }
        }

        private static Rectangle GetInputMeasurementPointRectangle(Rectangle blockRectangle,
            int connectionIndex, int connections, bool expanded)
        {
            // Zero connections returns an empty rectangle, which also keeps rowHeight from
            // dividing by zero.
            if (connections == 0)
                return Rectangle.Empty;
            int offset = MEASUREMENTPOINTOFFSET; // px
            int margin = MEASUREMENTPOINTMARGIN; // px
            int emblemHeight = 30 + margin; // px
            int width = expanded ? MEASUREMENTPOINTWIDTH_EXPANDED : MEASUREMENTPOINTWIDTH_COLLAPSED;
            int emptyRowHeight = 20 + margin; // px
            // Each gap between rows is emblem 34 + empty row 24 + container margins 1 + 2 = 61 px;
            // the rows share what is left after the header, two 4 px margins and all gaps. The
            // division is on ints, so the fraction is dropped before the value becomes a double.
            // Example: height 260, 2 connections: (260 - 25 - 8 - 61) / 2 = 83.
            double rowHeight = (blockRectangle.Height - BLOCKHEADERHEIGHT - (2 * margin) - ((connections - 1) * (emblemHeight + emptyRowHeight + BLOCKCONTAINERTOPMARGIN + BLOCKCONTAINERBOTTOMMARGIN))) / connections;

            // Continuing the example with block Top 5: index 0 starts at 34, index 1 at 34 + (83 +
            // 61) = 178 and ends at 261, which is the block bottom 265 minus the 4 px margin, so
            // the rows fill the block below the header.
            int top = blockRectangle.Top + BLOCKHEADERHEIGHT + margin + (int)Round(connectionIndex * (rowHeight + emblemHeight + emptyRowHeight + BLOCKCONTAINERTOPMARGIN + BLOCKCONTAINERBOTTOMMARGIN), MidpointRounding.AwayFromZero);

            // The row sticks out 20 px left of the block: collapsed it covers left - 20 to left,
            // expanded it reaches 160 px into the block.
            return new Rectangle(blockRectangle.Left - offset, top, width, (int)Round(rowHeight, MidpointRounding.AwayFromZero));
        }

        private static Rectangle GetOutputMeasurementPointRectangle(Rectangle blockRectangle,
            int connectionIndex, int connections, bool expanded)
        {
            if (connections == 0)
                return Rectangle.Empty;
            int offset = MEASUREMENTPOINTOFFSET; // px
            int margin = MEASUREMENTPOINTMARGIN; // px
            int emblemHeight = 30 + margin; // px
            int width = expanded ? MEASUREMENTPOINTWIDTH_EXPANDED : MEASUREMENTPOINTWIDTH_COLLAPSED;
            int emptyRowHeight = 20 + margin; // px
            double rowHeight = (blockRectangle.Height - BLOCKHEADERHEIGHT - (2 * margin) - ((connections - 1) * (emblemHeight + emptyRowHeight + BLOCKCONTAINERTOPMARGIN + BLOCKCONTAINERBOTTOMMARGIN))) / connections;

            int top = blockRectangle.Top + BLOCKHEADERHEIGHT + margin + (int)Round(connectionIndex * (rowHeight + emblemHeight + emptyRowHeight + BLOCKCONTAINERTOPMARGIN + BLOCKCONTAINERBOTTOMMARGIN), MidpointRounding.AwayFromZero);

            // Mirror of the input side: collapsed the row covers right to right + 20, expanded it
            // runs from right - 160 to right + 20.
            return new Rectangle(blockRectangle.Right + offset - width, top, width, (int)Round(rowHeight, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// For block (50, 5, 188, 260) this gives (54, 34, 180, 227), the same vertical span as a
        /// single-connection measurement row.
        /// </summary>
        internal static Rectangle GetEfficiencyRectangle(Rectangle blockRectangle)
        {
            int margin = MEASUREMENTPOINTMARGIN; // px
            int efficiencyWidth = MEASUREMENTPOINTWIDTH_EXPANDED;
            return new Rectangle(blockRectangle.Left + (blockRectangle.Width - efficiencyWidth) / 2, blockRectangle.Top + BLOCKHEADERHEIGHT + margin, efficiencyWidth, blockRectangle.Height - BLOCKHEADERHEIGHT - margin - margin);
        }

        internal static Rectangle GetEnergyFlowRectangle(MeasurementPointType measurementPointType, Rectangle blockContainerRectangle,
            Rectangle measurementPointRectangle, Size imageSize)
        {
            switch (measurementPointType)
            {
                case MeasurementPointType.input:
                    return GetEnergyFlowInRectangle(blockContainerRectangle, measurementPointRectangle, imageSize);
                case MeasurementPointType.output:
                    return GetEnergyFlowOutRectangle(blockContainerRectangle, measurementPointRectangle, imageSize);
                default:
                    return Rectangle.Empty;
            }
        }

        private static Rectangle GetEnergyFlowInRectangle(Rectangle blockContainerRectangle, Rectangle measurementPointRectangle, Size imageSize)
        {
            int width = imageSize.Width; // px
            int height = imageSize.Height; // px
            int leftMargin = MEASUREMENTPOINTMARGIN; // px
            // Centers the image in the gap between the container's left edge and the row, then
            // moves it 4 px further left; its bottom sits 8 px above the row's middle. Example:
            // container Left 0, row Left 30, 16 px image: x = 30 - 4 - 16 - (30 - 16) / 2 = 3.
            return new Rectangle(measurementPointRectangle.Left - leftMargin - width - (measurementPointRectangle.Left - blockContainerRectangle.Left - width) / 2, measurementPointRectangle.Top + (measurementPointRectangle.Height / 2) - height - 8, width, height);
        }

        private static Rectangle GetEnergyFlowOutRectangle(Rectangle blockContainerRectangle, Rectangle measurementPointRectangle, Size imageSize)
        {
            int width = imageSize.Width; // px
            int height = imageSize.Height; // px
            int leftMargin = MEASUREMENTPOINTMARGIN; // px
            // Right-side counterpart, moved 4 px right of center. Example: row Right 258,
            // container Right 288, 16 px image: x = 262 + (288 - 258 - 16) / 2 = 269.
            return new Rectangle((measurementPointRectangle.Right + leftMargin) + (blockContainerRectangle.Right - measurementPointRectangle.Right - width) / 2, measurementPointRectangle.Top + (measurementPointRectangle.Height / 2) - height - 8, width, height);
        }

        internal static Rectangle GetLoadIndicationRectangle(MeasurementPointType measurementPointType, Rectangle blockContainerRectangle,
            Rectangle measurementPointRectangle, int indicationIndex, Size imageSize)
        {
            switch (measurementPointType)
            {
                case MeasurementPointType.input:
                    return GetLoadIndicationInRectangle(blockContainerRectangle, measurementPointRectangle, indicationIndex, imageSize);
                case MeasurementPointType.output:
                    return GetLoadIndicationOutRectangle(blockContainerRectangle, measurementPointRectangle, indicationIndex, imageSize);
                default:
                    return Rectangle.Empty;
            }
        }

        private static Rectangle GetLoadIndicationInRectangle(Rectangle blockContainerRectangle, Rectangle measurementPointRectangle, int indicationIndex, Size imageSize)
        {
            int width = imageSize.Width; // px
            int height = imageSize.Height; // px
            int leftMargin = MEASUREMENTPOINTMARGIN; // px
            // Shares the x of the incoming energy-flow image but starts 8 px below the row's
            // middle, each further index going down by the height plus 3 px; index 2 of 16 px
            // images starts 8 + 38 = 46 px below the middle.
            return new Rectangle(measurementPointRectangle.Left - leftMargin - width - (measurementPointRectangle.Left - blockContainerRectangle.Left - width) / 2, measurementPointRectangle.Top + (measurementPointRectangle.Height / 2) + 8 + (indicationIndex * (height + 3)), width, height);
        }

        private static Rectangle GetLoadIndicationOutRectangle(Rectangle blockContainerRectangle, Rectangle measurementPointRectangle, int indicationIndex, Size imageSize)
        {
            int width = imageSize.Width; // px
            int height = imageSize.Height; // px
            int leftMargin = MEASUREMENTPOINTMARGIN; // px
            return new Rectangle((measurementPointRectangle.Right + leftMargin) + (blockContainerRectangle.Right - measurementPointRectangle.Right - width) / 2, measurementPointRectangle.Top + (measurementPointRectangle.Height / 2) + 8 + (indicationIndex * (height + 3)), width, height);
        }
    }
}
