/*
 * Paints a radio button that looks like a push button, since InitializeComponent sets its
 * Appearance to Button, and replaces all default drawing with its own OnPaint. OnPaint works in
 * layers: a fixed light background, then the image placed by ImageAlign and Padding, then the text
 * through DrawText, then a border. The border is thicker and changes color while the button is
 * checked. Double-clicks are passed only through the class's own MouseDoubleClick event, which
 * hides the base event.
 */
using System.Drawing;
using System.Windows.Forms;

using Perception.Common.Helpers;

namespace Perception.PowerWizard
{
	/// <summary>
	/// Radio button drawn as a button that selects an application mode.
	/// </summary>
	internal class ApplicationModeButton : RadioButton
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ApplicationModeButton() 
		{
			InitializeComponent();
			// Turns on both click styles so the control produces double-click events, which
			// OnMouseDoubleClick depends on to raise the event below.
			SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
		}

		/// <summary>
		/// This allow us to double-click on the toolbar and not cause a selection event.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		[System.ComponentModel.Browsable(true)]
		public new event MouseEventHandler MouseDoubleClick;

		/// <summary>
		/// OnMouseDoubleClick
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			// Base is not called, so handlers attached to the inherited RadioButton event, for
			// example through a RadioButton-typed reference, never run. Only subscribers to this
			// class's event receive the double-click.
			if (MouseDoubleClick != null)
				MouseDoubleClick(this, e);
		}

		/// <summary>
		/// OnPaint
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The background color is fixed and ignores BackColor, which is used only as the
			// background for the disabled image.
			using (Brush backgroundBrush = new SolidBrush(Color.FromArgb(242, 251, 255)))
			{
				e.Graphics.FillRectangle(backgroundBrush, this.ClientRectangle);             
			}
			
			// Image
			Image image = this.Image;
			// With no image, drawing goes straight to the text.
			if (image != null)
			{
				Point imageLocation = Point.Empty;
				Size imageSize = image.Size;

				// Positions are measured inside Padding. For example, MiddleCenter with Width 100,
				// Height 40, a 32x32 image and Padding 4 on each side gives X = 4 + (100 - 32 - 8)
				// / 2 = 34 and Y = 4 + (40 - 32 - 8) / 2 = 4.
				switch (this.ImageAlign)
				{
					case ContentAlignment.BottomCenter:
						// Integer division drops the remainder, so an odd amount of spare space
						// puts the extra pixel on the right.
						imageLocation.X = this.Padding.Left + (this.Width - image.Width - this.Padding.Horizontal) / 2;
						imageLocation.Y = this.Height - image.Height - this.Padding.Bottom;
						break;

					case ContentAlignment.BottomLeft:
						imageLocation.X = this.Padding.Left;
						imageLocation.Y = this.Height - image.Height - this.Padding.Bottom;
						break;

					case ContentAlignment.BottomRight:
						imageLocation.X = this.Width - image.Width - this.Padding.Right;
						imageLocation.Y = this.Height - image.Height - this.Padding.Bottom;
						break;

					case ContentAlignment.MiddleCenter:
						imageLocation.X = this.Padding.Left + (this.Width - image.Width - this.Padding.Horizontal) / 2;
						imageLocation.Y = this.Padding.Top + (this.Height - image.Height - this.Padding.Vertical) / 2;
						break;

					case ContentAlignment.MiddleLeft:
						imageLocation.X = this.Padding.Left;
						imageLocation.Y = this.Padding.Top + (this.Height - image.Height - this.Padding.Vertical) / 2;
						break;

					case ContentAlignment.MiddleRight:
						imageLocation.X = this.Width - image.Width - this.Padding.Right;
						imageLocation.Y = this.Padding.Top + (this.Height - image.Height - this.Padding.Vertical) / 2;
						break;

					case ContentAlignment.TopCenter:
						imageLocation.X = this.Padding.Left + (this.Width - image.Width - this.Padding.Horizontal) / 2;
						imageLocation.Y = this.Padding.Top;
						break;

					case ContentAlignment.TopLeft:
						imageLocation.X = this.Padding.Left;
						imageLocation.Y = this.Padding.Top;
						break;

					case ContentAlignment.TopRight:
						imageLocation.X = this.Width - image.Width - this.Padding.Right;
						imageLocation.Y = this.Padding.Top;
						break;
				}

				Rectangle destinationRect = new Rectangle(imageLocation, imageSize);
				if (this.Enabled == true)
				{
					e.Graphics.DrawImage(image, destinationRect);
				}
				else
				{
					// Draws a greyed copy at the same top-left point, using the image's own size
					// instead of destinationRect.
					ControlPaint.DrawImageDisabled(e.Graphics, image, imageLocation.X, imageLocation.Y, this.BackColor);
				}
			}

			// Text
			this.DrawText(e, this.Text, this.TextAlign, this.ForeColor);

			// Border
			int borderSize = this.Checked == true ? 2 : 1;
			// Checked buttons get a 2-pixel border and unchecked buttons a 1-pixel border, each in
			// one of the two ColorHelper colors.
			Color borderColor = this.Checked == true ? Perception.Common.Helpers.ColorHelper.SELDAVIK_ALARM_RED : Perception.Common.Helpers.ColorHelper.SELDAVIK_BABY_BLUE;
			Rectangle userBorderRectangle = new Rectangle(this.ClientRectangle.Location, this.ClientRectangle.Size);
			Rectangle innerBorderRectangle = userBorderRectangle;
			// Shrinking by borderSize on every side leaves a ring of that width. For example, a
			// checked 100x40 button gets an inner rectangle of 96x36 at (2,2).
			innerBorderRectangle.Inflate(-borderSize, -borderSize);
			using (Brush borderBrush = new SolidBrush(borderColor))
			using (Region borderRegion = new Region(userBorderRectangle))
			{
				// Removing the inner rectangle leaves only the ring to fill. Because the border is
				// drawn last, it covers any image or text that reaches the edges.
				borderRegion.Exclude(innerBorderRectangle);
				e.Graphics.FillRegion(borderBrush, borderRegion);
			}
		}

		/// <summary>
		/// DrawText
		/// </summary>
		/// <param name="e"></param>
		/// <param name="text"></param>
		/// <param name="contentAlignment"></param>
		/// <param name="textColor"></param>
		private void DrawText(PaintEventArgs e, string text, ContentAlignment contentAlignment, Color textColor)
		{
			// The text area is the client area minus Padding, with no room set aside for the
			// image, so text and image can overlap.
			Rectangle textRegion = new Rectangle(this.Padding.Left, this.Padding.Top, this.Width - this.Padding.Horizontal, this.Height - this.Padding.Vertical);

			if (!string.IsNullOrEmpty(text))
			{
				using (Brush textBrush = new SolidBrush(this.ForeColor))
				using (StringFormat format = new StringFormat())
				{
					// WordBreak wraps long text inside textRegion. TextFormatFlags.Default is
					// zero, so OR-ing it adds nothing, and top or left alignment comes from
					// leaving out the vertical or horizontal flag.
					TextFormatFlags textFormatFlags = TextFormatFlags.WordBreak;
					switch (contentAlignment)
					{
						case ContentAlignment.BottomCenter:
							textFormatFlags |= TextFormatFlags.Bottom;
							textFormatFlags |= TextFormatFlags.HorizontalCenter;
							break;

						case ContentAlignment.BottomLeft:
							textFormatFlags |= TextFormatFlags.Bottom;
							textFormatFlags |= TextFormatFlags.Default;
							break;

						case ContentAlignment.BottomRight:
							textFormatFlags |= TextFormatFlags.Bottom;
							textFormatFlags |= TextFormatFlags.Right;
							break;

						case ContentAlignment.MiddleCenter:
							textFormatFlags |= TextFormatFlags.VerticalCenter;
							textFormatFlags |= TextFormatFlags.HorizontalCenter;
							break;

						case ContentAlignment.MiddleLeft:
							textFormatFlags |= TextFormatFlags.VerticalCenter;
							textFormatFlags |= TextFormatFlags.Default;
							break;

						case ContentAlignment.MiddleRight:
							textFormatFlags |= TextFormatFlags.VerticalCenter;
							textFormatFlags |= TextFormatFlags.Right;
							break;

						case ContentAlignment.TopCenter:
							textFormatFlags |= TextFormatFlags.Default;
							textFormatFlags |= TextFormatFlags.HorizontalCenter;
							break;

						case ContentAlignment.TopLeft:
							textFormatFlags |= TextFormatFlags.Default;
							textFormatFlags |= TextFormatFlags.Default;
							break;

						case ContentAlignment.TopRight:
							textFormatFlags |= TextFormatFlags.Default;
							textFormatFlags |= TextFormatFlags.Right;
							break;
					}
					// The color comes from the textColor argument, which OnPaint passes as
					// ForeColor.
					TextRenderer.DrawText(e.Graphics, text, this.Font, textRegion, textColor, textFormatFlags);
				}
			}
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Windows Forms Designer generated method; do not modify.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ApplicationModeButton
			// 
			this.Appearance = System.Windows.Forms.Appearance.Button;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
