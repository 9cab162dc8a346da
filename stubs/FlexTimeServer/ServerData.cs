// Stand-in: the data of the stand-in schedule server (stubs/FlexTimeServer), not the real FlexTime
// server. It holds what the real server keeps for its clients (schedules, tags, tree nodes, SCADA
// variable tags, DDC drivers, controller schedules), read from the plain data file
// FlexTimeServer.dat, and keeps the changes in memory for the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FlexTime.Client;
using FlexTime.Holidays;

namespace FlexTimeServer
{
    public class ServerData
    {
        public string Message = "FlexTime stand-in server";
        public List<string> Communities = new List<string>();
        public int AllowedTagCount = 100;
        public string CitectRunPath = "";
        public string TSCProjectPath = "";
        public string TSCProjectPathFromFile = "";

        public FlexTimeSchedules Schedules = new FlexTimeSchedules();
        public List<TSCTag> Tags = new List<TSCTag>();
        public int NextHandle = 1;
        /// <summary>
        /// The controller's own schedule text of a tag, by tag handle.
        /// </summary>
        public Dictionary<int, string> ControllerSchedules = new Dictionary<int, string>();
        public List<FilterTreeNode> TreeNodes = new List<FilterTreeNode>();
        /// <summary>
        /// SCADA variable tags: name, I/O device, address, comment.
        /// </summary>
        public List<string[]> VariableTags = new List<string[]>();
        public List<DDCdriver> Drivers = new List<DDCdriver>();
        public List<SpcDay> SpecialDays = new List<SpcDay>();

        public ServerData()
        {
            this.Schedules.globalPeriodSchedules = new GlobalPeriodSchedule[240];
            this.Schedules.timeSchedules = new TimeSchedule[240];
            this.Schedules.weekSchedules = new WeekSchedule[256];
            for (int i = 0; i < this.Schedules.globalPeriodSchedules.Length; i++)
            {
                this.Schedules.globalPeriodSchedules[i] = new GlobalPeriodSchedule(ref this.Schedules) { Name = "", Description = "" };
            }
            for (int i = 0; i < this.Schedules.timeSchedules.Length; i++)
            {
                this.Schedules.timeSchedules[i] = new TimeSchedule() { Name = "", Description = "" };
            }
            for (int i = 0; i < this.Schedules.weekSchedules.Length; i++)
            {
                this.Schedules.weekSchedules[i] = new WeekSchedule() { Name = "", Description = "" };
            }

            // Eves (day type 0) and holidays (day type 1) of this year and the next.
            AHGen.GetEveAndHoliday(ref this.SpecialDays, DateTime.Now.Year);
            AHGen.GetEveAndHoliday(ref this.SpecialDays, DateTime.Now.Year + 1);
            this.SpecialDays.RemoveAll(d => d.Type == DayType.INGET);
        }

