/*
 * Models a named week schedule holding seven Day entries and converts it to and from a flat byte
 * packet. Change tracking works as in the time schedule: setters mark it changed, Changed also
 * reports true once any day does, and DataToPacket clears the own flag after loading. PacketToData
 * writes an in-use integer, fixed-length name and description fields, then each day in index
 * order. DataToPacket must read them in that same order.
 */
using System;
using System.Text;

namespace FlexTime.Client
{
    [Serializable]
    public class WeekSchedule : IPacket, IPacketData
    {
        public const int MAXLENGTH_NAME = 80;

        public const int MAXLENGTH_DESC = 80;

        private bool inUse;

        private string name;

        private string description;

        private Day[] days;

        private bool changed;

        public WeekSchedule()
        {
            // Seven Day slots are each created here so no entry is null, which Changed, Clone and
            // the packet loops rely on.
            this.days = new Day[7];
            for (int i = 0; i < this.days.Length; i++)
                this.days [i] = new Day();
        }

        public void Dispose()
        {
            // Each day is disposed before the array is dropped. Afterwards Changed, Clone and the
            // packet methods would throw on the null array.
            if (this.days != null && this.days.Length > 0)
            {
                foreach (Day d in this.days)
                    d.Dispose();
            }
            this.days = null;
        }

        /// <summary>
        /// This method will copy the custom object and return a clone of it.
        /// </summary>
        /// <returns>WeekSchedule</returns>
        public WeekSchedule Clone()
        {
            WeekSchedule ws = new WeekSchedule();
            ws.inUse = this.inUse;
            ws.name = this.name;
            ws.description = this.description;
            // Each day is copied through Day.Clone, and the fields are set directly rather than
            // through the setters, so the copy keeps the source's change flag.
            ws.days = new Day[7];
            for (int i = 0; i < this.days.Length; i++)
            {
                ws.days[i] = this.days[i].Clone();
            }
            ws.changed = this.changed;

            return ws;
        }

        /// <summary>
        /// Property to indicate if our properties or child object properties have changed
        /// </summary>
        public bool Changed
        {
            get
            {
                if (!this.changed)
                {
                    // As in the time schedule, once any day reports a change the own flag stays
                    // true until Changed is set false.
                    foreach (Day sd in this.days)
                    {
                        if (sd.Changed)
                        {
                            this.changed = true;
                            break;
                        }
                    }
                }

                return this.changed;
            }
            set
            {
                this.changed = value;

                foreach (Day sd in this.days)
                {
                    sd.Changed = value;
                }
            }
        }

        public bool InUse
        {
            get { return this.inUse; }
            set
            {
                if (!this.changed)
                    if (this.inUse != value)
                        this.changed = true;

                this.inUse = value;
            }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                // Over-long names are cut to 80 characters and then passed through
                // TrimEndingZeros. Every assignment marks the schedule changed.
                if (value.Length > MAXLENGTH_NAME)
                    this.name = Useful.TrimEndingZeros(value.Substring(0, MAXLENGTH_NAME));
                else
                    this.name = Useful.TrimEndingZeros(value);

                this.changed = true;
            }
        }

        public string Description
        {
            get { return this.description; }
            set
            {
                if (value.Length > MAXLENGTH_DESC)
                    this.description = Useful.TrimEndingZeros (value.Substring (0, MAXLENGTH_DESC));
                else
                    this.description = Useful.TrimEndingZeros (value);

                this.changed = true;
            }
        }

        public Day[] Days
        {
            get
            {
                return this.days;
            }
            set
            {
                // Only the first seven entries of a longer array are taken, and a shorter array
                // leaves the remaining days unchanged.
                for (int i = 0; i < Math.Min(value.Length, 7); i++)
                {
                    this.days[i] = value[i];
                }
                this.changed = true;
            }
        }

        public PacketTypes Type { get { return PacketTypes.WEEKSCHEDULE; } }

        /// <summary>
        /// Size builds the whole packet, including every day, just to measure it.
        /// </summary>
        public int Size { get { return this.PacketToData().Length; } }

        public void DataToPacket(byte[] data, ref int pos)
        {
            // Any stored value other than 1 reads as not in use. The setters used here mark the
            // schedule changed, so the own flag is reset after the days are read.
            this.InUse = (Useful.PacketToInt(data, ref pos) == 1);
            this.Name = Useful.PacketToString(data, ref pos, MAXLENGTH_NAME);
            this.Description = Useful.PacketToString(data, ref pos, MAXLENGTH_DESC);
            for (int i = 0; i < this.days.Length; i++)
            {
                this.days[i].DataToPacket(data, ref pos);
            }
            this.changed = false;
        }

        public byte[] PacketToData()
        {
            byte[] data = BitConverter.GetBytes(this.InUse ? 1 : 0);
            data = Useful.JoinByteArray (data, Useful.StringToBytes (this.Name, MAXLENGTH_NAME));
            data = Useful.JoinByteArray (data, Useful.StringToBytes (this.Description, MAXLENGTH_DESC));
            for (int i = 0; i < this.days.Length; i++)
            {
                data = Useful.JoinByteArray (data, this.days[i].PacketToData());
            }

            return data;
        }
    }
}
