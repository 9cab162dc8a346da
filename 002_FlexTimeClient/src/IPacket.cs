using System;

namespace FlexTime.Client
{
    /// <summary>
    /// These are the type codes sent on the wire, so changing a value changes the protocol. Because
    /// of [Flags], ToString renders an unnamed value as a combination of names. Some names share a
    /// value (STARTFILE and SERVICEOVR at 0x9A, LOGICCOMMAND and SYSTEMVOLUME at 0xA6), so
    /// converting one of those codes back to a name cannot tell which was meant.
    /// </summary>
    [Flags]
    public enum PacketTypes
    {
        /// <summary>ERROR</summary>
        ERROR = 0xFF,
        /// <summary>Used when sending a BufIReadRunningTSC packet: all TSC shakedown state</summary>
        READ_LOCAL_TSC_RESPONSE1 = 0x00,
        /// <summary>Used when sending a BufIReadRunningTSC packet: all TSC service/rampup state</summary>
        READ_LOCAL_TSC_RESPONSE2 = 0x01,
        /// <summary>Used when sending a BufIReadRunningTSC packet: TSC interval/viewport state</summary>
        READ_LOCAL_TSC_RESPONSE3 = 0x02,
        /// <summary>Used when sending a BufIReadRunningTSC packet: COMPLETED : shakedown, service/rampup, interval/viewport state</summary>
        READ_LOCAL_TSC_RESULT = 0x03,
        /// <summary>Configuration information packet.</summary>
        CONFIGURATIONINFORMATION = 0x04,
        /// <summary>Configuration information request packet.</summary>
        CONFIGURATIONINFORMATIONREQUEST = 0x05,
        /// <summary>An Inputs packet.</summary>
        INPUTS = 0x18,
        /// <summary>An Input packet.</summary>
        INPUT = 0x19,
        /// <summary>An Lamps packet.</summary>
        LAMPS = 0x1A,
        /// <summary>An Lamp packet.</summary>
        LAMP = 0x1B,
        /// <summary>An Conventions packet.</summary>
        CONVENTIONS = 0x1C,
        /// <summary>An Convention packet.</summary>
        CONVENTION = 0x1D,
                /// <summary>Turn table request</summary>
        QUERY_CONTROLLER_STATE = 0x1F,
        /// <summary>An Front Panel Mode packet.</summary>
        FPMODE = 0x20,
        /// <summary>The backward directed light packet.</summary>
        LIGHTSBD = 0x23,
        /// <summary>The forward directed light packet.</summary>
        LIGHTSFD = 0x24,
        /// <summary>The left directed light packet.</summary>
        LIGHTSLD = 0x25,
        /// <summary>The right directed light packet.</summary>
        LIGHTSRD = 0x26,
        /// <summary>The background time packet.</summary>
        BGTIME = 0x27,
        /// <summary>The environment adjustable value.</summary>
        ENVADJUSTABLE = 0x28,
        /// <summary>Query logic</summary>
        QUERYLOGIC = 0x29,
        /// <summary>Query light timing</summary>
        QUERYLIGHTTIMING = 0x2A,
        /// <summary>Query minimum clearances</summary>
        QUERYMINIMUMCLEARANCES = 0x2B,
        /// <summary>Query next phase scheduled times</summary>
        NEXTPHASESCHEDULEDTIMES = 0x2C,
        /// <summary>Query next phase times</summary>
        NEXTPHASETIMES = 0x2D,
        /// <summary>Query phase light timing</summary>
        QUERYPHASELIGHTTIMING = 0x2F,
        /// <summary>Query call state</summary>
        QUERYCALLSTATE = 0x30,
        /// <summary>Query detector status</summary>
        QUERYDETECTORSTATUS = 0x31,
        /// <summary>Query the current intervals stage</summary>
        QUERYCIDCURRINTERVALSTATUS1 = 0x32,
        /// <summary>Query detector diagnostics</summary>
        QUERYDETECTORDIAGNOSTICS = 0x33,
        /// <summary>Query next phase light timing</summary>
        QUERYNEXTPHASELIGHTTIMING = 0x34,
        /// <summary>Query next phase minimum clearances</summary>
        QUERYNEXTPHASEMINIMUMCLEARANCES = 0x35,
        /// <summary>Query overlap information</summary>
        QUERYOVERLAPS = 0x36,
        /// <summary>Query next phase detectors</summary>
        QUERYNEXTPHASEDETECTORS = 0x37,
        /// <summary>Query phase detectors</summary>
        QUERYPHASEDETECTORS = 0x38,
        /// <summary>Query ring and barrier status</summary>
        QUERYRandB = 0x39,
        /// <summary>Query phase terminates</summary>
        QUERYPHASETERMINATES = 0x3A,
        /// <summary>Query signal state</summary>
        QUERYSIGNALSTATE = 0x3B,
        /// <summary>Query regulations</summary>
        QUERYREGULATIONS = 0x3D,
        /// <summary>Query the current diagnostics stage</summary>
        QUERYCIDCURRINTERVALSTATUS2 = 0x3E,
        /// <summary>Query the current diagnostics stage</summary>
        QUERYCURRDIAGNOSTICSTAGE = 0x3F,
        /// <summary>Query any lamps are on</summary>
        QUERYANYLAMPSON = 0x43,
        /// <summary>Query which lamps ar on</summary>
        QUERYWHICHLAMPSON = 0x44,


