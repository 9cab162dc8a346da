/*
 * Handler signature that takes the sent packet as an IPacket.
 */
namespace FlexTime.Client
{
    public delegate void PacketSentEventHandler(IPacket packet);
}
