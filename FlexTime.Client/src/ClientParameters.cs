/*
 * Holds one process-wide set of client settings and converts them to and from text. A setting name
 * is mapped case-insensitively to a ParameterTypes member by GetParameterType. SetParameter then
 * parses the value text into the matching public field and raises Changed with that member.
 * GetParameterDataAsString and ParameterTypeToString go the other way: for most settings they give
 * value text in the form SetParameter reads, and a name that GetParameterType recognizes. The
 * single instance is reached through Parameters, and SendRequest passes a request type and data to
 * Request subscribers without touching any setting.
 */
namespace FlexTime.Client {
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  
  /// <summary>
  /// Sealed and built only through the private constructor, so the static parameters field holds
  /// the single instance that every caller shares. All settings are public fields, and writing one
  /// directly skips both the parsing rules and the Changed event that SetParameter applies.
  /// </summary>
  public sealed class ClientParameters {
    /// <summary>
    /// Starts at -1 and has no case in SetParameter, so only direct assignment changes it.
    /// </summary>
    public int GUIThreadID = -1;
    /// <summary>
    /// Holds the enum's zero value until set; SetParameter casts any integer it parses, whether or
    /// not a ServerModeTypes member has that value.
    /// </summary>
    public ServerModeTypes ServerMode;
    /// <summary>
    /// The address and port arrays default to the local machine with one entry each. SetParameter
    /// replaces each array whole and independently of its partner, so their lengths are not kept
    /// equal.
    /// </summary>
    public string[] PrimaryIP = {"127.0.0.1"};
    public int[] PrimaryPort = {2068};
    /// <summary>
    /// The redundant pair defaults to the same host with the next port number and follows the same
    /// parsing rules as the primary pair.
    /// </summary>
    public string[] RedundantIP = {"127.0.0.1"};
    public int[] RedundantPort = {2069};
    /// <summary>
    /// Set by int.Parse with no range check against ServerNames or the address arrays.
    /// </summary>
    public int SelectedServer;
    /// <summary>
    /// Defaults to one empty name rather than an empty array.
    /// </summary>
    public string[] ServerNames = {""};
    /// <summary>
    /// Defaults to 1 and is stored as parsed, with no lower or upper bound.
    /// </summary>
    public int UserLevel = 1;
    public string UserArea = "";
    public string Filter = "";
    /// <summary>
    /// Defaults to '_' and takes any text, empty or null included.
    /// </summary>
    public string Divider = "_";
    /// <summary>
    /// Defaults to the culture name 'sv-se'; SetParameter stores any text without checking that it
    /// names a culture.
    /// </summary>
    public string Language = "sv-se";
    public int Community;
    public string UserName = "";
    /// <summary>
    /// Every bool field is set by SetParameter from text: 'true' in any letter case or '1' gives
    /// true, and any other text gives false. A null value leaves the field unchanged, because
    /// ToUpper throws inside the try block.
    /// </summary>
    public bool ShowCommunitySwitch;
    /// <summary>
    /// Grows by one entry for each DDCdriver value passed to SetParameter and is never cleared in
    /// this class; GetParameterDataAsString reports only its Count.
    /// </summary>
    public List<DDCdriver> DDCdrivers = new List<DDCdriver>();
    public bool ShowLocal = true;
    public bool ShowServer = true;
    public bool ShowLanguage = true;
    public bool ShowSchedules = true;
    public bool ShowSettings = true;
    public bool UsePeriodSchedules = true;
    public bool UseWeekSchedules = true;
    public bool UseTimeSchedules = true;
    public bool ExpandSelectedNode = true;
    public bool AutoSelectFirstTSCTag = true;
    public bool ShowNodeDescription;
    public bool ShowExitButton = true;
    public bool AlwaysUseEventForLocalTSC;
    /// <summary>
    /// Defaults to 30; SetParameter raises any zero or negative value to 1, so values set through
    /// it are at least 1.
    /// </summary>
    public int LoadScheduleTimeout = 30;

    /// <summary>
    /// Each color can be replaced through SetColor from a known color name or from 'r,g,b' text,
    /// but GetParameterDataAsString reports it back only as 'r,g,b'.
    /// </summary>
    public Color ColorOn = Color.LightGreen;
    public Color ColorOff = Color.Tomato;
    public Color ColorWeekSchedule = Color.Khaki;
    public Color ColorTimeSchedule = Color.LightSteelBlue;
    public Color ColorCalendarSchedule = Color.Silver;
    public Color ColorSpecialDay = Color.Tan;
    public Color ColorLocal = Color.White;
    public Color ColorAuto = Color.Plum;