        /// <summary>An Auxiliary function.</summary>
        AUXILIARYFUNCTION = 0x40,
        /// <summary>A vehicle call.</summary>
        VEHICLECALL = 0x41,
        /// <summary>A special function.</summary>
        SPECIALFUNCTION = 0x42,


        /// <summary>Reset packet</summary>
        RESET = 0x60,
        /// <summary>Undefined packet</summary>
        UNDEFINED = 0x61,
        /// <summary>Reboot control device packet</summary>
        REBOOT = 0x66,
        /// <summary>Revert control device packet</summary>
        REVERT = 0x68,
        /// <summary>Time sync packet</summary>
        TIMESYNC = 0x6f,
        /// <summary>Traffic mode packet</summary>
        TRAFFICMODE = 0x71,
        /// <summary>Request to view log file packet</summary>
        XMITLOG = 0x73,
        /// <summary>Request to view log file packet</summary>
        REQXMITLOG = 0x78,
        /// <summary>Day time schedule</summary>
        DAYSCHEDULE = 0x80,
        /// <summary>Time schedule</summary>
        TIMESCHEDULE = 0x81,
        /// <summary>Week schedule</summary>
        WEEKSCHEDULE = 0x82,
        /// <summary>Year schedule</summary>
        YEARSCHEDULE = 0x83,
        /// <summary>Logic Rule</summary>
        LOGICRULE = 0x85,
        SPECIALSCHEDULE = 0x86,
        /// <summary>Time binding</summary>
        TIMEBINDING = 0x88,
        /// <summary>Undefined schedule packet</summary>
        UNDEFINEDSCHEDULE = 0x8A,
        /// <summary>Request download packet</summary>
        REQDOWNLOAD = 0x8D,
        /// <summary>Retrieve bulk data packet</summary>
        READBULKDATA = 0x92,
        /// <summary>Response ready packet</summary>
        RESPREADY = 0x93,
        /// <summary>Request complete download packet</summary>
        REQCOMPDOWNLOAD = 0x94,
        /// <summary>File complete packet</summary>
        FILECOMP = 0x95,
        /// <summary>Open file packet</summary>
        FILEOPEN = 0x96,
        /// <summary>Close file packet</summary>
        FILECLOSE = 0x97,
        /// <summary>Start of file packet</summary>
        STARTFILE = 0x9a,
        /// <summary>Service Override packet</summary>
        SERVICEOVR = 0x9A,
        /// <summary>End file packet</summary>
        ENDFILE = 0x9b,
        /// <summary>Device Status packet</summary>
        DEVICESTATUS = 0x9E,
        /// <summary>Device Status request packet</summary>
        DEVICESTATUSREQUEST = 0x9F,
        /// <summary>Day event schedule</summary>
        DAYEVENTSCHEDULE = 0xA0,
        /// <summary>Bulk Transfer Operation packet</summary>
        BULKTRANSFEROP = 0xA1,
        /// <summary>Read time and date packet</summary>
        READTIMEANDDATE = 0xA2,
        /// <summary>Logic command packet</summary>
        LOGICCOMMAND = 0xA6,
        /// <summary>Call Log Definition packet</summary>
        CALLLOGDEF = 0xA7,
        /// <summary>System Volume packet</summary>
        SYSTEMVOLUME = 0xA6,

        /// <summary>This packet indicates a valid of service manual override</summary>
        MNL_COMMAND_STATUS = 0xDA,


        /// <summary>Datagram</summary>
        DATAGRAM = unchecked((int)0x80000000),
    };

    /// <summary>
    /// A packet that also names its own type code, so a receiver can choose how to read the
    /// payload.
    /// </summary>
    public interface IPacket : IPacketData
    {
        PacketTypes Type { get; }
    }

    /// <summary>
    /// The result of a schedule test: a 4-byte handle followed by the schedule text and the result
    /// text.
    /// </summary>
    public class LocalTSCPacket : IPacket, IPacketData
    {
        /// <summary>
        /// The setters are private, so these values are only filled by DataToPacket.
        /// </summary>
        public int Handle { get; private set; }
        public string Schedule { get; private set; }
        public string Result { get; private set; }

        public LocalTSCPacket() { }

        /// <summary>
        /// Reported as READ_LOCAL_TSC_RESULT, the code for the completed test.
        /// </summary>
        public PacketTypes Type { get { return PacketTypes.READ_LOCAL_TSC_RESULT; } }
        public int Size { get { return this.PacketToData().Length; } }

        public void DataToPacket(byte[] data, ref int pos)
        {
            this.Handle = Useful.PacketToInt(data, ref pos);
            // The strings are read and written without a maximum length, unlike the schedule
            // names. The packet size therefore depends on the content, and the read order must
            // match PacketToData exactly.
            this.Schedule = Useful.PacketToString(data, ref pos);
            this.Result = Useful.PacketToString(data, ref pos);
        }

        public byte[] PacketToData()
        {
            // The layout is handle, then schedule, then result. Starting from an empty array only
            // seeds the join chain.
            return Useful.JoinByteArray(Useful.JoinByteArray(Useful.JoinByteArray(new byte[0], BitConverter.GetBytes(this.Handle)), Useful.StringToBytes(this.Schedule)), Useful.StringToBytes(this.Result));
        }
    }

}
