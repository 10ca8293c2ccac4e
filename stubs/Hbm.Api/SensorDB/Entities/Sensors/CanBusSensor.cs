// Stand-in for the Hbm.Api device library (simulated QuantumX system): a signal decoded from CAN messages.
using Hbm.Api.SensorDB.Enums;

namespace Hbm.Api.SensorDB.Entities.Sensors
{
    public class CanBusSensor : Sensor
    {
        internal CanBusSensor(int messageId, int startBit)
            : base(SensorType.CanBus, "CAN signal", "", -100, 100)
        {
            MessageID = messageId;
            StartBit = startBit;
            SignalLength = 16;
            BitSequence = BitSequence.Intel;
            RawValueFormat = RawValueFormat.SignedInt32;
        }

        public int MessageID { get; set; }

        public int StartBit { get; set; }

        public int SignalLength { get; set; }

        public BitSequence BitSequence { get; set; }

        public RawValueFormat RawValueFormat { get; set; }
    }
}
