/*
 * Serializes to bytes and parses from a buffer, with the position passed by reference.
 */
namespace FlexTime.Client
{
    public interface IPacketData
    {
        byte[] PacketToData();
        void DataToPacket(byte[] data, ref int pos);
    }
}
