namespace FlexTime.Client
{
    /// <summary>
    /// Common shape of all packets.
    /// </summary>
    public interface IPacket
    {
        /// <summary>
        /// Gets the type of packet.
        /// </summary>
        PacketTypes Type { get; }
        /// <summary>
        /// Gets the size of data in byte.
        /// </summary>
        int Size { get; }
    }
}
