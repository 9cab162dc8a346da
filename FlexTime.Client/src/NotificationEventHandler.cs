/*
 * Handler signature that receives a notification message as a string.
 */
namespace FlexTime.Client
{
    public delegate void NotificationEventHandler(string message);
}
