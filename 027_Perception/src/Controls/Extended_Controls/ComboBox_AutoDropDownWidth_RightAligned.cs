using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
	/// <summary>
	/// The drop-down widens to fit its longest item text. When owner drawn, long items are cut from
	/// the left so their ends stay visible.
	/// </summary>
	public class ComboBox_AutoDropDownWidth_RightAligned : ComboBox
	{
		public ComboBox_AutoDropDownWidth_RightAligned() { }

		protected override void OnDropDown( EventArgs e )
		{
			// The width is recomputed on every opening, so it follows changes to the items and the
			// font.
			base.OnDropDown( e );

			// If you set DrawMode to "OwnerDrawVariable", the height of the drop-down can vary
			// and ItemHeight may be unreliable. See the reference for DropDownHeight for details.
			DropDownWidth = GetDropDownWidth( this );
		}

		/// <summary>
		/// Adds the scroll bar width when the items' total height reaches DropDownHeight. For
		/// example, 20 items of 15 px give 300, which is at least 106, so the scroll bar width is
		/// added.
		/// </summary>
		int GetDropDownWidth( ComboBox comboBox )
		{
			// Never narrower than the box itself.
			int maxWidth = comboBox.Width;
			foreach ( var item in comboBox.Items )
			{
				int itemWidth = TextRenderer.MeasureText( comboBox.GetItemText( item ), comboBox.Font ).Width;
				maxWidth = Math.Max( maxWidth, itemWidth );
			}

			// ItemHeight == Size of one item in the list
			int itemsInDropDown = comboBox.Items.Count * comboBox.ItemHeight;

			// comboBox.DropDownHeight == Height of the window
			if ( itemsInDropDown < comboBox.DropDownHeight )
				return maxWidth; // no scrollbar, then we're done

			// The drop-down will have a scrollbar.
			return maxWidth + SystemInformation.VerticalScrollBarWidth;
		}

		/// <summary>
		/// Runs only when DrawMode is an owner-draw mode.
		/// </summary>
		protected override void OnDrawItem( DrawItemEventArgs e )
		{
			base.OnDrawItem( e );
			// An index of -1 means there is no item to draw, and nothing is drawn.
			if ( e.Index >= 0 )
			{
				string text = Items[ e.Index ].ToString();
				e.DrawBackground();
				using ( StringFormat sf = new StringFormat() )
				{
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Center;
					using ( Brush bgBrush = new SolidBrush( e.ForeColor ) )
					{
						SizeF sz = e.Graphics.MeasureString( text, Font, int.MaxValue, sf );
						// Counts the characters to drop from the front, assuming equal character
						// widths and keeping two extra. For example, text of 200 px and 20
						// characters in 150 px bounds gives 50/200*20 = 5, minus 2, so drawing
						// starts at index 3. Text that fits gives a negative count, which is
						// clamped to 0.
						int firstI = Math.Max( ( (int)( ( sz.Width - e.Bounds.Width ) / sz.Width * text.Length ) - 2 ), 0 );
						e.Graphics.DrawString(
							text.Substring( firstI ),
							Font,
							bgBrush,
							e.Bounds,
							sf );
					}
				}
			}
		}
	}
}
