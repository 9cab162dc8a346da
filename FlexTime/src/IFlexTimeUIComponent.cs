namespace FlexTime {
    /// <summary>
    /// User interface components.
    /// </summary>
    public interface IFlexTimeUIComponent {
        /// <summary>
        /// Raised when settings or selections change, so that hosts can re-check SaveNeeded.
        /// </summary>
        event FlexTimeEventHandler Changed;

        /// <summary>
        /// Check if new settings or selections have been made since last save or cancel action.
        /// </summary>
        bool SaveNeeded { get; }
        void SaveChanges();
    }
}
