namespace FlexTime.Client
{
    /// <summary>
    /// Interface for elements supporting language change.
    /// </summary>
    public interface ILanguageSupport
    {
        /// <summary>
        /// Called so an element can apply the current language.
        /// </summary>
        void InitLanguage();
    }
}
