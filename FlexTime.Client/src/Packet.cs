/*
 * Defines the binary messages exchanged with the server and the schedule records they carry. Each
 * IPacketData type reads its fields from a byte array at a shared position passed by ref.
 * PacketToData writes the same fields back in the same order, built by repeated
 * Useful.JoinByteArray calls. Size is computed by encoding the whole object, so each call pays a
 * full serialization. A Header pairs a payload length with a PacketTypes value, and PacketBuffer
 * uses it to size the body. Schedules nest: a Day holds a fixed set of start and stop times, and
 * GlobalPeriodSchedule consults FlexTimeSchedules to decide whether a date is active.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FlexTime.Client
{
    #region Packets ---------------------------------------------

    #region Main Packet Subs

    #region Header Packet ------

    /// <summary>
    /// Header(IPacket) copies packet.Size, which is the payload length without these header bytes.
    /// </summary>
    public class Header : IPacket, IPacketData
    {
        private int length;
        private PacketTypes type;

        public Header(IPacket packet)
        {
            this.length = packet.Size;
            this.type = packet.Type;
        }

        public Header(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }

        public int Length { get { return this.length; } }
        public PacketTypes Type { get { return this.type; } }

        /// <summary>
        /// The header always encodes as two 4-byte ints, so Size is 8.
        /// </summary>
        public int Size { get { return this.PacketToData().Length; } }

        public void DataToPacket(byte[] data, ref int pos)
        {
            // Read in the order PacketToData writes them: length first, then type.
            this.length = Useful.PacketToInt(data, ref pos);
            this.type = (PacketTypes)Useful.PacketToInt(data, ref pos);
        }

        public byte[] PacketToData()
        {
            // BitConverter writes each int in the platform's byte order.
            return Useful.JoinByteArray(BitConverter.GetBytes(this.length), BitConverter.GetBytes((int)this.type));
        }
    }

    #endregion

    #region KeepAlivePacket ------

    /// <summary>
    /// A header built from this packet has length 0, so the header alone is sent.
    /// </summary>
    public class KeepAlivePacket : IPacket
    {
        #region IPacket Members

        public PacketTypes Type { get { return PacketTypes.KEEPALIVE; } }
        public int Size { get { return 0; } }

        #endregion
    }

    #endregion

    #region WelcomePacket ------

    /// <summary>
    /// The public fields are filled by decoding. Which of them are present on the wire depends on
    /// ProtocolVersion.
    /// </summary>
    public class WelcomePacket : IPacket, IPacketData
    {
        public string WelcomeMessage;
        public int ProtocolVersion;
        public List<string> Communities = new List<string>();
        public int AllowedTSCTagCount;
        public string CitectRunPath;
        public string TSCProjectPath;
        public string TSCProjectPathFromFile;
        public bool UseJavascriptForLocalTSC;
        public bool EnableOverridePeriods;

        public WelcomePacket(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }

        public PacketTypes Type { get { return PacketTypes.WELCOME; } }
        public int Size { get { return this.PacketToData().Length; } }

        #region IPacketData Members

        public void DataToPacket(byte[] data, ref int pos)
        {
            WelcomeMessage = Useful.PacketToString(data, ref pos);
            ProtocolVersion = Useful.PacketToInt(data, ref pos);

            // Versions below 8199 carry only the message and the version, and every later field
            // keeps its default.
            if (ProtocolVersion >= 8199)
            {
                AllowedTSCTagCount = Useful.PacketToInt(data, ref pos);
                CitectRunPath = Useful.PacketToString(data, ref pos);
                TSCProjectPath = Useful.PacketToString(data, ref pos);
                TSCProjectPathFromFile = Useful.PacketToString(data, ref pos);
                int nbrOfCommunities = Useful.PacketToInt(data, ref pos);
                // Cleared first so a repeated decode does not append to an old list. The strings
                // that follow are prefixed by their count.
                this.Communities.Clear();
                for (int i = 0; i < nbrOfCommunities; i++)
                {
                    this.Communities.Add(Useful.PacketToString(data, ref pos));
                }
            }
            if (ProtocolVersion >= 8201)
            {
                // Any positive int counts as true.
                UseJavascriptForLocalTSC = (Useful.PacketToInt(data, ref pos) > 0);
                //Reserved for future
                Useful.PacketToInt(data, ref pos);
                Useful.PacketToInt(data, ref pos);
                // This field is read only inside the 8201 block, after the two reserved ints have
                // moved pos past them.
                if (ProtocolVersion >= 8202)
                {
                    EnableOverridePeriods = (Useful.PacketToInt(data, ref pos) > 0);
                }

            }

        }
        public byte[] PacketToData()
        {
            // Encoding always writes every field, whatever ProtocolVersion holds, so the output
            // has the full 8202 layout.
            byte[] bTmp = Useful.JoinByteArray(Useful.StringToBytes(WelcomeMessage), BitConverter.GetBytes(ProtocolVersion));
            bTmp = Useful.JoinByteArray(bTmp, BitConverter.GetBytes(AllowedTSCTagCount));
            bTmp = Useful.JoinByteArray(bTmp, Useful.StringToBytes(CitectRunPath));
            bTmp = Useful.JoinByteArray(bTmp, Useful.StringToBytes(TSCProjectPath));
            bTmp = Useful.JoinByteArray(bTmp, Useful.StringToBytes(TSCProjectPathFromFile));
            bTmp = Useful.JoinByteArray(bTmp, BitConverter.GetBytes(Communities.Count));
            for (int i = 0; i < Communities.Count; i++)
            {
                bTmp = Useful.JoinByteArray(bTmp, Useful.StringToBytes(this.Communities[i]));
            }
            bTmp = Useful.JoinByteArray(bTmp, BitConverter.GetBytes(this.UseJavascriptForLocalTSC ? 1 : 0));
            //Reserved for future
            bTmp = Useful.JoinByteArray(bTmp, new byte[8]);
            // The eight zero bytes above stand for the two reserved ints that DataToPacket skips.
            bTmp = Useful.JoinByteArray(bTmp, BitConverter.GetBytes(this.EnableOverridePeriods ? 1 : 0));
            return bTmp;
        }

        #endregion
    }

    #endregion

    #region ServerStatusPacket ------

    /// <summary>
    /// Three ints in a fixed order: up flag, server type, then state. That is 12 bytes.
    /// </summary>
    public class ServerStatusPacket : IPacket, IPacketData
    {
        private int serverUp;
        private int serverType;
        private ServerStateTypes serverState;

        public ServerStatusPacket(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }

        public int ServerUp { get { return this.serverUp; } }
        public int ServerType { get { return this.serverType; } }
        public ServerStateTypes ServerState { get { return this.serverState; } }

        #region IPacket Members

        public PacketTypes Type { get { return PacketTypes.SERVER_STATUS; } }
        public int Size { get { return this.PacketToData().Length; } }

        #endregion

        #region IPacketData Members

        public void DataToPacket(byte[] data, ref int pos)
        {
            this.serverUp = Useful.PacketToInt(data, ref pos);
            this.serverType = Useful.PacketToInt(data, ref pos);
            // The cast to ServerStateTypes does no validation, so values outside the enum are kept
            // as they are.
            this.serverState = (ServerStateTypes)Useful.PacketToInt(data, ref pos);
        }

        public byte[] PacketToData()
        {
            return Useful.JoinByteArray(Useful.JoinByteArray(BitConverter.GetBytes(this.serverUp), BitConverter.GetBytes(this.serverType)), BitConverter.GetBytes((int)this.serverState));
        }

        #endregion
    }

    #endregion

    #region FilterPacket ------

    /// <summary>
    /// The number of filters is fixed at construction and is not sent on the wire. Sender and
    /// reader must therefore agree on nbrOfFilters.
    /// </summary>
    public class FilterPacket : IPacket, IPacketData
    {
        private string[] filters = new string[0];

        public FilterPacket(int nbrOfFilters)
        {
            this.filters = new string[nbrOfFilters];
        }

        public string[] Filters
        {
            get
            {
                return this.filters;
            }
            // Copies into the existing array up to the shorter length. Extra values are dropped,
            // and slots without a new value keep their old text.
            set
            {
                for (int i = 0; i < Math.Min(this.filters.Length, value.Length); i++)
                {
                    this.filters[i] = value[i];
                }
            }
        }

        #region IPacket Members

        public PacketTypes Type
        {
            get { return PacketTypes.CUSTOM_FILTER; }
        }

        public int Size
        {
            get { return this.PacketToData().Length; }
        }

        #endregion

        #region IPacketData Members

        /// <summary>
        /// Reads exactly filters.Length strings, one per slot.
        /// </summary>
        public void DataToPacket(byte[] data, ref int pos)
        {
            for (int i = 0; i < this.filters.Length; i++)
            {
                this.filters[i] = Useful.PacketToString(data, ref pos);
            }
        }

        public byte[] PacketToData()
        {
            byte[] bTmp = new byte[0];

            for (int i = 0; i < this.filters.Length; i++)
            {
                bTmp = Useful.JoinByteArray(bTmp, Useful.StringToBytes(this.filters[i]));
            }

            return bTmp;
        }

        #endregion
    }

    #endregion

    #region RequestPacket ------

    /// <summary>
    /// The request's numeric value is reused directly as the packet type.
    /// </summary>
    public class RequestPacket : IPacket, IPacketData
    {
        private PacketTypes packetType;
        private byte[] piggyData;

        public RequestPacket(RequestPacketTypes request)
        {
            this.piggyData = new byte[0];
            this.packetType = (PacketTypes)request;
        }

        #region IPacket Members
        public PacketTypes Type { get { return this.packetType; } }

        /// <summary>
        /// The payload is only the appended data, so a bare request has size 0.
        /// </summary>
        public int Size { get { return this.piggyData.Length; } }

        #endregion

        /// <summary>
        /// Each call appends, so data is sent in the order it was added.
        /// </summary>
        public void AddPiggyData(byte[] data)
        {
            this.piggyData = Useful.JoinByteArray(this.piggyData, data);
        }

        #region IPacketData Members

        /// <summary>
        /// Decoding does nothing and leaves pos unchanged.
        /// </summary>
        public void DataToPacket(byte[] data, ref int pos)
        {
        }

        public byte[] PacketToData()
        {
            return this.piggyData;
        }

        #endregion
    }

    #endregion

    #region SpecialDay ------

    /// <summary>
    /// Encoded as name, then date as a 2-byte day index, then the 2-byte day type.
    /// </summary>
    public class SpecialDay : IPacket, IPacketData
    {
        private string name;
        private DateTime date;
        private ushort daytype;

        public SpecialDay()
        {
            this.name = "";
            this.date = new DateTime(Constants.FIRST_YEAR, 1, 1);
            this.daytype = 0;
        }

        public SpecialDay(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }

        public string Name { get { return this.name; } }
        public DateTime Date { get { return this.date; } }
        public ushort DayType { get { return this.daytype; } }

        #region IPacket Members

        public PacketTypes Type { get { return PacketTypes.SPECIALDAY; } }
        public int Size { get { return this.PacketToData().Length; } }

        #endregion

        #region IPacketData Members

        public void DataToPacket(byte[] data, ref int pos)
        {
            name = Useful.PacketToString(data, ref pos);
            // The date is sent as a short index and converted with Useful.Index2Date. Writing uses
            // Useful.Date2Index.
            date = Useful.Index2Date(Useful.PacketToShort(data, ref pos));
            daytype = Useful.PacketToShort(data, ref pos);
        }

        public byte[] PacketToData()
        {
            // The date index is cast to ushort so it takes 2 bytes, the same as daytype.
            return Useful.JoinByteArray(Useful.JoinByteArray(Useful.StringToBytes(this.name), BitConverter.GetBytes((ushort)Useful.Date2Index(this.date))), BitConverter.GetBytes(daytype));
        }

        #endregion
    }

    #endregion

    #region FilterTreeNode ------

    /// <summary>
    /// The type is TREENODE for an existing node and ADD_TREENODE after MarkAsNew or construction
    /// with isNew set. Most setters set changed.
    /// </summary>
    public class FilterTreeNode : IPacket, IPacketData
    {
        private NodeTypes nodeType;
        private int multiNodetype;
        private int imageIndex;
        private int applyToFilter;
        private string name = "";
        private string filter = "";
        private string description = "";
        private bool changed;
        private PacketTypes type = PacketTypes.TREENODE;
        /// <summary>
        /// Nodes start at level 1 unless a decode or the setter changes it.
        /// </summary>
        private int level = 1;

        public FilterTreeNode()
        {
        }

        public FilterTreeNode(bool isNew)
        {
            if (isNew)
                type = PacketTypes.ADD_TREENODE;
        }

        public FilterTreeNode(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }

        /// <summary>
        /// Every setter except Changed marks the node changed. NodeType and ImageIndex also rebuild
        /// the combined value that PacketToData sends.
        /// </summary>
        public bool Changed { get { return this.changed; } set { this.changed = value; } }
        public int Level { get { return this.level; } set { this.level = value; this.changed = true; } }
        public NodeTypes NodeType { get { return this.nodeType; } set { this.nodeType = value; CreateMultiNodeType(); this.changed = true; } }
        public int ImageIndex { get { return this.imageIndex; } set { this.imageIndex = value; CreateMultiNodeType(); this.changed = true; } }
        public int ApplyToFilter { get { return this.applyToFilter; } set { this.applyToFilter = value; this.changed = true; } }
        public string Name { get { return this.name; } set { this.name = value; this.changed = true; } }
        public string Filter { get { return this.filter; } set { this.filter = value; this.changed = true; } }
        public string Description { get { return this.description; } set { this.description = value; this.changed = true; } }

        #region IPacket Members

        public PacketTypes Type { get { return this.type; } }

        public int Size { get { return this.PacketToData().Length; } }

        #endregion

        #region IPacketData Members

        public void DataToPacket(byte[] data, ref int pos)
        {
            // Fields are assigned directly rather than through the setters, so decoding leaves
            // changed as it was.
            this.level = Useful.PacketToInt(data, ref pos);
            this.SetMultiNodeType(Useful.PacketToInt(data, ref pos));
            this.applyToFilter = Useful.PacketToInt(data, ref pos);
            this.filter = Useful.PacketToString(data, ref pos);
            this.description = Useful.PacketToString(data, ref pos);
            this.name = Useful.PacketToString(data, ref pos);
        }

        public byte[] PacketToData()
        {
            // Order: level, combined node value, applyToFilter, filter, description, name. This
            // matches DataToPacket.
            return Useful.JoinByteArray(Useful.JoinByteArray(Useful.JoinByteArray(Useful.JoinByteArray(Useful.JoinByteArray(BitConverter.GetBytes(this.level), BitConverter.GetBytes(this.multiNodetype)), BitConverter.GetBytes(this.applyToFilter)), Useful.StringToBytes(this.filter)), Useful.StringToBytes(this.description)), Useful.StringToBytes(this.name));
        }

        #endregion

        public void MarkAsNew()
        {
            this.type = PacketTypes.ADD_TREENODE;
        }

        /// <summary>
        /// Packs both values into one int. For example, image 3 with node type value 2 gives 32.
        /// The node type must be 0 to 9 to be recovered unchanged.
        /// </summary>
        public void CreateMultiNodeType()
        {
            this.multiNodetype = imageIndex * 10 + (int)this.NodeType;
        }

        /// <summary>
        /// Splits the combined value: 32 gives imagePart 3 (floor of 3.2) and node type 2. A
        /// negative value such as -7 gives image -1 and node type 3.
        /// </summary>
        public void SetMultiNodeType(int value)
        {
            this.multiNodetype = value;
            int imagePart = (int)Math.Floor(value / 10f);
            int nodeTypePart = value - (imagePart * 10);
            this.imageIndex = imagePart;
            this.nodeType = (NodeTypes)nodeTypePart;
        }

        /// <summary>
        /// A deep field copy with changed reset to false. The type is kept, so a new node stays
        /// ADD_TREENODE.
        /// </summary>
        public FilterTreeNode Clone()
        {
            return new FilterTreeNode()
            {
                type = this.type,
                level = this.level,
                nodeType = this.nodeType,
                multiNodetype = this.multiNodetype,
                imageIndex = this.imageIndex,
                applyToFilter = this.applyToFilter,
                name = this.name,
                filter = this.filter,
                description = this.description,
                changed = false
            };
        }

    }

    #endregion

    #endregion

    #region Schedules -------------------------------------

    #region GlobalPeriodSchedule ----------------------------

    /// <summary>
    /// Holds an in-use flag, a name, a description and one byte per day for Constants.MAX_DAYS
    /// days. Going by CheckForActivePeriod, a day byte of 1 or 2 means active, and values from
    /// Constants.TIMESCHEDULE_MININDEX up refer to a time schedule.
    /// </summary>
    public class GlobalPeriodSchedule : IPacket, IPacketData
    {
        public const int MAXLENGTH_NAME = 80;
        public const int MAXLENGTH_DESC = 80;
        /// <summary>
        /// The shared container, used to look up time schedules. It is passed by ref but stored as
        /// an ordinary reference.
        /// </summary>
        private FlexTimeSchedules schedules;

        private bool inUse;
        private string name;
        private string description;
        private byte[] periodSchedule;
        private bool changed;

        public GlobalPeriodSchedule(ref FlexTimeSchedules schedules)
        {
            this.schedules = schedules;
            this.periodSchedule = new byte[Constants.MAX_DAYS];

        }

        /// <summary>
        /// After this call the day array is null, so any schedule access throws.
        /// </summary>
        public void Dispose()
        {
            this.periodSchedule = null;
        }

        #region General properties -----------------------------------------------

        public bool Changed
        {
            get { return this.changed; }
            set { this.changed = value; }
        }

        public bool InUse
        {
            get
            {
                return this.inUse;
            }
            set
            {
                // changed is set only when the value actually differs. It is never cleared here.
                if (!this.changed && value != this.inUse)
                {
                    this.changed = true;
                }
                this.inUse = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Text longer than 80 characters is cut to 80 before Useful.TrimEndingZeros. Any
                // assignment marks the schedule changed, even with the same text.
                if (value.Length > MAXLENGTH_NAME)
                {
                    this.name = Useful.TrimEndingZeros(value.Substring(0, MAXLENGTH_NAME));
                }
                else
                {
                    this.name = Useful.TrimEndingZeros(value);
                }
                this.changed = true;
            }
        }

        /// <summary>
        /// Same truncation and marking as Name, limited to MAXLENGTH_DESC.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                if (value.Length > MAXLENGTH_DESC)
                {
                    this.description = Useful.TrimEndingZeros(value.Substring(0, MAXLENGTH_DESC));
                }
                else
                {
                    this.description = Useful.TrimEndingZeros(value);
                }
                this.changed = true;
            }
        }

        /// <summary>
        /// The getter returns the internal array itself, so writing through it does not set
        /// changed.
        /// </summary>
        public byte[] PeriodSchedule
        {
            get
            {
                return this.periodSchedule;
            }
            set
            {
                // Copies at most MAX_DAYS bytes into the existing array. A shorter input leaves
                // the remaining days unchanged.
                for (int i = 0; i < Math.Min(value.Length, Constants.MAX_DAYS); i++)
                {
                    this.periodSchedule[i] = value[i];
                }
                this.changed = true;
            }
        }

        /// <summary>
        /// Replaces the array with zeros without marking the schedule changed.
        /// </summary>
        public void ClearPeriodSchedules()
        {
            this.periodSchedule = new byte[Constants.MAX_DAYS];
        }

        /// <summary>
        /// Out-of-range indexes are ignored rather than throwing.
        /// </summary>
        public void SetPeriodSchedule(int index, byte value)
        {
            if (index >= 0 && index < this.periodSchedule.Length)
            {
                this.periodSchedule[index] = value;
                this.changed = true;
            }
        }
        #endregion

        #region CheckForActivePeriod --------------------------------------

        public bool CheckForActivePeriod(DateTime date)
        {
            return this.CheckForActivePeriod(Useful.Date2Index(date));
        }

        /// <summary>
        /// dateIndex is not range-checked, so an index outside the day array throws. Example: a
        /// byte of TIMESCHEDULE_MININDEX + 2 is active only if timeSchedules[2] exists and is
        /// InUse.
        /// </summary>
        public bool CheckForActivePeriod(int dateIndex)
        {
            bool retval = false;
            if (this.periodSchedule[dateIndex] > 0)
            {
                int schedule = this.periodSchedule[dateIndex];

                if (schedule == 0)
                {
                    retval = false;
                }
                else if (schedule == 1)
                {
                    retval = true;
                }
                else if (schedule == 2)
                {
                    retval = true;
                }
                else if (schedule >= Constants.TIMESCHEDULE_MININDEX)
                {
                    // timeSchedules must be assigned and long enough for the computed index.
                    if (this.schedules.timeSchedules[schedule - Constants.TIMESCHEDULE_MININDEX] != null)
                    {
                        if (this.schedules.timeSchedules[schedule - Constants.TIMESCHEDULE_MININDEX].InUse)
                        {
                            retval = true;
                        }
                    }
                }
            }
            return retval;
        }


        #endregion

        #region IPacket Members

        public PacketTypes Type { get { return PacketTypes.GLOBALPERIODSCHEDULE; } }

        public int Size { get { return this.PacketToData().Length; } }

        #endregion

        #region IPacketData Members

        public void DataToPacket(byte[] data, ref int pos)
        {
            // Only exactly 1 means in use. Decoding goes through the setters, which set changed,
            // so the flag is reset at the end.
            this.InUse = (Useful.PacketToInt(data, ref pos) == 1 ? true : false);
            // Name and description are read with the same length limits that PacketToData passes
            // to StringToBytes.
            this.Name = Useful.PacketToString(data, ref pos, MAXLENGTH_NAME);
            this.Description = Useful.PacketToString(data, ref pos, MAXLENGTH_DESC);
            // The day bytes are copied one at a time, with pos advanced by hand for each.
            for (int i = 0; i < this.PeriodSchedule.Length; i++)
            {
                this.PeriodSchedule[i] = data[pos];
                pos = pos + 1;
            }
            this.changed = false;
        }

        public byte[] PacketToData()
        {
            // Layout: an in-use int, the name, the description, then the MAX_DAYS raw day bytes.
            return Useful.JoinByteArray(Useful.JoinByteArray(Useful.JoinByteArray(BitConverter.GetBytes(this.InUse ? 1 : 0), Useful.StringToBytes(this.Name, MAXLENGTH_NAME)), Useful.StringToBytes(this.Description, MAXLENGTH_DESC)), this.PeriodSchedule);
        }

        #endregion
    }

    #endregion

    #region StartStopTime ------------------------------------------
    /// <summary>
    /// Start and stop are minutes of the day, kept between 0 and 1440. Each pair takes 4 bytes on
    /// the wire.
    /// </summary>
    public class StartStopTime : IPacketData
    {
        private bool changed;
        private short start;
        private short stop;

        public StartStopTime()
        {
            this.start = 00;
            this.stop = 00;
        }

        public StartStopTime(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }

        public StartStopTime Clone()
        {
            return new StartStopTime()
            {
                start = this.start,
                stop = this.stop,
                changed = this.changed
            };
        }

        #region Properties ---------------------------------------------------

        public bool Changed { get { return this.changed; } set { this.changed = value; } }
        public short Start
        {
            get
            {
                return this.start;
            }
            set
            {
                // Clamped, so -5 becomes 0 and 1500 becomes 1440.
                this.start = Math.Min(Math.Max(value, (short)0), (short)1440);
                this.changed = true;
            }
        }
        public short Stop
        {
            get
            {
                return this.stop;
            }
            set
            {
                this.stop = Math.Min(Math.Max(value, (short)0), (short)1440);
                this.changed = true;
            }
        }

        public void SetStartTime(DateTime time)
        {
            this.SetStartTime((time.Hour * 100) + time.Minute);
        }
        /// <summary>
        /// Takes a time in HHMM form: 1730 gives h 17 and m 30, so Start is 1050. A minute part
        /// above 59 is not rejected: 1275 gives 795.
        /// </summary>
        public void SetStartTime(int time)
        {
            int h = (int)Math.Floor(time / 100f);
            int m = (time - (h * 100));

            this.Start = (short)((h * 60) + m);
        }

        public void SetStopTime(DateTime time)
        {
            this.SetStopTime((time.Hour * 100) + time.Minute);
        }
        /// <summary>
        /// Same HHMM conversion as SetStartTime, applied to Stop.
        /// </summary>
        public void SetStopTime(int time)
        {
            int h = (int)Math.Floor(time / 100f);
            int m = (time - (h * 100));

            this.Stop = (short)((h * 60) + m);
        }

        #endregion

        #region IPacketData Members

        public void DataToPacket(byte[] data, ref int pos)
        {
            // Two raw Int16 values are read at pos and pos + 2 and clamped by the setters. pos is
            // then moved past both, and changed is reset.
            this.Start = BitConverter.ToInt16(data, pos);
            this.Stop = BitConverter.ToInt16(data, pos + 2);
            pos = pos + 4;
            this.changed = false;
        }

        public byte[] PacketToData()
        {
            // Writes the stored fields directly, 2 bytes each, 4 bytes in total.
            return Useful.JoinByteArray(BitConverter.GetBytes(this.start), BitConverter.GetBytes(this.stop));
        }

        #endregion
    }
    #endregion

    #region Day --------------------------------------------------

    /// <summary>
    /// Holds exactly Constants.MAX_START_STOP start/stop pairs. Their count is not sent, so both
    /// sides must use the same constant.
    /// </summary>
    public class Day : IPacketData
    {
        private StartStopTime[] startStopTime;
        private bool changed;

        public Day()
        {
            this.startStopTime = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                this.startStopTime[i] = new StartStopTime();
            }

        }

        /// <summary>
        /// After this call, Changed and the encode and decode methods throw, because the pair array
        /// is null.
        /// </summary>
        public void Dispose()
        {
            this.startStopTime = null;
        }

        /// <summary>
        /// The pairs must exist before DataToPacket, because it decodes into the existing objects.
        /// </summary>
        public Day(byte[] data, ref int pos)
        {
            this.startStopTime = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                this.startStopTime[i] = new StartStopTime();
            }

            this.DataToPacket(data, ref pos);
        }

        public Day Clone()
        {
            // The array from new Day() is replaced by clones of this day's pairs, so the copy
            // shares no StartStopTime objects with the original.
            Day newDay = new Day();
            newDay.changed = this.changed;
            newDay.startStopTime = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                newDay.startStopTime[i] = this.startStopTime[i].Clone();
            }
            return newDay;
        }

        #region Properties -------------------------------------------

        public bool Changed
        {
            get
            {
                // Once any pair reports a change, the day's own flag is set and stays true even if
                // that pair is cleared later. Only the setter resets it.
                if (!this.changed)
                {
                    foreach (StartStopTime sst in this.startStopTime)
                    {
                        if (sst.Changed)
                        {
                            this.changed = true;
                            break;
                        }
                    }
                }
                return this.changed;
            }
            // Setting the flag also sets it on every pair, so false clears the whole day.
            set
            {
                this.changed = value;
                foreach (StartStopTime sst in this.startStopTime)
                {
                    sst.Changed = value;
                }
            }
        }

        public StartStopTime[] StartStopTime
        {
            get
            {
                return this.startStopTime;
            }
            // Stores the given objects rather than copies, so the day shares them with the caller.
            // At most MAX_START_STOP entries are taken.
            set
            {
                for (int i = 0; i < Math.Min(value.Length, Constants.MAX_START_STOP); i++)
                {
                    this.startStopTime[i] = value[i];
                }
                this.changed = true;
            }
        }

        #endregion

        #region IPacketData Members
        public void DataToPacket(byte[] data, ref int pos)
        {
            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                this.startStopTime[i].DataToPacket(data, ref pos);
            }
            // Each pair's decoder has already reset its own flag.
            this.changed = false;
        }

        public byte[] PacketToData()
        {
            // The output is MAX_START_STOP times 4 bytes, with the pairs in array order.
            byte[] bTmp = new byte[0];

            for (int i = 0; i < this.startStopTime.Length; i++)
            {
                bTmp = Useful.JoinByteArray(bTmp, this.startStopTime[i].PacketToData());
            }
            return bTmp;
        }

        #endregion

    }
    #endregion

    #endregion

    #endregion
}
