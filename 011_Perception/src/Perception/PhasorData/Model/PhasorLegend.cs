/*
 * Keeps the legend's corner position and color, notifying on change and saving both through
 * ISerializable. Visible is derived from Position and is true for every value except None.
 */
using System.Runtime.Serialization;
using Perception.Core.Serialization;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Enum defines where the legends should appear
    /// </summary>
    public enum LegendPosition
    {
        /// <summary>
        /// Zero is the value Visible tests for to hide the legend.
        /// </summary>
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomRight = 4
    }

    /// <summary>
    /// Defines the position of the legend in the screen,
    /// default is none to hide the legend
    /// </summary>
    public class PhasorLegend : Core.Property.PropertyChanged,
        ISerializable
    {
        #region Serialization

        private const string c_Position = nameof(Position);
        /// <summary>
        /// Used as both the Color notification name and the serialization key.
        /// </summary>
        private const string c_Color = "Color";
        private System.Drawing.Color _color = System.Drawing.Color.White;
        /// <summary>
        /// Defaults to TopLeft, both here and in the deserializing constructor's default, so a new
        /// legend is visible.
        /// </summary>
        private LegendPosition _position = LegendPosition.TopLeft;

        public PhasorLegend() { }

        public PhasorLegend(SerializationInfo info, StreamingContext context)
        {
            _position = info.GetValue(c_Position, LegendPosition.TopLeft);
            _color = info.GetValue(c_Color, System.Drawing.Color.White);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Position, _position);
            info.AddValue(c_Color, _color);
        }
        #endregion

        /// <summary>
        /// Has no notification of its own, so listeners must watch Position; for example, setting
        /// Position to None turns it false.
        /// </summary>
        public bool Visible => ((int)_position != 0);

        public LegendPosition Position
        {
            get => _position;
            set
            {
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged(c_Position);
                }
            }
        }

        public System.Drawing.Color Color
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
    }
}
