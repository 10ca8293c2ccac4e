namespace Perception.HarmonicAnalysis.Data.ViewModel.Data
{
  using Model.Data;
  using Perception.Core.Binding;
  using Perception.Core.Extensions;
  using Perception.Core.Numerics;
  using Perception.Core.Property;
  using Perception.DataSrc.Core;
  using Perception.DataSrc.Core.Interfaces;
  using Perception.HarmonicAnalysis.Data.Interfaces;
  using Perception.Interfaces.DisplayLink;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Linq;
  using System.Threading;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Input;
  using System.Windows.Media.Imaging;
  using ViewModel.BarChart;
  using Vis = System.Windows.Visibility;

  /// <summary>
  ///   Provide methods/properties for the Harmonic Analysis user interface to use.
  /// </summary>
  public class HAVisualizationViewModel : PropertyChanged, IVisualizationViewModel
  {
    /// <summary>
    /// Floor used in place of zero or negative amplitudes on a logarithmic axis, where Log10 is
    /// undefined. Its Log10 is -12, so a non-positive minimum puts the lowest decade at 1E-12.
    /// </summary>
    public const double MIN_LOGVALUE = 1E-12;
    #region Private Variables

    /// <summary>
    ///   The display setup model.
    /// </summary>
    private IHADisplayModel _model;

    /// <summary>
    ///   The collection of orders
    /// </summary>
    private ObservableCollection<IOrderSeries> _orders;

    /// <summary>
    ///   A flag indicating that trace data needs to be recreated.
    /// </summary>
    private bool _resetTraces;

    /// <summary>
    ///   A read only list of orders.
    /// </summary>
    private ReadOnlyObservableCollection<IOrderSeries> _readonlyOrders;

    /// <summary>
    ///   The collection of trace data.
    /// </summary>
    private ObservableCollection<IHarmonicsTraceDataViewModel> _traces;

    /// <summary>
    ///   A read only list of trace data.
    /// </summary>
    private ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> _readonlyTraces;

    /// <summary>
    /// The bar chart model
    /// </summary>
    private BarChartViewModel _chartModel;

    /// <summary>
    ///   The harmonics data controller.
    /// </summary>
    private DataController _controller;
    private DataHook _dataHook;

    /// <summary>
    /// The y scale
    /// </summary>
    private ObservableCollection<IYScaleItem> _yScale;

    /// <summary>
    /// A read only list of y-axis values.
    /// </summary>
    private ReadOnlyObservableCollection<IYScaleItem> _readonlyYScale;

    /// <summary>
    ///   The current replay control
    /// </summary>
    private IReplayControl _replayControl;
    private IPoolEntryProvider _provider;
    private ITimeReference _liveReference;

    /// <summary>
    /// Command for setting the display style to bar chart only. This is used with the ChangeDisplayStyle control.
    /// </summary>
    private BasicCommand _commandBarOnly;

    /// <summary>
    /// Command for setting the display style to table only. This is used with the ChangeDisplayStyle control.
    /// </summary>
    private BasicCommand _commandTableOnly;

    /// <summary>
    /// Command for setting the display style to bar chart and table horizontal. 
    /// This is used with the ChangeDisplayStyle control.
    /// </summary>
    private BasicCommand _commandBarAndTableHorizontal;

    /// <summary>
    /// Command for setting the display style to bar chart and table vertical. 
    /// This is used with the ChangeDisplayStyle control.
    /// </summary>
    private BasicCommand _commandBarAndTableVertical;
    private List<IHarmonicsTraceDataViewModel> _hookedTraces = new List<IHarmonicsTraceDataViewModel>();
    private HarmonicsLiveDataController _liveController;
    private object _dataLock = new object();
    private bool _yscaleDirty;
    private IOrderSeries _selectedItem;
    private BitmapSource _barChartImage;
    private BitmapSource _tableImage;
    private BitmapSource _barChartTableHorImage;
    private BitmapSource _barChartTableVerImage;
    #endregion


    #region Initialization

    /// <summary>
    ///   Initializes a new instance of the <see cref="HAVisualizationViewModel" /> class.
    /// </summary>
    /// <param name="model">The display setup.</param>
    /// <param name="provider">A provider.</param>
    public HAVisualizationViewModel(IHADisplayModel model, IPoolEntryProvider provider)
    {
      _model = model;
      _dataHook = new DataHook(model.DisplayLayout.Channels);

      HookPropertyChanged(_model.DisplaySetup, OnSetupChanged);
      HookPropertyChanged(_model.DisplaySetup.YScale, OnYScaleChanged);
      HookPropertyChanged(_model.SpectralSetup, OnSpectralSetupChanged);
      HookPropertyChanged(_dataHook, OnDataChanged);
      
      // Without a provider a default one is created, so the data controllers always receive one.
      if (provider == null)
      {
        provider = new PoolEntryProvider();
      }
      _provider = provider;

      _controller = new HarmonicsDataController(_model.DisplayLayout, _provider);
    }

    #endregion


    #region Overrides
    protected override void DisposeInternal(bool disposing)
    {
      // Handlers are detached first, so disposing the collections below raises no callbacks into
      // this object.
      if (disposing)
      {
        this.UnhookAll(_hookedTraces);
        _readonlyTraces.UnhookCollectionChanged(OnCollectionChanged);
        _chartModel?.Dispose();
        _dataHook?.Dispose();
        _orders?.Dispose();
        _traces?.Dispose();
        _yScale?.Dispose();
        _replayControl?.Dispose();
        _controller?.Dispose();
        _liveController?.Dispose();
        _liveController = null;
        UnhookPropertyChanged(_model.DisplaySetup, OnSetupChanged);
        UnhookPropertyChanged(_model.DisplaySetup.YScale, OnYScaleChanged);
        UnhookPropertyChanged(_model.SpectralSetup, OnSpectralSetupChanged);
        UnhookPropertyChanged(_dataHook, OnDataChanged);
      }

      base.DisposeInternal(disposing);
    }


    /// <summary>
    /// Gets the replay data link.
    /// </summary>
    /// <value>
    /// The replay data link.
    /// </value>
    public IReplayDataLink ReplayDataLink => _controller;

    public ITimeReference LiveTimeReference
    {
      get
      {
        return _liveReference;
      }
      set
      {
        _liveReference = value;
      }
    }

    /// <summary>
    /// The replay control
    /// </summary>
    public IReplayControl ReplayControl
    {
      get
      {
        return _replayControl;
      }
      // The view model owns the replay control. Replacing it disposes the previous instance, and
      // assigning the same instance again is ignored so it is not disposed while still in use.
      set
      {
        // Don't do anything if we are assigning the same instance
        if (ReferenceEquals(_replayControl, value)) return;

        // Dispose of the current instance
        _replayControl?.Dispose();

        // Assign the new instance
        _replayControl = value;
        NotifyPropertyChanged();
      }
    }

    /// <summary>
    /// Called when the setup changes.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Both settings can change the amplitude range, so the scale is rebuilt and the bounds are
        // announced.
        case nameof(IHASpectralSetup.SpectralValue):
        case nameof(IHASpectralSetup.HarmonicsSpectrumGrouping):
          {
            this.ResizeYScale();
            NotifyPropertyChanged(nameof(this.MaxAmplitude));
            NotifyPropertyChanged(nameof(this.MinAmplitude));
          }
          break;
      }
    }

    /// <summary>
    /// Gets the command for setting the display style to bar chart only. This is used with the ChangeDisplayStyle control.
    /// </summary>
    /// <value>
    /// The command bar only.
    /// </value>
    public ICommand CommandBarOnly => _commandBarOnly ?? (_commandBarOnly = new BasicCommand(PerformCommandBarOnly, IsReadWrite));

    /// <summary>
    /// Gets the command for setting the display style to table only. This is used with the ChangeDisplayStyle control.
    /// </summary>
    /// <value>
    /// The command table only.
    /// </value>
    public ICommand CommandTableOnly => _commandTableOnly ?? (_commandTableOnly = new BasicCommand(PerformCommandTableOnly, IsReadWrite));

    /// <summary>
    /// Gets the command for setting the display style to bar chart and table horizontal. 
    /// This is used with the ChangeDisplayStyle control.
    /// </summary>
    /// <value>
    /// The command bar and table horizontal.
    /// </value>
    public ICommand CommandBarAndTableHorizontal => _commandBarAndTableHorizontal ?? (_commandBarAndTableHorizontal = new BasicCommand(PerformCommandBarAndTableHorizontal, IsReadWrite));

    /// <summary>
    /// Gets the command for setting the display style to bar chart and table vertical. 
    /// This is used with the ChangeDisplayStyle control.
    /// </summary>
    /// <value>
    /// The command bar and table vertical.
    /// </value>
    public ICommand CommandBarAndTableVertical => _commandBarAndTableVertical ?? (_commandBarAndTableVertical = new BasicCommand(PerformCommandarAndTableVertical, IsReadWrite));

    /// <summary>
    /// Performs the command for displaying only the bar chart.
    /// </summary>
    private void PerformCommandBarOnly()
    {
      _model.DisplaySetup.DisplayStyle = HADisplayStyle.BarChart;

    }

    /// <summary>
    /// Performs the command for displaying only the table.
    /// </summary>
    private void PerformCommandTableOnly()
    {
      _model.DisplaySetup.DisplayStyle = HADisplayStyle.Table;
    }

    /// <summary>
    /// Performs the command for setting the display to show bar chart and table horizontally.
    /// </summary>
    private void PerformCommandBarAndTableHorizontal()
    {
      _model.DisplaySetup.DisplayStyle = HADisplayStyle.BarChartAndTableRight;
    }

    /// <summary>
    /// Performs the command for setting the display to show bar chart and table vertically.
    /// </summary>
    private void PerformCommandarAndTableVertical()
    {
      _model.DisplaySetup.DisplayStyle = HADisplayStyle.BarChartAndTableBelow;
    }

    /// <summary>
    /// Gets a value indicating whether the current setup is to display the bar chart.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the current setup is to display the bar chart; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisplayStyleBarChart => _model?.DisplaySetup?.DisplayStyle == HADisplayStyle.BarChart;

    /// <summary>
    /// Gets a value indicating whether the current setup is to display the table.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the current setup is to display the table; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisplayStyleTable => _model?.DisplaySetup?.DisplayStyle == HADisplayStyle.Table;
    bool IVisualizationViewModel.LiveActive
    {
      get
      {
        return LiveActive;
      }
      set
      {
        LiveActive = value;
      }
    }
    /// <summary>
    /// Live mode is on exactly while a live controller exists.
    /// </summary>
    private bool LiveActive
    {
      get
      {
        return _liveController != null;
      }
      set
      {
        // Setting the current state again does nothing, so an existing controller is neither
        // recreated nor disposed.
        if (LiveActive != value)
        {
          if(value)
          {
            // The controller is given the time reference and replay control as they stand now.
            // Assigning either property later does not reach a controller that is already running.
            _liveController = new HarmonicsLiveDataController(_model.DisplayLayout, _provider, _liveReference, _replayControl);
          }
          else
          {
            _liveController?.Dispose();
            _liveController = null;
          }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the current setup is to display the bar chart and table right.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the current setup is to display the bar chart and table right; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisplayStyleBarChartAndTableRight => _model?.DisplaySetup?.DisplayStyle == HADisplayStyle.BarChartAndTableRight;

    /// <summary>
    /// Gets a value indicating whether the current setup is to display the bar chart and table below.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the current setup is to display the bar chart and table below; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisplayStyleBarChartAndTableBelow => _model?.DisplaySetup?.DisplayStyle == HADisplayStyle.BarChartAndTableBelow;

    /// <summary>
    /// Called when [data changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnDataChanged(object sender, PropertyChangedEventArgs e)
    {
      // New trace data can move the auto-scaled bounds, so the scale is rebuilt before the bound
      // properties are announced.
      ResizeYScale();
      NotifyPropertyChanged(nameof(this.Orders));
      NotifyPropertyChanged(nameof(this.TraceData));
      NotifyPropertyChanged(nameof(this.MaxAmplitude));
      NotifyPropertyChanged(nameof(this.MinAmplitude));
    }

    /// <summary>
    /// Gets or sets the width of the table.
    /// </summary>
    /// <value>
    /// The width of the table.
    /// </value>
    public GridLength TableWidth
    {
      get { return _model.DisplaySetup.TableWidth; }
      set { _model.DisplaySetup.TableWidth = value; }
    }

    /// <summary>
    /// Gets or sets the height of the table.
    /// </summary>
    /// <value>
    /// The height of the table.
    /// </value>
    public GridLength TableHeight
    {
      get { return _model.DisplaySetup.TableHeight; }
      set { _model.DisplaySetup.TableHeight = value; }
    }

    /// <summary>
    /// Gets or sets the width of the bar chart.
    /// </summary>
    /// <value>
    /// The width of the bar chart.
    /// </value>
    public GridLength BarChartWidth
    {
      get { return _model.DisplaySetup.BarChartWidth; }
      set { _model.DisplaySetup.BarChartWidth = value; }
    }

    /// <summary>
    /// Gets or sets the height of the bar chart.
    /// </summary>
    /// <value>
    /// The height of the bar chart.
    /// </value>
    public GridLength BarChartHeight
    {
      get { return _model.DisplaySetup.BarChartHeight; }
      set { _model.DisplaySetup.BarChartHeight = value; }
    }

    /// <summary>
    /// Called when the properties changed refresh all bound values.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnSetupChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IHADisplaySetup.StartOrder):
        case nameof(IHADisplaySetup.NumberOfOrdersToDisplay):
          {
                ResizeOrders(StartOrder, NumberOfOrders);
            NotifyPropertyChanged(nameof(this.NumberOfOrders));
          }
          break;
        // A style change can move and show or hide every part of the layout, so every
        // layout-dependent property is raised.
        case nameof(IHADisplaySetup.DisplayStyle):
          NotifyPropertyChanged(nameof(this.TableVisibility));
          NotifyPropertyChanged(nameof(this.BarChartVisibility));
          NotifyPropertyChanged(nameof(this.HorizontalSplitterVisibility));
          NotifyPropertyChanged(nameof(this.VerticalSplitterVisibility));
          NotifyPropertyChanged(nameof(this.TableGridRow));
          NotifyPropertyChanged(nameof(this.TableGridColumn));
          NotifyPropertyChanged(nameof(this.BarChartWidth));
          NotifyPropertyChanged(nameof(this.BarChartHeight));
          NotifyPropertyChanged(nameof(this.TableHeight));
          NotifyPropertyChanged(nameof(this.TableWidth));
          NotifyPropertyChanged(nameof(this.IsDisplayStyleBarChart));
          NotifyPropertyChanged(nameof(this.IsDisplayStyleTable));
          NotifyPropertyChanged(nameof(this.IsDisplayStyleBarChartAndTableRight));
          NotifyPropertyChanged(nameof(this.IsDisplayStyleBarChartAndTableBelow));
          break;
        case nameof(IHADisplaySetup.BarChartWidth):
          NotifyPropertyChanged(nameof(this.BarChartWidth));
          break;
        case nameof(IHADisplaySetup.BarChartHeight):
          NotifyPropertyChanged(nameof(this.BarChartHeight));
          break;
        case nameof(IHADisplaySetup.TableWidth):
          NotifyPropertyChanged(nameof(this.TableWidth));
          break;
        case nameof(IHADisplaySetup.TableHeight):
          NotifyPropertyChanged(nameof(this.TableHeight));
          break;
        case nameof(IHADisplaySetup.ControlAreaStyle):
          NotifyPropertyChanged(nameof(this.ControlAreaVisibility));
          NotifyPropertyChanged(nameof(this.ReplayControlVisibility));
          NotifyPropertyChanged(nameof(this.DisplayStyleControlVisibility));
          break;
        // A change of restriction updates which display-style commands can execute.
        case nameof(IHADisplaySetup.Restictions):
          UpdateCommands();
          break;
      }
    }

    /// <summary>
    /// Called when the yscale property is changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnYScaleChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IHADisplayYAxisSetup.NumberOfDivisions):
        case nameof(IHADisplayYAxisSetup.Style):
        case nameof(IHADisplayYAxisSetup.Scale):
        case nameof(IHADisplayYAxisSetup.FixedScaleTop):
        case nameof(IHADisplayYAxisSetup.FixedScaleBottom):
          ResizeYScale();
          NotifyPropertyChanged(nameof(this.MaxAmplitude));
          NotifyPropertyChanged(nameof(this.MinAmplitude));
          break;
      }
    }

    #region Collection Chaned
    /// <summary>
    /// Called when the collection of trace changes.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Keeps _hookedTraces in step with the collection so that UnhookAll and Dispose can detach
      // every handler.
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (IHarmonicsTraceDataViewModel item in e.NewItems)
          {
            _hookedTraces.Add(item);
            HookPropertyChanged(item, OnTraceChanged);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (IHarmonicsTraceDataViewModel item in e.OldItems)
          {
            _hookedTraces.Remove(item);
            UnhookPropertyChanged(item, OnTraceChanged);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          UnhookAll(_hookedTraces);
          break;
      }

      // Any change to the membership of the trace collection can change the bounds, whichever
      // action caused it.
      ResizeYScale();
      NotifyPropertyChanged(nameof(this.MaxAmplitude));
      NotifyPropertyChanged(nameof(this.MinAmplitude));
    }

    /// <summary>
    /// Unhook all handlers from the endpoints.
    /// </summary>
    private void UnhookAll(List<IHarmonicsTraceDataViewModel> hooks)
    {
      // Accepts null because TraceData passes a null hook list when nothing was replaced.
      if (hooks == null) return;

      foreach (IHarmonicsTraceDataViewModel item in hooks)
      {
        UnhookPropertyChanged(item, OnTraceChanged);
      }
      hooks.Clear();
    }

    /// <summary>
    /// Called when the trace has changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnTraceChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IHarmonicsTraceDataViewModel.Orders):
          ResizeYScale();
          NotifyPropertyChanged(nameof(this.MaxAmplitude));
          NotifyPropertyChanged(nameof(this.MinAmplitude));
          break;
      }
    }
    #endregion

    /// <summary>
    /// Gets or sets the chart model.
    /// </summary>
    /// <value>
    /// The chart model.
    /// </value>
    public BarChartViewModel ChartModel
    {
      get
      {
        if (_chartModel == null)
        {
          // The first access to the chart forces fresh traces and orders, so the chart binds to
          // collections sized for the current setup.
          ResetData();

          _chartModel = new BarChartViewModel(this);
        }

        return _chartModel;
      }
    }

    /// <summary>
    /// Gets the harmonics spectrum.
    /// </summary>
    /// <value>
    /// The harmonics spectrum.
    /// </value>
    private ReadOnlyObservableCollection<IOrderSeries> Orders
    {
      get
      {
        // Lazy creation happens under the same lock that is registered for binding
        // synchronization, so the UI and writers share one lock.
        lock (_dataLock)
        {
          if (_orders == null)
          {
            _orders = new ObservableCollection<IOrderSeries>();
            _readonlyOrders = new ReadOnlyObservableCollection<IOrderSeries>(_orders);
            BindingOperations.EnableCollectionSynchronization(_readonlyOrders, _dataLock);
            ResizeOrders(StartOrder, NumberOfOrders);

          }
          return this._readonlyOrders;

        }
      }
    }

    /// <summary>
    /// Indicates the center order of the scale
    /// </summary>
    private int StartOrder => _model.DisplaySetup.StartOrder;

    /// <summary>
    /// Gets the number of orders.
    /// </summary>
    /// <value>
    /// The number of orders.
    /// </value>
    private int NumberOfOrders => _model.DisplaySetup.NumberOfOrdersToDisplay;

    /// <summary>
    /// Adjust the number of aggregate points in the trace.
    /// </summary>
    /// <param name="startOrder">The start order.</param>
    /// <param name="numberOfOrders">The number of orders.</param>
    private void ResizeOrders(int startOrder, int numberOfOrders)
    {
      // Does nothing until Orders has created the collection, which covers setup changes that
      // arrive first.
      lock (_dataLock)
      {
        if (_orders == null)
        {
          return;
        }

        // Destroy what we have.
        for (int index = _orders.Count - 1; index >= 0; index--)
        {
          _orders[index].Dispose();
          _orders.RemoveAt(index);
        }

        // Create what we need.
        for (int order = startOrder; order < numberOfOrders + startOrder; order++)
        {
          var data = new OrderSeries(order, TraceData);

          _orders.Add(data);
        }
        var desiredSelectedOrder = _model.DisplaySetup.SelectedOrder;

        // With zero orders there is no last item, so startOrder serves as the maximum, nothing
        // matches below, and the selection stays as it was.
        var orderMax = _orders.LastOrDefault()?.Order ?? startOrder;

        // Clamps the stored selection into the displayed range. Example: with orders 2 to 6, a
        // selection of 9 selects 6 and a selection of 0 selects 2.
        if(desiredSelectedOrder < startOrder)
        {
          desiredSelectedOrder = startOrder;
        }
        else if(desiredSelectedOrder > orderMax)
        {
          desiredSelectedOrder = orderMax;
        }

        foreach (var item in this._orders)
        {
          if(item.Order == desiredSelectedOrder)
          {
            this.SelectedItem = item;
            return;
          }
        }
      }
    }

    /// <summary>
    /// Gets the y scale.
    /// </summary>
    /// <value>
    /// The y scale.
    /// </value>
    private ReadOnlyObservableCollection<IYScaleItem> YScale
    {
      get
      {
        lock (_dataLock)
        {
          if (_yScale == null)
          {
            _yScale = new ObservableCollection<IYScaleItem>();
            _readonlyYScale = new ReadOnlyObservableCollection<IYScaleItem>(_yScale);
            BindingOperations.EnableCollectionSynchronization(_readonlyYScale, _dataLock);
            ResizeYScale();
          }

          return _readonlyYScale;
        }
      }
    }

    /// <summary>
    /// Adjust the number of Y scale points.
    /// </summary>
    private void ResizeYScale()
    {
      // Marks the scale stale before dispatching. If several requests pile up on the dispatcher,
      // the first to run clears the flag and the rest return at once, so one rebuild serves them
      // all.
      _yscaleDirty = true;

      // With a synchronization context the rebuild runs synchronously through Send. Without one,
      // it is queued on the WPF dispatcher when an application exists. Otherwise it runs inline on
      // the calling thread.
      if(SynchronizationContext.Current != null)
      {
        SynchronizationContext.Current.Send(x => _ResizeYScale(), null);
      }
      else if(Application.Current != null)
      {
        Application.Current.Dispatcher.BeginInvoke(new Action(_ResizeYScale));
      }
      else
      {
        _ResizeYScale();
      }

    }

    /// <summary>
    /// resize the y scale.
    /// </summary>
    private void _ResizeYScale()
    {
      // Returns early when an earlier queued call has already rebuilt the scale since the last
      // request.
      if(_yscaleDirty == false)
      {
        return;
      }
      _yscaleDirty = false;

      ResizeYScale(YAxisStyle, NumberOfYScaleDivisions);
    }

    /// <summary>
    /// Adjust the number of Y scale points.
    /// </summary>
    /// <param name="yAxisStyle">The y axis style.</param>
    /// <param name="numberOfYScaleDivisions">The number of y scale divisions.</param>
    private void ResizeYScale(HAYAxisStyle yAxisStyle, int numberOfYScaleDivisions)
    {
      lock (_dataLock)
      {
        if (this._yScale == null)
        {
          return;
        }

        // Create values here, as they may be tweaked if the axis is set to show logarithmic values.
        double minAmplitude = MinAmplitude;
        double maxAmplitude = MaxAmplitude;

        var logMin = 0;
        var logMax = 0;

        // Log axis: one division per decade between the floor of Log10(min) and the ceiling of
        // Log10(max). Example: min 0.03 and max 250 give logMin -2 and logMax 3, which is 5
        // divisions and 6 items from 0.01 to 1000. The requested division count is ignored here.
        if (yAxisStyle.IsLogaritmic())
        {
          if (minAmplitude <= 0)
          {
            minAmplitude = MIN_LOGVALUE;
           }
          if (maxAmplitude <= 0)
          {
            maxAmplitude = MIN_LOGVALUE;
          }

          if (minAmplitude > 0)
          {
            logMin = (int)Math.Floor(Math.Log10(minAmplitude));
          }

          if (maxAmplitude > 0)
          {
            logMax = (int)Math.Ceiling(Math.Log10(maxAmplitude));
          }

          // Equal decades would give zero divisions, so the axis falls back to one decade, 1 to
          // 10.
          if (logMax > logMin)
          {
            numberOfYScaleDivisions = (logMax - logMin);
          }
          else
          {
            numberOfYScaleDivisions = 1;
            logMin = 0;
            logMax = 1;
          }
        }
        else
        {
          // No data gives NaN for both bounds. The linear axis then becomes 0 to 1, and equal
          // bounds are widened by 1, so the increment below is never zero or NaN.
          if(double.IsNaN(minAmplitude))
          {
            minAmplitude = 0;
          }
          if (double.IsNaN(maxAmplitude))
          {
            maxAmplitude = minAmplitude + 1;
          }
          if(minAmplitude == maxAmplitude)
          {
            maxAmplitude = minAmplitude + 1;
          }
        }

        // 1 more than number of divisions.
        int yScaleSize = numberOfYScaleDivisions + 1;

        // Create what we need, including the new 
        for (int i = _yScale.Count; i < yScaleSize; i++)
        {
          IYScaleItem yScale = new YScaleItem();

          _yScale.Add(yScale);
        }

        // Destroy what we don't want.
        while (_yScale.Count > yScaleSize)
        {
          _yScale[yScaleSize].Dispose();
          _yScale.RemoveAt(yScaleSize);
        }

        // A single item has no range to spread across, so it keeps its previous value.
        if (yScaleSize > 1)
        {
          // Initialize Y scale from min to max.
          if (yAxisStyle.IsLogaritmic())
          {
            for (int i = 0; i < yScaleSize; i++)
            {
              // Fills from the end of the collection, so index 0 holds the largest value (the top
              // of the axis) and the last index holds the smallest.
              YScaleItem item = _yScale[yScaleSize - i - 1] as YScaleItem;

              // Decade value 10^(logMin + i), for example 0.01, 0.1, 1 and so on for logMin -2.
              double value = Math.Pow(10, logMin + i);

              // This line sets the Y scale with no data, perfect for testing the UI 
              // without live data.
              if (double.IsNaN(minAmplitude) && double.IsNaN(maxAmplitude))
              {
                item.SetValue(value);
              }
              else if (value >= minAmplitude && value <= maxAmplitude)
              {
                item.SetValue(value);
              }
              else
              {
                item.SetValue(double.NaN);
              }
            }
          }
          else
          {
            // Equal steps between the bounds. Example: 0 to 100 with 4 divisions gives 25, and the
            // items read 100, 75, 50, 25, 0 from index 0.
            double increment = Math.Abs(maxAmplitude - minAmplitude) / numberOfYScaleDivisions;

            for (int i = 0; i < yScaleSize; i++)
            {
              YScaleItem item = _yScale[yScaleSize - i - 1] as YScaleItem;

              item.SetValue(minAmplitude + (increment * i));
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the number of Y scale divisions.
    /// </summary>
    /// <value>
    /// The number of Y scale divisions.
    /// </value>
    private int NumberOfYScaleDivisions => _model.DisplaySetup.YScale.NumberOfDivisions;

    /// <summary>
    /// Gets the Y axis style.
    /// </summary>
    /// <value>
    /// The Y axis style.
    /// </value>
    private HAYAxisStyle YAxisStyle => _model.DisplaySetup.YScale.Style;

    /// <summary>
    /// Resets the live data, resulting in new arrays of the correct sizes being created.
    /// </summary>
    private void ResetData()
    {
      // Detaches from the current trace collection before it is marked for recreation, so changes
      // to the old collection no longer reach this view model.
      _readonlyTraces.UnhookCollectionChanged(OnCollectionChanged);
      lock (_dataLock)
      {
        this.RecreateTraces = true;
        // Clearing the orders makes the next Orders access rebuild them against the new traces.
        this._orders = null;
      }
    }

    /// <summary>
    /// Gets or sets a flag indicating that trace data needs to be recreated.
    /// </summary>
    /// <value>
    /// <c>true</c> if [reset trace]; otherwise, <c>false</c>.
    /// </value>
    private bool RecreateTraces
    {
      get
      {
        return _resetTraces;
      }
      set
      {
        if (_resetTraces != value)
        {
          _resetTraces = value;
          NotifyPropertyChanged(nameof(this.TraceData));
        }
      }
    }

    /// <summary>
    /// Gets the data
    /// </summary>
    /// <value>
    /// The data.
    /// </value>
    private ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> TraceData
    {
      // Rebuilds the trace view models when none exist or a recreate was requested. The new
      // collection and its hooks are swapped in under the lock. The old hooks are removed and the
      // old collection is disposed after the lock is released, so disposal does not run while the
      // lock is held.
      get
      {
        ObservableCollection<IHarmonicsTraceDataViewModel> oldTraces = null;
        List<IHarmonicsTraceDataViewModel> oldHooks = null;

        lock (_dataLock)
        {
          if (_traces == null || RecreateTraces)
          {
            // Writes the field directly instead of the property, so the reset does not raise
            // another TraceData notification while the rebuild is in progress.
            _resetTraces = false;
            oldTraces = this._traces;
            oldHooks = this._hookedTraces;
            _hookedTraces = new List<IHarmonicsTraceDataViewModel>();

            _traces = new TraceDataViewModelCollection(_model.DisplaySetup, _model.SpectralSetup, _model.DisplayLayout.Channels);

            this._readonlyTraces = new ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel>(this._traces);

            // Items already present when the collection is created raise no Add event, so they are
            // hooked here by hand.
            foreach (var item in this._traces)
            {
              _hookedTraces.Add(item);
              HookPropertyChanged(item, OnTraceChanged);
            }
            this._readonlyTraces.HookCollectionChanged(OnCollectionChanged);
          }
        }
        // The list passed here is the previous hook list; the current list has already been
        // replaced.
        UnhookAll(oldHooks);
        oldTraces?.Dispose();

        return this._readonlyTraces;

      }
    }

    #endregion


    #region IVisualizationViewModel Implementation

    /// <summary>
    /// Gets or sets the selected item.
    /// </summary>
    /// <value>
    /// The selected item.
    /// </value>
    private IOrderSeries SelectedItem
    {
      get
      {
        return _selectedItem;
      }

      set
      {
        if (_selectedItem == value)
        {
          return;
        }

        _selectedItem = value;
        NotifyPropertyChanged();
      }
    }
    #region IVisualizationViewModel

    int IVisualizationViewModel.NumberOfOrders => NumberOfOrders;

    ReadOnlyObservableCollection<IOrderSeries> IVisualizationViewModel.Orders => Orders;

    ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> IVisualizationViewModel.TraceData => TraceData;

    /// <summary>
    /// Gets the maximum amplitude.
    /// </summary>
    /// <value>
    /// The maximum amplitude.
    /// </value>
    private double MaxAmplitude
    {
      get
      {
        GetMinandMax(out double lmin, out double lmax);
        return lmax;
      }
    }
    /// <summary>
    /// Gets the minimum amplitude.
    /// </summary>
    /// <value>
    /// The minimum amplitude.
    /// </value>
    private double MinAmplitude
    {
      get
      {
        GetMinandMax(out double lmin, out double lmax);
        return lmin;
      }
    }
    /// <summary>
    /// Both bounds start as NaN and stay NaN when auto scaling finds no traces. Callers of
    /// ResizeYScale handle that case.
    /// </summary>
    private void GetMinandMax(out double min, out double max)
    {
      max = double.NaN;
      min = double.NaN;

      // A fixed scale returns the configured bounds unmodified. Only the auto scale is rounded.
      if (_model.DisplaySetup.YScale.Scale == HAYAxisScale.Fixed)
      {
        min = _model.DisplaySetup.YScale.FixedScaleBottom;
        max = _model.DisplaySetup.YScale.FixedScaleTop;
      }
      else
      {
        // The first trace seeds each bound so that NaN does not take part in the Min or Max
        // comparison. After that, Math.Min and Math.Max take over.
        foreach (var item in this.TraceData)
        {
          if (double.IsNaN(min))
          {
            min = item.Minimum;
          }
          else
          {
            min = Math.Min(min, item.Minimum);
          }
          if (double.IsNaN(max))
          {
            max = item.Maximum;
          }
          else
          {
            max = Math.Max(max, item.Maximum);
          }
        }

        if (_model.DisplaySetup.YScale.Style.IsLogaritmic())
        {
          RoundLogarthmicScale(ref min, ref max);
        }
        else
        {
          // The linear auto scale always includes zero, so bars grow from a zero baseline.
          // Example: data from 3 to 8 becomes 0 to 8 before rounding.
          if (max < 0.0)
          {
            max = 0.0;
          }

          if (min > 0.0)
          {
            min = 0.0;
          }

          // Rounds the range to a tidy scale. When fewer than two ticks come back, the unrounded
          // bounds are kept.
          double[] niceScale = NiceScale.Make(min, max, this.NumberOfYScaleDivisions, out int actualNumberOfDivisions);

          if (niceScale.Length < 2)
          {
            return;
          }

          min = niceScale[0];
          max = niceScale[niceScale.Length - 1];
        }
      }
    }

    /// <summary>
    /// Rounds the logarthmic scale.
    /// </summary>
    /// <param name="min">The minimum.</param>
    /// <param name="max">The maximum.</param>
    public static void RoundLogarthmicScale(ref double min, ref double max)
    {
      if (min > 0)
      {
        min = Math.Pow(10, Math.Floor(Math.Log10(min)));
      }

      if (max > 0)
      {
        max = Math.Pow(10, Math.Ceiling(Math.Log10(max)));
      }
    }


    double IVisualizationViewModel.MaxAmplitude => this.MaxAmplitude;

    double IVisualizationViewModel.MinAmplitude => this.MinAmplitude;

    IOrderSeries IVisualizationViewModel.SelectedItem => this.SelectedItem;
    #endregion

    /// <summary>
    /// Gets the visibility of the control part of the display
    /// </summary>
    /// <value>
    /// The control area visibility.
    /// </value>
    public Vis ControlAreaVisibility
    {
      get
      {
        if (_model.DisplaySetup.ControlAreaStyle == HAControlAreaStyle.NoControls)
        {
          return Vis.Collapsed;
        }
        return Vis.Visible;
      }
    }
    /// <summary>
    /// Gets the visibility of the replay control part of the display
    /// </summary>
    /// <value>
    /// The replay control visibility.
    /// </value>
    public Vis ReplayControlVisibility
    {
      get
      {
        // ControlAreaStyle is a flag set, so replay and display-style controls can be shown
        // independently. None collapses the whole area.
        if ((_model.DisplaySetup.ControlAreaStyle).HasFlag(HAControlAreaStyle.ReplayControls))
        {
          return Vis.Visible;
        }
        return Vis.Collapsed;
      }
    }
    /// <summary>
    /// Gets the visibility of the display style control part of the display
    /// </summary>
    /// <value>
    /// The display style control visibility.
    /// </value>
    public Vis DisplayStyleControlVisibility
    {
      get
      {
        if ((_model.DisplaySetup.ControlAreaStyle).HasFlag(HAControlAreaStyle.DisplayStyleControls))
        {
          return Vis.Visible;
        }
        return Vis.Collapsed;
      }
    }

    /// <summary>
    /// Gets the visibility of the table.
    /// </summary>
    /// <value>
    /// The table visibility.
    /// </value>
    public Vis TableVisibility
    {
      get
      {
        // Display styles combine flags, so a combined style makes both the bar chart and the table
        // visible.
        if ((_model.DisplaySetup.DisplayStyle).HasFlag(HADisplayStyle.Table))
        {
          return Vis.Visible;
        }

        return Vis.Collapsed;
      }
    }

    /// <summary>
    /// Gets the visibility of the bar chart.
    /// </summary>
    /// <value>
    /// The bar chart visibility.
    /// </value>
    public Vis BarChartVisibility
    {
      get
      {
        if ((_model.DisplaySetup.DisplayStyle).HasFlag(HADisplayStyle.BarChart))
        {
          return Vis.Visible;
        }

        return Vis.Collapsed;
      }
    }

    /// <summary>
    /// Gets the visibility of the horizontal splitter.
    /// </summary>
    /// <value>
    /// The horizontal splitter visibility.
    /// </value>
    public Vis HorizontalSplitterVisibility
    {
      get
      {
        if ((_model.DisplaySetup.DisplayStyle).HasFlag(HADisplayStyle.HorizontalSplit))
        {
          return Vis.Visible;
        }

        return Vis.Collapsed;
      }
    }

    /// <summary>
    /// Gets the visibility of the vertical splitter.
    /// </summary>
    /// <value>
    /// The vertical splitter visibility.
    /// </value>
    public Vis VerticalSplitterVisibility
    {
      get
      {
        if ((_model.DisplaySetup.DisplayStyle).HasFlag(HADisplayStyle.VerticalSplit))
        {
          return Vis.Visible;
        }

        return Vis.Collapsed;
      }
    }

    /// <summary>
    /// Gets the grid row of the table.
    /// </summary>
    /// <value>
    /// The table grid row.
    /// </value>
    public int TableGridRow
    {
      get
      {
        // The table moves to row 2 only for a horizontal split; otherwise it shares cell 0 with
        // the chart.
        if ((_model.DisplaySetup.DisplayStyle).HasFlag(HADisplayStyle.HorizontalSplit))
        {
          return 2;
        }

        return 0;
      }
    }

    /// <summary>
    /// Gets the grid column of the table.
    /// </summary>
    /// <value>
    /// The table grid column.
    /// </value>
    public int TableGridColumn
    {
      get
      {
        if ((_model.DisplaySetup.DisplayStyle).HasFlag(HADisplayStyle.VerticalSplit))
        {
          return 2;
        }

        return 0;
      }
    }

    IHADisplaySetup IVisualizationViewModel.DisplaySetup => _model.DisplaySetup;

    IHADisplayModel IVisualizationViewModel.DisplayModel => _model;

    ReadOnlyObservableCollection<IYScaleItem> IVisualizationViewModel.YScale => YScale;

    IReplayControl IVisualizationViewModel.ReplayControl => _replayControl;


    #endregion

    /// <summary>
    /// Gets the bar chart image.
    /// </summary>
    /// <value>
    /// The bar chart image.
    /// </value>
    public BitmapSource BarChartImage
    {
      get
      {
        // Each icon is converted once on first access and then cached for the lifetime of the view
        // model.
        if (_barChartImage == null)
        {
          var converter = new Perception.Controls.Generic.BitmapToBitmapSourceConverter();

          _barChartImage = converter.Convert(Perception.HarmonicAnalysis.Data.Properties.Resources.HAD_bar_chart_32x32, null, null, null) as BitmapSource;
        }

        return _barChartImage;
      }
    }
    /// <summary>
    /// Gets the table image.
    /// </summary>
    /// <value>
    /// The table image.
    /// </value>
    public BitmapSource TableImage
    {
      get
      {
        if (_tableImage == null)
        {
          var converter = new Perception.Controls.Generic.BitmapToBitmapSourceConverter();

          _tableImage = converter.Convert(Perception.HarmonicAnalysis.Data.Properties.Resources.HAD_table_32x32, null, null, null) as BitmapSource;
        }


        return _tableImage;
      }
    }
    /// <summary>
    /// Gets the bar chart table hor image.
    /// </summary>
    /// <value>
    /// The bar chart table hor image.
    /// </value>
    public BitmapSource BarChartTableHorImage
    {
      get
      {
        if (_barChartTableHorImage == null)
        {
          var converter = new Perception.Controls.Generic.BitmapToBitmapSourceConverter();

          _barChartTableHorImage = converter.Convert(Perception.HarmonicAnalysis.Data.Properties.Resources.HAD_bar_chart_table_hor_32x32, null, null, null) as BitmapSource;
        }


        return _barChartTableHorImage;
      }
    }
    /// <summary>
    /// Gets the bar chart table ver image.
    /// </summary>
    /// <value>
    /// The bar chart table ver image.
    /// </value>
    public BitmapSource BarChartTableVerImage
    {
      get
      {
        if (_barChartTableVerImage == null)
        {
          var converter = new Perception.Controls.Generic.BitmapToBitmapSourceConverter();

          _barChartTableVerImage = converter.Convert(Perception.HarmonicAnalysis.Data.Properties.Resources.HAD_bar_chart_table_ver_32x32, null, null, null) as BitmapSource;
        }


        return _barChartTableVerImage;
      }
    }

    /// <summary>
    /// Updates the commands so that their CanExecute properties are correct.
    /// </summary>
    private void UpdateCommands()
    {
      // Only commands that have already been created are updated. A command created later reads
      // IsReadWrite when it is constructed.
      if (_commandBarOnly != null)
      {
        _commandBarOnly.CanExecute = IsReadWrite;
      }

      if (_commandTableOnly != null)
      {
        _commandTableOnly.CanExecute = IsReadWrite;
      }

      if (_commandBarAndTableHorizontal != null)
      {
        _commandBarAndTableHorizontal.CanExecute = IsReadWrite;
      }

      if (_commandBarAndTableVertical != null)
      {
        _commandBarAndTableVertical.CanExecute = IsReadWrite;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the display setup may be changed.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the display setup is not read only; otherwise, <c>false</c>.
    /// </value>
    private bool IsReadWrite => _model?.DisplaySetup?.Restictions != RestrictionsType.ReadOnly;


    #region TraceDataViewModelCollection
    /// <summary>
    /// Mirrors the layout's trace collection with one harmonics view model per trace, each made
    /// from the same display and spectral setup.
    /// </summary>
    internal class TraceDataViewModelCollection : ConcurrentLinkedObservableCollection<IHATrace, IHarmonicsTraceDataViewModel>
    {
      private IHADisplaySetup _displaySetup;
      private IHASpectralSetup _spectralSetup;

      public TraceDataViewModelCollection(IHADisplaySetup displaySetup, IHASpectralSetup spectralSetup, ReadOnlyObservableCollection<IHATrace> collection)
      {
        _displaySetup = displaySetup;
        _spectralSetup = spectralSetup;
        base.Attach(collection);
        // Registers the collection's own lock with WPF, so change notifications raised on other
        // threads can reach bindings.
        BindingOperations.EnableCollectionSynchronization(this, this.SyncRoot);
      }

      protected override void Dispose(bool disposing)
      {
        base.Dispose(disposing);
      }

      protected override IHarmonicsTraceDataViewModel CreateLinkedItem(IHATrace item)
      {
        return new HarmonicsDataViewModel(this._displaySetup, this._spectralSetup,  item);
      }
    }
    #endregion
    /// <summary>
    /// Hooks every trace in the layout and turns a change of a trace's Data into a change
    /// notification of its own, which the view model uses to refresh.
    /// </summary>
    private class DataHook : PropertyChanged, IDisposable
    {
      private ReadOnlyObservableCollection<IHATrace> _traces;
      private List<IHATrace> _hookedTraces = new List<IHATrace>();

      public DataHook(ReadOnlyObservableCollection<IHATrace> traces)
      {
        _traces = traces;
        foreach(var  item in _traces)
        {
          this._hookedTraces.Add(item);
          HookPropertyChanged(item, OnTraceChanged);
        }
        // Also follows added and removed traces, so traces added later are watched as well.
        this._traces.HookCollectionChanged(OnCollectionChanged);
      }


      #region IDisposable Support
      private bool disposedValue = false;

      protected virtual void Dispose(bool disposing)
      {
        // Repeated Dispose calls do nothing after the first.
        if (!disposedValue)
        {
          if (disposing)
          {
            this._traces.UnhookCollectionChanged(OnCollectionChanged);
            UnhookAll();
          }

          disposedValue = true;
        }

      }

      private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
        switch (e.Action)
        {
          case NotifyCollectionChangedAction.Add:
            foreach(IHATrace item in e.NewItems)
            {
              this._hookedTraces.Add(item);
              HookPropertyChanged(item, OnTraceChanged);
            }
            break;
          case NotifyCollectionChangedAction.Remove:
            foreach(IHATrace item in e.OldItems)
            {
              this._hookedTraces.Remove(item);
              UnhookPropertyChanged(item, OnTraceChanged);
            }
            break;
          case NotifyCollectionChangedAction.Reset:
            UnhookAll();
            break;
        }
      }

      private void OnTraceChanged(object sender, PropertyChangedEventArgs e)
      {
        // Only Data changes are forwarded. Other trace properties do not trigger a refresh.
        if(e.PropertyName == nameof(IHATrace.Data))
        {
          NotifyPropertyChanged(e);
        }
      }

      private void UnhookAll()
      {
        foreach(var item in this._hookedTraces)
        {
          UnhookPropertyChanged(item, OnTraceChanged);
        }
      }

      void IDisposable.Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
      #endregion
    }
  }
}