    /// <summary>
    /// Marker texts and the strings below them are stored by SetParameter exactly as given, with no
    /// length or content check.
    /// </summary>
    public string TextOn = "1";
    public string TextOff = "0";
    public string TextWeekSchedule = "V";
    public string TextTimeSchedule = "T";
    public string TextCalendarSchedule = "K";
    public string TextSpecialDay = "S";
    public string TextLocal = "";
    public string TextAuto = "A";
    public string TagNoPar = "";
    public string DDCType = "";
    /// <summary>
    /// Stored as parsed with no clamp; of the counts, only MaxOnOffs is bounded.
    /// </summary>
    public int OnOffCount = 1;
    /// <summary>
    /// SetParameter clamps parsed values into the range 0 to Constants.MAX_START_STOP.
    /// </summary>
    public int MaxOnOffs = 5;
    public int SpcdCount;
    public bool UseEve;
    public bool UseHoliday;
    /// <summary>
    /// Each weekday defaults to eight zero characters; a replacement is stored verbatim, whatever
    /// its length or characters.
    /// </summary>
    public string Monday = "00000000";
    public string Tuesday = "00000000";
    public string Wednesday = "00000000";
    public string Thursday = "00000000";
    public string Friday = "00000000";
    public string Saturday = "00000000";
    public string Sunday = "00000000";
    /// <summary>
    /// Evening, Holiday and the five Special strings default to empty and, like the weekdays, are
    /// stored verbatim.
    /// </summary>
    public string Evening = "";
    public string Holiday = "";
    public string Special1 = "";
    public string Special2 = "";
    public string Special3 = "";
    public string Special4 = "";
    public string Special5 = "";

    /// <summary>
    /// UseLocalTree starts false; the three Tree strings default to empty and take any text.
    /// </summary>
    public bool UseLocalTree;
    public string TreeBase = "";
    public string TreeDescription = "";
    public string TreeSchedules = "";

    /// <summary>
    /// Raised by OnChanged with the ParameterTypes member that was passed to SetParameter. Handlers
    /// run synchronously on the calling thread inside SetParameter's try block, so an exception
    /// they throw is swallowed and never reaches the caller.
    /// </summary>
    public event ParameterChangeEventHandler Changed;
    /// <summary>
    /// Raised only through OnRequest; this class attaches no meaning to the request type or the
    /// data it carries.
    /// </summary>
    public event RequestEventHandler Request;

    /// <summary>
    /// Private so that no code outside the class can create a second instance.
    /// </summary>
    private ClientParameters() { }

    /// <summary>
    /// Returns the same instance on every call; the static initializer creates it before first use,
    /// so it is never null.
    /// </summary>
    public static ClientParameters Parameters {
      get { return parameters; }
    }

    /// <summary>
    /// Forwards to OnRequest; with no Request subscribers the call does nothing.
    /// </summary>
    public void SendRequest(RequestTypes type, string data) {
      this.OnRequest(type, data);
    }

