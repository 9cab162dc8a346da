namespace FlexTime.Client
{
    /// <summary>
    /// Interface for objects using the FTClient object.
    /// </summary>
    public interface IUseFTClient
    {
        /// <summary>
        /// ref means the implementer can replace the caller's client reference.
        /// </summary>
        void LoadFTClient(ref FTClient client);
    }
}
