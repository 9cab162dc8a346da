/*
 * A list of special days that answers whether a given day is in it, either for any day type or for
 * one type only. Each overload scans the list in order and returns true at the first match, and
 * returns false for an empty list or when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace FlexTime.Client
{
    public class SpecialDayCollection : List<SpecialDay>
    {
        #region public methods

        public bool IsSpecialDay(DateTime date)
        {
            bool response = false;
            foreach (SpecialDay s in this)
            {
                // DateTime equality compares ticks, so a date carrying a time of day only matches
                // an entry with exactly that time.
                if (s.Date == date)
                {
                    response = true;
                    break;
                }
            }
            return response;
        }

        public bool IsSpecialDay(int dateIndex)
        {
            bool response = false;
            // Index2Date yields midnight, so this overload only matches entries stored at
            // midnight.
            DateTime date = Useful.Index2Date(dateIndex);
            foreach (SpecialDay s in this)
            {
                if (s.Date == date)
                {
                    response = true;
                    break;
                }
            }
            return response;
        }

        public bool IsSpecialDay(int type, DateTime date)
        {
            bool response = false;
            foreach (SpecialDay s in this)
            {
                if (s.Date == date && s.DayType == type)
                {
                    response = true;
                    break;
                }
            }
            return response;
        }

        public bool IsSpecialDay(int type, int dateIndex)
        {
            bool response = false;
            DateTime date = Useful.Index2Date(dateIndex);
            foreach (SpecialDay s in this)
            {
                if (s.Date == date && s.DayType == type)
                {
                    response = true;
                    break;
                }
            }
            return response;
        }

        #endregion
    }
}
