/*
 * A plain holder of tag selection criteria. Filter and Categories default to "*" and WeekSchedule
 * to -1, and Schedules stays null unless the four-argument constructor sets it.
 */
namespace FlexTime.Client
{
    public class TagSelectionFilter
    {
        public byte[] Schedules;
        public string Filter = "*";
        public string Categories = "*";
        public int WeekSchedule = -1;

        public TagSelectionFilter()
        {
        }

        public TagSelectionFilter(string filter, string categories, int weekSchedule, byte[] schedules)
        {
            Filter = filter;
            Categories = categories;
            WeekSchedule = weekSchedule;
            Schedules = schedules;
        }
    }
}
