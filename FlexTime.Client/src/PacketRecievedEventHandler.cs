/*
 * Handler signature that takes the received packet as an IPacket.
 */
namespace FlexTime.Client
{
    public delegate void PacketRecievedEventHandler(IPacket packet);
}
