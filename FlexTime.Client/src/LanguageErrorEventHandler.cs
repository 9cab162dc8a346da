/*
 * Handler signature that receives a language error message string.
 */
namespace FlexTime.Client
{
    public delegate void LanguageErrorEventHandler(string message);
}
