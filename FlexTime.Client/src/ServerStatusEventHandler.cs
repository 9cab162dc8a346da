/*
 * Handler signature that takes a ServerStatusPacket.
 */
namespace FlexTime.Client
{
    public delegate void ServerStatusEventHandler(ServerStatusPacket status);
}
