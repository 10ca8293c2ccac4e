namespace Perception.Controls.NavigatorTrees
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.SensorManagement;

    /// <summary>
    /// A sensor in the sensors tree. The tree shows the sensor's own name; Text, read through this type
    /// (as the drop targets of a dragged sensor do), is the sensor's unique name.
    /// </summary>
    public class SensorNode : TreeNode
    {
        public SensorNode(ISensor sensor)
            : base(sensor.UniqueName.Split(SensorManager.SENSORNAMEPARTSPLITTER).Last())
        {
            Sensor = sensor;
            ToolTipText = sensor.UniqueName.Replace(SensorManager.SENSORNAMEPARTSPLITTER, '/');
            if ((sensor.Status & SensorStatus.Deleted) != 0)
            {
                ForeColor = SystemColors.GrayText;
            }
        }

        public ISensor Sensor { get; }

        /// <summary>The sensor's unique name.</summary>
        public new string Text
        {
            get { return Sensor.UniqueName; }
        }
    }
}
