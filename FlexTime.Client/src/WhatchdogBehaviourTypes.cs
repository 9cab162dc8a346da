/*
 * DEFAULT is -1, so TOGGLE takes 0 and SET_TO_1 takes 3.
 */
namespace FlexTime.Client
{
    public enum WhatchdogBehaviourTypes
    {
        DEFAULT = -1
        , TOGGLE
        , INCREASE
        , SET_TO_0
        , SET_TO_1
    }

}
