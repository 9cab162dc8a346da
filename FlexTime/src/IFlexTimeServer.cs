/*
 * Contract for a server connection with connect, reconnect and disconnect operations.
 */
namespace FlexTime {
    public interface IFlexTimeServer {
        void Connect();
        void ReConnect();
        void Disconnect();
    }
}
