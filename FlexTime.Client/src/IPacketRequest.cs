/*
 * Lets a request collect byte content, report whether any exists, and return it.
 */
namespace FlexTime.Client
{
    public interface IPacketRequest
    {
        void AddContent(byte[] data);
        bool HasContent();
        byte[] GetContent();
    }
}