    /// <summary>
    /// Parses value by type into the matching field, then raises Changed. The whole body sits in a
    /// try block with an empty catch. So a parse failure (such as 'abc' for UserLevel), or a null
    /// value where a case calls Split, ToUpper or int.Parse, leaves the field as it was, skips
    /// Changed and reports nothing. A type with no case, such as None, changes nothing but still
    /// raises Changed.
    /// </summary>
    public void SetParameter(ParameterTypes type, string value) {
      try {
        switch (type) {
          case ParameterTypes.ServerMode:
            this.ServerMode = (ServerModeTypes)int.Parse(value);
            break;
          case ParameterTypes.PrimaryIP:
            this.PrimaryIP = value.Split(new char[] { ',' });
            break;
          case ParameterTypes.PrimaryPort:
            // ConvertAll runs int.Parse on each part. '2068, 2070' gives {2068, 2070}, since
            // int.Parse allows surrounding white space. '2068,x' throws on the second part, and
            // the old array is kept whole. RedundantPort follows the same rule.
            this.PrimaryPort = Array.ConvertAll<string, int>(value.Split(new char[] { ',' }), int.Parse);
            break;
          case ParameterTypes.RedundantIP:
            this.RedundantIP = value.Split(new char[] { ',' });
            break;
          case ParameterTypes.RedundantPort:
            this.RedundantPort = Array.ConvertAll<string, int>(value.Split(new char[] { ',' }), int.Parse);
            break;
          case ParameterTypes.SelectedServer:
            this.SelectedServer = int.Parse(value);
            break;
          case ParameterTypes.ServerNames:
            this.ServerNames = value.Split(new char[] { ',' });
            break;
          case ParameterTypes.UserLevel:
            this.UserLevel = int.Parse(value);
            break;
          case ParameterTypes.UserArea:
            // String cases assign value without calling anything on it, so an empty string or null
            // is stored as is.
            this.UserArea = value;
            break;
          case ParameterTypes.Filter:
            this.Filter = value;
            break;
          case ParameterTypes.Divider:
            this.Divider = value;
            break;
          case ParameterTypes.Language:
            this.Language = value;
            break;
          case ParameterTypes.Community:
            // Like the other integer cases, a value that int.Parse rejects, such as '' or '1.5',
            // keeps the previous number and skips Changed.
            this.Community = int.Parse(value);
            break;
          case ParameterTypes.UserName:
            this.UserName = value;
            break;
          case ParameterTypes.ShowCommunitySwitch:
            // For example 'True', 'TRUE' and '1' give true, while 'yes', '0' and '' give false.
            this.ShowCommunitySwitch = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.DDCdriver:
            // Appends instead of replacing, so the same text sent twice gives two equal entries. A
            // null value throws inside the DDCdriver constructor and adds nothing.
            this.DDCdrivers.Add(new DDCdriver(value));
            break;
          case ParameterTypes.ShowLocal:
            this.ShowLocal = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ShowServer:
            this.ShowServer = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ShowLanguage:
            this.ShowLanguage = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ShowSchedules:
            this.ShowSchedules = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ShowSettings:
            this.ShowSettings = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.UsePeriodSchedules:
            this.UsePeriodSchedules = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.UseWeekSchedules:
            this.UseWeekSchedules = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.UseTimeSchedules:
            this.UseTimeSchedules = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ExpandSelectedNode:
            this.ExpandSelectedNode = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.AutoSelectFirstTSCTag:
            this.AutoSelectFirstTSCTag = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ShowNodeDescription:
            this.ShowNodeDescription = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ShowExitButton:
            this.ShowExitButton = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.ColorOn:
            // SetColor catches its own exceptions, so bad color text leaves the field unchanged
            // but, unlike other parse failures here, Changed is still raised.
            this.SetColor(ref this.ColorOn, value);
            break;
          case ParameterTypes.ColorOff:
            this.SetColor(ref this.ColorOff, value);
            break;
          case ParameterTypes.ColorWeekSchedule:
            this.SetColor(ref this.ColorWeekSchedule, value);
            break;
          case ParameterTypes.ColorTimeSchedule:
            this.SetColor(ref this.ColorTimeSchedule, value);
            break;
          case ParameterTypes.ColorCalendarSchedule:
            this.SetColor(ref this.ColorCalendarSchedule, value);
            break;
          case ParameterTypes.ColorSpecialDay:
            this.SetColor(ref this.ColorSpecialDay, value);
            break;
          case ParameterTypes.ColorLocal:
            this.SetColor(ref this.ColorLocal, value);
            break;
          case ParameterTypes.ColorAuto:
            this.SetColor(ref this.ColorAuto, value);
            break;
          case ParameterTypes.TextOn:
            this.TextOn = value;
            break;
          case ParameterTypes.TextOff:
            this.TextOff = value;
            break;
          case ParameterTypes.TextWeekSchedule:
            this.TextWeekSchedule = value;
            break;
          case ParameterTypes.TextTimeSchedule:
            this.TextTimeSchedule = value;
            break;
          case ParameterTypes.TextCalendarSchedule:
            this.TextCalendarSchedule = value;
            break;
          case ParameterTypes.TextSpecialDay:
            this.TextSpecialDay = value;
            break;
          case ParameterTypes.TextLocal:
            this.TextLocal = value;
            break;
          case ParameterTypes.TextAuto:
            this.TextAuto = value;
            break;
          case ParameterTypes.TagNoPar:
            this.TagNoPar = value;
            break;
          case ParameterTypes.DDCType:
            this.DDCType = value;
            break;
          case ParameterTypes.OnOffCount:
            this.OnOffCount = int.Parse(value);
            break;
          case ParameterTypes.MaxOnOffs:
            this.MaxOnOffs = int.Parse(value);
            // Clamped after parsing: '-3' stores 0, and any value above Constants.MAX_START_STOP
            // stores that constant instead.
            if (this.MaxOnOffs < 0) { this.MaxOnOffs = 0; }
            if (this.MaxOnOffs > Constants.MAX_START_STOP) { this.MaxOnOffs = Constants.MAX_START_STOP; }
            break;
          case ParameterTypes.SpcdCount:
            this.SpcdCount = int.Parse(value);
            break;
          case ParameterTypes.UseEve:
            this.UseEve = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.UseHoliday:
            this.UseHoliday = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.Monday:
            this.Monday = value;
            break;
          case ParameterTypes.Tuesday:
            this.Tuesday = value;
            break;
          case ParameterTypes.Wednesday:
            this.Wednesday = value;
            break;
          case ParameterTypes.Thursday:
            this.Thursday = value;
            break;
          case ParameterTypes.Friday:
            this.Friday = value;
            break;
          case ParameterTypes.Saturday:
            this.Saturday = value;
            break;
          case ParameterTypes.Sunday:
            this.Sunday = value;
            break;
          case ParameterTypes.Evening:
            this.Evening = value;
            break;
          case ParameterTypes.Holiday:
            this.Holiday = value;
            break;
          case ParameterTypes.Special1:
            this.Special1 = value;
            break;
          case ParameterTypes.Special2:
            this.Special2 = value;
            break;
          case ParameterTypes.Special3:
            this.Special3 = value;
            break;
          case ParameterTypes.Special4:
            this.Special4 = value;
            break;
          case ParameterTypes.Special5:
            this.Special5 = value;
            break;
          case ParameterTypes.UseLocalTree:
            this.UseLocalTree = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.TreeBase:
            this.TreeBase = value;
            break;
          case ParameterTypes.TreeDescription:
            this.TreeDescription = value;
            break;
          case ParameterTypes.TreeSchedules:
            this.TreeSchedules = value;
            break;
          case ParameterTypes.AlwaysUseEventForLocalTSC:
            this.AlwaysUseEventForLocalTSC = (value.ToUpper() == "TRUE") || (value == "1");
            break;
          case ParameterTypes.LoadScheduleTimeout:
            this.LoadScheduleTimeout = int.Parse(value);
            // '0' and '-5' both store 1; positive values are kept as parsed.
            if (this.LoadScheduleTimeout <= 0) { this.LoadScheduleTimeout = 1; }
            break;
        }
        // Runs after the field is written, so handlers that read the field see the new value.
        this.OnChanged(type);
      } catch (Exception) { }
    }

