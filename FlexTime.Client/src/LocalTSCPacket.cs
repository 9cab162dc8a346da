using System;

namespace FlexTime.Client
{
    /// <summary>
    /// The result of a schedule test: a 4-byte handle followed by the schedule text and the result
    /// text.
    /// </summary>
    public class LocalTSCPacket : IPacket, IPacketData
    {
        /// <summary>
        /// The setters are private, so these values are only filled by DataToPacket.
        /// </summary>
        public int Handle { get; private set; }
        public string Schedule { get; private set; }
        public string Result { get; private set; }

        public LocalTSCPacket() { }

        /// <summary>
        /// Reported as READ_LOCAL_TSC_RESULT, the code for the completed test.
        /// </summary>
        public PacketTypes Type { get { return PacketTypes.READ_LOCAL_TSC_RESULT; } }
        public int Size { get { return this.PacketToData().Length; } }

        public void DataToPacket(byte[] data, ref int pos)
        {
            this.Handle = Useful.PacketToInt(data, ref pos);
            // The strings are read and written without a maximum length, unlike the schedule
            // names. The packet size therefore depends on the content, and the read order must
            // match PacketToData exactly.
            this.Schedule = Useful.PacketToString(data, ref pos);
            this.Result = Useful.PacketToString(data, ref pos);
        }

        public byte[] PacketToData()
        {
            // The layout is handle, then schedule, then result. Starting from an empty array only
            // seeds the join chain.
            return Useful.JoinByteArray(Useful.JoinByteArray(Useful.JoinByteArray(new byte[0], BitConverter.GetBytes(this.Handle)), Useful.StringToBytes(this.Schedule)), Useful.StringToBytes(this.Result));
        }
    }
}
