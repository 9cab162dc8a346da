namespace FlexTime.Client
{
    /// <summary>
    /// Lists the actions the client performs. None is the default value (zero) when no action is
    /// set.
    /// </summary>
    public enum ActionTypes
    {
        None,

        /// <summary>
        /// connecting action
        /// </summary>
        Connect,

        /// <summary>
        /// disconnecting action
        /// </summary>
        Disconnect,

        /// <summary>
        /// load panel action
        /// </summary>
        LoadTree,

        /// <summary>
        /// load special panel action
        /// </summary>
        LoadSchedule,

        /// <summary>
        /// close action
        /// </summary>
        Close,

        InitActiveX,

        /// <summary>
        /// show the user interface again after it has been closed
        /// </summary>
        RESET
    }
}