    /// <summary>
    /// Formats the current value of one setting as text, in most cases in the form SetParameter
    /// parses: numbers through ToString, booleans as '1' or '0', arrays joined with commas, and
    /// colors as 'r,g,b'.
    /// </summary>
    public string GetParameterDataAsString(ParameterTypes type) {
      // Starts empty, so a type with no case, such as None, returns ''.
      string result = "";
      switch (type) {
        case ParameterTypes.ServerMode:
          // Gives the number, which SetParameter parses.
          result = ((int)this.ServerMode).ToString();
          break;
        case ParameterTypes.PrimaryIP:
          result = string.Join(",", this.PrimaryIP);
          break;
        case ParameterTypes.PrimaryPort:
          // string.Join over the int array writes each port with ToString, so {2068, 2070} gives
          // '2068,2070', which SetParameter splits back into the same ports.
          result = string.Join(",", this.PrimaryPort);
          break;
        case ParameterTypes.RedundantIP:
          result = string.Join(",", this.RedundantIP);
          break;
        case ParameterTypes.RedundantPort:
          result = string.Join(",", this.RedundantPort);
          break;
        case ParameterTypes.SelectedServer:
          result = this.SelectedServer.ToString();
          break;
        case ParameterTypes.ServerNames:
          // Joined with the comma SetParameter splits on, so a name that itself contains a comma
          // comes back as two names.
          result = string.Join(",", this.ServerNames);
          break;
        case ParameterTypes.UserLevel:
          result = this.UserLevel.ToString();
          break;
        case ParameterTypes.UserArea:
          result = this.UserArea;
          break;
        case ParameterTypes.Filter:
          result = this.Filter;
          break;
        case ParameterTypes.Divider:
          result = this.Divider;
          break;
        case ParameterTypes.Language:
          result = this.Language;
          break;
        case ParameterTypes.Community:
          result = this.Community.ToString();
          break;
        case ParameterTypes.UserName:
          result = this.UserName;
          break;
        case ParameterTypes.ShowCommunitySwitch:
          // '1' and '0' are forms SetParameter reads as true and false, so booleans keep their
          // value through a write and a read back.
          result = this.ShowCommunitySwitch ? "1" : "0";
          break;
        case ParameterTypes.DDCdriver:
          // Gives how many drivers have been added, such as '2', not their texts, so this value
          // does not rebuild the list through SetParameter.
          result = this.DDCdrivers.Count.ToString();
          break;
        case ParameterTypes.ShowLocal:
          result = this.ShowLocal ? "1" : "0";
          break;
        case ParameterTypes.ShowServer:
          result = this.ShowServer ? "1" : "0";
          break;
        case ParameterTypes.ShowLanguage:
          result = this.ShowLanguage ? "1" : "0";
          break;
        case ParameterTypes.ShowSchedules:
          result = this.ShowSchedules ? "1" : "0";
          break;
        case ParameterTypes.ShowSettings:
          result = this.ShowSettings ? "1" : "0";
          break;
        case ParameterTypes.UsePeriodSchedules:
          result = this.UsePeriodSchedules ? "1" : "0";
          break;
        case ParameterTypes.UseWeekSchedules:
          result = this.UseWeekSchedules ? "1" : "0";
          break;
        case ParameterTypes.UseTimeSchedules:
          result = this.UseTimeSchedules ? "1" : "0";
          break;
        case ParameterTypes.ExpandSelectedNode:
          result = this.ExpandSelectedNode ? "1" : "0";
          break;
        case ParameterTypes.AutoSelectFirstTSCTag:
          result = this.AutoSelectFirstTSCTag ? "1" : "0";
          break;
        case ParameterTypes.ShowNodeDescription:
          result = this.ShowNodeDescription ? "1" : "0";
          break;
        case ParameterTypes.ShowExitButton:
          result = this.ShowExitButton ? "1" : "0";
          break;
        case ParameterTypes.ColorOn:
          // Only red, green and blue are written, so the default Tomato comes back as '255,99,71'
          // and the color name is lost.
          result = this.ColorToString(this.ColorOn);
          break;
        case ParameterTypes.ColorOff:
          result = this.ColorToString(this.ColorOff);
          break;
        case ParameterTypes.ColorWeekSchedule:
          result = this.ColorToString(this.ColorWeekSchedule);
          break;
        case ParameterTypes.ColorTimeSchedule:
          result = this.ColorToString(this.ColorTimeSchedule);
          break;
        case ParameterTypes.ColorCalendarSchedule:
          result = this.ColorToString(this.ColorCalendarSchedule);
          break;
        case ParameterTypes.ColorSpecialDay:
          result = this.ColorToString(this.ColorSpecialDay);
          break;
        case ParameterTypes.ColorLocal:
          result = this.ColorToString(this.ColorLocal);
          break;
        case ParameterTypes.ColorAuto:
          result = this.ColorToString(this.ColorAuto);
          break;
        case ParameterTypes.TextOn:
          result = this.TextOn;
          break;
        case ParameterTypes.TextOff:
          result = this.TextOff;
          break;
        case ParameterTypes.TextWeekSchedule:
          result = this.TextWeekSchedule;
          break;
        case ParameterTypes.TextTimeSchedule:
          result = this.TextTimeSchedule;
          break;
        case ParameterTypes.TextCalendarSchedule:
          result = this.TextCalendarSchedule;
          break;
        case ParameterTypes.TextSpecialDay:
          result = this.TextSpecialDay;
          break;
        case ParameterTypes.TextLocal:
          result = this.TextLocal;
          break;
        case ParameterTypes.TextAuto:
          result = this.TextAuto;
          break;
        case ParameterTypes.TagNoPar:
          result = this.TagNoPar;
          break;
        case ParameterTypes.DDCType:
          result = this.DDCType;
          break;
        case ParameterTypes.OnOffCount:
          result = this.OnOffCount.ToString();
          break;
        case ParameterTypes.MaxOnOffs:
          // Reports the value as clamped when it was set, not the raw text that was passed in.
          result = this.MaxOnOffs.ToString();
          break;
        case ParameterTypes.SpcdCount:
          result = this.SpcdCount.ToString();
          break;
        case ParameterTypes.UseEve:
          result = this.UseEve ? "1" : "0";
          break;
        case ParameterTypes.UseHoliday:
          result = this.UseHoliday ? "1" : "0";
          break;
        case ParameterTypes.Monday:
          result = this.Monday;
          break;
        case ParameterTypes.Tuesday:
          result = this.Tuesday;
          break;
        case ParameterTypes.Wednesday:
          result = this.Wednesday;
          break;
        case ParameterTypes.Thursday:
          result = this.Thursday;
          break;
        case ParameterTypes.Friday:
          result = this.Friday;
          break;
        case ParameterTypes.Saturday:
          result = this.Saturday;
          break;
        case ParameterTypes.Sunday:
          result = this.Sunday;
          break;
        case ParameterTypes.Evening:
          result = this.Evening;
          break;
        case ParameterTypes.Holiday:
          result = this.Holiday;
          break;
        case ParameterTypes.Special1:
          result = this.Special1;
          break;
        case ParameterTypes.Special2:
          result = this.Special2;
          break;
        case ParameterTypes.Special3:
          result = this.Special3;
          break;
        case ParameterTypes.Special4:
          result = this.Special4;
          break;
        case ParameterTypes.Special5:
          result = this.Special5;
          break;
        case ParameterTypes.UseLocalTree:
          result = this.UseLocalTree ? "1" : "0";
          break;
        case ParameterTypes.TreeBase:
          result = this.TreeBase;
          break;
        case ParameterTypes.TreeDescription:
          result = this.TreeDescription;
          break;
        case ParameterTypes.TreeSchedules:
          result = this.TreeSchedules;
          break;
        case ParameterTypes.AlwaysUseEventForLocalTSC:
          result = this.AlwaysUseEventForLocalTSC ? "1" : "0";
          break;
        case ParameterTypes.LoadScheduleTimeout:
          result = this.LoadScheduleTimeout.ToString();
          break;
      }
      return result;
    }

