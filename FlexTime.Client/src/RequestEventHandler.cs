/*
 * Handler signature that pairs a RequestTypes value with a string.
 */
namespace FlexTime.Client
{
    public delegate void RequestEventHandler(RequestTypes type, string data);
}
