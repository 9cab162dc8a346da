/*
 * Exposes a COM dispatch interface so a host can exchange string-typed parameters, requests,
 * errors and actions with the control through fixed dispatch ids.
 */
using System.Runtime.InteropServices;

namespace FlexTime
{
    /// <summary>
    /// InterfaceIsIDispatch makes callers bind late by DispId through IDispatch, so changing the
    /// Guid or any DispId breaks hosts already compiled against them.
    /// </summary>
    [Guid("452DDFC7-828E-4260-9144-BEE14A0DE2D6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFlexTimeAx
    {
        [DispId(1)]
        string ParameterType
        {
            get;
            set;
        }

        [DispId(2)]
        string ParameterData
        {
            get;
            set;
        }

        /// <summary>
        /// RequestType, RequestData, ErrorType and ErrorData have only getters, so the host can
        /// read them but never set them.
        /// </summary>
        [DispId(3)]
        string RequestType
        {
            get;
        }

        [DispId(4)]
        string RequestData
        {
            get;
        }

        [DispId(5)]
        string ErrorType
        {
            get;
        }

        [DispId(6)]
        string ErrorData
        {
            get;
        }

        [DispId(7)]
        string ActionType
        {
            get;
            set;
        }

        [DispId(8)]
        void Action();

        [DispId(10)]
        void Request();

        [DispId(11)]
        void Error();
    }
}
