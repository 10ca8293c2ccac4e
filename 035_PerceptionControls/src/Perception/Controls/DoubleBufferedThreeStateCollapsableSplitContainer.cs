namespace Perception.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// A horizontal split whose splitter has three states: at the distance the user chose, moved
    /// up to the top (Panel1 folded) and moved down to the bottom (Panel2 folded). A double click
    /// on the splitter steps through them. A dragged splitter snaps to the nearest position the
    /// callback offers when it ends close to one.
    /// </summary>
    public class DoubleBufferedThreeStateCollapsableSplitContainer : DoubleBufferedCollapsableSplitContainer
    {
        private const int c_SnapDistance = 8;

        private SplitterPositionsCallback m_PositionsCallback;
        private int m_NormalDistance = -1;
        private bool m_Snapping;

        public DoubleBufferedThreeStateCollapsableSplitContainer()
        {
            Orientation = Orientation.Horizontal;
            SplitterMoved += Snap;
        }

        public void SetSplitterPositionsCallback(SplitterPositionsCallback callback)
        {
            m_PositionsCallback = callback;
        }

        /// <summary>
        /// Takes this distance as the one the splitter returns to from a folded state.
        /// </summary>
        public void SetSplitterState(int splitterDistance)
        {
            m_NormalDistance = splitterDistance;
        }

        protected override void ToggleCollapsed()
        {
            if (Panel1Collapsed)
            {
                Panel1Collapsed = false;
                Panel2Collapsed = true;
            }
            else if (Panel2Collapsed)
            {
                Panel2Collapsed = false;
                if (m_NormalDistance > Panel1MinSize)
                    SplitterDistance = m_NormalDistance;
            }
            else
            {
                m_NormalDistance = SplitterDistance;
                Panel1Collapsed = true;
            }
        }

        private void Snap(object sender, SplitterEventArgs e)
        {
            if (!m_Snapping && m_PositionsCallback != null)
            {
                m_PositionsCallback(out IReadOnlyCollection<int> positions);
                int best = -1;
                if (positions != null)
                {
                    foreach (int position in positions)
                    {
                        if (Math.Abs(position - SplitterDistance) <= c_SnapDistance && (best < 0 || Math.Abs(position - SplitterDistance) < Math.Abs(best - SplitterDistance)))
                            best = position;
                    }
                }
                if (best > Panel1MinSize && best != SplitterDistance && best < Height - Panel2MinSize)
                {
                    m_Snapping = true;
                    try
                    {
                        SplitterDistance = best;
                    }
                    finally
                    {
                        m_Snapping = false;
                    }
                }
            }
            if (!Panel1Collapsed && !Panel2Collapsed)
                m_NormalDistance = SplitterDistance;
        }
    }
}
