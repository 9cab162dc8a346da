/*
 * Holds one override period, a behaviour byte plus start and stop times, with a Changed flag that
 * both packet methods reset. DataToPacket and PacketToData use the same layout: a behaviour byte,
 * three padding bytes, then start and stop. Index and Changed are not part of that layout.
 */
using System;

namespace FlexTime.Client
{
    public class OverridePeriod : IPacketData
    {
        public const byte Unused = (byte)TSCTagOverrideBehaviourTypes.OVERRIDEPERIOD_NOTINUSE;
        public const byte IDOutsidePeriod = (byte)TSCTagOverrideBehaviourTypes.OFFWITHINPERIOD;
        public const byte IDDuringPeriod = (byte)TSCTagOverrideBehaviourTypes.ONWITHINPERIOD;

        public byte Behaviour {get; set; }
        public DateTime Start {get; set; }
        public DateTime Stop { get; set; }
        public int Index { get; set; }
        
        public bool Changed {get; set;}

        public bool HasPassed { get { return this.Stop < DateTime.Now; } }
        /// <summary>
        /// Active only while a behaviour is set, both times are above DateTime.MinValue and the
        /// stop time is still in the future.
        /// </summary>
        public bool IsActive { get { return  (Behaviour > 0 && Start > DateTime.MinValue && Stop > DateTime.MinValue && !HasPassed); } }

        public OverridePeriod()
        {
            this.Behaviour = 0;
            this.Start = Useful.MinDate;
            this.Stop = Useful.MinDate;

            this.Changed = false;
        }

        /// <summary>
        /// The clone gets Changed false from the constructor, because CopyTo does not copy that
        /// flag.
        /// </summary>
        public OverridePeriod Clone()
        {
            OverridePeriod op = new OverridePeriod();
     
            this.CopyTo(op);
            return op;
        }

        public void CopyTo(OverridePeriod destination)
        {
            destination.Behaviour = this.Behaviour;
            destination.Start = this.Start;
            destination.Stop = this.Stop;
            destination.Index = this.Index;
        }

        public Boolean IsEqual(OverridePeriod other)
        {
            if (other.Behaviour != this.Behaviour)
                return false;
            if (other.Index != this.Index)
                return false;
            // With behaviour 0 the times are ignored. This matches PacketToData, which writes 0
            // for both times in that case, so two unused periods with different stale times
            // compare equal.
            if (other.Behaviour != 0)
            {
                if (other.Start != this.Start)
                    return false;
                if (other.Stop != this.Stop)
                    return false;
            }

            return true;
        }

        public void DataToPacket(byte[] data, ref int pos)
        {
            this.Changed = false;
            this.Behaviour = Useful.PacketToByte(data, ref pos);
            Useful.PacketToByte(data, ref pos); //--Skip unused Byte1
            Useful.PacketToByte(data, ref pos); //--Skip unused Byte2
            Useful.PacketToByte(data, ref pos); //--Skip unused Byte3
            this.Start = Useful.PacketToDateTime(data, ref pos);
            this.Stop = Useful.PacketToDateTime(data, ref pos);
        }

        public byte[] PacketToData()
        {
            this.Changed = false;
            // Example: behaviour 0 gives the bytes 0,0,0,0 followed by two zero-valued time
            // fields, whatever Start and Stop hold.
            return Useful.JoinByteArray(Useful.JoinByteArray(new byte[] { this.Behaviour, 0, 0, 0 }, BitConverter.GetBytes(this.Behaviour > 0 ? Useful.DateTime2Index(this.Start) : 0)), BitConverter.GetBytes(this.Behaviour > 0 ? Useful.DateTime2Index(this.Stop) : 0));
        }
    }
}