        /// <summary>
        /// Reads the data file: one record a line, kind|key=value|key=value..., # starts a comment.
        /// </summary>
        public static ServerData Load(string file)
        {
            ServerData data = new ServerData();
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split('|');
                Dictionary<string, string> f = new Dictionary<string, string>();
                for (int i = 1; i < parts.Length; i++)
                {
                    int eq = parts[i].IndexOf('=');
                    f[parts[i].Substring(0, eq).Trim()] = parts[i].Substring(eq + 1).Trim();
                }

                switch (parts[0].Trim())
                {
                    case "server":
                        data.Message = Get(f, "message", data.Message);
                        data.Communities.AddRange(Get(f, "communities", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        data.AllowedTagCount = int.Parse(Get(f, "allowedTags", "100"));
                        data.CitectRunPath = Get(f, "citectRunPath", "");
                        data.TSCProjectPath = Get(f, "tscProjectPath", "");
                        data.TSCProjectPathFromFile = Get(f, "tscProjectPathFromFile", "");
                        break;
                    case "node":
                        FilterTreeNode node = new FilterTreeNode();
                        node.Level = int.Parse(Get(f, "level", "1"));
                        node.NodeType = (NodeTypes)Enum.Parse(typeof(NodeTypes), Get(f, "type", "FILTER"));
                        node.ImageIndex = int.Parse(Get(f, "image", "0"));
                        node.ApplyToFilter = int.Parse(Get(f, "apply", "0"));
                        node.Name = Get(f, "name", "");
                        node.Description = Get(f, "description", "");
                        node.Filter = Get(f, "filter", "");
                        data.TreeNodes.Add(node);
                        break;
                    case "week":
                        WeekSchedule week = data.Schedules.weekSchedules[int.Parse(f["index"])];
                        week.InUse = true;
                        week.Name = Get(f, "name", "");
                        week.Description = Get(f, "description", "");
                        SetDays(week.Days, Get(f, "days", ""));
                        break;
                    case "time":
                        TimeSchedule time = data.Schedules.timeSchedules[int.Parse(f["index"])];
                        time.InUse = true;
                        time.Name = Get(f, "name", "");
                        time.Description = Get(f, "description", "");
                        SetTimes(time.StartStopTime, Get(f, "times", ""));
                        break;
                    case "calendar":
                        GlobalPeriodSchedule calendar = data.Schedules.globalPeriodSchedules[int.Parse(f["index"])];
                        calendar.InUse = true;
                        calendar.Name = Get(f, "name", "");
                        calendar.Description = Get(f, "description", "");
                        foreach (string range in Get(f, "days", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // from[..to]:value
                            string[] dv = range.Split(':');
                            string[] fromTo = dv[0].Split(new string[] { ".." }, StringSplitOptions.None);
                            DateTime from = DateTime.ParseExact(fromTo[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            DateTime to = DateTime.ParseExact(fromTo[fromTo.Length - 1].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            for (DateTime d = from; d <= to; d = d.AddDays(1))
                            {
                                calendar.SetPeriodSchedule(Useful.Date2Index(d), byte.Parse(dv[1]));
                            }
                        }
                        break;
                    case "tag":
                        TSCTag tag = new TSCTag(ref data.Schedules);
                        tag.SetNewHandle(data.NextHandle++);
                        tag.Location = Get(f, "location", "");
                        tag.Description = Get(f, "description", "");
                        tag.Category = Get(f, "category", "");
                        tag.ExpressionOn = Get(f, "on", "");
                        tag.ExpressionOff = Get(f, "off", "");
                        tag.StatusTag = Get(f, "status", "");
                        tag.WeekSchedule = int.Parse(Get(f, "week", "-1"));
                        SetDays(tag.ChannelSpecificWeekSchedule.Days, Get(f, "weekdays", ""));
                        tag.TagNoPar = Get(f, "tagNoPar", "");
                        tag.DDCType = Get(f, "ddcType", "");
                        tag.DDCSaveNumberOnOff = int.Parse(Get(f, "ddcSaves", "0"));
                        tag.UseEve = Get(f, "useEve", "0") == "1";
                        tag.UseHoliday = Get(f, "useHoliday", "0") == "1";
                        // Last, since the behaviour is only taken when the tag's settings allow it.
                        tag.Behaviour = (TSCTagBehaviourTypes)Enum.Parse(typeof(TSCTagBehaviourTypes), Get(f, "behaviour", "INACTIVE"));
                        tag.UpdateEverything();
                        data.Tags.Add(tag);
                        if (f.ContainsKey("controller"))
                        {
                            data.ControllerSchedules[tag.Handle] = f["controller"];
                        }
                        break;
                    case "variable":
                        data.VariableTags.Add(new string[] { Get(f, "name", ""), Get(f, "device", ""), Get(f, "address", ""), Get(f, "comment", "") });
                        break;
                    case "driver":
                        data.Drivers.Add(new DDCdriver(Get(f, "driver", ""), Get(f, "name", "")));
                        break;
                }
            }
            return data;
        }

        private static string Get(Dictionary<string, string> f, string key, string defaultValue)
        {
            string value;
            return f.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// "1-5 0700-1700;6 0800-1200": days (0 = Sunday) and their on/off times.
        /// </summary>
        private static void SetDays(Day[] days, string spec)
        {
            foreach (string part in spec.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] dt = part.Trim().Split(' ');
                string[] fromTo = dt[0].Split('-');
                for (int d = int.Parse(fromTo[0]); d <= int.Parse(fromTo[fromTo.Length - 1]); d++)
                {
                    SetTimes(days[d].StartStopTime, dt[1]);
                }
            }
        }

        /// <summary>
        /// "0700-1200,1300-1700": start and stop times as hhmm.
        /// </summary>
        private static void SetTimes(StartStopTime[] times, string spec)
        {
            string[] pairs = spec.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] startStop = pairs[i].Split('-');
                times[i].SetStartTime(int.Parse(startStop[0]));
                times[i].SetStopTime(int.Parse(startStop[1]));
            }
        }
    }
}
