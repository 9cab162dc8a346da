/*
 * Models days: DagarGrupp is a named list of Dag entries with a single-day flag, and Dag holds one
 * date as an eight-digit YYYYMMDD integer. Dag checks each assigned value by parsing it into a
 * DateTime inside ValidateDatum. That method also stores the DateTime and the validity flag read
 * by GetAsDate and IsValid. A rejected value leaves the previous one in place and throws.
 */
using System;
using System.Collections.Generic;

namespace FlexTime
{
    public class DagarGrupp
    {
        private bool singleDayGroup;
        private int id;
        private string name;
        private List<Dag> dagar;
        /// <summary>
        /// Default group: not single-day, id -2 and an empty name. The id has no setter, so only
        /// the constructors choose it.
        /// </summary>
        public DagarGrupp()
        {
            singleDayGroup = false;
            this.id = -2;
            this.name = "";
            dagar = new List<Dag>();
        }
        /// <summary>
        /// The argument is stored as given, but the list is made with capacity 1, which is what the
        /// Dagar setter checks when it sets the flag.
        /// </summary>
        public DagarGrupp(bool singleDayGroup)
        {
            this.singleDayGroup = singleDayGroup;
            this.id = -3;
            this.name = "SingleDayGroup";
            dagar = new List<Dag>(1);
        }

        public int ID
        {
            get { return id; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public List<Dag> Dagar
        {
            get { return (dagar); }
            set
            {
                // The flag follows the list's Capacity, not its Count. new List<Dag>(1) gives
                // true, while new List<Dag>() (capacity 0) or null gives false.
                if (value != null && value.Capacity == 1) // Only en day at the time for this group
                    singleDayGroup = true;
                else
                    singleDayGroup = false;
                dagar = value;
            }
        }
        /// <summary>
        /// Read-only
        /// </summary>
        public bool IsSingleDayGroup
        {
            get { return (singleDayGroup); }
        }
    }
    /// <summary>
    /// Enkel dag i format YYYYMMDD
    /// </summary>
    public class Dag
    {
        private bool valid;
        private int datum;      // YYYYMMDD
        private DateTime dtDatum;
        /// <summary>
        /// Goes through the Datum setter, so an invalid value throws from the constructor.
        /// </summary>
        public Dag(int datum)
        {
            this.Datum = datum;
        }

        public int Datum
        {
            get 
            { 
                return datum; 
            }
            set
            {
                if (ValidateDatum(value))
                {
                    datum = value; 
                }
                else
                {
                    // Restores the date state that ValidateDatum cleared for the rejected value.
                    ValidateDatum(datum);
                    throw new Exception("Felaktigt datumformat.");
                }
            }
        }
        /// <summary>
        /// Read-only
        /// </summary>
        public bool IsValid
        {
            get { return (valid); }
        }
        public DateTime GetAsDate()
        {
            return dtDatum;
        }
        /// <summary>
        /// Public, so calling it with another value changes GetAsDate and IsValid without changing
        /// Datum. The decimal digits are cut as 4+2+2. A value under eight digits fails in
        /// Substring, and month 13 fails in the DateTime constructor. Digits past the eighth are
        /// ignored, and any exception becomes false.
        /// </summary>
        public bool ValidateDatum(int datum)
        {
            bool ret = true;
            try
            {
                string s = datum.ToString();
                dtDatum = new DateTime(Int32.Parse(s.Substring(0, 4)),
                    Int32.Parse(s.Substring(4, 2)),
                    Int32.Parse(s.Substring(6, 2)));
                
                valid = true;
            }
            catch (Exception)
            {
                dtDatum = new DateTime();
                valid = false;
                ret = false;
            }
            return (ret);
        }
    }
}
