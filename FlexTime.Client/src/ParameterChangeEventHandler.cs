/*
 * Handler signature that reports which ParameterTypes value changed.
 */
namespace FlexTime.Client
{
    public delegate void ParameterChangeEventHandler(ParameterTypes type);
}
