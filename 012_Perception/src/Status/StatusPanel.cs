/*
 * Abstract base for status panels. It paints a bordered box with a header band above a status
 * band, each with centred text that is trimmed with an ellipsis when it does not fit. Each
 * property setter replaces empty input with a default, and the text and LED setters return early
 * when the value is unchanged. A change invalidates only the affected rectangle through
 * InvokeOnUI, and a change of status text or tooltip status also raises StatusChanged on the UI
 * thread. LED images come from one image strip shared by all instances. Subclasses provide
 * Initialize, which the host calls after creating the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Perception;
using Perception.Common.ExtensionMethods;
using Perception.Interfaces.Help;
using Perception.Status.Enumerations;

namespace Perception.Status
{
	internal abstract partial class StatusPanel : UserControl, Perception.Status.Interfaces.IStatusPanel, Perception.Interfaces.Help.IPerceptionHelp
	{
		#region Public Status Event Handler members

		/// <summary>
		/// Raised through FireStatusChanged when the status text changes (only once the handle
		/// exists) or when the tooltip status text changes.
		/// </summary>
		public event EventHandler StatusChanged;

		#endregion

		#region Public ToolTip Status properties

		/// <summary>
		/// An empty or null override falls back to the header text, so the tooltip header tracks
		/// HeaderText until an override is set.
		/// </summary>
		public virtual string ToolTipHeaderText
		{
			get
			{
				if(!string.IsNullOrEmpty(this.m_strToolTipHeader)) return this.m_strToolTipHeader;
				return this.m_strHeader;
			}
			set
			{
				this.m_strToolTipHeader = value;
			}
		}

		/// <summary>
		/// The setter stores empty input as null, so the getter falls back to the live status text.
		/// </summary>
		public virtual string ToolTipStatusText
		{
			#region Get

			get
			{
				if(!string.IsNullOrEmpty(this.m_strToolTipStatus)) return this.m_strToolTipStatus;
				return this.m_strStatus;
			}

			#endregion

			#region Set

			set
			{
				this.SetToolTipStatusText(value);
			}

			#endregion
		}

		#endregion

		#region Public Header properties

		public string HeaderText
		{
			get
			{
				return this.m_strHeader;
			}
			set
			{
				this.SetHeaderText(value);
			}
		}

		/// <summary>
		/// Color.Empty resets the value to the default; any other colour, including Transparent, is
		/// stored as given.
		/// </summary>
		public virtual Color HeaderBackColor
		{
			get
			{
				return this.m_clrHeaderBack;
			}
			set
			{
				if(value.IsEmpty) this.m_clrHeaderBack = DefaultHeaderBackColor;
				else this.m_clrHeaderBack = value;
			}
		}

		public virtual Color HeaderFrontColor
		{
			get
			{
				return this.m_clrHeaderFront;
			}
			set
			{
				if(value.IsEmpty) this.m_clrHeaderFront = DefaultHeaderFrontColor;
				else this.m_clrHeaderFront = value;
			}
		}

		/// <summary>
		/// A null font resets the value to the shared static default font.
		/// </summary>
		public virtual Font HeaderFont
		{
			get
			{
				return this.m_fntHeader;
			}
			set
			{
				if(value == null) this.m_fntHeader = DefaultHeaderFont;
				else this.m_fntHeader = value;
			}
		}

		#endregion

		#region Public Status properties

		public string StatusText
		{
			get
			{
				return this.m_strStatus;
			}
			set
			{
				this.SetStatusText(value);
			}
		}

		public virtual Color StatusBackColor
		{
			get
			{
				return this.m_clrStatusBack;
			}
			set
			{
				if(value.IsEmpty) this.m_clrStatusBack = DefaultStatusBackColor;
				else this.m_clrStatusBack = value;
			}
		}

		public virtual Color StatusFrontColor
		{
			get
			{
				return this.m_clrStatusFront;
			}
			set
			{
				if(value.IsEmpty) this.m_clrStatusFront = DefaultStatusFrontColor;
				else this.m_clrStatusFront = value;
			}
		}

		public virtual Font StatusFont
		{
			get
			{
				return this.m_fntStatus;
			}
			set
			{
				if(value == null) this.m_fntStatus = DefaultStatusFont;
				else this.m_fntStatus = value;
			}
		}
		
		#endregion

		#region Public Indicator properties

		/// <summary>
		/// The value may combine several LEDs with bitwise OR; setting it goes through
		/// SetActiveLed.
		/// </summary>
		public Leds ActiveLed
		{
			get
			{
				return this.m_ActiveLed;
			}
			set
			{
				this.SetActiveLed(value);
			}
		}

		public virtual Color IndicatorBackColor
		{
			get
			{
				return this.m_clrIndicatorBack;
			}
			set
			{
				if(value.IsEmpty) this.m_clrIndicatorBack = DefaultIndicatorBackColor;
				else this.m_clrIndicatorBack = value;
			}
		}

		#endregion

		#region Public Border properties

		/// <summary>
		/// Unlike the other colours, an empty value is stored as given rather than being replaced
		/// by a default.
		/// </summary>
		public virtual Color BorderColor
		{
			get
			{
				return this.m_clrBorder;
			}
			set
			{
				this.m_clrBorder = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// InitializeComponent runs first because the band rectangles are computed from the
		/// designer size. They are computed only here, so a later resize does not move them.
		/// </summary>
		public StatusPanel()
		{
			this.InitializeComponent();
			this.DoubleBuffered = true;

			//defaults
			this.m_clrBorder = DefaultBorderColor;
			this.m_clrHeaderBack = DefaultHeaderBackColor;
			this.m_clrHeaderFront = DefaultHeaderFrontColor;
			this.m_clrStatusBack = DefaultStatusBackColor;
			this.m_clrStatusFront = DefaultStatusFrontColor;
			this.m_clrIndicatorBack = DefaultIndicatorBackColor;
			this.m_fntHeader = DefaultHeaderFont;
			this.m_fntStatus = DefaultStatusFont;

			this.m_strHeader = StatusPanelResources.IDS_DEFAULT_HEADER;
			this.m_strStatus = StatusPanelResources.IDS_DEFAULT_STATUS;
			this.m_ActiveLed = Leds.None;



			//create image list
			if(StatusPanel.s_imlLeds == null)
			{
				StatusPanel.s_imlLeds = new ImageList();
				StatusPanel.s_imlLeds.ImageSize = new Size(30, 26);
				StatusPanel.s_imlLeds.ColorDepth = ColorDepth.Depth32Bit;
				// AddStrip cuts the bitmap into 30x26 images from left to right.
				StatusPanel.s_imlLeds.Images.AddStrip(StatusPanelResources.StatusLEDS_30x26);
			}


			//calculate positions
			int margin = 2;						//outer margin
			int gap = 1;

			// With the designer's 150x57 size: rectHeight = 57-2-2-1 = 52, remainder 0, so each
			// band is 26 high and 146 wide; the header sits at (2,2) and the status band at
			// (2,29). At height 58 the odd pixel goes to the status band (26 and 27).
			int rectHeight = this.Height - margin - margin - gap;
			int remainder = rectHeight % 2;		//make up for rounding
			int rectWidth = this.Width - margin - margin;
			int topHeight = rectHeight / 2;
			int btmHeight = topHeight + remainder;

			this.m_rectHeader = new Rectangle(margin, margin, rectWidth, topHeight);
			this.m_rectStatus = new Rectangle(margin, margin + topHeight + 1, rectWidth, btmHeight);
		}

		#endregion

		#region Painting

		/// <summary>
		/// All three parts are drawn whenever the clip rectangle lies inside DisplayRectangle, and
		/// the Graphics clip limits output to the invalidated area. A clip reaching outside
		/// DisplayRectangle draws nothing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			//draw border if needed
			if(this.DisplayRectangle.Contains(e.ClipRectangle))
				this.DrawBorder(e);

			//draw header if needed
			if(this.DisplayRectangle.Contains(e.ClipRectangle))
				this.DrawHeader(e, this.m_rectHeader);

			//draw status if needed
			if(this.DisplayRectangle.Contains(e.ClipRectangle))
				this.DrawStatus(e, this.m_rectStatus);
		}
		
		/// <summary>
		/// A 1-pixel solid line in the border colour is drawn on all four sides of
		/// DisplayRectangle.
		/// </summary>
		protected virtual void DrawBorder(PaintEventArgs Pea)
		{
			ControlPaint.DrawBorder(Pea.Graphics, this.DisplayRectangle,
				this.m_clrBorder, 1, ButtonBorderStyle.Solid,
				this.m_clrBorder, 1, ButtonBorderStyle.Solid,
				this.m_clrBorder, 1, ButtonBorderStyle.Solid,
				this.m_clrBorder, 1, ButtonBorderStyle.Solid);
		}

		protected virtual void DrawHeader(PaintEventArgs Pea, Rectangle Rectangle)
		{
			//draw background
			Brush brushBack = new SolidBrush(this.m_clrHeaderBack);
			Pea.Graphics.FillRectangle(brushBack, Rectangle);
			brushBack.Dispose();

			//draw text
			this.DrawText(Pea.Graphics, this.m_strHeader, this.m_fntHeader, Rectangle, this.m_clrHeaderFront);
		}

		protected virtual void DrawStatus(PaintEventArgs Pea, Rectangle Rectangle)
		{
			//draw background
			Brush brushBack = new SolidBrush(this.m_clrStatusBack);
			Pea.Graphics.FillRectangle(brushBack, this.m_rectStatus);
			brushBack.Dispose();

			//draw text
			this.DrawText(Pea.Graphics, this.m_strStatus, this.m_fntStatus, Rectangle, this.m_clrStatusFront);
		}

		/// <summary>
		/// The image index assumes None comes first in the enum's value order and that the strip
		/// holds two images per LED, unlit at even indices and lit at odd ones. For example, the
		/// LED at i = 2 that is lit uses image (1*2)+1 = 3, drawn one image width right of
		/// Rectangle.Left.
		/// </summary>
		protected virtual void DrawIndicator(PaintEventArgs Pea, Rectangle Rectangle)
		{
			//draw background
			Brush brushBack = new SolidBrush(this.m_clrIndicatorBack);
			Pea.Graphics.FillRectangle(brushBack, Rectangle);
			brushBack.Dispose();

			//draw leds
			Leds[] allLeds = Enum.GetValues(typeof(Leds)) as Leds[];
			for(int i = 0; i < allLeds.Length; i++)
			{
				Leds led = allLeds[i];
				if(led == Perception.Status.Enumerations.Leds.None)
					continue;

				bool isOn = ((led & this.m_ActiveLed) == led);
				int index = ((i - 1) * 2) + (isOn ? 1 : 0);

				Image imgLed = StatusPanel.s_imlLeds.Images[index];
				PointF ptLeft = new PointF(Rectangle.Left + (imgLed.Width * (i - 1)), Rectangle.Top);
				Pea.Graphics.DrawImage(imgLed, ptLeft);
				imgLed.Dispose();
			}
		}

		/// <summary>
		/// The text is measured in a box 2 pixels shorter than the target rectangle, then centred
		/// on its measured size and raised 2 pixels. If not every character fits, the first
		/// charsFitted characters are drawn followed by "...". For example, 20 characters with 12
		/// fitting becomes 12 characters plus the ellipsis. The StringFormat only affects
		/// measuring, because the text is drawn at a point.
		/// </summary>
		protected void DrawText(Graphics Gfx, string Text, Font Font, Rectangle Location, Color Color)
		{
			//alignment
			StringFormat strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Center;
			strFormat.LineAlignment = StringAlignment.Center;
			strFormat.Trimming = StringTrimming.EllipsisCharacter;

			//measure text
			int charsFitted, linesFitted;
			SizeF strSize = Gfx.MeasureString(Text, Font, Location.Size - new Size(0, 2), strFormat, out charsFitted, out linesFitted);

			//position text inside rect.
			PointF ptLocation = new PointF
				(
					Location.Left + (Location.Width - strSize.Width) / 2,
					Location.Top + (Location.Height - strSize.Height) / 2 - 2
				);


			//modify the actual text shown to account for fade-out (otherwise, partial glyphs will appear)
			string displayText = Text;
			if(charsFitted != Text.Length)
				displayText = string.Format("{0}...", Text.Substring(0, charsFitted));


			//draw the shown text
			Brush brushText = new SolidBrush(Color);
			Gfx.DrawString(displayText, Font, brushText, ptLocation);
			brushText.Dispose();
			strFormat.Dispose();
		}

		#endregion

		#region Update Control State

		/// <summary>
		/// Empty or null input becomes the default header. Unlike the status path, there is no
		/// handle check here and no StatusChanged event.
		/// </summary>
		private void SetHeaderText(string Header)
		{
			//default text
			if(string.IsNullOrEmpty(Header))
				Header = StatusPanelResources.IDS_DEFAULT_HEADER;

			//header changed?
			if(this.m_strHeader == Header)
				return;

			//update text
			this.m_strHeader = Header;

			//invalidate header rectangle
			this.InvokeOnUI(
				new Action(() =>
				{
					this.InvalidateHeaderRectangle();
				}));
			
		}

		private void InvalidateHeaderRectangle()
		{
			this.Invalidate(this.m_rectHeader);
		}
		
		private void InvalidateStatusRectangle()
		{
			this.Invalidate(this.m_rectStatus);
		}

		/// <summary>
		/// The new text is stored even before the handle exists. In that case invalidation and
		/// StatusChanged are both skipped, and StatusBarControl.OnHandleCreated replays the status
		/// later.
		/// </summary>
		private void SetStatusText(string Status)
		{
			//default text
			if(string.IsNullOrEmpty(Status))
				Status = StatusPanelResources.IDS_DEFAULT_STATUS;

			//status changed?
			if(this.m_strStatus == Status)
				return;

			//update text
			this.m_strStatus = Status;


			if(!this.IsHandleCreated)
				return;

						
			//invalidate status rectangle
			this.InvokeOnUI(
				new Action(() =>
				{
					this.InvalidateStatusRectangle();
				}));

			
			//tell world
			this.FireStatusChanged();
		}

		/// <summary>
		/// Follows the same pattern as SetStatusText, but no StatusChanged is raised for an LED
		/// change.
		/// </summary>
		private void SetActiveLed(Leds Led)
		{
			//status changed?
			if(this.m_ActiveLed == Led)
				return;

			 
			//update led
			this.m_ActiveLed = Led;

			//is active?
			if(!this.IsHandleCreated)
				return;


			//invalidate indicator rectangle
			this.InvokeOnUI(
				new Action(() =>
				{
					this.InvalidateIndicatorRectangle();
				}));
		}

		private void InvalidateIndicatorRectangle()
		{
			this.Invalidate(this.m_rectIndicator);
		}

		/// <summary>
		/// Empty input becomes null, clearing the override, and the event fires only when the
		/// stored override actually changes. There is no handle check here.
		/// </summary>
		private void SetToolTipStatusText(string Status)
		{
			string getStatus = string.IsNullOrEmpty(Status) ? null : Status;
			if(getStatus != this.m_strToolTipStatus)
			{
				this.m_strToolTipStatus = getStatus;
				this.FireStatusChanged();
			}
		}

		/// <summary>
		/// The null check runs inside the UI-thread action, so it sees the subscribers present when
		/// the action runs.
		/// </summary>
		private void FireStatusChanged()
		{
			this.InvokeOnUI(
				new Action(() =>
				{
					if(this.StatusChanged != null)
						this.StatusChanged(this, EventArgs.Empty);
				}));
		}
		
		#endregion

		#region Private function members

		/// <summary>
		/// Constructing a FontFamily probes whether Name is installed. If it throws, the failure is
		/// reported and the Backup family is used instead. Both constructors measure Size in
		/// points.
		/// </summary>
		protected static Font GetFont(string Name, FontFamily Backup, float Size, FontStyle Style)
		{
			bool nameIsValid = false;
			try
			{
				FontFamily family = new FontFamily(Name);
				nameIsValid = true;

				family.Dispose();
			}
			catch(Exception ex)
			{
				Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				nameIsValid = false;
			}

			Font fnt = null;
			if(nameIsValid)
				fnt = new Font(Name, Size, Style, GraphicsUnit.Point);
			else
				fnt = new Font(Backup, Size, Style);


			return fnt;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}
		
		#endregion



		#region Default Property
		
		/// <summary>
		/// These defaults are created once when the class is initialized and shared by every panel.
		/// Setting a colour to empty or a font to null restores them.
		/// </summary>
		public static readonly Color		DefaultBorderColor = Color.FromArgb(138, 134, 122);
		public static readonly Color		DefaultHeaderBackColor = Color.FromArgb(103, 153, 188);
		public static readonly Color		DefaultHeaderFrontColor = Color.FromArgb(255, 255, 0);
		public static readonly Color		DefaultStatusBackColor = Color.White;
		public static readonly Color		DefaultStatusFrontColor = Color.Black;
		public static readonly Color		DefaultIndicatorBackColor = Color.Black;
		public static readonly Font			DefaultHeaderFont = StatusPanel.GetFont("Arial Narrow", FontFamily.GenericSansSerif, 14, FontStyle.Bold);
		public static readonly Font			DefaultStatusFont = StatusPanel.GetFont("Arial Narrow", FontFamily.GenericSansSerif, 14, FontStyle.Bold);

		#endregion

		#region Private instance variables

		//image list
		private static ImageList s_imlLeds = null;

		//colours
		private Color m_clrHeaderBack = Color.Transparent;
		private Color m_clrHeaderFront = Color.Transparent;
		private Color m_clrStatusBack = Color.Transparent;
		private Color m_clrStatusFront = Color.Transparent;
		private Color m_clrIndicatorBack = Color.Transparent;
		private Color m_clrBorder;

		//fonts
		private Font m_fntHeader;
		private Font m_fntStatus;

		//rectangles
		private Rectangle m_rectHeader = Rectangle.Empty;
		private Rectangle m_rectStatus = Rectangle.Empty;
		private Rectangle m_rectIndicator = Rectangle.Empty;

		//text
		private string m_strHeader;
		private string m_strStatus;
		private string m_strToolTipHeader;
		private string m_strToolTipStatus;

		//leds
		private Leds m_ActiveLed = Leds.None;
		
		#endregion
		
		#region IPerceptionHelp Members

		HelpTopicType IPerceptionHelp.HelpTopic
		{
			get { return Perception.Interfaces.Help.HelpTopicType.StatusControl; }
		}

		#endregion


		#region Delegates

		private delegate void InvalidateDelegate(Rectangle Rect);

		#endregion

		#region Panel-Specified Functions

		/// <summary>
		/// StatusBarControl calls this with GlobalManager.Instance after creating the control;
		/// AcquisitionPanel treats null as design mode.
		/// </summary>
		public abstract void Initialize(GlobalManager IProgram);

		#endregion
	}
}
