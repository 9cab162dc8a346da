/*
 * Declares the callback signature that hands a ClientRequest to its subscribers.
 */
using FlexTime.Client;

namespace FlexTime {
    public delegate void RequestEventHandler(ClientRequest request);

}
