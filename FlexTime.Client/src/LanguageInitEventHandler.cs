/*
 * Parameterless handler signature for language initialization events.
 */
namespace FlexTime.Client
{
    public delegate void LanguageInitEventHandler();
}