    /// <summary>
    /// Static lookup from a member to its setting name, which GetParameterType maps back because it
    /// compares lowercased text. Members with no case, such as None, give an empty string.
    /// </summary>
    public static string ParameterTypeToString(ParameterTypes type) {
      string result = "";
      switch (type) {
        case ParameterTypes.ServerMode:
          result = "ServerMode";
          break;
        case ParameterTypes.PrimaryIP:
          result = "PrimaryIP";
          break;
        case ParameterTypes.PrimaryPort:
          result = "PrimaryPort";
          break;
        case ParameterTypes.RedundantIP:
          result = "RedundantIP";
          break;
        case ParameterTypes.RedundantPort:
          result = "RedundantPort";
          break;
        case ParameterTypes.SelectedServer:
          result = "SelectedServer";
          break;
        case ParameterTypes.ServerNames:
          result = "ServerNames";
          break;
        case ParameterTypes.UserLevel:
          result = "UserLevel";
          break;
        case ParameterTypes.UserArea:
          result = "UserArea";
          break;
        case ParameterTypes.Filter:
          result = "Filter";
          break;
        case ParameterTypes.Divider:
          result = "Divider";
          break;
        case ParameterTypes.Language:
          result = "Language";
          break;
        case ParameterTypes.Community:
          result = "Community";
          break;
        case ParameterTypes.UserName:
          result = "UserName";
          break;
        case ParameterTypes.ShowCommunitySwitch:
          result = "ShowCommunitySwitch";
          break;
        case ParameterTypes.DDCdriver:
          result = "DDCdriver";
          break;
        case ParameterTypes.ShowLocal:
          result = "ShowLocal";
          break;
        case ParameterTypes.ShowServer:
          result = "ShowServer";
          break;
        case ParameterTypes.ShowLanguage:
          result = "ShowLanguage";
          break;
        case ParameterTypes.ShowSchedules:
          result = "ShowSchedules";
          break;
        case ParameterTypes.ShowSettings:
          result = "ShowSettings";
          break;
        case ParameterTypes.UsePeriodSchedules:
          result = "UsePeriodSchedules";
          break;
        case ParameterTypes.UseWeekSchedules:
          result = "UseWeekSchedules";
          break;
        case ParameterTypes.UseTimeSchedules:
          result = "UseTimeSchedules";
          break;
        case ParameterTypes.ExpandSelectedNode:
          result = "ExpandSelectedNode";
          break;
        case ParameterTypes.AutoSelectFirstTSCTag:
          result = "AutoSelectFirstTSCTag";
          break;
        case ParameterTypes.ShowNodeDescription:
          result = "ShowNodeDescription";
          break;
        case ParameterTypes.ShowExitButton:
          result = "ShowExitButton";
          break;
        case ParameterTypes.ColorOn:
          result = "ColorOn";
          break;
        case ParameterTypes.ColorOff:
          result = "ColorOff";
          break;
        case ParameterTypes.ColorWeekSchedule:
          result = "ColorWeekSchedule";
          break;
        case ParameterTypes.ColorTimeSchedule:
          result = "ColorTimeSchedule";
          break;
        case ParameterTypes.ColorCalendarSchedule:
          result = "ColorCalendarSchedule";
          break;
        case ParameterTypes.ColorSpecialDay:
          result = "ColorSpecialDay";
          break;
        case ParameterTypes.ColorLocal:
          result = "ColorLocal";
          break;
        case ParameterTypes.ColorAuto:
          result = "ColorAuto";
          break;
        case ParameterTypes.TextOn:
          result = "TextOn";
          break;
        case ParameterTypes.TextOff:
          result = "TextOff";
          break;
        case ParameterTypes.TextWeekSchedule:
          result = "TextWeekSchedule";
          break;
        case ParameterTypes.TextTimeSchedule:
          result = "TextTimeSchedule";
          break;
        case ParameterTypes.TextCalendarSchedule:
          result = "TextCalendarSchedule";
          break;
        case ParameterTypes.TextSpecialDay:
          result = "TextSpecialDay";
          break;
        case ParameterTypes.TextLocal:
          result = "TextLocal";
          break;
        case ParameterTypes.TextAuto:
          result = "TextAuto";
          break;
        case ParameterTypes.TagNoPar:
          result = "TagNoPar";
          break;
        case ParameterTypes.DDCType:
          result = "DDCType";
          break;
        case ParameterTypes.OnOffCount:
          result = "OnOffCount";
          break;
        case ParameterTypes.MaxOnOffs:
          result = "MaxOnOffs";
          break;
        case ParameterTypes.SpcdCount:
          result = "SpcdCount";
          break;
        case ParameterTypes.UseEve:
          result = "UseEve";
          break;
        case ParameterTypes.UseHoliday:
          result = "useHoliday";
          break;
        case ParameterTypes.Monday:
          result = "Monday";
          break;
        case ParameterTypes.Tuesday:
          result = "Tuesday";
          break;
        case ParameterTypes.Wednesday:
          result = "Wednesday";
          break;
        case ParameterTypes.Thursday:
          result = "Thursday";
          break;
        case ParameterTypes.Friday:
          result = "Friday";
          break;
        case ParameterTypes.Saturday:
          result = "Saturday";
          break;
        case ParameterTypes.Sunday:
          result = "Sunday";
          break;
        case ParameterTypes.Evening:
          result = "Evening";
          break;
        case ParameterTypes.Holiday:
          result = "Holiday";
          break;
        case ParameterTypes.Special1:
          result = "Special1";
          break;
        case ParameterTypes.Special2:
          result = "Special2";
          break;
        case ParameterTypes.Special3:
          result = "Special3";
          break;
        case ParameterTypes.Special4:
          result = "Special4";
          break;
        case ParameterTypes.Special5:
          result = "Special5";
          break;
        case ParameterTypes.UseLocalTree:
          result = "UseLocalTree";
          break;
        case ParameterTypes.TreeBase:
          result = "TreeBase";
          break;
        case ParameterTypes.TreeDescription:
          result = "TreeDescription";
          break;
        case ParameterTypes.TreeSchedules:
          result = "TreeSchedules";
          break;
        case ParameterTypes.AlwaysUseEventForLocalTSC:
          result = "AlwaysUseEventForLocalTSC";
          break;
        case ParameterTypes.LoadScheduleTimeout:
          result = "LoadScheduleTimeout";
          break;
      }
      return result;
    }

