/*
 * Builds the Swedish holiday and eve calendar for one year as SpcDay entries, each tagged with a
 * DayType. GetEaster computes Easter Sunday by integer arithmetic. GetMidsommar and GetAllaHelgona
 * find a Saturday by scanning forward. GetEveAndHoliday combines these with fixed dates and
 * appends the entries to a caller-supplied list.
 */
using System;
using System.Collections.Generic;


namespace FlexTime.Holidays 
{
	class AHSpec
	{
		public bool Trettondagsafton         = true;
		public bool Valborgsmassoafton       = true;
		public bool DagForeNationaldag       = true;
		public bool Skartorsdagen            = true;
		public bool Paskafton                = true;
		public bool Nyarsdagen               = true;
		public bool Trettondagen             = true;
		public bool ForstaMaj                = true;
		public bool Nationaldagen            = true;
		public bool Langfredagen             = true;
		public bool Paskdagen                = true;
		public bool AnnandagPask             = true;
		public bool DagForeKristihimmelsfard = true;
		public bool Kristihimmelsfard        = true;
		public bool Pingstafton              = true;
		public bool Pingstdagen              = true;
		public bool Midsommarafton           = true;
		public bool Midsommardagen           = true;
		public bool DagForeAllaHelgonsdag    = true;
		public bool AllaHelgonsdag           = true;
		public bool Julafton                 = true;
		public bool Juldagen                 = true;
		public bool AnnandagJul              = true;
		public bool Nyarsafton               = true;
	}

	/// <summary>
	/// Plain record of one dated entry: the date, its display name and its DayType.
	/// </summary>
	public class SpcDay
	{
		public DateTime Day;
		public string Description;
		public DayType Type;
		public SpcDay(DateTime day, string desc, DayType type)
		{
			this.Day = day;
			this.Description = desc;
			this.Type = type;
		}
	}

	/// <summary>
	/// Pentecost eve and Pentecost Sunday are the only entries given INGET (-1).
	/// </summary>
	public enum DayType
	{
		INGET           = -1,
		AFTON           = 0, 
		HELGDAG         = 1
	}

	public class AHGen
	{
		/// <summary>
		/// Integer-division Easter computation. For 2024: a=11, b=21, c=3, d=1, e=2517,
		/// f=139%30=19, g=44-19=25, then g=25+7-(2542%7)=31, giving March 31.
		/// </summary>
		public static DateTime GetEaster(int year)
		{
			int a = year % 19 + 1;
			int b = year / 100 + 1;
			int c = (3 * b / 4) - 12;
			int d = ((8 * b + 5) / 25) - 5;
			int e = (5 * year / 4) - c - 10;

			int f = (11 * a + 20 + d-c) % 30;
			// Moves the epact f off 24, and off 25 when a is greater than 11, before the full-moon
			// day is derived from it.
			if (f == 24 || (f == 25 && a > 11)) 
			{
				++f;
			}

			int g = 44 - f;

			// Keeps g at 21 or more, so the full moon falls on or after March 21.
			if (g < 21) 
			{
				g += 30;
			}

			// Advances g to the following Sunday, strictly after day g.
			g = g + 7 - ((e+g) % 7);
		
			// Days past 31 spill into April, so g=33 becomes April 2.
			if (g <= 31) 
			{
				return new DateTime(year, 3, g);
			} 
			else 
			{
				return new DateTime(year, 4, g-31);
			}
		}
		/// <summary>
		/// Returns the first Saturday from June 20 to June 26. After six unchecked steps the date
		/// lands on the 26th, which must then be a Saturday.
		/// </summary>
		public static DateTime GetMidsommar(int year)
		{
			DateTime val = new DateTime(year, 6, 20);
			for (int i = 1; i < 7; ++i)
			{
				if (val.DayOfWeek == DayOfWeek.Saturday)
				{
					break;
				}
				val = val.AddDays(1);
			}
			return val;
		}		
		/// <summary>
		/// Same forward scan as GetMidsommar, from October 31, so the result is a Saturday between
		/// October 31 and November 6.
		/// </summary>
		public static DateTime GetAllaHelgona(int year)
		{
			DateTime val = new DateTime(year, 10, 31);
			for (int i = 1; i < 7; ++i)
			{
				if (val.DayOfWeek == DayOfWeek.Saturday)
				{
					break;
				}
				val = val.AddDays(1);
			}
			return val;
		}

