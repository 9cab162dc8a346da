/*
 * Holds one client action kind and converts action kinds to and from their text names. The two
 * static methods mirror each other, so a name written by ActionTypeToString parses back to the
 * same kind through GetActionType.
 */
using System;

namespace FlexTime.Client
{
    #region ActionTypes -------------------------------------------------

    public class ClientAction
    {
        /// <summary>
        /// The action kind this instance carries; the parameterless constructor leaves it at the
        /// enum's default value.
        /// </summary>
        public ActionTypes ActionType;

        #region Constructors ------------------------------------

        public ClientAction()
        {
        }

        public ClientAction(ActionTypes type)
        {
            ActionType = type;
        }

        #endregion

        #region Functions ---------------------------------------

        /// <summary>
        /// Maps each listed action kind to its name; RESET yields "Reset", not the member's own
        /// spelling, and any value outside the listed cases returns the empty string.
        /// </summary>
        public static string ActionTypeToString(ActionTypes type)
        {
            string tmpStr = "";

            switch (type)
            {
                case ActionTypes.None:
                    tmpStr = "None";
                    break;
                case ActionTypes.Connect:
                    tmpStr = "Connect";
                    break;
                case ActionTypes.Disconnect:
                    tmpStr = "Disconnect";
                    break;
                case ActionTypes.LoadTree:
                    tmpStr = "LoadTree";
                    break;
                case ActionTypes.LoadSchedule:
                    tmpStr = "LoadSchedule";
                    break;
                case ActionTypes.Close:
                    tmpStr = "Close";
                    break;
                case ActionTypes.InitActiveX:
                    tmpStr = "InitActiveX";
                    break;
                case ActionTypes.RESET:
                    tmpStr = "Reset";
                    break;
            }
            return tmpStr;
        }

        /// <summary>
        /// Input is lowercased before matching, so "LoadTree" and "LOADTREE" both give LoadTree,
        /// and "Reset" round-trips to RESET.
        /// </summary>
        public static ActionTypes GetActionType(string type)
        {
            // Fallback for unrecognized text, so an input such as "foo" returns None instead of
            // failing.
            ActionTypes tmpType = ActionTypes.None;

            // A null argument throws here, since ToLower is called on it.
            switch (type.ToLower())
            {
                case "none":
                    tmpType = ActionTypes.None;
                    break;
                case "connect":
                    tmpType = ActionTypes.Connect;
                    break;
                case "disconnect":
                    tmpType = ActionTypes.Disconnect;
                    break;
                case "loadtree":
                    tmpType = ActionTypes.LoadTree;
                    break;
                case "loadschedule":
                    tmpType = ActionTypes.LoadSchedule;
                    break;
                case "close":
                    tmpType = ActionTypes.Close;
                    break;
                case "initactivex":
                    tmpType = ActionTypes.InitActiveX;
                    break;
                case "reset":
                    tmpType = ActionTypes.RESET;
                    break;
            }

            return tmpType;
        }

        #endregion
    }

    #endregion
}
