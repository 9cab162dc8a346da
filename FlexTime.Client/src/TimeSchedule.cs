/*
 * Models a named time schedule with a fixed-size array of StartStopTime slots and converts it to
 * and from a flat byte packet. Edits through the property setters mark the schedule changed.
 * Changed also reports true once any slot does, and DataToPacket clears the schedule's own flag
 * after loading. PacketToData writes an in-use integer, the name and description in fixed
 * 80-length fields, then every slot in order. DataToPacket reads them back in the same order, so
 * the two methods must change together.
 */
using System;
using FlexTime.Client;
using System.Text;

namespace FlexTime.Client
{
    [Serializable]
    public class TimeSchedule : IPacket, IPacketData
    {
        /// <summary>
        /// Maximum length of the schedule name
        /// </summary>
        public const int MAXLENGTH_NAME = 80;

        /// <summary>
        /// Maximum length of the schedule description
        /// </summary>
        public const int MAXLENGTH_DESC = 80;

        private bool inUse;

        private string name;

        private string description;

        private StartStopTime[] startStopTime;

        private bool changed;

        /// <summary>
        /// TimeSchedule constructor
        /// </summary>
        public TimeSchedule()
        {
            // Every slot is filled here so the array never holds null entries, which Changed,
            // Clone and the packet methods rely on.
            this.startStopTime = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                this.startStopTime[i] = new StartStopTime();
            }
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            // After this the array is null, so Changed, Clone, Size and both packet methods would
            // throw; the instance should not be used again.
            this.startStopTime = null;
        }

        /// <summary>
        /// This method will copy the custom object and return a clone of it.
        /// </summary>
        /// <returns>TimeSchedule</returns>
        public TimeSchedule Clone()
        {
            // Fields are copied directly rather than through the setters, so the clone's change
            // flag matches the source instead of being forced true.
            TimeSchedule ts = new TimeSchedule();
            ts.inUse = this.inUse;
            ts.name = this.name;
            ts.description = this.description;
            ts.startStopTime = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                ts.startStopTime[i] = this.startStopTime[i].Clone();
            }
            ts.changed = this.changed;

            return ts;
        }

        /// <summary>
        /// Property to indicate if any of our inner properties have changed
        /// </summary>
        public bool Changed
        {
            get
            {
                // Once a slot reports a change, the flag latches true here. It stays true until
                // Changed is set false, even if the slot's own flag is later cleared.
                if (!this.changed)
                {
                    foreach (StartStopTime ssp in this.startStopTime)
                    {
                        if (ssp.Changed)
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

                foreach (StartStopTime ssp in this.startStopTime)
                {
                    ssp.Changed = value;
                }
            }
        }

        public bool InUse
        {
            get { return this.inUse; }
            set
            {
                // Only a real change of value marks the schedule changed; assigning the same value
                // leaves the flag alone.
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
                // Longer names are cut to 80 characters before TrimEndingZeros. Unlike InUse, any
                // assignment marks the schedule changed, even with an equal value.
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
                    this.description = Useful.TrimEndingZeros (value.Substring(0, MAXLENGTH_DESC));
                else
                    this.description = Useful.TrimEndingZeros (value);

                this.changed = true;
            }
        }

        public StartStopTime[] StartStopTime
        {
            get
            {   //--Must always return an array of 16 objects
                return this.startStopTime;
            }
            set
            {
                // A longer array is cut to MAX_START_STOP entries, and a shorter one leaves the
                // remaining slots as they were.
                for (int i = 0; i < Math.Min(value.Length, Constants.MAX_START_STOP); i++)
                {
                    this.startStopTime[i] = value[i];
                }
                this.changed = true;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public PacketTypes Type { get { return PacketTypes.TIMESCHEDULE; } }

        /// <summary>
        /// Size is measured by building the full packet, so each read does the whole serialization.
        /// </summary>
        public int Size { get { return this.PacketToData().Length; } }

        public void DataToPacket(byte[] data, ref int pos)
        {
            // The in-use field counts as true only when it reads exactly 1. The setters used here
            // mark the schedule changed, which is why the own flag is cleared at the end.
            this.InUse = (Useful.PacketToInt(data, ref pos) == 1);
            this.Name = Useful.PacketToString(data, ref pos, MAXLENGTH_NAME);
            this.Description = Useful.PacketToString(data, ref pos, MAXLENGTH_DESC);
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                this.startStopTime[i].DataToPacket(data, ref pos);
            }
            this.changed = false;
        }

        public byte[] PacketToData ()
        {
            // BitConverter writes the in-use integer as four bytes in the machine's byte order.
            byte[] data = BitConverter.GetBytes(this.InUse ? 1 : 0);
            data = Useful.JoinByteArray (data, Useful.StringToBytes (this.Name, MAXLENGTH_NAME));
            data = Useful.JoinByteArray (data, Useful.StringToBytes (this.Description, MAXLENGTH_DESC));
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                data = Useful.JoinByteArray (data, this.startStopTime[i].PacketToData());
            }

            return data;
        }
    }
}
