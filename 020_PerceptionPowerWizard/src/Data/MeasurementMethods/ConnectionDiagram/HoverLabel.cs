/*
 * A Label that shows HoverColor while the mouse is over it. Mouse enter and leave set a flag and
 * repaint, and the BackColor getter checks that flag.
 */
#region UsingDirectives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Drawing = System.Drawing;

using Perception.PowerWizard.Interfaces;

#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
    internal class HoverLabel : Label
    {
        #region Members

        /// <summary>
        /// True between OnMouseEnter and OnMouseLeave; the BackColor getter reads it.
        /// </summary>
        private bool m_bEntered;

        #endregion

        #region Model

        /// <summary>
        /// Gets or sets the background color shown while the mouse is over the control.
        /// </summary>
        [DefaultValue(typeof(Drawing.Color), "Transparent")]
        [Browsable(false)]
        public Drawing.Color HoverColor { get; set; }

        #endregion

        #region Control Events

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            m_bEntered = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            m_bEntered = false;
            Invalidate();
        }

        /// <summary>
        /// The setter always stores the normal colour in the base, so assigning BackColor during
        /// hover shows only after the mouse leaves.
        /// </summary>
        public override Drawing.Color BackColor 
        {
            get
            {
                if (m_bEntered)
                    return HoverColor;
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        #endregion
    }
}
