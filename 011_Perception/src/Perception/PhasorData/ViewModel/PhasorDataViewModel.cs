/*
 * Builds a tree of view models that mirrors a phasor display model. The root wraps the display
 * data, owns a grid view model and a legend view model, and keeps one plot view model per model
 * plot. Each plot view model holds group view models, and each group view model holds one view
 * model per phasor. Every level subscribes to its model collection's CollectionChanged event,
 * creating or disposing child view models as items come and go, and hooks each child's property
 * notifications so that changes bubble up to the root. The public Add and Remove methods change
 * only the model collections, and the view models follow through those change handlers. Settings
 * can be snapshotted to XML text and later restored, which swaps in a freshly deserialized model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Perception.Core.Property;
using Perception.Core.Extensions;
using Perception.Core.Diagnostics;
using Perception.PhasorData.Model;
using Perception.Core.Conversion;
using System.Runtime.ExceptionServices;
using Perception.Serialization;

namespace Perception.PhasorData.ViewModel
{
    /// <summary>
    /// A magnitude grid marker
    /// </summary>
    public struct Magnitude : System.IComparable<Magnitude>
    {
        /// <summary>
        /// the value of the magnitude in the range [0..1]
        /// </summary>
        public double Value;

        /// <summary>
        /// the type of the magnitude
        /// </summary>
        public MagnitudeGridType MagnitudeType;

        /// <summary>
        /// Create a magnitude
        /// </summary>
        public Magnitude(double value, MagnitudeGridType type)
        {
            Value = value;
            MagnitudeType = type;
        }

        /// <summary>
        /// Used by List.Sort in PhasorGridViewModel.Magnitudes and compares by Value alone. Two
        /// markers with equal Value compare equal whatever their type, and a NaN Value compares
        /// equal to everything because both tests fail.
        /// </summary>
        int IComparable<Magnitude>.CompareTo(Magnitude other)
        {
            if (Value < other.Value)
                return -1;
            else if (Value > other.Value)
                return +1;
            return 0;
        }
    }

    public class PhasorDataViewModel : PropertyChanged
    {
        /// <summary>
        /// The display data currently shown. SetModel replaces it as a whole, so handlers must be
        /// unhooked from the old instance before the swap.
        /// </summary>
        private IPhasorDisplayData _model;

        public PhasorDataViewModel(IPhasorDisplayData model)
        {
            SetModel(model);
        }

        /// <summary>
        /// Attaches this view model to a display model, tearing down any previous attachment first.
        /// Old handlers are unhooked and every plot view model is removed and disposed. Then the
        /// grid and legend view models are rebuilt for the new model, and plot view models are
        /// created for its existing plots. Called from the constructor and from RestoreSettings.
        /// </summary>
        private void SetModel(IPhasorDisplayData model)
        {
            if (this._model != null)
            {
                this._model.UnhookPropertyChanged(OnPropertyChanged);
                this._grid.UnhookPropertyChanged(OnPropertyChanged);
                this._legend.UnhookPropertyChanged(OnPropertyChanged);

                this._model.Plots.CollectionChanged -= OnViewsCollectionChanged;

                // The models are copied out first because RemovePlot removes from _plots, and
                // changing a collection while a foreach walks it throws.
                List<IPhasorPlot> plots = new List<IPhasorPlot>();
                foreach (var plot in this._plots)
                {
                    plots.Add(plot.Model);
                }
                foreach (var view in plots)
                {
                    this.RemovePlot(view);
                }
            }

            this._model = model;
            this._model.HookPropertyChanged(OnPropertyChanged);
            // On the first call _grid and _legend are still null, so the null-conditional skips
            // disposal. On later calls the old instances, already unhooked above, are disposed
            // here.
            this._grid?.Dispose();
            this._grid = new PhasorGridViewModel(this._model.Grid);
            this._grid.HookPropertyChanged(OnPropertyChanged);
            this._legend?.Dispose();
            this._legend = new PhasorLegendViewModel(this._model.Legend);
            this._legend.HookPropertyChanged(OnPropertyChanged);

            // Plots already in the model get view models in the loop below, and plots added later
            // arrive through OnViewsCollectionChanged.
            this._model.Plots.CollectionChanged += OnViewsCollectionChanged;
            foreach (var plot in this._model.Plots)
            {
                this.AddPlot(plot);
            }
        }

        /// <summary>
        /// Returns whichever model is attached now, which is a different instance after a
        /// successful RestoreSettings.
        /// </summary>
        public IPhasorDisplayData DataModel { get { return this._model; } }

        /// <summary>
        /// Keeps _plots in step with the model's plot collection. A Replace event carries both
        /// lists, so the new plot's view model is added before the old one is removed. A Reset
        /// event carries neither list, so nothing is added or removed here. Phasors is announced
        /// last because its flattened list is rebuilt from _plots.
        /// </summary>
        private void OnViewsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (IPhasorPlot item in e.NewItems)
                {
                    this.AddPlot(item);
                }
            }
            if (e.OldItems != null)
            {
                foreach (IPhasorPlot item in e.OldItems)
                {
                    this.RemovePlot(item);
                }
            }
            NotifyPropertyChanged(nameof(this.Phasors));
        }

        /// <summary>
        /// Each plot view model receives the whole display data, so its phasors can read the grid's
        /// over range settings and find the reference phasor.
        /// </summary>
        private void AddPlot(IPhasorPlot item)
        {
            PhasorPlotViewModel view = new PhasorPlotViewModel(item, this._model);
            this._plots.Add(view);
            view.HookPropertyChanged(OnPropertyChanged);
        }

        /// <summary>
        /// Finds the view model by model reference, unhooks it so it stops forwarding
        /// notifications, then disposes it so it releases its own subscriptions.
        /// </summary>
        private void RemovePlot(IPhasorPlot item)
        {
            PhasorPlotViewModel view = this.GetViewModel(item);
            this._plots.Remove(view);
            view.UnhookPropertyChanged(OnPropertyChanged);
            view.Dispose();
        }

        /// <summary>
        /// Linear search comparing by reference, since == on an interface type is reference
        /// equality. Returns null when the model has no view model here.
        /// </summary>
        internal PhasorPlotViewModel GetViewModel(IPhasorPlot phasorView)
        {
            foreach (var mapping in this._plots)
            {
                if (mapping.Model == phasorView)
                    return mapping;
            }
            return null;
        }


        /// <summary>
        /// Runs the same teardown as SetModel for the current model, then also disposes the grid
        /// and legend view models. The cleanup happens only when disposing is true.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._model.UnhookPropertyChanged(OnPropertyChanged);
                this._grid.UnhookPropertyChanged(OnPropertyChanged);
                this._legend.UnhookPropertyChanged(OnPropertyChanged);

                this._model.Plots.CollectionChanged -= OnViewsCollectionChanged;
                List<IPhasorPlot> plots = new List<IPhasorPlot>();
                foreach (var plot in this._plots)
                {
                    plots.Add(plot.Model);
                }
                foreach (var view in plots)
                {
                    this.RemovePlot(view);
                }

                this._grid.Dispose();
                this._legend.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Re-raises every child or model notification from this object with the same event
        /// arguments, so a listener attached here sees changes from anywhere in the tree.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// SetModel replaces this instance, so a reference read before RestoreSettings points to a
        /// disposed view model.
        /// </summary>
        public PhasorGridViewModel Grid { get { return this._grid; } }
        private PhasorGridViewModel _grid;

        public PhasorLegendViewModel Legend { get { return this._legend; } }
        private PhasorLegendViewModel _legend;

        /// <summary>
        /// Builds a new flat list on each read, in plot order and then group order. For example,
        /// two plots holding three and two phasors give a list of five. The list is a snapshot and
        /// does not track later changes.
        /// </summary>
        public IReadOnlyList<PhasorViewModel> Phasors
        {
            get
            {
                List<PhasorViewModel> phasors = new List<PhasorViewModel>();
                foreach (var plot in this._plots)
                {
                    phasors.AddRange(plot.Phasors);
                }
                return phasors;
            }
        }

        /// <summary>
        /// Created once on first read and wraps _plots itself, so later additions and removals show
        /// through the same instance.
        /// </summary>
        public ReadOnlyObservableCollection<PhasorPlotViewModel> Plots
        {
            get
            {
                if (this._publicPlots == null)
                {
                    this._publicPlots = new ReadOnlyObservableCollection<PhasorPlotViewModel>(this._plots);
                }
                return this._publicPlots;
            }
        }
        private ObservableCollection<PhasorPlotViewModel> _plots = new ObservableCollection<PhasorPlotViewModel>();
        private ReadOnlyObservableCollection<PhasorPlotViewModel> _publicPlots;


        /// <summary>
        /// Adds a new plot to the model only. OnViewsCollectionChanged creates the view model when
        /// the model collection raises its change event during Add, which is why the lookup right
        /// after can return it.
        /// </summary>
        public PhasorPlotViewModel AddPlot()
        {
            PhasorPlot model = new PhasorPlot();
            this._model.Plots.Add(model);
            return this.GetViewModel(model);
        }

        /// <summary>
        /// Returns the model collection's removal result. The view model is unhooked and disposed
        /// through OnViewsCollectionChanged.
        /// </summary>
        public bool RemovePlot(PhasorPlotViewModel plot)
        {
            return this._model.Plots.Remove(plot.Model);
        }

        /// <summary>
        /// Snapshots the current model as XML text. If serialization fails the snapshot becomes
        /// null, and a later RestoreSettings then does nothing.
        /// </summary>
        public void StoreSettings()
        {
            this._storedSettings = SerializePhasorDisplayData(this._model);
        }
        private string _storedSettings;

        /// <summary>
        /// Rebuilds a model from the last snapshot and swaps it in with SetModel, replacing all
        /// plot, grid and legend view models. With no snapshot, or when deserialization fails and
        /// returns null, the current model stays attached.
        /// </summary>
        public void RestoreSettings()
        {
            if (string.IsNullOrEmpty(this._storedSettings)) return;
            var settings = DeserializePhasorDisplayData(this._storedSettings);
            if (settings != null)
            {
                this.SetModel(settings);
            }
        }

        /// <summary>
        /// Any exception while reading the XML, including a failed cast of the result, is reported
        /// to the diagnostics logger and turned into a null result instead of propagating.
        /// </summary>
        private static PhasorDisplayData DeserializePhasorDisplayData(string text)
        {
            try
            {
                using (Stream stream = new MemoryStream())
                {
                    // Writes the text as UTF-8, the encoding XmlFormatter writes and
                    // SerializePhasorDisplayData uses to read it, so both directions agree.
                    StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
                    writer.Write(text);
                    writer.Flush();
                    // Rewinds so the formatter reads from the start of the text just written.
                    stream.Position = 0;
                    return (PhasorDisplayData)new XmlFormatter().Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
            return null;
        }

        /// <summary>
        /// Writes the model through XmlFormatter into memory and reads the bytes back as UTF-8
        /// text. Any exception is reported and yields null.
        /// </summary>
        private static string SerializePhasorDisplayData(IPhasorDisplayData phasorDisplayData)
        {
            try
            {
                XmlFormatter xmlFormatter = new XmlFormatter();
                using (var memoryStream = new MemoryStream())
                {
                    xmlFormatter.Serialize(memoryStream, phasorDisplayData);
                    // Rewinds after writing; otherwise ReadToEnd would start at the end and return
                    // an empty string.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    return new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
            return null;
        }
    }

    /// <summary>
    /// Exposes the grid model to the view and forwards its property notifications. Stored
    /// magnitudes are converted into fractions of the outer ring and stored angles into radians.
    /// </summary>
    public class PhasorGridViewModel : PropertyChanged
    {

        internal PhasorGridViewModel(PhasorGrid model)
        {
            this._model = model;
            this._model.HookPropertyChanged(OnPropertyChanged);
        }

        private PhasorGrid _model;

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._model.UnhookPropertyChanged(OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// Setting a count replaces the magnitudes with evenly spaced fractions ending at 1.0. A
        /// value of 4 stores 0.25, 0.5, 0.75 and 1.0, and 0 stores an empty list. A negative count
        /// makes the List constructor throw. The getter only counts whatever is stored.
        /// </summary>
        public int NumberOfMagnitudes
        {
            get { return this._model.Magnitudes.Count; }
            set
            {
                List<double> magnitudes = new List<double>(value);
                for (int index = 0; index < value; index++)
                {
                    magnitudes.Add(((index + 1.0) / value));
                }
                this._model.Magnitudes = magnitudes;
            }
        }

        /// <summary>
        /// Divides each stored magnitude by the over range so that the over range ring lands at
        /// 1.0. For example, with over range enabled at 1.25 and magnitudes 0.5 and 1.0, the result
        /// is 0.4 Standard, 0.8 Hundred and 1.0 Overrange. With over range off the divisor is 1.0,
        /// no over range marker is added, and the values pass through unchanged.
        /// </summary>
        public IReadOnlyCollection<Magnitude> Magnitudes
        {
            get
            {
                // Overrange magnitude value
                double overRange = this._model.OverRange;
                // An overrange value of 1.0 disables the overrange
                if (!this._model.OverRangeEnabled) overRange = 1.0;

                List<Magnitude> result = new List<Magnitude>(this._model.Magnitudes.Count + 1);

                // Normal magnitude arcs
                foreach (var magnitude in this._model.Magnitudes)
                {
                    // Only a stored value exactly equal to 1.0 is marked Hundred, judged before
                    // scaling.
                    result.Add(new Magnitude(magnitude / overRange, magnitude == 1.0 ? MagnitudeGridType.Hundred : MagnitudeGridType.Standard));
                }

                // Overrange magnitude arc
                if (this._model.OverRangeEnabled)
                {
                    // For any nonzero finite over range this is 1.0, which places the over range
                    // marker on the outer edge.
                    result.Add(new Magnitude(overRange / overRange, MagnitudeGridType.Overrange));
                }
                // Sorts by Value through Magnitude's CompareTo, so markers come out innermost
                // first whatever order the model held.
                result.Sort();
                return result;
            }
        }

        /// <summary>
        /// Angles are stored as pairs mirrored about 90 degrees, so the getter halves the count.
        /// Setting 2 gives a step of 90 / 3 = 30 and stores 60, 120, 30 and 150. Setting 0 stores
        /// nothing. The spacing keeps every angle strictly between 0 and 180 and off 90 itself.
        /// </summary>
        public int NumberOfAnglesPerQuadrant
        {
            get { return this._model.Angles.Count / 2; }
            set
            {
                List<double> angles = new List<double>(value);
                double stepDegree = 90.0 / (value + 1);
                for (int index = 1; index <= value; index++)
                {
                    angles.Add(90 - stepDegree * index);
                    angles.Add(90 + stepDegree * index);
                }
                this._model.Angles = angles;
            }
        }

        public bool Visible
        {
            get { return this._model.Visible; }
            set { this._model.Visible = value; }
        }


        /// <summary>
        /// Copies the stored degrees into a new list and converts each to radians, so 60 becomes
        /// about 1.047. The model's own list is left untouched.
        /// </summary>
        public IReadOnlyCollection<double> Angles
        {
            get
            {
                double degToRad = Math.PI / 180;
                List<double> angles = new List<double>(this._model.Angles);
                for (int i = 0; i < angles.Count; i++)
                {
                    angles[i] = degToRad * angles[i];
                }
                return angles;
            }
        }

        /// <summary>
        /// The color of the grid
        /// </summary>
        public System.Drawing.Color Color
        {
            get { return this._model.Color; }
            set { this._model.Color = value; }
        }

        /// <summary>
        /// True to enable over range.
        /// </summary>
        public bool OverrangeEnabled
        {
            get { return this._model.OverRangeEnabled; }
            set { this._model.OverRangeEnabled = value; }
        }

        /// <summary>
        /// The over range magnitude value
        /// </summary>
        public double Overrange
        {
            get { return this._model.OverRange; }
            set { this._model.OverRange = value; }
        }

        /// <summary>
        /// Show or hide the phasor names.
        /// </summary>
        public bool DisplayPhasorNames
        {
            get { return this._model.DisplayPhasorNames; }
            set { this._model.DisplayPhasorNames = value; }
        }
    }

    /// <summary>
    /// Mirrors one phasor group. It keeps a PhasorViewModel for each phasor in the model's
    /// collection and passes notifications up by property name.
    /// </summary>
    public class PhasorGroupViewModel : PropertyChanged
    {
        // The model
        private IPhasorGroup _model;

        /// <summary>
        /// Existing phasors get view models before the CollectionChanged subscription, so phasors
        /// added later arrive through OnPhasorsCollectionChanged.
        /// </summary>
        public PhasorGroupViewModel(IPhasorGroup model, IPhasorPlot plot, IPhasorDisplayData data)
        {
            this._model = model;
            this._data = data;
            this._plot = plot;
            this._model.HookPropertyChanged(OnPropertyChanged);
            foreach (var phasor in this._model.Phasors)
            {
                this.AddPhasor(phasor);
            }
            this._model.Phasors.CollectionChanged += OnPhasorsCollectionChanged;
        }

        internal IPhasorGroup Model
        {
            get { return this._model; }
        }

        /// <summary>
        /// New items are wrapped first, then old ones are unwrapped and disposed, and finally
        /// Phasors is announced.
        /// </summary>
        private void OnPhasorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.Cast<IPhasor>())
                {
                    this.AddPhasor(item);
                }
            }
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.Cast<IPhasor>())
                {
                    this.RemovePhasor(item);
                }
            }
            NotifyPropertyChanged(nameof(this.Phasors));
        }

        private void AddPhasor(IPhasor item)
        {
            // The phasor view model gets this group and the display data. From these it reads the
            // normalization settings and locates the reference phasor.
            PhasorViewModel view = new PhasorViewModel(item, this._model, this._data);
            this._phasors.Add(view);
            view.HookPropertyChanged(OnPropertyChanged);
        }

        private void RemovePhasor(IPhasor item)
        {
            PhasorViewModel view = this.GetViewModel(item);
            this._phasors.Remove(view);
            view.UnhookPropertyChanged(OnPropertyChanged);
            view.Dispose();
        }

        internal PhasorViewModel GetViewModel(IPhasor phasor)
        {
            foreach (var mapping in this._phasors)
            {
                if (mapping.Model == phasor)
                    return mapping;
            }
            return null;
        }


        /// <summary>
        /// Unsubscribes from the model before removing view models, so no change event arrives
        /// during teardown. The phasor models are copied first because RemovePhasor edits _phasors.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._model.Phasors.CollectionChanged -= OnPhasorsCollectionChanged;
                this._model.UnhookPropertyChanged(OnPropertyChanged);
                List<IPhasor> phasors = new List<IPhasor>();
                foreach (var phasor in this._phasors)
                {
                    phasors.Add(phasor.Model);
                }
                foreach (var phasor in phasors)
                {
                    this.RemovePhasor(phasor);
                }
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Re-raises by property name alone, building new event arguments instead of passing the
        /// original ones on.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        public ReadOnlyObservableCollection<PhasorViewModel> Phasors
        {
            get
            {
                if (this._publicPhasors == null)
                {
                    this._publicPhasors = new ReadOnlyObservableCollection<PhasorViewModel>(this._phasors);
                }
                return this._publicPhasors;
            }
        }

        private ObservableCollection<PhasorViewModel> _phasors = new ObservableCollection<PhasorViewModel>();
        private ReadOnlyObservableCollection<PhasorViewModel> _publicPhasors;
        private IPhasorDisplayData _data;
        private IPhasorPlot _plot;

        /// <summary>
        /// Adds a new Phasor to the model only. OnPhasorsCollectionChanged builds its view model
        /// during Add, so the lookup that follows finds it.
        /// </summary>
        public PhasorViewModel AddPhasor()
        {
            Phasor phasor = new Phasor(string.Empty, double.NaN, double.NaN, 0, System.Drawing.Color.Red);
            this._model.Phasors.Add(phasor);
            return this.GetViewModel(phasor);
        }

        public bool RemovePhasor(PhasorViewModel phasor)
        {
            return this._model.Phasors.Remove(phasor.Model);
        }

        /// <summary>
        /// Normalization to apply to phasor values
        /// </summary>
        public PhasorNormalization Normalization
        {
            get { return this._model.Normalization; }
            set { this._model.Normalization = value; }
        }

        /// <summary>
        /// Maximum allowed range if <see cref="IPhasorGroup.Normalization"/> is set to <see cref="PhasorNormalization.Fixed"/>
        /// </summary>
        public double NormalizationValue
        {
            get { return this._model.NormalizationValue; }
            set { this._model.NormalizationValue = value; }
        }

        public string Name
        {
            get { return this._model.Name; }
            set { this._model.Name = value; }
        }
    }

    /// <summary>
    /// Forwards the legend model's notifications. Visibility is exposed read-only and position
    /// read-write.
    /// </summary>
    public class PhasorLegendViewModel : PropertyChanged
    {

        internal PhasorLegendViewModel(PhasorLegend model)
        {
            this._model = model;
            this._model.HookPropertyChanged(OnPropertyChanged);
        }

        private PhasorLegend _model;

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._model.UnhookPropertyChanged(OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// Shows or hides the legend
        /// </summary>
        public bool Visible
        {
            get { return this._model.Visible; }
        }

        /// <summary>
        /// Position of the legend in relation to the display.
        /// </summary>
        public LegendPosition Position
        {
            get { return this._model.Position; }
            set { this._model.Position = value; }
        }
    }

    /// <summary>
    /// Mirrors one plot with one PhasorGroupViewModel per model group, kept in step through the
    /// Groups collection's change event. The groups' notifications are forwarded, and Phasors is
    /// rebuilt on each read.
    /// </summary>
    public class PhasorPlotViewModel : PropertyChanged
    {
        // The model
        private IPhasorPlot _model;
        private IPhasorDisplayData _data;

        public IPhasorPlot Model { get { return this._model; } }

        public IReadOnlyList<PhasorViewModel> Phasors
        {
            get
            {
                List<PhasorViewModel> phasors = new List<PhasorViewModel>();
                foreach (var group in this.Groups)
                {
                    phasors.AddRange(group.Phasors);
                }
                return phasors;
            }
        }

        public ReadOnlyObservableCollection<PhasorGroupViewModel> Groups
        {
            get
            {
                if (this._publicGroups == null)
                {
                    this._publicGroups = new ReadOnlyObservableCollection<PhasorGroupViewModel>(this._groups);
                }
                return this._publicGroups;
            }
        }
        private ObservableCollection<PhasorGroupViewModel> _groups = new ObservableCollection<PhasorGroupViewModel>();
        private ReadOnlyObservableCollection<PhasorGroupViewModel> _publicGroups;

        /// <summary>
        /// Phasors to display in a single phasor plot.
        /// </summary>
        public PhasorPlotViewModel(IPhasorPlot phasorView, IPhasorDisplayData data)
        {
            this._model = phasorView;
            this._data = data;
            // Subscribes before wrapping the existing groups, the reverse of the order used in
            // PhasorGroupViewModel's constructor.
            this._model.Groups.CollectionChanged += Groups_CollectionChanged;
            foreach (var phasorGroup in phasorView.Groups)
            {
                this.AddGroup(phasorGroup);
            }
        }

        /// <summary>
        /// Unhooks the model collection, then removes and disposes every group view model. It works
        /// from a copy of the group models because RemoveGroup edits _groups.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._model.Groups.CollectionChanged -= Groups_CollectionChanged;
                List<IPhasorGroup> groups = new List<IPhasorGroup>();
                foreach (var group in this._groups)
                {
                    groups.Add(group.Model);
                }
                foreach (var group in groups)
                {
                    this.RemoveGroup(group);
                }
                this._groups.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Announces both Groups and Phasors, since the flattened phasor list changes whenever a
        /// group is added or removed.
        /// </summary>
        private void Groups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (IPhasorGroup item in e.NewItems)
                {
                    this.AddGroup(item);
                }
            }
            if (e.OldItems != null)
            {
                foreach (IPhasorGroup item in e.OldItems)
                {
                    this.RemoveGroup(item);
                }
            }
            NotifyPropertyChanged(nameof(this.Groups));
            NotifyPropertyChanged(nameof(this.Phasors));
        }

        private void AddGroup(IPhasorGroup item)
        {
            PhasorGroupViewModel view = new PhasorGroupViewModel(item, this._model, this._data);
            this._groups.Add(view);
            view.HookPropertyChanged(OnPropertyChanged);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        private void RemoveGroup(IPhasorGroup item)
        {
            PhasorGroupViewModel view = this.GetViewModel(item);
            this._groups.Remove(view);
            view.UnhookPropertyChanged(OnPropertyChanged);
            view.Dispose();
        }

        internal PhasorGroupViewModel GetViewModel(IPhasorGroup phasorGroup)
        {
            foreach (var mapping in this._groups)
            {
                if (mapping.Model == phasorGroup)
                    return mapping;
            }
            return null;
        }

        /// <summary>
        /// Adds a new group to the model only. Groups_CollectionChanged creates its view model
        /// during Add, so the lookup returns it.
        /// </summary>
        public PhasorGroupViewModel AddGroup()
        {
            PhasorGroup group = new PhasorGroup();
            this._model.Groups.Add(group);
            return this.GetViewModel(group);
        }

        public bool RemoveGroup(PhasorGroupViewModel group)
        {
            return this._model.Groups.Remove(group.Model);
        }
    }

    /// <summary>
    /// Wraps one phasor for drawing. It computes the angle relative to a reference phasor and the
    /// length scaled by normalization and over range, and it formats legend strings.
    /// </summary>
    public class PhasorViewModel : PropertyChanged
    {
        // The model
        private IPhasor _model;

        // The containing group
        private IPhasorGroup _group;

        private IPhasorDisplayData _data;

        public PhasorViewModel(IPhasor model, IPhasorGroup group, IPhasorDisplayData data)
        {
            this._model = model;
            this._group = group;
            this._data = data;
            this._model.HookPropertyChanged(OnPropertyChanged);
        }

        internal IPhasor Model { get { return this._model; } }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._model.UnhookPropertyChanged(OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Maps model property names onto the view properties that depend on them. Name announces
        /// DisplayName and Units announces DisplayUnits. Value and Angle announce both the display
        /// property and the original name, since the computed Value and Angle here change too.
        /// Anything else passes through as is.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPhasor.Name):
                    NotifyPropertyChanged(nameof(DisplayName));
                    break;
                // nameof(Value) names this class's Value, whose text also matches the model
                // property of the same name.
                case nameof(Value):
                    NotifyPropertyChanged(nameof(DisplayValue));
                    NotifyPropertyChanged(e);
                    break;
                case nameof(Angle):
                    NotifyPropertyChanged(nameof(DisplayAngle));
                    NotifyPropertyChanged(e);
                    break;
                case nameof(IPhasor.Units):
                    NotifyPropertyChanged(nameof(DisplayUnits));
                    break;
                default:
                    NotifyPropertyChanged(e);
                    break;
            }
        }

        private static string AngleToString(double dAngle)
        {
            return $"{FloatingPoint.ConvertDoubleToString(dAngle, 4, "°")}{"°"}";
        }

        /// <summary>
        /// The formatted value is trimmed before it reaches the legend.
        /// </summary>
        private static string ValueToString(double dValue, string strUnits)
        {
            return $"{FloatingPoint.ConvertDoubleToString(dValue, 4, strUnits).Trim()}";
        }

        /// <summary>
        /// Picks the phasor every angle is measured from. This is the first phasor of the first
        /// group of the first plot when that exists; otherwise the first phasor of this phasor's
        /// own group; otherwise Phasor.Empty. The first phasor overall therefore gets a relative
        /// angle of zero.
        /// </summary>
        private IPhasor Reference
        {
            get
            {
                IPhasorGroup group = this._group;
                IPhasorDisplayData data = this._data;
                if (data != null && data.Plots.Count > 0 && data.Plots[0].Groups.Count > 0)
                {
                    group = data.Plots[0].Groups[0];
                }
                if (group != null && group.Phasors.Count > 0)
                {
                    return group.Phasors[0];
                }
                return Phasor.Empty;
            }
        }

        /// <summary>
        /// Returns the angle in radians relative to the reference, converting either side from
        /// degrees unless its units read RAD. For example, 120 degrees against a 30 degree
        /// reference gives 90 degrees, about 1.571 radians. The result is not wrapped and can be
        /// negative.
        /// </summary>
        public double Angle
        {
            get
            {
                // Degrees to radians.
                double degToRad = Math.PI / 180;
                // The angle, in radians
                double angle = this._model.Angle;
                // Reference angle, in radians
                double reference = this.Reference.Angle;
                if (!IsRadians(this._model))
                    angle = angle * degToRad;
                if (!IsRadians(this.Reference))
                    reference = reference * degToRad;
                return angle - reference;
            }
        }

        /// <summary>
        /// Check whether the units of the given model are radians.
        /// </summary>
        /// <param name="model">Data model.</param>
        /// <returns><see langword="true"/> if the units are radians.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1307:Specify StringComparison", Justification = "<Pending>")]
        private bool IsRadians(IPhasor model)
        {
            // ToUpper makes the test case-insensitive, so rad, Rad and RAD all count as radians.
            // Any other units are treated as degrees.
            return model.Units.ToUpper() == "RAD";
        }

        /// <summary>
        /// Shrinks values so the over range ring sits at 1.0. An over range of 1.25 gives 0.8, and
        /// with no display data or with over range off the factor is 1.0.
        /// </summary>
        private double OverrangeFactor
        {
            get
            {
                IPhasorDisplayData data = this._data;
                if (data != null && data.Grid.OverRangeEnabled)
                {
                    return 1 / data.Grid.OverRange;
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Radius as a fraction of the outer ring. With normalization off the divisor is the
        /// phasor's own MaxValue, and with Fixed it is the group's NormalizationValue. For example,
        /// a value of 50 with a maximum of 100 and over range 1.25 gives 0.8 × 0.5 = 0.4. Any other
        /// enum value triggers an assert and falls back to MaxValue.
        /// </summary>
        public double Value
        {
            get
            {
                double maxValue;
                switch (this._group.Normalization)
                {
                    case PhasorNormalization.Off:
                        maxValue = this._model.MaxValue;
                        break;
                    case PhasorNormalization.Fixed:
                        maxValue = this._group.NormalizationValue;
                        break;
                    default:
                        DiagnosticsLogger.Assert(false, "Unsupported enum value");
                        maxValue = this._model.MaxValue;
                        break;
                }


                return this.OverrangeFactor * this._model.Value / maxValue;
            }
        }

        public System.Drawing.Color Color
        {
            get { return this._model.Color; }
        }

        public string DisplayName
        {
            get
            {
                return this._model.Name;
            }
        }

        public double DisplayAngle
        {
            // Converts the relative angle from radians to degrees and folds it into [0, 360). The
            // first % keeps it within (-360, 360), adding 360 makes it positive, and the second %
            // wraps it back. For example, -π/2 gives -90, then 270, then 270.
            get { return (this.Angle * 360 / Math.PI / 2 % 360 + 360) % 360; }
        }

        /// <summary>
        /// The string width for a required angle.
        /// </summary>
        public static string DisplayMaxWidthAngleLegendString
        {
            // Formats a fixed angle just below 360 through the same path as
            // DisplayAngleLegendString, so its width follows the same formatting.
            get { return AngleToString(359.9); }
        }

        /// <summary>
        /// The string used to describe the phase angle of the phasor, in degrees.
        /// </summary>
        public string DisplayAngleLegendString
        {
            get { return AngleToString(this.DisplayAngle); }
        }

        /// <summary>
        /// The raw model value, not the normalized Value used for drawing. The legend shows it
        /// together with the units.
        /// </summary>
        public double DisplayValue
        {
            get { return this._model.Value; }
        }

        /// <summary>
        /// The string width for a required value.
        /// </summary>
        public static string DisplayMaxWidthValueLegendString
        {
            // Formats a fixed sample value with no units through the same ValueToString path as
            // the per-phasor legend strings.
            get { return ValueToString(-999900000, ""); }
        }

        public string DisplayValueLegendString
        {
            get { return ValueToString(this.DisplayValue, this.DisplayUnits); }
        }

        public string DisplayUnits
        {
            get { return this._model.Units; }
        }

        public string ValueSource
        {
            get { return this._model.ValueSource; }
            set { this._model.ValueSource = value; }
        }

        public string AngleSource
        {
            get { return this._model.AngleSource; }
            set { this._model.AngleSource = value; }
        }

    }

}
