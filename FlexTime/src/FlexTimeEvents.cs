/*
 * Declares delegate signatures for UI callbacks: log lines, status updates, tag and day selection,
 * date ranges, save state, refresh and error reporting.
 */
using System;
using System.Drawing;
using FlexTime.Client;

namespace FlexTime {
    public delegate void AddNewLine(string message);
    /// <summary>
    /// The status callback carries an image, a status text, a load-bar flag and an int named
    /// buttons.
    /// </summary>
    public delegate void ChangeStatus(Image image, string status, bool loadbar, int buttons);
    
    public delegate void ClearTSCInfoEventHandler();
    public delegate void DaySelectedEventHandler(int tagIndex, int dateIndex);
    public delegate void TSCTagChangedEventHandler(int index);
    public delegate void ShowTSCInfoEventHandler(int tagIndex, int dateIndex);
    /// <summary>
    /// Parameterless counterpart of ShowTSCInfoEventHandler, for handlers that need no tag or date
    /// index.
    /// </summary>
    public delegate void ShowTSCInfoEventHandlerNoArgs();
    public delegate void DateSelectionEventHandler(DateTime startDate, DateTime endDate);
    public delegate void SaveStatusEventHandler(bool status);
    public delegate void RefreshEventHandler(int type);
    public delegate void ErrorEventHandler(ClientError error);
}
