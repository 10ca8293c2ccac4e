using System.IO;
using System.Linq;

namespace TALBEVIO.IntegratedSystem.Control.Messages
{
    /// <summary>
    /// Each group keeps a base value in the top byte, and its members follow as base + 1, base + 2.
    /// For example, LicenseGetInfo is 0x10000001 and GetVersionInfo is 0x12000001.
    /// </summary>
    enum MessageCodes
    {
        LicenseBase = 0x10000000,
            LicenseGetInfo ,
            LicenseSetInfo ,
        TestBase = 0x11000000,
            TestSetFanSpeed ,
            TestGetFanSpeed ,
        SettingsBase = 0x12000000,
            GetVersionInfo
    }

    /// <summary>
    /// The messages defined here are the messages which the control system can send to either the ESW 
    /// (as well as others?).  Initially, this implementation will only communicate between the Control
    /// program and the ST_Services program, to stop the legacy windows services that are running
    /// on the HIT-2020B, but later, the Control can also act as a proxy for other programs that
    /// can't communicate directly with the legacy programs.
    /// 
    /// The encompassing class is designed to build a message which can be sent over IPC to the
    /// ST_Services program and verified, parsed and completed.  This is where the domain specific
    /// code for communication should live.
    /// </summary>
    class RpcMessageBuilder
    {
        /// <summary>
        /// A message is the int32 code followed by the fields in the order they were added, written
        /// little-endian by BinaryWriter.
        /// </summary>
        BinaryWriter writer;
        MemoryStream stream;

        internal RpcMessageBuilder(MessageCodes nMessageCode)
        {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream);
            writer.Write((int) nMessageCode);
        }

        private void AddString(string value)
        {
            // The prefix counts chars, not bytes, because the writer encodes chars as UTF-8. The
            // reader must use ReadChars with the same count.
            writer.Write(value.Length);
            writer.Write(value.ToCharArray());
        }

        private void AddInteger(int nVal)
        {
            writer.Write(nVal);
        }

        internal byte[] GetBytes()
        {
            // Flush comes before ToArray so that buffered chars reach the stream.
            writer.Flush();
            return stream.ToArray();
        }
    }

    class RpcMessage
    {
        private BinaryReader Reader { get; set; }

        /// <summary>
        /// The reader must already be positioned past the int32 message code.
        /// </summary>
        internal RpcMessage(BinaryReader reader)
        {
            this.Reader = reader;
            // Assume the message type has been read already...
        }

        private int GetStringLength()
        {
            int length = 0;
            Reader.ReadInt32();
            return length;
        }

        private string GetString()
        {
            var length = Reader.ReadInt32();
            return new string(Reader.ReadChars(length));
        }

        private int GetInteger()
        {
            return Reader.ReadInt32();
        }
    }
}
