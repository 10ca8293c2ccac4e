/*
 * Lets the user choose how a range is chosen, by three radio buttons that map to the
 * rangeSelection values Automatically, Manually and FromCard. Selection is derived from whichever
 * button is checked, and its setter checks the matching one; every CheckedChanged raises
 * SelectionChanged. Selectable is true only for the manual choice, and the "From card" button
 * starts hidden. Two helpers convert strings and integers to rangeSelection.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Perception.Sheets.MU
{
	public class muRangeSelection : UserControl
	{
		private System.ComponentModel.IContainer components;

		private Label lblRadioSelection;
		private RadioButton radioAutomatically;
		private RadioButton radioManual;
		private RadioButton radioFromCard;

        /// <summary>
        /// Event: Range selection state changed
        /// </summary>
        public event System.EventHandler SelectionChanged;

		/// <summary>
		/// Gets/sets the range selection
		/// </summary>
		[Description("Range selection")]
		[Category("Custom")]
		[DefaultValue(rangeSelection.Automatically)]
		public rangeSelection	Selection
		{
			get 
			{
				// Falls through to FromCard whenever neither of the first two buttons is checked.
				if (this.radioAutomatically.Checked)
				{
					return rangeSelection.Automatically;
				}
				else if (this.radioManual.Checked)
				{
					return rangeSelection.Manually;
				}
				else
				{
					return rangeSelection.FromCard;
				}
			}
			set 
			{
				// Skipped when unchanged so no CheckedChanged events fire; an undefined enum value
				// checks Automatically.
				if (value != Selection) 
				{
					switch(value)
					{
						case rangeSelection.Automatically:
							this.radioAutomatically.Checked = true;
							break;
						case rangeSelection.Manually:
							this.radioManual.Checked = true;
							break;
						case rangeSelection.FromCard:
							this.radioFromCard.Checked = true;
							break;
						default:
							this.radioAutomatically.Checked = true;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets/Sets visibility of the "From card" option
		/// </summary>
		[Description("Show From Card option")]
		[Category("Custom")]
		[DefaultValue(false)]
		public bool	ShowFromCardOption
		{
			get { return this.radioFromCard.Visible; }
			set { this.radioFromCard.Visible = value; }
		}

		/// <summary>
		/// states that the range selection is selectable
		/// This means the type of selection is manual
		/// </summary>
		[Description("Indicates if related range selection control will be selectable or fixed")]
		[Category("Custom")]
		[DefaultValue(false)]
		public bool Selectable
		{
			// True only while Manual is checked; there is no setter.
			get { return this.radioManual.Checked; }
		}

		/// <summary>
		/// Sets the left position of the range selection radio buttons
		/// </summary>
		[Description("Left location radio controls")]
		[Category("Custom")]
		[DefaultValue(63)]
		public int	RadioLeftPosition 
		{
			get { return this.radioAutomatically.Left;}
			set 
			{ 
				// All three buttons share one left edge so they stay in a column.
				this.radioAutomatically.Left = value;
				this.radioManual.Left = value;
				this.radioFromCard.Left  = value;
			}
		}

		/// <summary>
		/// C'tor
		/// </summary>
		public muRangeSelection()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		    Disposed += OnDisposed;
		}

        /// <summary>
        /// Handle Disposed event
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            // Drops all subscribers so the disposed control no longer references them.
            SelectionChanged    = null;
        }
		/// <summary>
		/// transfers a string value to an enumeration
		/// </summary>
		/// <param name="selctionRangeAsString">"Automatically", "Manually", "FromCard"</param>
		public rangeSelection	String2RangeSelection(string selctionRangeAsString)
		{
			// Comparison ignores case through ToUpper; any unrecognised string gives
			// Automatically, and a null string throws on ToUpper.
			if (selctionRangeAsString.ToUpper() == "Automatically".ToUpper()) 
			{
				return rangeSelection.Automatically;
			}
			else if (selctionRangeAsString.ToUpper() == "FromCard".ToUpper()) 
			{
				return rangeSelection.FromCard;
			}
			else if (selctionRangeAsString.ToUpper() == "Manually".ToUpper()) 
			{
				return rangeSelection.Manually;
			}
			return rangeSelection.Automatically;
		}


		/// <summary>
		/// transfers an integer value to an enumeration
		/// </summary>
		/// <param name="selection">the selection as integer</param>
		/// <returns>enumeration</returns>
		public static rangeSelection	Int2RangeSelection(int selection)
		{
			// Plain cast with no range check, so an integer outside the defined values yields an
			// undefined rangeSelection.
			return ((rangeSelection) selection);
		}

		
		/// <summary>
		/// CheckChanged event for the RadioButtons
		/// </summary>
		private void radioCheckedChanged(object sender, EventArgs e)
		{
            // Switching buttons unchecks one and checks another, each firing CheckedChanged, so
            // subscribers are notified twice per switch.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new EventArgs());
            }
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is disposed here; the event subscribers are cleared by
			// OnDisposed.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblRadioSelection = new System.Windows.Forms.Label();
			this.radioAutomatically = new System.Windows.Forms.RadioButton();
			this.radioManual = new System.Windows.Forms.RadioButton();
			this.radioFromCard = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// lblRadioSelection
			// 
			this.lblRadioSelection.Location = new System.Drawing.Point(0, 2);
			this.lblRadioSelection.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.lblRadioSelection.Name = "lblRadioSelection";
			this.lblRadioSelection.Size = new System.Drawing.Size(53, 30);
			this.lblRadioSelection.TabIndex = 0;
			this.lblRadioSelection.Text = "Range selection:";
			// 
			// radioAutomatically
			// 
			this.radioAutomatically.AutoSize = true;
			this.radioAutomatically.Checked = true;
			this.radioAutomatically.Location = new System.Drawing.Point(63, 2);
			this.radioAutomatically.Margin = new System.Windows.Forms.Padding(3, 0, 3, 1);
			this.radioAutomatically.Name = "radioAutomatically";
			this.radioAutomatically.Size = new System.Drawing.Size(87, 17);
			this.radioAutomatically.TabIndex = 1;
			this.radioAutomatically.TabStop = true;
			this.radioAutomatically.Text = "&Automatically";
			this.radioAutomatically.UseVisualStyleBackColor = true;
			this.radioAutomatically.CheckedChanged += new System.EventHandler(this.radioCheckedChanged);
			// 
			// radioManual
			// 
			this.radioManual.AutoSize = true;
			this.radioManual.Location = new System.Drawing.Point(63, 21);
			this.radioManual.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
			this.radioManual.Name = "radioManual";
			this.radioManual.Size = new System.Drawing.Size(60, 17);
			this.radioManual.TabIndex = 2;
			this.radioManual.TabStop = true;
			this.radioManual.Text = "&Manual";
			this.radioManual.UseVisualStyleBackColor = true;
			this.radioManual.CheckedChanged += new System.EventHandler(this.radioCheckedChanged);
			// 
			// radioFromCard
			// 
			this.radioFromCard.AutoSize = true;
			this.radioFromCard.Location = new System.Drawing.Point(63, 40);
			this.radioFromCard.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
			this.radioFromCard.Name = "radioFromBoard";
			this.radioFromCard.Size = new System.Drawing.Size(72, 17);
			this.radioFromCard.TabIndex = 3;
			this.radioFromCard.TabStop = true;
			this.radioFromCard.Text = "&From card";
			this.radioFromCard.UseVisualStyleBackColor = true;
			this.radioFromCard.Visible = false;
			this.radioFromCard.CheckedChanged += new System.EventHandler(this.radioCheckedChanged);
			// 
			// muRangeSelection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioFromCard);
			this.Controls.Add(this.radioManual);
			this.Controls.Add(this.radioAutomatically);
			this.Controls.Add(this.lblRadioSelection);
			this.Name = "muRangeSelection";
			this.Size = new System.Drawing.Size(166, 59);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
