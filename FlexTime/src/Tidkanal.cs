/*
 * Holds time channels: a Tidkanal is a name with an OnOffList, and each OnOff is an on/off pair in
 * hhmm form clamped to 0..2400. OnOffList turns its pairs into a string of four-digit fields. It
 * keeps a maximum count, by default 16, that only IsFull reports. Copy duplicates both the limit
 * and every pair, so the copy can be edited apart from the original.
 */
using System;
using System.Collections.Generic;

namespace FlexTime
{
    public class TidkanalCollection : List<Tidkanal>
    {
        public TidkanalCollection()
            : base()
        {

        }
    }
    /// <summary>
    /// A time channel: a name and the day's on/off pairs.
    /// </summary>
    public class Tidkanal
    {
        private string name = "";
        private OnOffList onOff = new OnOffList();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public OnOffList OnOff
        {
            get { return onOff; }
            set { onOff = value; }
        }
    }
    /// <summary>
    /// One on/off pair as hhmm: 730 is 07:30, 2400 ends the day.
    /// </summary>
    public class OnOff
    {
        private int on;
        private int off;
        public OnOff(int on, int off)
        {
            this.On = on;
            this.Off = off;
        }
        public int On
        {
            get { return on; }
            // Clamping bounds only the whole number: -5 becomes 0 and 2500 becomes 2400, but 775
            // is kept and gives OnMin 75.
            set { on = Math.Min(Math.Max(value, 0), 2400); }
        }
        public int Off
        {
            get { return off; }
            set { off = Math.Min(Math.Max(value, 0), 2400); }
        }
        public int OnHour { get { return on / 100; } }
        public int OnMin { get { return on % 100; } }
        public int OffHour { get { return off / 100; } }
        public int OffMin { get { return off % 100; } }
        public OnOff Copy()
        {
            return new OnOff(on, off);
        }
    }
    public delegate void ShowTSCInfoOOEventHandler(OnOffList ool, string info);
    public class OnOffList : List<OnOff>
    {
        private int maxItems;
        public OnOffList()
            : base()
        {
            maxItems = 16; // default number of max items
            // Capacity only preallocates. Add still accepts items past maxItems and the list
            // grows, so IsFull has to be checked before adding.
            this.Capacity = maxItems;
        }
        public OnOffList(int maxItems)
            : base()
        {
            this.maxItems = maxItems; // given number of max items
            this.Capacity = maxItems;
        }
        public bool IsFull()
        {
            return Count >= maxItems;
        }

        public override string ToString()
        {
            string s = "";
            foreach (OnOff o in this)
            {
                // Each pair adds eight digits: On 730 and Off 1600 give 07301600.
                s += IntToString(o.On) + IntToString(o.Off);
            }
            return s;
        }
        /// <summary>
        /// Fits the text to strLen. One pair 730-1600 with strLen 12 becomes 073016000000, and a
        /// longer text is cut, possibly inside a field.
        /// </summary>
        public string ToString(int strLen)
        {
            string s = this.ToString();
            if (s.Length > strLen)
            {
                s = s.Substring(0, strLen);
            }
            else if (s.Length < strLen)
            {
                s = s.PadRight(strLen, '0');
            }
            return s;
        }
        /// <summary>
        /// Pads with zeros on the left to four characters. Values from OnOff never exceed 2400, so
        /// the result there is always exactly four long.
        /// </summary>
        public string IntToString(int value)
        {
            string s = value.ToString();
            while (s.Length < 4) s = "0" + s; // Pad left
            return s;
        }
        /// <returns>Copy of current</returns>
        public OnOffList Copy()
        {
            OnOffList ret = new OnOffList(maxItems); // current number of max items
            foreach(OnOff oo in this)
            {
                ret.Add(oo.Copy());
            }
            return ret;
        }

    }
}
