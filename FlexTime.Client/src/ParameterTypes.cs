/*
 * Enumerates the settings that a change notification can name; None is 0 and every later member
 * counts upward in declaration order, so inserting or reordering members shifts the number of each
 * member after it.
 */
namespace FlexTime.Client
{
    public enum ParameterTypes
    {
        None = 0,
        ServerMode,
        PrimaryIP,
        PrimaryPort,
        RedundantIP,
        RedundantPort,
        SelectedServer,
        ServerNames,
        UserLevel,
        UserArea,
        Filter,
        Divider,
        Language,
        Community,
        ShowCommunitySwitch,
        DDCdriver,
        UserName,
        AlwaysUseEventForLocalTSC,
        LoadScheduleTimeout,
        ShowLocal,
        ShowServer,
        ShowLanguage,
        ShowSchedules,
        ShowSettings,
        UsePeriodSchedules,
        UseWeekSchedules,
        UseTimeSchedules,
        ExpandSelectedNode,
        AutoSelectFirstTSCTag,
        ShowNodeDescription,
        ShowExitButton,
        TagNoPar,
        DDCType,
        OnOffCount,
        SpcdCount,
        UseEve,
        UseHoliday,
        /// <summary>
        /// Monday through Special5 are declared in a row, so their values form one contiguous
        /// block.
        /// </summary>
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
        Evening,
        Holiday,
        Special1,
        Special2,
        Special3,
        Special4,
        Special5,
        MaxOnOffs,
        /// <summary>
        /// The Color and Text members list the same eight items in the same order: On, Off,
        /// WeekSchedule, TimeSchedule, CalendarSchedule, SpecialDay, Local, Auto.
        /// </summary>
        ColorOn,
        ColorOff,
        ColorWeekSchedule,
        ColorTimeSchedule,
        ColorCalendarSchedule,
        ColorSpecialDay,
        ColorLocal,
        ColorAuto,
        TextOn,
        TextOff,
        TextWeekSchedule,
        TextTimeSchedule,
        TextCalendarSchedule,
        TextSpecialDay,
        TextLocal,
        TextAuto,
        UseLocalTree,
        TreeBase,
        TreeDescription,
        TreeSchedules
    }
}
