/*
 * Groups the global period, time and week schedule arrays, which other code fills and reads
 * directly through the public fields. GlobalPeriodSchedule keeps a reference to this container so
 * it can look up time schedules by index. Dispose releases each element that is present, and the
 * three index helpers report which slots hold a schedule marked InUse.
 */
using System.Collections.Generic;

namespace FlexTime.Client
{
    public class FlexTimeSchedules
    {
        public GlobalPeriodSchedule[] globalPeriodSchedules;
        public TimeSchedule[] timeSchedules;
        public WeekSchedule[] weekSchedules;

        /// <summary>
        /// Skips null arrays and null slots. The arrays themselves are left assigned, so their
        /// lengths stay the same after disposal.
        /// </summary>
        public void Dispose()
        {
                if ((globalPeriodSchedules != null) && (globalPeriodSchedules.Length > 0))
                {
                    foreach (GlobalPeriodSchedule tsp in globalPeriodSchedules)
                    {
                        if (tsp != null) { tsp.Dispose(); }
                    }
                }
                if ((timeSchedules != null) && (timeSchedules.Length > 0))
                {
                    foreach (TimeSchedule tsp in timeSchedules)
                    {
                        if (tsp != null) { tsp.Dispose(); }
                    }
                }
                if ((weekSchedules != null) && (weekSchedules.Length > 0))
                {
                    foreach (WeekSchedule wsp in weekSchedules)
                    {
                        if (wsp != null) { wsp.Dispose(); }
                    }
                }

        }

        #region Functions ---------------------------------------

        /// <summary>
        /// Returns the positions, in ascending order, of entries that are non-null and InUse.
        /// Unlike Dispose, it needs globalPeriodSchedules to be assigned, or the Length access
        /// throws.
        /// </summary>
        public List<int> GetNbrOfActivePeriodSchedulesIndex()
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < this.globalPeriodSchedules.Length; i++)
            {
                if (globalPeriodSchedules[i] != null && globalPeriodSchedules[i].InUse)
                {
                    indexes.Add(i);
                }
            }

            return indexes;
        }

        /// <summary>
        /// Same scan as the period version, over timeSchedules. The array must be assigned before
        /// calling.
        /// </summary>
        public List<int> GetNbrOfActiveTimeSchedulesIndex()
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < this.timeSchedules.Length; i++)
            {
                if (timeSchedules[i] != null && timeSchedules[i].InUse)
                {
                    indexes.Add(i);
                }
            }

            return indexes;
        }

        /// <summary>
        /// Same scan over weekSchedules. An empty array gives an empty list.
        /// </summary>
        public List<int> GetNbrOfActiveWeekSchedulesIndex()
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < this.weekSchedules.Length; i++)
            {
                if (weekSchedules[i] != null && weekSchedules[i].InUse)
                {
                    indexes.Add(i);
                }
            }

            return indexes;
        }

        #endregion
    }
}
