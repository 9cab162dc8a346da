/*
 * Declares a parameterless change-notification delegate and an interface that performs an action
 * selected by ActionTypes.
 */
using System;
using FlexTime.Client;

namespace FlexTime {
    public delegate void FlexTimeEventHandler();

    public interface IFlexTimeLocal {
        void Action(ActionTypes type);
    }
}