    /// <summary>
    /// Lowercases the name before matching, so 'ColorOn', 'coloron' and 'COLORON' all give
    /// ParameterTypes.ColorOn. An unknown name gives ParameterTypes.None, which SetParameter stores
    /// nowhere but still reports through Changed. A null name throws NullReferenceException out of
    /// this method, since nothing here catches it.
    /// </summary>
    public static ParameterTypes GetParameterType(string type) {
      var result = ParameterTypes.None;
      switch (type.ToLower()) {
        case "servermode":
          result = ParameterTypes.ServerMode;
          break;
        case "primaryip":
          result = ParameterTypes.PrimaryIP;
          break;
        case "primaryport":
          result = ParameterTypes.PrimaryPort;
          break;
        case "redundantip":
          result = ParameterTypes.RedundantIP;
          break;
        case "redundantport":
          result = ParameterTypes.RedundantPort;
          break;
        case "selectedserver":
          result = ParameterTypes.SelectedServer;
          break;
        case "servernames":
          result = ParameterTypes.ServerNames;
          break;
        case "userlevel":
          result = ParameterTypes.UserLevel;
          break;
        case "userarea":
          result = ParameterTypes.UserArea;
          break;
        case "filter":
          result = ParameterTypes.Filter;
          break;
        case "divider":
          result = ParameterTypes.Divider;
          break;
        case "language":
          result = ParameterTypes.Language;
          break;
        case "community":
          result = ParameterTypes.Community;
          break;
        case "username":
          result = ParameterTypes.UserName;
          break;
        case "showcommunityswitch":
          result = ParameterTypes.ShowCommunitySwitch;
          break;
        case "ddcdriver":
          result = ParameterTypes.DDCdriver;
          break;
        case "showlocal":
          result = ParameterTypes.ShowLocal;
          break;
        case "showserver":
          result = ParameterTypes.ShowServer;
          break;
        case "showlanguage":
          result = ParameterTypes.ShowLanguage;
          break;
        case "showschedules":
          result = ParameterTypes.ShowSchedules;
          break;
        case "showsettings":
          result = ParameterTypes.ShowSettings;
          break;
        case "useperiodschedules":
          result = ParameterTypes.UsePeriodSchedules;
          break;
        case "useweekschedules":
          result = ParameterTypes.UseWeekSchedules;
          break;
        case "usetimeschedules":
          result = ParameterTypes.UseTimeSchedules;
          break;
        case "expandselectednode":
          result = ParameterTypes.ExpandSelectedNode;
          break;
        case "autoselectfirsttsctag":
          result = ParameterTypes.AutoSelectFirstTSCTag;
          break;
        case "shownodedescription":
          result = ParameterTypes.ShowNodeDescription;
          break;
        case "showexitbutton":
          result = ParameterTypes.ShowExitButton;
          break;
        case "coloron":
          result = ParameterTypes.ColorOn;
          break;
        case "coloroff":
          result = ParameterTypes.ColorOff;
          break;
        case "colorweekschedule":
          result = ParameterTypes.ColorWeekSchedule;
          break;
        case "colortimeschedule":
          result = ParameterTypes.ColorTimeSchedule;
          break;
        case "colorcalendarschedule":
          result = ParameterTypes.ColorCalendarSchedule;
          break;
        case "colorspecialday":
          result = ParameterTypes.ColorSpecialDay;
          break;
        case "colorlocal":
          result = ParameterTypes.ColorLocal;
          break;
        case "colorauto":
          result = ParameterTypes.ColorAuto;
          break;
        case "texton":
          result = ParameterTypes.TextOn;
          break;
        case "textoff":
          result = ParameterTypes.TextOff;
          break;
        case "textweekschedule":
          result = ParameterTypes.TextWeekSchedule;
          break;
        case "texttimeschedule":
          result = ParameterTypes.TextTimeSchedule;
          break;
        case "textcalendarschedule":
          result = ParameterTypes.TextCalendarSchedule;
          break;
        case "textspecialday":
          result = ParameterTypes.TextSpecialDay;
          break;
        case "textlocal":
          result = ParameterTypes.TextLocal;
          break;
        case "textauto":
          result = ParameterTypes.TextAuto;
          break;
        case "tagnopar":
          result = ParameterTypes.TagNoPar;
          break;
        case "ddctype":
          result = ParameterTypes.DDCType;
          break;
        case "onoffcount":
          result = ParameterTypes.OnOffCount;
          break;
        case "maxonoffs":
          result = ParameterTypes.MaxOnOffs;
          break;
        case "spcdcount":
          result = ParameterTypes.SpcdCount;
          break;
        case "useeve":
          result = ParameterTypes.UseEve;
          break;
        case "useholiday":
          result = ParameterTypes.UseHoliday;
          break;
        case "monday":
          result = ParameterTypes.Monday;
          break;
        case "tuesday":
          result = ParameterTypes.Tuesday;
          break;
        case "wednesday":
          result = ParameterTypes.Wednesday;
          break;
        case "thursday":
          result = ParameterTypes.Thursday;
          break;
        case "friday":
          result = ParameterTypes.Friday;
          break;
        case "saturday":
          result = ParameterTypes.Saturday;
          break;
        case "sunday":
          result = ParameterTypes.Sunday;
          break;
        case "evening":
          result = ParameterTypes.Evening;
          break;
        case "holiday":
          result = ParameterTypes.Holiday;
          break;
        case "special1":
          result = ParameterTypes.Special1;
          break;
        case "special2":
          result = ParameterTypes.Special2;
          break;
        case "special3":
          result = ParameterTypes.Special3;
          break;
        case "special4":
          result = ParameterTypes.Special4;
          break;
        case "special5":
          result = ParameterTypes.Special5;
          break;
        case "uselocaltree":
          result = ParameterTypes.UseLocalTree;
          break;
        case "treebase":
          result = ParameterTypes.TreeBase;
          break;
        case "treedescription":
          result = ParameterTypes.TreeDescription;
          break;
        case "treeschedules":
          result = ParameterTypes.TreeSchedules;
          break;
        case "alwaysuseeventforlocaltsc":
          result = ParameterTypes.AlwaysUseEventForLocalTSC;
          break;
        case "loadscheduletimeout":
          result = ParameterTypes.LoadScheduleTimeout;
          break;
      }
      return result;
    }

