/*
 * Holds the drawing options for the phasor grid: visibility, line color, the angles of radial
 * lines, the magnitudes of circles, an overrange factor with its enable flag, and whether phasor
 * names are shown. Every setter notifies only on a change, and all options are saved and restored
 * through ISerializable. The angle and magnitude lists stay private and are exchanged as copies.
 * CloneWhenDifferent both replaces their contents and tells the setter whether to notify.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.Core.Property;
using System.Drawing;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Defined the phasor grid to be displayed
    /// </summary>
    public class PhasorGrid : Core.Property.PropertyChanged,
        ISerializable
    {
        #region Serialization

        /// <summary>
        /// Color, Angles, Magnitudes, Visible and DisplayPhasorNames use one constant for both
        /// notification and storage. The overrange keys are literals, separate from the OverRange
        /// and OverRangeEnabled notification names.
        /// </summary>
        private const string c_Color = "Color";
        private const string c_OverrangeEnable = "OverrangeEnabled";
        private const string c_OverrangeValue = "OverrangeValue";
        private const string c_Angles = "Angles";
        private const string c_Magnitudes = "Magnitudes";
        private const string c_Visible = nameof(Visible);
        private const string c_DisplayPhasorNames = nameof(DisplayPhasorNames);

        private bool _overrangeEnabled = false;

        public PhasorGrid()
        { }

        /// <summary>
        /// The defaults passed here match the field initializers, except for Angles and Magnitudes,
        /// which default to empty lists rather than the preset values.
        /// </summary>
        public PhasorGrid(SerializationInfo info, StreamingContext context)
        {
            _color = info.GetValue(c_Color, System.Drawing.Color.White);
            _overrangeEnabled = info.GetValue(c_OverrangeEnable, false);
            _overrange = info.GetValue(c_OverrangeValue, 1.2);
            _angles = info.GetValue(c_Angles, new List<double>());
            _magnitudes = info.GetValue(c_Magnitudes, new List<double>());
            _visible = info.GetValue(c_Visible, true);
            _displayPhasorNames = info.GetValue(c_DisplayPhasorNames, false);
        }

        /// <summary>
        /// Implement serializable interface
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Color, _color);
            info.AddValue(c_OverrangeEnable, _overrangeEnabled);
            info.AddValue(c_OverrangeValue, _overrange);
            info.AddValue(c_Angles, _angles);
            info.AddValue(c_Magnitudes, _magnitudes);
            info.AddValue(c_Visible, _visible);
            info.AddValue(c_DisplayPhasorNames, _displayPhasorNames);
        }
        #endregion

        private bool _visible = true;
        /// <summary>
        /// Determines if grid visible in the phasor display
        /// </summary>       
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged(c_Visible);
                }
            }
        }

        /// <summary>
        /// The preset radial lines fall every 30 degrees, leaving out 0, 90, 180 and 270.
        /// </summary>
        private List<double> _angles = new List<double>()
        {
            30.0,
            60.0,
            120.0,
            150.0,
            210.0,
            240.0,
            300.0,
            330.0
        };

        /// <summary>
        /// Determines the angles the lines will be shown.
        /// </summary>
        public IReadOnlyCollection<double> Angles
        {
            // Returns a fresh copy on each call, so callers cannot change the stored angles
            // without going through the setter and its notification.
            get { return new List<double>(_angles); }
            set
            {
                if (CloneWhenDifferent(value, _angles))
                {
                    NotifyPropertyChanged(c_Angles);
                }
            }
        }

        private List<double> _magnitudes = new List<double>()
        {
            0.5,
            1.0
        };

        /// <summary>
        /// Determines the circles that will be drawn for 
        /// a given magnitude.
        /// </summary>
        public IReadOnlyCollection<double> Magnitudes
        {
            get { return new List<double>(_magnitudes); }
            set
            {
                if (CloneWhenDifferent(value, _magnitudes))
                {
                    NotifyPropertyChanged(c_Magnitudes);
                }
            }
        }


        /// <summary>
        /// Checks counts first, then compares element by element, and finally replaces the contents
        /// of list with newList, treating null as empty. For example, with list [0.5, 1.0], a
        /// newList of [0.5, 1.0] gives false and [1.0] gives true. A null newList clears the list
        /// and gives true. A NaN element always counts as changed.
        /// </summary>
        private static bool CloneWhenDifferent(
            IReadOnlyCollection<double> newList,
            List<double> list)
        {
            var oldCount = list.Count;
            var newCount = (newList != null) ? newList.Count : 0;
            var changed = false;
            if (oldCount != newCount)
            {
                changed = true;
            }
            else if (newList != null)
            {
                var i = 0;
                foreach (var v in newList)
                {
                    // Counts are equal at this point, so indexing list by the position in newList
                    // stays in range.
                    if (list[i] != v)
                    {
                        changed = true;
                        break;
                    }
                    ++i;
                }
            }
            // Runs even when nothing changed, so the stored list always ends up holding exactly
            // the new values.
            list.Clear();
            if (newList != null)
            {
                list.AddRange(newList);
            }
            return changed;
        }

        private Color _color = Color.White;

        /// <summary>
        /// Gets or sets the color of the grid lines.
        /// </summary>
        public Color Color
        {
            get => _color;
            set
            {
                if (_color != value)
                {
                    _color = value;
                    NotifyPropertyChanged(c_Color);
                }
            }
        }

        private double _overrange = 1.2;

        /// <summary>
        /// Override any magnitude that is set.
        /// </summary>
        public double OverRange
        {
            get => _overrange;
            set
            {
                if (_overrange != value)
                {
                    // The check compares the raw value before it is clamped to at least 1.0.
                    // Setting 0.5 therefore stores 1.0 and notifies, even when the stored value
                    // was already 1.0.
                    _overrange = Math.Max(1.0, value);
                    NotifyPropertyChanged(nameof(OverRange));
                }
            }
        }

        /// <summary>
        /// Enables or disables the over range display option
        /// </summary>
        public bool OverRangeEnabled
        {
            get => _overrangeEnabled;
            set
            {
                if (_overrangeEnabled != value)
                {
                    _overrangeEnabled = value;
                    NotifyPropertyChanged(nameof(OverRangeEnabled));
                }
            }
        }

        private bool _displayPhasorNames = false;
        /// <summary>
        /// Display phasor names on the grid.
        /// </summary>
        public bool DisplayPhasorNames
        {
            get => _displayPhasorNames;
            set
            {
                if (_displayPhasorNames != value)
                {
                    _displayPhasorNames = value;
                    NotifyPropertyChanged(c_DisplayPhasorNames);
                }
            }
        }
    }
}
