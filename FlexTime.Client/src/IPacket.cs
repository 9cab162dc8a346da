namespace FlexTime.Client
{
    /// <summary>
    /// A packet that also names its own type code, so a receiver can choose how to read the
    /// payload.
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
