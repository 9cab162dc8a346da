using System;
using System.Collections.Generic;

namespace FlexTime.Holidays
{
	// Prints the Swedish eves and holidays of the year given on the command line.
	class Program
	{
		static void Main(string[] args)
		{
			int year = args.Length > 0 ? int.Parse(args[0]) : DateTime.Now.Year;
			List<SpcDay> spcdays = new List<SpcDay>();
			AHGen.GetEveAndHoliday(ref spcdays, year);
			foreach (SpcDay day in spcdays)
			{
				Console.WriteLine(day.Day.ToString("yyyy-MM-dd") + "  " + day.Type + "  " + day.Description);
			}
		}
	}
}
