/*
 * Models one scheduled control channel on the client: it keeps the channel's settings, records
 * every change as a bit in updateFlags, and turns the flagged fields into a packet and back.
 * PacketToData writes the handle, the flag mask and then each flagged field in a fixed order.
 * DataToPacket reads them back in that same order, and UpdateFromPacket merges such a decoded tag
 * into a live one and clears the flags. GetControlMode, GetActiveStartStop and
 * ApplyOverrideOnStartStopArray work out which schedule rules the channel on a given day index,
 * looking up week, time and global period schedules in the shared FlexTimeSchedules store and
 * special days in the client's table. Every setter of a field that GetConfigMode reads calls
 * UpdateBehavior, so behaviour falls back to INACTIVE whenever the configuration mode becomes NONE
 * or LOCAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FlexTime.Client
{
  /// <summary>
  /// One scheduled control channel. Every setter that changes a value ORs a bit into updateFlags,
  /// and only the flagged fields are written to or read from a packet. A flags value equal to EVERYTHING
  /// means every field is present.
  /// </summary>
  public class TSCTag : IPacket, IPacketData
  {
    #region variables

    /// <summary>
    /// Shared schedule store that global period, time schedule and week schedule indices resolve
    /// against. The parameterless constructor takes it from FTClient.Client, so that client must
    /// already exist when a tag is built that way.
    /// </summary>
    private FlexTimeSchedules schedules;
    /// <summary>
    /// Bit mask of TSCTagUpdateFlags values. Zero means no pending change; a value exactly equal to
    /// EVERYTHING makes every encode, decode and merge step treat all fields as present.
    /// </summary>
    private int updateFlags;
    /// <summary>
    /// Stays -1 until SetNewHandle stores a server-assigned value. SaveNeeded treats -1 as never
    /// saved, and Clone resets it to -1 so a copy is saved as a new tag.
    /// </summary>
    private int handle;
    private TSCTagBehaviourTypes behaviour;
    /// <summary>
    /// GetConfigMode reads Length on the expression, TagNoPar and DDCType strings, so these fields
    /// start as empty strings and must not be set to null.
    /// </summary>
    private string expressionOn = "";
    private string expressionOff = "";
    private string expressionLocal = "";
    private string statusTag = "";
    private string location = "";
    private string category = "";
    private string description = "";
    private TSCTagStatusTypes status;
    private string pictureName = "";
    private string multiPictureName = "";
    private string watchdogTag = "";
    /// <summary>
    /// -1 is the initial value before any interval is configured or received.
    /// </summary>
    private int watchdogInterval = -1;
    private WhatchdogBehaviourTypes watchdogBehaviour;
    private ReadWriteTypes readCompareWrite;
    private WriteCycleTypes writeEveryCycle;
    private TSCTagServerCmdTypes serverCommand;
    private int overridePeriodOn;
    private int overridePeriodOff;
    private int ddcSaveNumberOnOff;
    /// <summary>
    /// ddcSaveInterval, ddcSaveDay and ddcSaveTime start at -1; UsingLocalOverride reports true as
    /// soon as any of the three holds another value.
    /// </summary>
    private int ddcSaveInterval = -1;
    private int ddcSaveDay = -1;
    private int ddcSaveTime = -1;
    private int ddcSaveDayToDDCEnabled;
    private string tagNoPar = "";
    /// <summary>
    /// One byte per special day slot. 0 leaves the slot unused, SpecialDayTypes.USECHANNELSPECIFIC
    /// selects the slot's own entry in channelSpecificSpecialDaySchedule, and any other value minus
    /// TIMESCHEDULE_MININDEX indexes the shared time schedules.
    /// </summary>
    private byte[] specialDays;
    /// <summary>
    /// -1 means no week schedule, -2 means use channelSpecificWeekSchedule, and 0 or more indexes
    /// the shared week schedules; the setter and the decoder clamp it to the range -2 through
    /// WEEKSCHEDULE_MAXINDEX.
    /// </summary>
    private int weekSchedule = -1;
    /// <summary>
    /// Global period IDs assigned to this channel. An entry minus GLOBALPERIODSCHEDULE_MININDEX
    /// indexes the shared global period schedules, and entries below that minimum are skipped by
    /// the lookups.
    /// </summary>
    private byte[] globalPeriodSchedule;
    /// <summary>
    /// One byte per day index. 0 means no entry for that day; ONALLDAY, OFFALLDAY and AUTO are read
    /// as such, and values from TIMESCHEDULE_MININDEX up pick a shared time schedule.
    /// </summary>
    private byte[] periodSchedule;
    private string ddcType = "";
    /// <summary>
    /// Used in place of a shared week schedule when weekSchedule is -2.
    /// </summary>
    private WeekSchedule channelSpecificWeekSchedule;
    /// <summary>
    /// One schedule per special day slot, parallel to specialDays, used when that slot holds
    /// USECHANNELSPECIFIC.
    /// </summary>
    private TimeSchedule[] channelSpecificSpecialDaySchedule;
    private int nbrSpcd;
    private bool useEve;
    private bool useHoliday;
    private bool localActive;
    /// <summary>
    /// Sent and merged only when the server protocol version is at least 0x2007.
    /// </summary>
    private int sortIndex = -1;
    /// <summary>
    /// Fixed-size array of MAX_OVERRIDEPERIODS slots. A slot whose Changed mark is set holds a
    /// local edit that UpdateFromPacket keeps instead of overwriting.
    /// </summary>
    private OverridePeriod[] overridePeriods;

    #endregion
    #region constructor

    /// <summary>
    /// Builds a tag with a new handle of -1 and no flags, so SaveNeeded is true but nothing beyond
    /// handle and mask is encoded until fields change or UpdateEverything is called. Both
    /// constructors set the same defaults and differ only in where the schedule store comes from.
    /// </summary>
    public TSCTag()
    {
      this.schedules = FTClient.Client.Schedules;
      this.updateFlags = 0;
      this.handle = -1;
      this.behaviour = TSCTagBehaviourTypes.INACTIVE;
      this.status = TSCTagStatusTypes.UNKNOWN;
      this.weekSchedule = -1;
      this.watchdogInterval = -1;
      this.watchdogBehaviour = WhatchdogBehaviourTypes.DEFAULT;
      this.readCompareWrite = ReadWriteTypes.DEFAULT;
      this.writeEveryCycle = WriteCycleTypes.DEFAULT;
      this.serverCommand = TSCTagServerCmdTypes.UNKNOWN;
      this.specialDays = new byte[Constants.MAX_SPECIALDAYS];
      this.globalPeriodSchedule = new byte[Constants.MAX_GLOBALPERIODSCHEDULES_PER_TSC];
      this.periodSchedule = new byte[Constants.MAX_DAYS];
      this.channelSpecificWeekSchedule = new WeekSchedule();
      // The channel-specific week and special day schedules are marked in use from the start, so
      // they are treated as existing as soon as the tag exists.
      this.channelSpecificWeekSchedule.InUse = true;
      this.channelSpecificSpecialDaySchedule = new TimeSchedule[Constants.MAX_SPECIALDAYS];
      for (int i = 0; i < channelSpecificSpecialDaySchedule.Length; i++)
      {
        this.channelSpecificSpecialDaySchedule[i] = new TimeSchedule();
        this.channelSpecificSpecialDaySchedule[i].InUse = true;
      }
      // Every override slot gets its own object, so SetOverridePeriods, UpdateFromPacket and
      // PacketToData can index any slot without a null check.
      this.overridePeriods = new OverridePeriod[Constants.MAX_OVERRIDEPERIODS];
      for (int i = 0; i < this.overridePeriods.Length; i++)
      {
        this.overridePeriods[i] = new OverridePeriod();
      }
      this.sortIndex = -1;
    }

    /// <summary>
    /// Only the reference to the given store is kept; the ref modifier lets the caller pass its own
    /// variable but the tag never reassigns it.
    /// </summary>
    public TSCTag(ref FlexTimeSchedules schedules)
    {
      this.schedules = schedules;
      this.updateFlags = 0;
      this.handle = -1;
      this.behaviour = TSCTagBehaviourTypes.INACTIVE;
      this.status = TSCTagStatusTypes.UNKNOWN;
      this.weekSchedule = -1;
      this.watchdogInterval = -1;
      this.watchdogBehaviour = WhatchdogBehaviourTypes.DEFAULT;
      this.readCompareWrite = ReadWriteTypes.DEFAULT;
      this.writeEveryCycle = WriteCycleTypes.DEFAULT;
      this.serverCommand = TSCTagServerCmdTypes.UNKNOWN;
      this.specialDays = new byte[Constants.MAX_SPECIALDAYS];
      this.globalPeriodSchedule = new byte[Constants.MAX_GLOBALPERIODSCHEDULES_PER_TSC];
      this.periodSchedule = new byte[Constants.MAX_DAYS];
      this.channelSpecificWeekSchedule = new WeekSchedule();
      this.channelSpecificWeekSchedule.InUse = true;
      this.channelSpecificSpecialDaySchedule = new TimeSchedule[Constants.MAX_SPECIALDAYS];
      for (int i = 0; i < channelSpecificSpecialDaySchedule.Length; i++)
      {
        this.channelSpecificSpecialDaySchedule[i] = new TimeSchedule();
        this.channelSpecificSpecialDaySchedule[i].InUse = true;
      }
      this.overridePeriods = new OverridePeriod[Constants.MAX_OVERRIDEPERIODS];
      for (int i = 0; i < this.overridePeriods.Length; i++)
      {
        this.overridePeriods[i] = new OverridePeriod();
      }
      this.sortIndex = -1;
    }

    /// <summary>
    /// Disposes the channel-specific week and special day schedules this tag owns. The byte arrays
    /// and override periods are only dropped from this object, since UpdateFromPacket can leave
    /// them shared with another tag.
    /// </summary>
    ~TSCTag()
    {
      this.schedules = null;
      this.specialDays = null;
      this.globalPeriodSchedule = null;
      this.periodSchedule = null;
      this.overridePeriods = null;
      if (this.channelSpecificWeekSchedule != null)
      {
        this.channelSpecificWeekSchedule.Dispose();
        this.channelSpecificWeekSchedule = null;
      }
      if (this.channelSpecificSpecialDaySchedule != null)
      {
        for (int i = 0; i < this.channelSpecificSpecialDaySchedule.Length; i++)
        {
          if (this.channelSpecificSpecialDaySchedule[i] != null)
          {
            this.channelSpecificSpecialDaySchedule[i].Dispose();
          }
        }
        this.channelSpecificSpecialDaySchedule = null;
      }
    }

    #endregion
    #region clone

    /// <summary>
    /// Returns an unsaved copy: handle is -1 and every flag is set, so saving it writes the full
    /// tag. Byte arrays, channel-specific schedules and override periods are duplicated so edits on
    /// the copy do not reach this tag, while the schedule store is shared.
    /// </summary>
    public TSCTag Clone()
    {
      // The schedules and override periods allocated by this constructor are replaced below by
      // clones of this tag's own.
      TSCTag tsctag = new TSCTag();

      tsctag.schedules = this.schedules;
      tsctag.handle = -1;
      tsctag.behaviour = this.behaviour;
      tsctag.expressionOn = this.expressionOn;
      tsctag.expressionOff = this.expressionOff;
      tsctag.expressionLocal = this.expressionLocal;
      tsctag.statusTag = this.statusTag;
      tsctag.location = this.location;
      tsctag.category = this.category;
      tsctag.description = this.description;
      tsctag.status = this.status;
      tsctag.pictureName = this.pictureName;
      tsctag.multiPictureName = this.multiPictureName;
      tsctag.watchdogTag = this.watchdogTag;
      tsctag.watchdogInterval = this.watchdogInterval;
      tsctag.watchdogBehaviour = this.watchdogBehaviour;
      tsctag.readCompareWrite = this.readCompareWrite;
      tsctag.writeEveryCycle = this.writeEveryCycle;
      tsctag.serverCommand = this.serverCommand;
      tsctag.overridePeriodOn = this.overridePeriodOn;
      tsctag.overridePeriodOff = this.overridePeriodOff;
      tsctag.ddcSaveNumberOnOff = this.ddcSaveNumberOnOff;
      tsctag.ddcSaveInterval = this.ddcSaveInterval;
      tsctag.ddcSaveDay = this.ddcSaveDay;
      tsctag.ddcSaveTime = this.ddcSaveTime;
      tsctag.ddcSaveDayToDDCEnabled = this.ddcSaveDayToDDCEnabled;
      tsctag.tagNoPar = this.tagNoPar;
      tsctag.specialDays = (byte[])this.specialDays.Clone();
      tsctag.weekSchedule = this.weekSchedule;
      tsctag.globalPeriodSchedule = (byte[])this.globalPeriodSchedule.Clone();
      tsctag.periodSchedule = (byte[])this.periodSchedule.Clone();
      tsctag.channelSpecificWeekSchedule = this.channelSpecificWeekSchedule.Clone();
      tsctag.channelSpecificSpecialDaySchedule = new TimeSchedule[Constants.MAX_SPECIALDAYS];
      for (int i = 0; i < this.channelSpecificSpecialDaySchedule.Length; i++)
      {
        tsctag.channelSpecificSpecialDaySchedule[i] = this.channelSpecificSpecialDaySchedule[i].Clone();
      }
      tsctag.overridePeriods = new OverridePeriod[Constants.MAX_OVERRIDEPERIODS];
      for (int i = 0; i < this.overridePeriods.Length; i++)
      {
        tsctag.overridePeriods[i] = this.overridePeriods[i].Clone();
      }
      tsctag.ddcType = this.ddcType;
      tsctag.nbrSpcd = this.nbrSpcd;
      tsctag.useEve = this.useEve;
      tsctag.useHoliday = this.useHoliday;
      tsctag.localActive = this.localActive;
      tsctag.sortIndex = this.sortIndex;

      // Without this the copy would carry a zero mask, and PacketToData would send only the handle
      // and flags.
      tsctag.UpdateEverything();

      return tsctag;
    }

    #endregion
    #region property

    /// <summary>
    /// Read-only outside the class; changes go through the setters, SetUpdateFlag,
    /// UpdateEverything, Remove and ClearUpdateFlags.
    /// </summary>
    public int UpdateFlags
    {
      get { return this.updateFlags; }
    }

    public int Handle
    {
      get { return this.handle; }
    }

    public TSCTagBehaviourTypes Behaviour
    {
      get { return this.behaviour; }
      // INACTIVE is always accepted, but any other value is only stored when GetConfigMode returns
      // something other than NONE or LOCAL; otherwise the assignment is ignored and no flag is
      // raised. Example: with both expressions empty the mode is NONE, so setting AUTO leaves the
      // tag INACTIVE.
      set
      {
        if (value != this.behaviour)
        {
          TSCTagConfigModes configMode = GetConfigMode();
          if (value == TSCTagBehaviourTypes.INACTIVE ||
              ((configMode != TSCTagConfigModes.NONE) &&
                (configMode != TSCTagConfigModes.LOCAL)))
          {
            this.behaviour = value;
            this.updateFlags |= (int)TSCTagUpdateFlags.BEHAVIOUR;
          }
        }
      }
    }

    /// <summary>
    /// Changing either expression can change the configuration mode, so UpdateBehavior runs
    /// afterwards; clearing ExpressionOn on a FLAG tag with no DDC settings yields NONE and forces
    /// behaviour to INACTIVE, raising the BEHAVIOUR flag too.
    /// </summary>
    public string ExpressionOn
    {
      get { return this.expressionOn; }
      set
      {
        if (value != this.expressionOn)
        {
          this.expressionOn = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.EXPRESSIONON;
          this.UpdateBehavior();
        }
      }
    }

    public string ExpressionOff
    {
      get { return this.expressionOff; }
      set
      {
        if (value != this.expressionOff)
        {
          this.expressionOff = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.EXPRESSIONOFF;
          this.UpdateBehavior();
        }
      }
    }

    public string ExpressionLocal
    {
      get { return this.expressionLocal; }
      // GetConfigMode does not read this expression, so unlike ExpressionOn and ExpressionOff this
      // setter leaves behaviour alone.
      set
      {
        if (value != this.expressionLocal)
        {
          this.expressionLocal = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.EXPRESSIONLOCAL;
        }
      }
    }

    public string StatusTag
    {
      get { return this.statusTag; }
      // Like the other plain setters, assigning the value already held raises no flag, so only
      // real changes are marked for sending.
      set
      {
        if (value != this.statusTag)
        {
          this.statusTag = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.STATUSTAG;
        }
      }
    }

    public string Location
    {
      get { return this.location; }
      set
      {
        if (value != this.location)
        {
          this.location = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.LOCATION;
        }
      }
    }

    public string Category
    {
      get { return this.category; }
      set
      {
        if (value != this.category)
        {
          this.category = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.CATEGORY;
        }
      }
    }

    public string Description
    {
      get { return this.description; }
      set
      {
        if (value != this.description)
        {
          this.description = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DESCRIPTION;
        }
      }
    }

    public TSCTagStatusTypes Status
    {
      get { return this.status; }
      set
      {
        if (value != this.status)
        {
          this.status = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.STATUS;
        }
      }
    }

    public string PictureName
    {
      get { return this.pictureName; }
      set
      {
        if (value != this.pictureName)
        {
          this.pictureName = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.PICTURENAME;
        }
      }
    }

    public string WatchdogTag
    {
      get { return this.watchdogTag; }
      set
      {
        if (value != this.watchdogTag)
        {
          this.watchdogTag = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.WATCHDOGTAG;
        }
      }
    }

    public int WatchdogInterval
    {
      get { return this.watchdogInterval; }
      set
      {
        if (value != this.watchdogInterval)
        {
          this.watchdogInterval = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.WATCHDOGINTERVAL;
        }
      }
    }

    public WhatchdogBehaviourTypes WatchdogBehaviour
    {
      get { return this.watchdogBehaviour; }
      set
      {
        if (value != this.watchdogBehaviour)
        {
          this.watchdogBehaviour = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.WATCHDOGBEHAVIOUR;
        }
      }
    }

    public ReadWriteTypes ReadCompareWrite
    {
      get { return this.readCompareWrite; }
      set
      {
        if (value != this.readCompareWrite)
        {
          this.readCompareWrite = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.READCOMPAREWRITE;
        }
      }
    }

    public WriteCycleTypes WriteEveryCycle
    {
      get { return this.writeEveryCycle; }
      set
      {
        if (value != this.writeEveryCycle)
        {
          this.writeEveryCycle = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.WRITEEVERYCYCLE;
        }
      }
    }

    public TSCTagServerCmdTypes ServerCommand
    {
      get { return this.serverCommand; }
      set
      {
        if (value != this.serverCommand)
        {
          this.serverCommand = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.SERVERCOMMAND;
        }
      }
    }

    public int OverridePeriodOn
    {
      get { return this.overridePeriodOn; }
      set
      {
        if (value != this.overridePeriodOn)
        {
          this.overridePeriodOn = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.OVERRIDEPERIOD_ON;
        }
      }
    }

    public int OverridePeriodOff
    {
      get { return this.overridePeriodOff; }
      set
      {
        if (value != this.overridePeriodOff)
        {
          this.overridePeriodOff = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.OVERRIDEPERIOD_OFF;
        }
      }
    }

    public int DDCSaveNumberOnOff
    {
      get { return this.ddcSaveNumberOnOff; }
      set
      {
        // ddcSaveNumberOnOff takes part in GetConfigMode: 0 can give FLAG, and a positive value is
        // needed for every mode that involves the DDC settings. UpdateBehavior therefore runs
        // after a change.
        if (value != this.ddcSaveNumberOnOff)
        {
          this.ddcSaveNumberOnOff = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL;
          this.UpdateBehavior();
        }
      }
    }

    public int DDCSaveInterval
    {
      get { return this.ddcSaveInterval; }
      set
      {
        if (value != this.ddcSaveInterval)
        {
          this.ddcSaveInterval = value;
          // Shares the DDCTIMEANDINTERVAL flag with the other save fields, because they are sent
          // together.
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL;
        }
      }
    }

    public int DDCSaveDay
    {
      get { return this.ddcSaveDay; }
      set
      {
        if (value != this.ddcSaveDay)
        {
          this.ddcSaveDay = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL;
        }
      }
    }

    public int DDCSaveTime
    {
      get { return this.ddcSaveTime; }
      set
      {
        if (value != this.ddcSaveTime)
        {
          this.ddcSaveTime = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL;
        }
      }
    }

    public int DDCSaveDayToDDCEnabled
    {
      get { return this.ddcSaveDayToDDCEnabled; }
      set
      {
        // Decides between the LOCAL and OVERRIDE families in GetConfigMode: 0 leads to LOCAL or
        // LOCAL_AND_FLAG, a positive value to OVERRIDE or OVERRIDE_AND_FLAG.
        if (value != this.ddcSaveDayToDDCEnabled)
        {
          this.ddcSaveDayToDDCEnabled = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL;
          this.UpdateBehavior();
        }
      }
    }

    public string TagNoPar
    {
      get { return this.tagNoPar; }
      set
      {
        // A non-empty TagNoPar is one of the three conditions for the DDC-based modes in
        // GetConfigMode, so UpdateBehavior runs after a change.
        if (value != this.tagNoPar)
        {
          this.tagNoPar = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.TAGNOPAR;
          this.UpdateBehavior();
        }
      }
    }

    /// <summary>
    /// Returns the live array; writing into it directly raises no flag, so changes that must be
    /// sent go through SetSpecialDay. The same holds for GlobalPeriodSchedule and PeriodSchedule.
    /// </summary>
    public byte[] SpecialDays
    {
      get { return this.specialDays; }
    }

    public int WeekSchedule
    {
      get { return this.weekSchedule; }
      set
      {
        // The comparison uses the raw value and the clamp comes after it. Example: -5 is stored as
        // -2, which selects the channel-specific week schedule, and a value above
        // WEEKSCHEDULE_MAXINDEX is stored as that maximum; the flag is raised even when clamping
        // leaves the stored value unchanged.
        if (value != this.weekSchedule)
        {
          this.weekSchedule = Math.Min(Math.Max(-2, value), Constants.WEEKSCHEDULE_MAXINDEX);
          this.updateFlags |= (int)TSCTagUpdateFlags.WEEKSCHEDULE;
        }
      }
    }

    public byte[] GlobalPeriodSchedule
    {
      get { return this.globalPeriodSchedule; }
    }

    public byte[] PeriodSchedule
    {
      get { return this.periodSchedule; }
    }

    /// <summary>
    /// Returns the live array; replacing a slot through SetOverridePeriods is what sets the slot's
    /// Index and Changed mark and raises the OVERRIDEPERIOD flag.
    /// </summary>
    public OverridePeriod[] OverridePeriods
    {
      get { return this.overridePeriods; }
    }

    public WeekSchedule ChannelSpecificWeekSchedule
    {
      get { return this.channelSpecificWeekSchedule; }
    }

    public TimeSchedule[] ChannelSpecificSpecialDaySchedule
    {
      get { return this.channelSpecificSpecialDaySchedule; }
    }

    /// <summary>
    /// True for a tag the server has not yet given a handle and for any tag with pending flag bits.
    /// </summary>
    public bool SaveNeeded
    {
      get { return ((this.handle == -1) || (this.updateFlags != 0)); }
    }

    public string DDCType
    {
      get { return this.ddcType; }
      set
      {
        // DDCType is both part of the DDCSPECIALDAYINFO block and one of the GetConfigMode
        // conditions, so a change raises that flag and also re-checks behaviour.
        if (this.ddcType != value)
        {
          this.ddcType = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO;
          this.UpdateBehavior();
        }
      }
    }

    public int NbrSpcd
    {
      get { return this.nbrSpcd; }
      set
      {
        if (this.nbrSpcd != value)
        {
          this.nbrSpcd = value;
          // NbrSpcd, UseEve and UseHoliday are sent in the DDCSPECIALDAYINFO block, so they share that flag.
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO;
        }
      }
    }

    public bool UseEve
    {
      get { return this.useEve; }
      set
      {
        if (this.useEve != value)
        {
          this.useEve = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO;
        }
      }
    }

    public bool UseHoliday
    {
      get { return this.useHoliday; }
      set
      {
        if (this.useHoliday != value)
        {
          this.useHoliday = value;
          this.updateFlags |= (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO;
        }
      }
    }

    /// <summary>
    /// True when any of the save interval, day or time differs from its initial -1;
    /// DDCSaveNumberOnOff and DDCSaveDayToDDCEnabled are not considered.
    /// </summary>
    public bool UsingLocalOverride
    {
      get { return (this.DDCSaveDay != -1 || this.DDCSaveInterval != -1 || this.DDCSaveTime != -1); }
    }

    public int SortIndex
    {
      get { return sortIndex; }
      set
      {
        // The flag only matters against servers of protocol version 0x2007 or later, because
        // encoding and merging skip SORTINDEX below that.
        if (sortIndex != value)
        {
          sortIndex = value;
          updateFlags |= (int)TSCTagUpdateFlags.SORTINDEX;
        }
      }
    }

    #endregion
    #region set

    /// <summary>
    /// Sets the handle without touching the flags; clearing them after a save is left to the caller
    /// via ClearUpdateFlags.
    /// </summary>
    public void SetNewHandle(int handle)
    {
      this.handle = handle;
    }

    /// <summary>
    /// Raises the flag even when the byte already held that value. An index outside the array
    /// throws IndexOutOfRangeException, as in the two setters below.
    /// </summary>
    public void SetSpecialDay(int index, byte value)
    {
      specialDays[index] = value;
      this.updateFlags |= (int)TSCTagUpdateFlags.SPECIALDAY;
    }

    public void SetPeriodSchedule(int index, byte value)
    {
      this.periodSchedule[index] = value;
      this.updateFlags |= (int)TSCTagUpdateFlags.PERIODSCHEDULE;
    }

    public void SetGlobalSchedule(int index, byte value)
    {
      this.globalPeriodSchedule[index] = value;
      this.updateFlags |= (int)TSCTagUpdateFlags.GLOBALPERIODSCHEDULE;
    }

    /// <summary>
    /// Stores the given object itself, not a copy, and stamps it with its slot index and a Changed
    /// mark. The mark makes UpdateFromPacket keep this slot when server data arrives and re-flag it
    /// afterwards.
    /// </summary>
    public void SetOverridePeriods(int index, OverridePeriod value)
    {
      if (!this.overridePeriods[index].Equals(value))
      {
        this.overridePeriods[index] = value;
        this.overridePeriods[index].Index = index;
        this.overridePeriods[index].Changed = true;
        this.updateFlags |= (int)TSCTagUpdateFlags.OVERRIDEPERIOD;
      }
    }

    #endregion
    #region updateflags

    /// <summary>
    /// UpdateFromPacket calls this after merging; a caller that saves a tag must also clear the
    /// mask, or the same fields are sent again.
    /// </summary>
    public void ClearUpdateFlags()
    {
      this.updateFlags = 0;
    }

    public void SetUpdateFlag(TSCTagUpdateFlags flag)
    {
      this.updateFlags |= (int)flag;
    }

    public void UpdateEverything()
    {
      this.updateFlags |= (int)TSCTagUpdateFlags.EVERYTHING;
    }

    /// <summary>
    /// Only marks the tag for removal; the data stays intact and is still encoded according to the
    /// rest of the mask.
    /// </summary>
    public void Remove()
    {
      this.updateFlags |= (int)TSCTagUpdateFlags.REMOVE;
    }

    #endregion
    #region tagmode

    /// <summary>
    /// Classifies the configuration from three inputs: both expressions set, DDC info complete
    /// (TagNoPar and DDCType non-empty and ddcSaveNumberOnOff above 0), and the value of
    /// ddcSaveDayToDDCEnabled. Example: both expressions set, DDC info complete and
    /// ddcSaveDayToDDCEnabled 0 gives LOCAL_AND_FLAG; the same without expressions gives LOCAL.
    /// Expressions with DDC info complete but a negative ddcSaveDayToDDCEnabled matches no branch
    /// and yields NONE.
    /// </summary>
    public TSCTagConfigModes GetConfigMode()
    {
      TSCTagConfigModes retVal = TSCTagConfigModes.NONE;

      if ((ExpressionOn.Length > 0) && (ExpressionOff.Length > 0))
      {
        // FLAG when the expressions are set but any part of the DDC info is missing; the chain
        // below cannot replace it in that case, since every later branch needs complete DDC info.
        if ((TagNoPar.Length == 0) || (DDCType.Length == 0) || (this.ddcSaveNumberOnOff == 0))
        {
          retVal = TSCTagConfigModes.FLAG;
        }
      }

      // From here the branches are exclusive and checked in order: both flag families first, then
      // OVERRIDE without expressions, then LOCAL without expressions.
      if ((ExpressionOn.Length > 0) && (ExpressionOff.Length > 0) && (TagNoPar.Length > 0) && (DDCType.Length > 0) && (this.ddcSaveNumberOnOff > 0)
          && (this.ddcSaveDayToDDCEnabled == 0))
      {
        retVal = TSCTagConfigModes.LOCAL_AND_FLAG;
      }
      else if ((ExpressionOn.Length > 0) && (ExpressionOff.Length > 0) && (TagNoPar.Length > 0) && (DDCType.Length > 0) && (this.ddcSaveNumberOnOff > 0)
        && (this.ddcSaveDayToDDCEnabled > 0))
      {
        retVal = TSCTagConfigModes.OVERRIDE_AND_FLAG;
      }
      else if ((TagNoPar.Length > 0) && (DDCType.Length > 0) && (this.ddcSaveNumberOnOff > 0) && (this.ddcSaveDayToDDCEnabled > 0))
      {
         retVal = TSCTagConfigModes.OVERRIDE;
      }
      else if ((ExpressionOn.Length == 0) || (ExpressionOff.Length == 0))
      {
        if ((TagNoPar.Length > 0) && (DDCType.Length > 0) && (this.ddcSaveNumberOnOff > 0) && (this.ddcSaveDayToDDCEnabled == 0))
        {
          retVal = TSCTagConfigModes.LOCAL;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Routes through the Behaviour setter, so the BEHAVIOUR flag is raised only when behaviour
    /// actually changes to INACTIVE; the modes that allow other behaviours leave it untouched.
    /// </summary>
    private void UpdateBehavior()
    {
      TSCTagConfigModes configMode = GetConfigMode();
      if ((configMode == TSCTagConfigModes.NONE) || (configMode == TSCTagConfigModes.LOCAL))
      {
        this.Behaviour = TSCTagBehaviourTypes.INACTIVE;
      }
    }

    #endregion
    #region controlmode

    /// <summary>
    /// Converts the date to a day index with Useful.Date2Index and applies the same rules as the
    /// overload below.
    /// </summary>
    public TSCTagControlModes GetControlMode(DateTime date)
    {
      return GetControlMode(Useful.Date2Index(date));
    }

    /// <summary>
    /// Maps behaviour and the day's schedule data to a control mode by priority: INACTIVE,
    /// CONTINOUSOFF and CONTINOUSON map directly; under AUTO the order is the day's period byte,
    /// then an active global period, then special day slots 0 to 7, then a week schedule. AUTO with
    /// nothing matching, such as weekSchedule -1, and any other behaviour give LOCAL. Example:
    /// AUTO, period byte 0, no active global period, no special day, weekSchedule 3 gives
    /// WEEKSCHEDULE.
    /// </summary>
    public TSCTagControlModes GetControlMode(int dateIndex)
    {
      TSCTagControlModes retVal = TSCTagControlModes.LOCAL;

      if ((this.behaviour == TSCTagBehaviourTypes.INACTIVE))
      {
        retVal = TSCTagControlModes.LOCAL;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.CONTINOUSOFF))
      {
        retVal = TSCTagControlModes.CONTINOUS_OFF;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.CONTINOUSON))
      {
        retVal = TSCTagControlModes.CONTINOUS_ON;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && (this.periodSchedule[dateIndex] > 0))
      {
        retVal = TSCTagControlModes.PERIODSCHEDULE;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && (CheckForActiveGlobalPeriod(dateIndex) == true))
      {
        retVal = TSCTagControlModes.GLOBALPERIOD;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[0] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(0, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[1] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(1, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[2] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(2, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[3] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(3, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[4] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(4, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[5] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(5, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[6] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(6, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.specialDays[7] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(7, dateIndex) == true)))
      {
        retVal = TSCTagControlModes.SPECIALDAY;
      }
      else if ((this.behaviour == TSCTagBehaviourTypes.AUTO) && ((this.weekSchedule > -1) || (this.weekSchedule == -2)) )
      {
        retVal = TSCTagControlModes.WEEKSCHEDULE;
      }

      return retVal;
    }

    /// <summary>
    /// True when periodID appears in this tag's list and the shared global period at periodID minus
    /// GLOBALPERIODSCHEDULE_MININDEX is in use. The index is only computed after a match, so
    /// periodID must be at least that minimum whenever it occurs in the list.
    /// </summary>
    public bool CheckForActiveGlobalPeriodID(int periodID)
    {
      bool activePeriod = false;

      foreach (byte gPer in this.globalPeriodSchedule)
      {
        if (gPer == periodID && this.schedules.globalPeriodSchedules[periodID - Constants.GLOBALPERIODSCHEDULE_MININDEX].InUse)
        {
          activePeriod = true;
          break;
        }
      }

      return activePeriod;
    }

    public bool CheckForActiveGlobalPeriod(DateTime date)
    {
      return CheckForActiveGlobalPeriod(Useful.Date2Index(date));
    }

    /// <summary>
    /// Scans the assigned global periods in list order and stops at the first one whose shared
    /// schedule exists and reports the day active; entries below GLOBALPERIODSCHEDULE_MININDEX and
    /// null schedules are skipped.
    /// </summary>
    public bool CheckForActiveGlobalPeriod(int dateIndex)
    {
      bool activePeriod = false;

      for (int i = 0; i < this.globalPeriodSchedule.Length; i++)
      {
        int periodIndex = globalPeriodSchedule[i] - Constants.GLOBALPERIODSCHEDULE_MININDEX;

        if (periodIndex >= 0)
        {
          if ((this.schedules.globalPeriodSchedules[periodIndex] != null) 
              && this.schedules.globalPeriodSchedules[periodIndex].CheckForActivePeriod(dateIndex) == true)
          {
            activePeriod = true;
            break;
          }
        }
      }

      return activePeriod;
    }

    /// <summary>
    /// Returns positions within this tag's globalPeriodSchedule array, not period IDs. Example:
    /// list {0, MININDEX + 2, ...} with only the second entry active returns {1}, and
    /// GetActiveStartStop then reads entry 1 and subtracts the minimum to reach shared schedule 2.
    /// </summary>
    public List<int> GetActiveGlobalPeriodIndex(int dateIndex)
    {
      List<int> idxList = new List<int>();

      for (int i = 0; i < this.globalPeriodSchedule.Length; i++)
      {
        int periodIndex = globalPeriodSchedule[i] - Constants.GLOBALPERIODSCHEDULE_MININDEX;
        if (periodIndex >= 0)
        {
          if ((this.schedules.globalPeriodSchedules[periodIndex] != null) &&
              (this.schedules.globalPeriodSchedules[periodIndex].CheckForActivePeriod(dateIndex) == true))
          {
            idxList.Add(i);
          }
        }
      }

      return idxList;
    }

    public bool CheckForActivePeriod(DateTime date)
    {
      return CheckForActivePeriod(Useful.Date2Index(date));
    }

    /// <summary>
    /// True only when the day's byte points at a shared time schedule that exists and is in use;
    /// marker values below TIMESCHEDULE_MININDEX such as ONALLDAY return false.
    /// </summary>
    public bool CheckForActivePeriod(int dateIndex)
    {
      bool activePeriod = false;

      // A period byte of 16 or more is a shared time schedule at index value minus 16.
      if (this.periodSchedule[dateIndex] >= Constants.TIMESCHEDULE_MININDEX)
      {
        int timeScheduleIndex = this.periodSchedule[dateIndex] - Constants.TIMESCHEDULE_MININDEX;

        if ((this.schedules.timeSchedules[timeScheduleIndex] != null) && (this.schedules.timeSchedules[timeScheduleIndex].InUse == true))
        {
          activePeriod = true;
        }
      }

      return activePeriod;
    }

    //Applies the active local ON and OFF overrides of today on the given start stop times.
    public StartStopTime[] ApplyOverrideOnStartStopArray(StartStopTime[] StartStopArrayToUseAsBase)
    {
      // An INACTIVE channel gets the input array itself back, without overrides applied.
      if (this.behaviour == TSCTagBehaviourTypes.INACTIVE)
        return StartStopArrayToUseAsBase;

      int start;
      int stop;
      List<StartStopTime> retVal = new List<StartStopTime>();
      // One slot per minute from 0 to 1440 inclusive, because pairs cover both endpoints and a
      // full day ends at 1440.
      bool[] minuteBool = new bool[1441];
      foreach (StartStopTime pair in StartStopArrayToUseAsBase)
      {
        start = pair.Start;
        stop = pair.Stop;
        
        // Skips 0-to-0 pairs and pairs with an endpoint outside 0 to 1440; reversed pairs are
        // swapped. Example: 600 to 540 becomes 540 to 600 and marks 61 slots.
        if ((start > 0 || stop > 0) && ((start >= 0) && (start <= 1440) && (stop >= 0) && (stop <= 1440)))
        {
          if (start > stop)
          {
            int tmpInt = stop;
            stop = start;
            start = tmpInt;
          }

          for (int i = start; i <= stop; i++)
          {
            minuteBool[i] = true;
          }
        }
      }

      // Active ON-within and OFF-within overrides whose date span includes the current day, taken
      // from DateTime.Now, set or clear their minutes; an override starting before today begins at
      // minute 0 and one ending after today runs to 1440. Slots are processed in array order, so a
      // later override wins where two overlap. Example: OFF from today 12:00 to tomorrow 08:00
      // clears minutes 720 to 1440.
      foreach (OverridePeriod period in this.OverridePeriods)
      {
        if (period.IsActive == true && (period.Behaviour == (int)TSCTagOverrideBehaviourTypes.ONWITHINPERIOD || period.Behaviour == (int)TSCTagOverrideBehaviourTypes.OFFWITHINPERIOD))
        {
          // A period whose stop is not after its start is ignored even if marked active.
          if ((period.Start.Date <= DateTime.Now.Date) && (period.Stop.Date >= DateTime.Now.Date) && (period.Stop > period.Start))
          {
            if (period.Start.Date < DateTime.Now.Date)
              start = 0;
            else
              start = (period.Start.Hour * 60) + period.Start.Minute;

            if (period.Stop.Date > DateTime.Now.Date)
              stop = 1440;
            else
              stop = (period.Stop.Hour * 60) + period.Stop.Minute;

            for (int i = start; i <= stop; i++)
            {
              minuteBool[i] = (period.Behaviour == (int)TSCTagOverrideBehaviourTypes.ONWITHINPERIOD);
            }
          }
        }
      }

      // Rebuilds pairs from runs of set minutes: a run's first minute becomes Start and its last
      // becomes Stop. Touching input pairs merge, so 480 to 540 plus 540 to 600 comes back as one
      // pair 480 to 600, and a single set minute gives Start equal to Stop.
      for (short min = 0; min <= 1440; min++)
      {
        if (minuteBool[min] == true)
        {
          StartStopTime time;
          time = new StartStopTime();

          time.Start = min;

          // This inner loop leaves min on the first unset minute; the outer increment then skips
          // it, which loses nothing since that minute is unset.
          for (; min <= 1440; min++)
          {
            if (minuteBool[min] == false)
              break;

            time.Stop = min;
          }
          retVal.Add(time);
        }
      }
      return retVal.ToArray();
    }

    public StartStopTime[] GetActiveStartStop(DateTime date)
    {
      return GetActiveStartStop(Useful.Date2Index(date));
    }

    /// <summary>
    /// Resolves the start and stop times for a day from its control mode. CONTINOUS_OFF, LOCAL and
    /// cases that resolve to nothing return an empty array, never null from this method itself.
    /// </summary>
    public StartStopTime[] GetActiveStartStop(int dateIndex)
    {
      int scheduleIndex = -1;
      StartStopTime[] retVal = new StartStopTime[0];
      TSCTagControlModes mode = GetControlMode(dateIndex);
      
      if (mode == TSCTagControlModes.CONTINOUS_ON)
      {
        retVal = new StartStopTime[1];
        retVal[0] = new StartStopTime();
        retVal[0].Start = 0;
        retVal[0].Stop = 1440;
      }
      else if (mode == TSCTagControlModes.PERIODSCHEDULE)
      {
        // The day's own byte: ONALLDAY gives one full-day pair, OFFALLDAY and AUTO give no times,
        // values from TIMESCHEDULE_MININDEX use that shared time schedule, and other values below
        // it stay empty.
        scheduleIndex = this.periodSchedule[dateIndex];

        if (scheduleIndex == (int)PeriodScheduleTypes.ONALLDAY)
        {
          retVal = new StartStopTime[1];
          retVal[0] = new StartStopTime();
          retVal[0].Start = 0;
          retVal[0].Stop = 1440;
        }
        else if (scheduleIndex != (int)PeriodScheduleTypes.OFFALLDAY && scheduleIndex != (int)PeriodScheduleTypes.AUTO && scheduleIndex >= Constants.TIMESCHEDULE_MININDEX)
        {
          retVal = this.schedules.timeSchedules[scheduleIndex - Constants.TIMESCHEDULE_MININDEX].StartStopTime;
        }
      }
      else if (mode == TSCTagControlModes.GLOBALPERIOD)
      {
        // Only the first active global period in list order is used; its own per-day byte for this
        // day index is read and interpreted the same way as the channel's period byte.
        List<int> tmpIdxList = GetActiveGlobalPeriodIndex(dateIndex);
        if (tmpIdxList.Count > 0)
        {
          int idx = this.globalPeriodSchedule[tmpIdxList[0]] - Constants.GLOBALPERIODSCHEDULE_MININDEX;
          scheduleIndex = this.schedules.globalPeriodSchedules[idx].PeriodSchedule[dateIndex];

          if (scheduleIndex != (int)PeriodScheduleTypes.OFFALLDAY && scheduleIndex != (int)PeriodScheduleTypes.AUTO)
          {
            if (scheduleIndex == (int)PeriodScheduleTypes.ONALLDAY)
            {
              retVal = new StartStopTime[1];
              retVal[0] = new StartStopTime();
              retVal[0].Start = 0;
              retVal[0].Stop = 1440;
            }
            else if (scheduleIndex >= Constants.TIMESCHEDULE_MININDEX)
            {
              retVal = this.schedules.timeSchedules[scheduleIndex - Constants.TIMESCHEDULE_MININDEX].StartStopTime;
            }
          }
        }
      }
      else if (mode == TSCTagControlModes.SPECIALDAY)
      {
        // Walks the slots in order and uses the first one this tag assigns that the client marks
        // as a special day for this day index, matching how GetControlMode picked SPECIALDAY.
        for (int i = 0; i < Constants.MAX_SPECIALDAYS; i++)
        {
          if ((this.specialDays[i] > 0) && (FTClient.Client.SpecialDays.IsSpecialDay(i, dateIndex) == true))
          {
            if (this.specialDays[i] == (int)SpecialDayTypes.USECHANNELSPECIFIC)
            {
              retVal = this.channelSpecificSpecialDaySchedule[i].StartStopTime;
              break;
            }
            else
            {
              scheduleIndex = this.specialDays[i] - Constants.TIMESCHEDULE_MININDEX;

              retVal = this.schedules.timeSchedules[scheduleIndex].StartStopTime;
              break;
            }
          }
        }
      }
      else if (mode == TSCTagControlModes.WEEKSCHEDULE)
      {
        // DayOfWeek numbers Sunday as 0 through Saturday as 6, and the lookup table maps each
        // number to itself, so Days[0] is used for Sundays. Example: a Wednesday gives 3 and reads
        // Days[3].
        int weekDay = (int)Useful.Index2Date(dateIndex).DayOfWeek;

        int[] convertMondayToMonday = new int[] { 0, 1, 2, 3, 4, 5, 6 };

        // -2 selects the channel-specific week; otherwise GetControlMode only returns WEEKSCHEDULE
        // for an index of 0 or more, which then indexes the shared week schedules.
        if (this.weekSchedule == -2)
        {
          retVal = this.channelSpecificWeekSchedule.Days[convertMondayToMonday[weekDay]].StartStopTime;
        }
        else
        {
          retVal = this.schedules.weekSchedules[this.weekSchedule].Days[convertMondayToMonday[weekDay]].StartStopTime;
        }
      }
      else if ((mode == TSCTagControlModes.CONTINOUS_OFF) || (mode == TSCTagControlModes.LOCAL))
      {
      }

      return retVal;
    }

    #endregion
    #region update

    /// <summary>
    /// The merge is driven by the incoming tag's mask, not this tag's; fields it does not flag keep
    /// their current values, and afterwards this tag reports no pending changes except for override
    /// slots it keeps.
    /// </summary>
    public void UpdateFromPacket(TSCTag tag)
    {
      // Copies only the fields flagged in the incoming tag, or every field when its flags equal
      // EVERYTHING. Arrays are taken over by reference; the channel-specific schedules are cloned, since
      // the source tag disposes its own when it is finalized.
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.BEHAVIOUR) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        // Fields are assigned directly, so the setter rules do not apply here: behaviour is taken
        // as received even if GetConfigMode would reject it, and no flags are raised.
        this.behaviour = tag.Behaviour;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONON) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.expressionOn = tag.ExpressionOn;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONOFF) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.expressionOff = tag.ExpressionOff;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONLOCAL) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.expressionLocal = tag.ExpressionLocal;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.STATUSTAG) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.statusTag = tag.StatusTag;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.LOCATION) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.location = tag.Location;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.CATEGORY) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.category = tag.Category;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.DESCRIPTION) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.description = tag.Description;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.STATUS) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.status = tag.Status;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.PICTURENAME) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.pictureName = tag.pictureName;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGTAG) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.watchdogTag = tag.WatchdogTag;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGINTERVAL) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.watchdogInterval = tag.WatchdogInterval;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGBEHAVIOUR) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.watchdogBehaviour = tag.WatchdogBehaviour;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.READCOMPAREWRITE) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.readCompareWrite = tag.ReadCompareWrite;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.WRITEEVERYCYCLE) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.writeEveryCycle = tag.WriteEveryCycle;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.SERVERCOMMAND) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.serverCommand = tag.ServerCommand;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD_ON) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.overridePeriodOn = tag.OverridePeriodOn;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD_OFF) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.overridePeriodOff = tag.OverridePeriodOff;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.WEEKSCHEDULE) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        // No clamp here; the source tag's setter or decoder has already clamped the value.
        this.weekSchedule = tag.WeekSchedule;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.GLOBALPERIODSCHEDULE) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.globalPeriodSchedule = tag.GlobalPeriodSchedule;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.PERIODSCHEDULE) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.periodSchedule = tag.PeriodSchedule;
      }
      // The five DDC save fields travel as one block under a single flag. Every one of their
      // setters therefore raises DDCTIMEANDINTERVAL.
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.ddcSaveNumberOnOff = tag.DDCSaveNumberOnOff;
        this.ddcSaveInterval = tag.DDCSaveInterval;
        this.ddcSaveDay = tag.DDCSaveDay;
        this.ddcSaveTime = tag.DDCSaveTime;
        this.ddcSaveDayToDDCEnabled = tag.ddcSaveDayToDDCEnabled;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.TAGNOPAR) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.tagNoPar = tag.TagNoPar;
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.SPECIALDAY) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.specialDays = tag.SpecialDays;
      }
      if ((tag.UpdateFlags & (int)TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE) != 0
          || tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.channelSpecificSpecialDaySchedule = Array.ConvertAll(tag.ChannelSpecificSpecialDaySchedule, schedule => schedule.Clone());
      }
      if ((tag.UpdateFlags & (int)TSCTagUpdateFlags.CHANNELSPECIFICWEEKDAYSCHEDULE) != 0
          || tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.channelSpecificWeekSchedule = tag.ChannelSpecificWeekSchedule.Clone();
      }
      if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
      {
        this.ddcType = tag.DDCType;
        this.nbrSpcd = tag.NbrSpcd;
        this.useEve = tag.UseEve;
        this.useHoliday = tag.UseHoliday;
      }

      // Gated on the same protocol version as encoding and decoding, so against older servers the
      // local sortIndex stays unchanged.
      if (FTClient.ServerProtocolVersion >= 0x2007)
      {
        if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.SORTINDEX) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
        {
          sortIndex = tag.sortIndex;
        }
      }

      // For each slot the incoming override replaces the local one unless the local slot carries a
      // Changed mark. Kept slots set overridePeriodModified so they are flagged again after the
      // mask is cleared and still get sent. Both arrays hold MAX_OVERRIDEPERIODS slots, as both
      // the constructors and DataToPacket allocate.
      bool overridePeriodModified = false;
      if (FTClient.ServerProtocolVersion >= 0x2008)
      {
        if (((tag.UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD) != 0) || (tag.UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING))
        {
          for (int i = 0; i < tag.overridePeriods.Length; ++i)
          {
            if (!this.overridePeriods[i].Changed)
            {
              this.overridePeriods[i] = tag.overridePeriods[i];
            }
            else
            {
              overridePeriodModified = true;
            }
          }
        }
      }

      // Clearing first and then re-raising OVERRIDEPERIOD leaves that bit as the only pending
      // change when local override edits survived the merge.
      this.ClearUpdateFlags();
      if (overridePeriodModified)
      {
        this.SetUpdateFlag(TSCTagUpdateFlags.OVERRIDEPERIOD);
      }
    }

    #endregion
    #region packet implementation

    public PacketTypes Type
    {
      get { return PacketTypes.TSCTAG; }
    }

    /// <summary>
    /// Builds the complete packet just to measure it, so it costs as much as PacketToData and
    /// depends on the current flags.
    /// </summary>
    public int Size
    {
      get { return this.PacketToData().Length; }
    }

    /// <summary>
    /// Reads the handle and mask, then each flagged field in exactly the order PacketToData writes
    /// them; any difference in order or gating would misalign every later field. pos is advanced
    /// past the bytes consumed, and the received mask replaces updateFlags so UpdateFromPacket can
    /// tell which fields are present.
    /// </summary>
    public void DataToPacket(byte[] data, ref int pos)
    {
      this.handle = Useful.PacketToInt(data, ref pos);
      this.updateFlags = Useful.PacketToInt(data, ref pos);

      if (((UpdateFlags & (int)TSCTagUpdateFlags.BEHAVIOUR) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.behaviour = (TSCTagBehaviourTypes)Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONON) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.expressionOn = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONOFF) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.expressionOff = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONLOCAL) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.expressionLocal = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.STATUSTAG) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.statusTag = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.LOCATION) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.location = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.CATEGORY) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.category = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.DESCRIPTION) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.description = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.STATUS) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.status = (TSCTagStatusTypes)Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.PICTURENAME) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.pictureName = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGTAG) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.watchdogTag = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGINTERVAL) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.watchdogInterval = Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGBEHAVIOUR) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.watchdogBehaviour = (WhatchdogBehaviourTypes)Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.READCOMPAREWRITE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.readCompareWrite = (ReadWriteTypes)Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WRITEEVERYCYCLE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.writeEveryCycle = (WriteCycleTypes)Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.SERVERCOMMAND) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.serverCommand = (TSCTagServerCmdTypes)Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD_ON) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.overridePeriodOn = Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD_OFF) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.overridePeriodOff = Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WEEKSCHEDULE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        // Clamped like the WeekSchedule setter, so a received value outside -2 to
        // WEEKSCHEDULE_MAXINDEX is pulled back into range.
        this.weekSchedule = Math.Min(Math.Max(-2, Useful.PacketToInt(data, ref pos)), Constants.WEEKSCHEDULE_MAXINDEX);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.GLOBALPERIODSCHEDULE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        // EnsureLength guarantees the array is at least as long as the lookups index it; a missing
        // or short block is padded with zeros.
        this.globalPeriodSchedule = EnsureLength(Useful.DecompressData(data, ref pos), Constants.MAX_GLOBALPERIODSCHEDULES_PER_TSC);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.PERIODSCHEDULE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.periodSchedule = EnsureLength(Useful.DecompressData(data, ref pos), Constants.MAX_DAYS);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.ddcSaveNumberOnOff = Useful.PacketToInt(data, ref pos);
        this.ddcSaveInterval = Useful.PacketToInt(data, ref pos);
        this.ddcSaveDay = Useful.PacketToInt(data, ref pos);
        this.ddcSaveTime = Useful.PacketToInt(data, ref pos);
        this.ddcSaveDayToDDCEnabled = Useful.PacketToInt(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.TAGNOPAR) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.tagNoPar = Useful.PacketToString(data, ref pos);
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.SPECIALDAY) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.specialDays = EnsureLength(Useful.DecompressData(data, ref pos), Constants.MAX_SPECIALDAYS);
      }
      // The block holds the StartStopTime records of every special day slot back to back. They are
      // decoded in place into this tag's existing objects, so the record count comes from this
      // tag's array sizes and must match what the sender wrote.
      if ((updateFlags & (int)TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE) != 0
        || updateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        byte[] timeScheduleData = Useful.DecompressData(data, ref pos);
        int timeSchedulePos = 0;

        for (int k = 0; k < this.channelSpecificSpecialDaySchedule.Length; k++)
        {
          for (int i = 0; i < this.channelSpecificSpecialDaySchedule[k].StartStopTime.Length; i++)
          {
            this.channelSpecificSpecialDaySchedule[k].StartStopTime[i].DataToPacket(timeScheduleData, ref timeSchedulePos);
          }
        }
      }
      // Same scheme for the channel-specific week: each day's StartStopTime records in day order,
      // decoded into the existing objects.
      if ((updateFlags & (int)TSCTagUpdateFlags.CHANNELSPECIFICWEEKDAYSCHEDULE) != 0
        || updateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        byte[] weekScheduleData = Useful.DecompressData(data, ref pos);
        int weekSchedulePos = 0;

        for (int i = 0; i < this.channelSpecificWeekSchedule.Days.Length; i++)
        {
          for (int j = 0; j < this.channelSpecificWeekSchedule.Days[i].StartStopTime.Length; j++)
          {
            this.channelSpecificWeekSchedule.Days[i].StartStopTime[j].DataToPacket(weekScheduleData, ref weekSchedulePos);
          }
        }
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        this.ddcType = Useful.PacketToString(data, ref pos);
        this.nbrSpcd = Useful.PacketToInt(data, ref pos);
        // The booleans travel as integers, and only exactly 1 reads as true.
        this.useEve = (Useful.PacketToInt(data, ref pos) == 1);
        this.useHoliday = (Useful.PacketToInt(data, ref pos) == 1);
      }
      if (FTClient.ServerProtocolVersion >= 0x2007)
      {
        if (((UpdateFlags & (int)TSCTagUpdateFlags.SORTINDEX) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
        {
          sortIndex = Useful.PacketToInt(data, ref pos);
        }
      }
      if (FTClient.ServerProtocolVersion >= 0x2008)
      {
        if (((UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
        {
          // Every slot is replaced with a new object decoded from the block and stamped with its
          // index, so previous objects and their Changed marks are dropped from this tag.
          byte[] ovData = Useful.DecompressData(data, ref pos);
          int ovPos = 0;
          for (int i = 0; i < Constants.MAX_OVERRIDEPERIODS; i++)
          {
            this.overridePeriods[i] = null;
            this.overridePeriods[i] = new OverridePeriod();
            this.overridePeriods[i].Index = i;
            this.overridePeriods[i].DataToPacket(ovData, ref ovPos);
          }
        }
      }
    }

    /// <summary>
    /// Returns a zero-filled array of the given length for null, a zero-padded copy for a shorter
    /// array, and the input itself when it is already long enough. Example: 5 bytes with length 8
    /// gives 8 bytes ending in three zeros.
    /// </summary>
    private static byte[] EnsureLength(byte[] values, int length)
    {
      if (values == null)
      {
        return new byte[length];
      }
      if (values.Length < length)
      {
        Array.Resize(ref values, length);
      }
      return values;
    }

    /// <summary>
    /// Layout: handle and mask as 4-byte integers in the machine's byte order via BitConverter,
    /// then each flagged field in a fixed order. Strings go through Useful.StringToBytes, and each
    /// byte array or schedule block is compressed on its own. The mask is written whole, including
    /// bits such as REMOVE that add no payload.
    /// </summary>
    public byte[] PacketToData()
    {
      byte[] tempData = new byte[0];

      tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.Handle));
      tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.UpdateFlags));

      if (((UpdateFlags & (int)TSCTagUpdateFlags.BEHAVIOUR) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes((int)this.Behaviour));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONON) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(this.expressionOn));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONOFF) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(this.expressionOff));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.EXPRESSIONLOCAL) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(this.expressionLocal));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.STATUSTAG) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(StatusTag));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.LOCATION) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(Location));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.CATEGORY) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(Category));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.DESCRIPTION) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(Description));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.STATUS) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes((int)Status));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.PICTURENAME) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(pictureName));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGTAG) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(WatchdogTag));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGINTERVAL) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(WatchdogInterval));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WATCHDOGBEHAVIOUR) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes((int)WatchdogBehaviour));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.READCOMPAREWRITE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes((int)ReadCompareWrite));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WRITEEVERYCYCLE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes((int)WriteEveryCycle));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.SERVERCOMMAND) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes((int)ServerCommand));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD_ON) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(OverridePeriodOn));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD_OFF) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(OverridePeriodOff));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.WEEKSCHEDULE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        // The clamped value is sent as is, so -1 and -2 reach the server unchanged.
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.WeekSchedule));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.GLOBALPERIODSCHEDULE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.CompressData(this.GlobalPeriodSchedule));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.PERIODSCHEDULE) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.CompressData(this.PeriodSchedule));
      }
      // All five DDC save values are written together and read back together, whichever of them
      // changed.
      if (((UpdateFlags & (int)TSCTagUpdateFlags.DDCTIMEANDINTERVAL) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.ddcSaveNumberOnOff));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.ddcSaveInterval));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.ddcSaveDay));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.ddcSaveTime));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.ddcSaveDayToDDCEnabled));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.TAGNOPAR) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(this.tagNoPar));
      }
      if (((UpdateFlags & (int)TSCTagUpdateFlags.SPECIALDAY) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.CompressData(this.specialDays));
      }
      // Concatenates the StartStopTime records of every special day slot and compresses them once;
      // the receiver decodes the block into arrays of the same sizes.
      if ((updateFlags & (int)TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE) != 0
        || updateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        byte[] nSchedule = new byte[0];

        for (int k = 0; k < this.channelSpecificSpecialDaySchedule.Length; k++)
        {
          for (int i = 0; i < this.channelSpecificSpecialDaySchedule[k].StartStopTime.Length; i++)
          {
            nSchedule = Useful.JoinByteArray(nSchedule, this.channelSpecificSpecialDaySchedule[k].StartStopTime[i].PacketToData());
          }
        }
        tempData = Useful.JoinByteArray(tempData, Useful.CompressData(nSchedule));
      }
      if ((updateFlags & (int)TSCTagUpdateFlags.CHANNELSPECIFICWEEKDAYSCHEDULE) != 0
        || updateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        byte[] nSchedule = new byte[0];

        for (int i = 0; i < this.channelSpecificWeekSchedule.Days.Length; i++)
        {
          for (int j = 0; j < channelSpecificWeekSchedule.Days[i].StartStopTime.Length; j++)
          {
            nSchedule = Useful.JoinByteArray(nSchedule, channelSpecificWeekSchedule.Days[i].StartStopTime[j].PacketToData());
          }
        }
        tempData = Useful.JoinByteArray(tempData, Useful.CompressData(nSchedule));
      }
      // Written as the DDC type string, the count, and the two booleans as 1 or 0 integers,
      // matching the decoder's read order.
      if (((UpdateFlags & (int)TSCTagUpdateFlags.DDCSPECIALDAYINFO) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
      {
        tempData = Useful.JoinByteArray(tempData, Useful.StringToBytes(ddcType));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.nbrSpcd));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.useEve ? 1 : 0));
        tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(this.useHoliday ? 1 : 0));
      }

      // Only written for servers of protocol version 0x2007 or later, mirroring the decoder, so
      // older servers never see this field.
      if (FTClient.ServerProtocolVersion >= 0x2007)
      {
        if (((UpdateFlags & (int)TSCTagUpdateFlags.SORTINDEX) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
        {
          tempData = Useful.JoinByteArray(tempData, BitConverter.GetBytes(sortIndex));
        }
      }

      // All MAX_OVERRIDEPERIODS slots are written as one compressed block, whichever slots
      // changed, and only for protocol version 0x2008 or later.
      if (FTClient.ServerProtocolVersion >= 0x2008)
      {
        if (((UpdateFlags & (int)TSCTagUpdateFlags.OVERRIDEPERIOD) != 0) || UpdateFlags == (int)TSCTagUpdateFlags.EVERYTHING)
        {
          byte[] ovData = new byte[0];
          for (int i = 0; i < Constants.MAX_OVERRIDEPERIODS; i++)
          {
            ovData = Useful.JoinByteArray(ovData, this.overridePeriods[i].PacketToData());
          }
          tempData = Useful.JoinByteArray(tempData, Useful.CompressData(ovData));
        }
      }
      return tempData;
    }
    #endregion
  }

}