		/// <summary>
		/// Appends 24 entries without clearing the list, so calling it twice for a year duplicates
		/// them. The list must already exist. Entries are not in date order, because the
		/// Easter-based dates follow June 6.
		/// </summary>
		public static void GetEveAndHoliday(ref List<SpcDay> spcdays, int year)
		{
			DateTime easter = GetEaster(year);
			DateTime midsommar = GetMidsommar(year);
			DateTime allahelgona = GetAllaHelgona(year);

			spcdays.Add(new SpcDay(new DateTime(year, 1, 1), "Nyårsdagen", DayType.HELGDAG));
			spcdays.Add(new SpcDay(new DateTime(year, 1, 5), "Trettondagsafton", DayType.AFTON));
			spcdays.Add(new SpcDay(new DateTime(year, 1, 6), "Trettondagen", DayType.HELGDAG));
			spcdays.Add(new SpcDay(new DateTime(year, 4, 30), "Valborgsmässoafton", DayType.AFTON));
			spcdays.Add(new SpcDay(new DateTime(year, 5, 1), "Första maj", DayType.HELGDAG));
			spcdays.Add(new SpcDay(new DateTime(year, 6, 5), "Dag före Sveriges nationaldag", DayType.AFTON));
			spcdays.Add(new SpcDay(new DateTime(year, 6, 6), "Sveriges nationaldag", DayType.HELGDAG));
			// Subtracting a whole-day TimeSpan matches AddDays with a negative count; Maundy
			// Thursday is Easter minus 3.
			spcdays.Add(new SpcDay(easter.Subtract(new TimeSpan(3,0,0,0)), "Skärtorsdag", DayType.AFTON));
			spcdays.Add(new SpcDay(easter.Subtract(new TimeSpan(2,0,0,0)), "Långfredag", DayType.HELGDAG));
			spcdays.Add(new SpcDay(easter.Subtract(new TimeSpan(1,0,0,0)), "Påskafton", DayType.AFTON));
			spcdays.Add(new SpcDay(easter, "Påskdagen", DayType.HELGDAG));
			spcdays.Add(new SpcDay(easter.AddDays(1), "Annandag påsk", DayType.HELGDAG));				
			spcdays.Add(new SpcDay(easter.AddDays(38), "Dag före Kristi himmelsfärdsdag", DayType.AFTON));
			// Easter plus 39 days is always a Thursday.
			spcdays.Add(new SpcDay(easter.AddDays(39), "Kristi himmelsfärdsdag", DayType.HELGDAG));
			spcdays.Add(new SpcDay(easter.AddDays(48), "Pingstafton" , DayType.INGET));
			spcdays.Add(new SpcDay(easter.AddDays(49), "Pingstdagen", DayType.INGET));
			// The eve is the Friday before the Saturday found by GetMidsommar.
			spcdays.Add(new SpcDay(midsommar.Subtract(new TimeSpan(1,0,0,0)), "Midsommarafton", DayType.AFTON));
			spcdays.Add(new SpcDay(midsommar, "Midsommardagen", DayType.HELGDAG));
			spcdays.Add(new SpcDay(allahelgona.Subtract(new TimeSpan(1,0,0,0)), "Dag före Alla helgons dag", DayType.AFTON));
			spcdays.Add(new SpcDay(allahelgona, "Alla helgons dag", DayType.HELGDAG));
			spcdays.Add(new SpcDay(new DateTime(year, 12, 24), "Julafton", DayType.AFTON));
			spcdays.Add(new SpcDay(new DateTime(year, 12, 25), "Juldagen", DayType.HELGDAG));
			spcdays.Add(new SpcDay(new DateTime(year, 12, 26), "Annandag jul", DayType.HELGDAG));
			spcdays.Add(new SpcDay(new DateTime(year, 12, 31), "Nyårsafton", DayType.AFTON));
		}
	}
}