    /// <summary>
    /// Accepts two forms. The first is 'r,g,b' with exactly three integers, each 0 to 255, turned
    /// into an opaque color by Color.FromArgb, for example '255,128,0'. The second is text without
    /// a comma, passed to Color.FromName. The target is passed by ref so this one helper can write
    /// whichever color field the caller chose. Any exception is swallowed here, leaving that field
    /// unchanged.
    /// </summary>
    private void SetColor(ref Color color, string value) {
      try {
        if (value.Contains(",")) {
          string[] rgb = value.Split(new char[] { ',' });
          // '1,2' or '1,2,3,4' fail this count check and change nothing, without any exception.
          if (rgb.Length == 3) {
            int r = int.Parse(rgb[0]);
            int g = int.Parse(rgb[1]);
            int b = int.Parse(rgb[2]);
            // All three must be in range; '256,0,0' passes parsing but fails here, so the old
            // color stays.
            if ((r >= 0) && (r <= 255) && (g >= 0) && (g <= 255) && (b >= 0) && (b <= 255)) {
              color = Color.FromArgb(r, g, b);
            }
          }
        } else {
          // Color.FromName does not throw on an unknown name; it returns a color whose ARGB value
          // is 0, and that color is stored.
          color = Color.FromName(value);
        }
      } catch (Exception) { }
    }

