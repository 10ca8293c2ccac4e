/*
 * Holds the saved setup of one harmonic analysis display and raises NotifyPropertyChanged for each
 * change, exposing its values only through explicit IHADisplaySetup members. GetObjectData writes
 * the settings under fixed key names and the serialization constructor reads them back, so a
 * missing key leaves the field initializer value. WPF colours and grid lengths are stored as
 * strings, and the Y axis setup is stored inside it as its own serializable object. A display
 * named in LinkedDisplay is looked up through the program's component manager, and its layout's
 * Changed event is followed so that the page background and pane grid colours are copied into the
 * chart colours. That link is made by the LinkedDisplay setter or by OnDeserialization after
 * loading, and DisposeInternal removes it.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;

using Perception.Core.Serialization;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.Win32;
using TimeView;

namespace Perception.HarmonicAnalysis.Data.Model
  {
  internal partial class DisplaySetupDataModel : Core.Property.PropertyChanged, IHADisplaySetup, ISerializable, IDeserializationCallback
    {
    #region Privates
    private int _nSelectedOrder;
    private int _nStartOrder;
    private bool _informationWindowCollapsed = false;
    private DisplayYAxisSetupDataModel _YScaleDataModel;
    private RestrictionsType _restrictionsType;
    private string _strDisplayName = "Harmonic Display";
    private HADisplayStyle _displayStyle = HADisplayStyle.BarChartAndTableRight;
    private int _nOrdersToDisplay = 10;
    private HAAcquisitionView _acquisitionView = HAAcquisitionView.SwitchToLive;
    private HAControlAreaStyle _controlAreaStyle = HAControlAreaStyle.AllControls;
    /// <summary>
    /// Table and bar grid lengths all start at one star; the TableWidth/TableHeight and
    /// BarChartWidth/BarChartHeight getters hand out these stored values only when the display
    /// style has the matching split flag.
    /// </summary>
    private GridLength _tableWidth = new GridLength(1, GridUnitType.Star);
    private GridLength _tableHeight = new GridLength(1, GridUnitType.Star);
    private GridLength _barWidth = new GridLength(1, GridUnitType.Star);
    private GridLength _barHeight = new GridLength(1, GridUnitType.Star);
    /// <summary>
    /// Kept and serialized as a System.Drawing.Color, unlike the WPF chart colours, so it is
    /// written to the stream as an object rather than as a hex string.
    /// </summary>
    private System.Drawing.Color _frameCursorColor = System.Drawing.Color.FromArgb(0, 6, 250);

    #endregion Privates

    #region Serialization names
    /// <summary>
    /// Key names in the serialization stream; renaming one means a value saved under the old key is
    /// no longer found and the field keeps its default. Several setters also pass these constants
    /// to NotifyPropertyChanged, where they match the interface property names.
    /// </summary>
    private const string  c_strDisplayName = "DisplayName";
    private const string c_DisplayStyle= "DisplayStyle";
    private const string c_nStartOrder = "StartOrder";
    private const string c_nOrdersToDisplay  = "NumberOfOrdersToDisplay";
    private const string c_nSelectedOrder = "SelectedOrder";
    private const string c_SwitchToLiveView = "SwitchToLiveView";
    private const string c_ControlAreaStyle = "ControlAreaStyle";
    private const string c_ChartBackgroundColor = "ChartBackgroundColor";
    private const string c_ShowChartGrid = "ShowChartGrid";
    private const string c_ChartGridColor = "ChartGridColor";
    private const string c_InformationWindowCollapsed = "InformationWindowCollapsed";
    private const string c_TableWidth = "TableWidth";
    private const string c_TableHeight = "TableHeight";
    private const string c_BarWidth = "BarWidth";
    private const string c_BarHeight = "BarHeight";
    private const string c_YScaleDataModel = "YScaleDataModel";
    private const string c_strLinkedDisplay = "LinkedDisplay";
    private const string c_RestrictionsType = "RestrictionsType";
    private const string c_ShowFundamentalBar = "ShowFundamentalBar";
    private const string c_FrameCusrorColor = "FrameCusrorColor";
    #endregion

    #region constructor/destructor
    public DisplaySetupDataModel()
      {
      // A new setup always owns a Y axis model, so YScale does not return null; the
      // deserialization constructor follows the same rule.
      this._YScaleDataModel = new DisplayYAxisSetupDataModel();
      }

    protected override void DisposeInternal(bool disposing)
      {
      // Passing null unsubscribes from the linked layout's Changed event and drops the layout
      // reference, so a disposed setup stops reacting to layout changes.
      if (disposing)
        {
        // clear LinkedDisplay information
        SyncLinkedDisplay(null);        
        }

      base.DisposeInternal(disposing);
      }

    #region ISerialization
    /// <summary>
    /// Each read passes the current field value as its default, and field initializers have already
    /// run, so a stream without a given key leaves the initializer value in place. Enums are stored
    /// as ints and cast back.
    /// </summary>
    public DisplaySetupDataModel(SerializationInfo info, StreamingContext context)
      {
      this._strDisplayName =      SerializationHelper.GetValue<string>(info, c_strDisplayName, this._strDisplayName);
      this._displayStyle=         (HADisplayStyle)SerializationHelper.GetValue<int>(info, c_DisplayStyle, (int)this._displayStyle);
      this._nStartOrder =         SerializationHelper.GetValue<int>(info, c_nStartOrder, this._nStartOrder);
      this._nOrdersToDisplay =    SerializationHelper.GetValue<int>(info, c_nOrdersToDisplay, this._nOrdersToDisplay);
      this._nSelectedOrder =      SerializationHelper.GetValue<int>(info, c_nSelectedOrder, this._nSelectedOrder);
      this._acquisitionView =     (HAAcquisitionView)SerializationHelper.GetValue<int>(info, c_SwitchToLiveView, (int)this._acquisitionView);  
      this._controlAreaStyle =    (HAControlAreaStyle)SerializationHelper.GetValue<int>(info, c_ControlAreaStyle, (int)this._controlAreaStyle);
      // Colours come back as the text written by Color.ToString(), normally "#AARRGGBB", and
      // ColorFromString parses them.
      this._chartBackgroundColor = ColorFromString ( SerializationHelper.GetValue<string>(info, c_ChartBackgroundColor, _chartBackgroundColor.ToString()));
      this._showChartGrid        = SerializationHelper.GetValue<bool>(info, c_ShowChartGrid, this._showChartGrid);
      this._chartGridColor       = ColorFromString (SerializationHelper.GetValue<string>(info, c_ChartGridColor, _chartGridColor.ToString()));
      this._informationWindowCollapsed = SerializationHelper.GetValue<bool>(info, c_InformationWindowCollapsed, this._informationWindowCollapsed);
      // Only the name is restored here; subscribing to that display's layout waits for
      // OnDeserialization.
      this._linkedDisplay        = SerializationHelper.GetValue<string>(info, c_strLinkedDisplay, this._linkedDisplay);
      this._restrictionsType     = (RestrictionsType) SerializationHelper.GetValue<int>(info, c_RestrictionsType, (int) this._restrictionsType);
      this._showFundamentalBar   = SerializationHelper.GetValue<bool>(info, c_ShowFundamentalBar, this._showFundamentalBar);
      this._frameCursorColor     = SerializationHelper.GetValue<System.Drawing.Color>(info, c_FrameCusrorColor, this._frameCursorColor);
      // convert GridLength string to GridLength
      var cnv = new GridLengthConverter();
      // An absent or empty string keeps the one-star default; otherwise the invariant-culture text
      // written by GetObjectData, such as "1*" or "250", is converted back to a GridLength.
      string holder;
      holder = SerializationHelper.GetValue<string>(info, c_TableWidth, string.Empty);
      if (!string.IsNullOrEmpty(holder))
        this._tableWidth = (GridLength)cnv.ConvertFromInvariantString(holder);
      
      holder = SerializationHelper.GetValue<string>(info, c_TableHeight, string.Empty);
      if (!string.IsNullOrEmpty(holder))
        this._tableHeight = (GridLength)cnv.ConvertFromInvariantString(holder);
      
      holder = SerializationHelper.GetValue<string>(info, c_BarWidth, string.Empty);
      if (!string.IsNullOrEmpty(holder))
        this._barWidth = (GridLength)cnv.ConvertFromInvariantString(holder);
      
      holder = SerializationHelper.GetValue<string>(info, c_BarHeight, string.Empty);
      if (!string.IsNullOrEmpty(holder))
        this._barHeight = (GridLength)cnv.ConvertFromInvariantString(holder);

      // The Y axis model is rebuilt by its own serialization constructor; if the key is missing, a
      // new model with default settings is created so YScale stays non-null.
      this._YScaleDataModel = SerializationHelper.GetValue<DisplayYAxisSetupDataModel>(info, c_YScaleDataModel, null);
      if(_YScaleDataModel ==null)
        this._YScaleDataModel = new DisplayYAxisSetupDataModel();

      }

    // Can't use the default implementation.
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
      {
      // Writes every key the serialization constructor reads, with the same type for each: enums
      // as ints, WPF colours as strings and the frame cursor colour as a System.Drawing.Color.
      info.AddValue(c_strDisplayName, _strDisplayName);
      info.AddValue(c_DisplayStyle, (int) _displayStyle);
      info.AddValue(c_nStartOrder, _nStartOrder);
      info.AddValue(c_nOrdersToDisplay, _nOrdersToDisplay);
      info.AddValue(c_nSelectedOrder, _nSelectedOrder);
      info.AddValue(c_SwitchToLiveView, (int) _acquisitionView);
      info.AddValue(c_ControlAreaStyle, (int) _controlAreaStyle);
      info.AddValue(c_ChartBackgroundColor, _chartBackgroundColor.ToString());
      info.AddValue(c_ShowChartGrid, _showChartGrid);
      info.AddValue(c_ChartGridColor, _chartGridColor.ToString());
      info.AddValue(c_InformationWindowCollapsed, _informationWindowCollapsed);
      info.AddValue(c_strLinkedDisplay ,_linkedDisplay);
      info.AddValue(c_RestrictionsType , (int) _restrictionsType);
      info.AddValue(c_ShowFundamentalBar, _showFundamentalBar);
      info.AddValue(c_FrameCusrorColor, _frameCursorColor);

      // let .NET conver this a string to store
      var cnv = new GridLengthConverter();
      // GridLength is converted with the invariant culture, so stored text such as "2*" or "Auto"
      // parses the same under any machine locale.
      info.AddValue(c_TableWidth, cnv.ConvertToInvariantString(_tableWidth));
      info.AddValue(c_TableHeight, cnv.ConvertToInvariantString(_tableHeight));
      info.AddValue(c_BarWidth, cnv.ConvertToInvariantString(_barWidth));
      info.AddValue(c_BarHeight, cnv.ConvertToInvariantString(_barHeight));

      // The Y axis model is written as its own ISerializable object under its own key.
      info.AddValue(c_YScaleDataModel, _YScaleDataModel);
      }

    /// <summary>
    /// Turns "#AARRGGBB" or "#RRGGBB" hex text into a WPF Color. Alpha is read from the first two
    /// digits only when eight characters remain after '#' is removed; otherwise it stays 255.
    /// Example: "#FF808080" gives a=255 and start=2, then r=g=b=0x80=128; "FF0000" gives a=255,
    /// r=255, g=0, b=0.
    /// </summary>
    public Color ColorFromString(string hex)
        {
          hex = hex.Replace("#", "");

          byte a = 255;
          byte r = 255;
          byte g = 255;
          byte b = 255;

          // start moves the RGB reads past the alpha pair when there is one.
          int start = 0;

          //handle ARGB strings (8 characters long)
          if (hex.Length == 8)
          {
              a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
              start = 2;
          }

          //convert RGB characters to bytes
          r = byte.Parse(hex.Substring(start, 2), System.Globalization.NumberStyles.HexNumber);
          g = byte.Parse(hex.Substring(start + 2, 2), System.Globalization.NumberStyles.HexNumber);
          b = byte.Parse(hex.Substring(start + 4, 2), System.Globalization.NumberStyles.HexNumber);

          return Color.FromArgb(a, r, g, b);                 
        }



      #endregion ISerialization
      #endregion constructor/destructor

      #region IHADisplaySetup propertie implementations


    /// <summary>
    /// As in the other setters, assigning an equal value returns early, so setting the same name
    /// twice raises only one change event.
    /// </summary>
    string IHADisplaySetup.HADisplayName
      {
      get { return _strDisplayName; }
      set
        {
        if (this._strDisplayName == value)
          return;

        this._strDisplayName = value;
        NotifyPropertyChanged(nameof(IHADisplaySetup.HADisplayName));
        }
      }

    string IHADisplaySetup.LinkedDisplay
      {
        get => this._linkedDisplay;
        // A new name is looked up as a time display and the layout subscription is rewired. A name
        // that GetDisplay cannot resolve just detaches from the previous layout. The name change
        // is announced before the sync, so listeners see it before any colour changes the sync
        // raises.
        set
        {
          if (this._linkedDisplay != value)
          {
            this._linkedDisplay = value;
            NotifyPropertyChanged(c_strLinkedDisplay);

            var linkedDisplay = this.GetDisplay(this._linkedDisplay);
            SyncLinkedDisplay(linkedDisplay);          
          }
        }
      }

    #region Display Setup

    HADisplayStyle IHADisplaySetup.DisplayStyle
      {
      get { return this._displayStyle; }
      set
        {
        if (this._displayStyle == value)
          return;

        this._displayStyle = value;
        NotifyPropertyChanged(c_DisplayStyle);
        }
      } 

    int  IHADisplaySetup.StartOrder
      {
      get { return this._nStartOrder; }
      set
        {
        if (this._nStartOrder == value)
          return;
  
        this._nStartOrder = value;
        NotifyPropertyChanged(c_nStartOrder);
        }
      }

    int IHADisplaySetup.NumberOfOrdersToDisplay
      {
      get { return this._nOrdersToDisplay; }
      set
        {
        if (this._nOrdersToDisplay == value)
          return;
  
        // Clamped to at least one, so 0 or -3 is stored as 1.
        this._nOrdersToDisplay = Math.Max(1,value);
        NotifyPropertyChanged(c_nOrdersToDisplay);
        }
      }

    int  IHADisplaySetup.SelectedOrder
      {
      get { return this._nSelectedOrder; }
      set
        {
        if (this._nSelectedOrder == value)
          return;

        this._nSelectedOrder = value;
        NotifyPropertyChanged(c_nSelectedOrder);
        }
      }

    HAAcquisitionView IHADisplaySetup.AcquisitionView
      {
      get { return this._acquisitionView; }
      set
        {
        if (this._acquisitionView == value)
          return;

        this._acquisitionView = value;
        // Announced under the interface property name, while the stream key for this value is
        // "SwitchToLiveView".
        NotifyPropertyChanged(nameof(IHADisplaySetup.AcquisitionView));
        }
      }

    HAControlAreaStyle IHADisplaySetup.ControlAreaStyle
      {
      get { return this._controlAreaStyle; }
      set
        {
        if (this._controlAreaStyle == value)
          return;

        this._controlAreaStyle = value;
        NotifyPropertyChanged(c_ControlAreaStyle);
        }
      }

    #endregion Display Setup

    #region chart setup

    Color IHADisplaySetup.ChartBackgroundColor
      {
      get { return this._chartBackgroundColor; }
      set
        {
        if (this._chartBackgroundColor == value)
          return;

        this._chartBackgroundColor = value;
        NotifyPropertyChanged(c_ChartBackgroundColor);
        }
      }

    bool IHADisplaySetup.ShowChartGrid
      {
      get { return this._showChartGrid; }
      set
        {
        if (this._showChartGrid == value)
          return;

        this._showChartGrid = value;
        NotifyPropertyChanged(c_ShowChartGrid);
        }
      }
    
    Color IHADisplaySetup.ChartGridColor
      {
      get { return this._chartGridColor; }
      set
        {
        if (this._chartGridColor == value)
          return;

        this._chartGridColor = value;
        NotifyPropertyChanged(c_ChartGridColor);
        }
      }

    #endregion chart setup

    bool IHADisplaySetup.InformationWindowCollapsed
      {
      get { return this._informationWindowCollapsed; }
      set
        {
        if (this._informationWindowCollapsed == value)
          return;

        this._informationWindowCollapsed = value;
        NotifyPropertyChanged(c_InformationWindowCollapsed);
        }
      }

    /// <summary>
    /// The table getters return this Auto size when the matching split flag is not set, so the
    /// table takes its natural size.
    /// </summary>
    private static GridLength _autoSize = new GridLength(0, GridUnitType.Auto);
    GridLength IHADisplaySetup.TableWidth
      {
      get
        { 
        // Worked case: with a style lacking VerticalSplit, TableWidth reads as Auto and
        // BarChartWidth as one star, whatever is stored. The stored widths are returned again once
        // VerticalSplit is set.
        if (this._displayStyle.HasFlag(HADisplayStyle.VerticalSplit) == true)
          return this._tableWidth;
        else
          return (_autoSize);
        }

      // Always stores and notifies, with no equality check, even while the getter reports Auto;
      // the stored value is the one that gets serialized.
      set
        {
        this._tableWidth = value;
        NotifyPropertyChanged(c_TableWidth);
        }
      }
    GridLength IHADisplaySetup.TableHeight
      {
      get
        { 
        if (this._displayStyle.HasFlag(HADisplayStyle.HorizontalSplit) == true)
          return this._tableHeight;
        else
          return (_autoSize);
        }

      set
        {
        this._tableHeight = value;
        NotifyPropertyChanged(c_TableHeight);
        }
      }
    /// <summary>
    /// The bar chart getters return this one-star size when the display is not split, so the bar
    /// fills the remaining space.
    /// </summary>
    private static GridLength _starSize = new GridLength(1, GridUnitType.Star); 
    GridLength IHADisplaySetup.BarChartWidth
      {
      get
        { 
        if (this._displayStyle.HasFlag(HADisplayStyle.VerticalSplit) == true)
          return this._barWidth;
        else
          return (_starSize);
        }

      set
        {
        this._barWidth = value;
        NotifyPropertyChanged(nameof(IHADisplaySetup.BarChartWidth));
        }
      }
    GridLength IHADisplaySetup.BarChartHeight
      {
      get
        { 
        if (this._displayStyle.HasFlag(HADisplayStyle.HorizontalSplit) == true)
          return this._barHeight;
        else
          return (_starSize);
        }

      set
        {
        this._barHeight = value;
        NotifyPropertyChanged(nameof(IHADisplaySetup.BarChartHeight));
        }
      }

    /// <summary>
    /// Returns the owned Y axis model itself; that model raises its change events on its own
    /// object, not on this one.
    /// </summary>
    IHADisplayYAxisSetup IHADisplaySetup.YScale => this._YScaleDataModel;


    RestrictionsType IHADisplaySetup.Restictions
      {
      get { return this._restrictionsType; }
      set 
        {
        if (this._restrictionsType == value)
          return;

        this._restrictionsType = value;
        NotifyPropertyChanged(nameof(IHADisplaySetup.Restictions)); 
        }
      }
 

    bool IHADisplaySetup.ShowFundamentalBar
      {
      get { return this._showFundamentalBar; }
      set
      {
        if (this._showFundamentalBar == value)
          return;

        this._showFundamentalBar = value;
        NotifyPropertyChanged(c_ShowFundamentalBar);
      }
      }

    System.Drawing.Color IHADisplaySetup.FrameCursorColor
      {
      get { return this._frameCursorColor; }
      set
        {
        if (this._frameCursorColor == value)
          return;

        this._frameCursorColor = value;
        NotifyPropertyChanged(nameof(IHADisplaySetup.FrameCursorColor));
        }
      }

    #endregion IHADisplaySetup

    #region linked display handlers
    // synchorizied the display style when monitoring a real time display
    private Color _chartBackgroundColor = Colors.Black;
    string _linkedDisplay = string.Empty;
    private bool _showChartGrid = true;
    private Color _chartGridColor = Colors.Gray;
    private DLayout _linkedDisplayLayout;
    private bool _showFundamentalBar = true;

    /// <summary>
    /// Handles the linked layout's Changed event. Only three cases resync both chart colours: the
    /// whole layout being set, a page change whose mask includes PAGE_COLOR, and a pane change
    /// whose mask includes PANE_GRIDCOLOR. Every other source or mask is ignored.
    /// </summary>
    private void _linkedDisplayLayout_Changed(object iDispOrigin, LayoutEventSourceType source, LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, EventChangedMask lParam3)
      {
      try
        {
        switch (source)
          {
          case LayoutEventSourceType.LES_Layout:
            {
            var dirty = false;
            if (Changed == LayoutEventChangedType.LYT_SETLAYOUT)
              dirty = true;

            if (dirty)
              this.SyncLinkedDisplayProperties(this._linkedDisplayLayout);
            }
            break;

          case LayoutEventSourceType.LES_Page:
            {
            var dirty = false;
            // The mask is a bit field, so a page event that carries other change bits along with
            // the colour bit still triggers the resync.
            if ((lParam3 & EventChangedMask.PAGE_COLOR) == EventChangedMask.PAGE_COLOR)
              dirty = true;

            if (dirty)
              this.SyncLinkedDisplayProperties(this._linkedDisplayLayout);
            }
            break;

          case LayoutEventSourceType.LES_Pane:
            {
            var dirty = false;
            if ((lParam3 & EventChangedMask.PANE_GRIDCOLOR) == EventChangedMask.PANE_GRIDCOLOR)
              dirty = true;

            if (dirty)
              this.SyncLinkedDisplayProperties(this._linkedDisplayLayout);
            }
            break;

          default:
            break;
          }
        }
      catch (Exception e)
        {
        // Exceptions are reported through PERC_ASSERT_FAILURE_EXCEPTION and are not rethrown out
        // of this handler.
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
        }
      }

    /// <summary>
    /// Follows the layout of the linked display (null: none): its layout events resync the chart
    /// colours, which are taken over at once.
    /// </summary>
    private void SyncLinkedDisplay(TimeDisplayLib.ITimeDisplay linkedDisplay)
      {
      // Detaches from the previous layout first, so after relinking the handler is subscribed only
      // to the new layout.
      if (this._linkedDisplayLayout != null)
        this._linkedDisplayLayout.Changed -= this._linkedDisplayLayout_Changed;

      // A null display, or one with no layout, leaves _linkedDisplayLayout null; that is how
      // passing null unlinks.
      this._linkedDisplayLayout = linkedDisplay?.Layout;
      if (this._linkedDisplayLayout == null)
        return;

      this._linkedDisplayLayout.Changed += this._linkedDisplayLayout_Changed;
      // Copies the colours now rather than waiting for the next layout event.
      this.SyncLinkedDisplayProperties(this._linkedDisplayLayout);
      }

    /// <summary>
    /// Copies the page background and pane grid colours through the interface setters, so each real
    /// change raises PropertyChanged and an equal colour raises nothing. Either part is skipped
    /// when its property object is null.
    /// </summary>
    private void SyncLinkedDisplayProperties(DLayout layout)
      {
      // update color
      var pageProp = layout?.LayoutProp?.PageProp;
      if (pageProp != null)
        {
        // ArgbColor takes the layout's colour value and exposes it as a WPF Color through
        // WpfColor.
        var colorHolder = new ArgbColor(pageProp.BackgroundColor);
        (this as IHADisplaySetup).ChartBackgroundColor = colorHolder.WpfColor;
        }

      // update grid color
      var paneProp = layout?.LayoutProp?.PaneProp;
      if(paneProp !=null)
        {
        var colorHolder = new ArgbColor(paneProp.GridColor);
        (this as IHADisplaySetup).ChartGridColor = colorHolder.WpfColor;
        }
      }


    /// <summary>
    /// Looks up a display by component name and returns it only when it is a COM component whose
    /// ComInterface is an ITimeDisplay. It returns null when no program is loaded, when the
    /// component is of another kind, or when reading the interface throws.
    /// </summary>
    private TimeDisplayLib.ITimeDisplay GetDisplay(string linkedDisplay)
      {
      if (Common.ProgramProvider.Program == null)
        return null;

      var comComponent = Common.ProgramProvider.Program.ComponentManager[linkedDisplay] as Components.IComComponent;
      TimeDisplayLib.ITimeDisplay td = null;
      try
        {     
        if (comComponent != null)       
          td = comComponent.ComInterface as TimeDisplayLib.ITimeDisplay;
        }
      catch (Exception e)
        {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
        }

      return td;
      }


    void IDeserializationCallback.OnDeserialization(object sender)
      {
      // Runs after the whole object graph has been deserialized. The constructor restored only the
      // name, so the layout subscription and the first colour copy happen here.
      SyncLinkedDisplay(this.GetDisplay(this._linkedDisplay));
      }
    #endregion linked display handlers
    }
  }
