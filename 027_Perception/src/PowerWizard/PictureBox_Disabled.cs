/*
 * A PictureBox that shows a greyed copy of its EnabledImage while disabled. Setting EnabledImage
 * disposes the previous grey bitmap, draws a new one over the current BackColor, and shows
 * whichever image matches Enabled; later Enabled changes swap between the two.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
	internal class PictureBox_Disabled : PictureBox
	{
		private Image _enabledImage;
		private Image _disabledImage;

		public Image EnabledImage
		{
			get
			{
				return _enabledImage;
			}

			set
			{
				_enabledImage = value;

				if (_disabledImage != null)
				{
					_disabledImage.Dispose();
					_disabledImage = null;
				}

				if (_enabledImage != null)
				{
					_disabledImage = new Bitmap(_enabledImage.Width, _enabledImage.Height);
					using (Graphics g = Graphics.FromImage(_disabledImage))
						ControlPaint.DrawImageDisabled(g, _enabledImage, 0, 0, BackColor);
				}

				if (Enabled)
					Image = _enabledImage;
				else
					Image = _disabledImage;
			}
		}

		/// <summary>
		/// Only the enabled image is reassigned here; a disabled box keeps whatever Image the
		/// setter chose.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);
			if (Enabled)
				Image = _enabledImage;
		}

		protected override void OnEnabledChanged(System.EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (Enabled)
				Image = _enabledImage;
			else
				Image = _disabledImage;
		}
	}
}