    /// <summary>
    /// Writes the red, green and blue bytes as decimals joined by commas, the form SetColor's first
    /// branch parses. Alpha is dropped, so a transparent color is read back as opaque.
    /// </summary>
    private string ColorToString(Color color) {
      return (
          "" +
          color.R.ToString() + "," +
          color.G.ToString() + "," +
          color.B.ToString()
        );
    }

    /// <summary>
    /// Assigned by the static initializer, the only place a ClientParameters is constructed.
    /// </summary>
    private static ClientParameters parameters = new ClientParameters();

    /// <summary>
    /// Public, so other code can notify Changed subscribers without going through SetParameter,
    /// such as after writing a field directly; with no subscribers nothing happens.
    /// </summary>
    public void OnChanged(ParameterTypes type) {
      if (this.Changed != null) {
        // The null check skips the call when no handler is attached, since invoking a null
        // delegate would throw.
        this.Changed(type);
      }
    }

    /// <summary>
    /// Calls Request subscribers synchronously with the given type and data. Unlike Changed raised
    /// from SetParameter, an exception from these handlers is not caught here and reaches the
    /// caller.
    /// </summary>
    public void OnRequest(RequestTypes type, string data) {
      if (this.Request != null) {
        this.Request(type, data);
      }
    }


  }
}
