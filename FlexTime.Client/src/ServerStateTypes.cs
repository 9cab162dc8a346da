/*
 * Each server state flag has its own bit, so several states can be combined in one value.
 */
namespace FlexTime.Client
{
    /// <summary>
    ///   <para>State flags of server.<br/><see cref="FlexTime.Client.FTClient"/></para>
    /// </summary>
    public enum ServerStateTypes
    {
        /// <summary>
        /// NONE sets no bit; test the other flags with a bitwise AND, for example 0x0003 is RUNNING
        /// plus REDUNDANCY.
        /// </summary>
        NONE                    = 0x0000,
        RUNNING                 = 0x0001,
        REDUNDANCY              = 0x0002,
        REDUNDANTCLIENTCONNECTED = 0x0004,
        REDUNDANTSERVERCONNECTED = 0x0008,
        LOCALISUPANDRUNNING     = 0x0010,
        REMOTEISUPANDRUNNING    = 0x0020,
        CTAPIOK                 = 0x0040,
        WATCHDOGFAILURE         = 0x0080,
        DEMOMODE                = 0x0100,
    }
}
