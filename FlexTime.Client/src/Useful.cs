/*
 * Helpers for the packet byte format and its date encoding. Each reader takes a value at pos and
 * advances pos past it, so calls must follow the order in which the fields were written. Dates
 * become day indices, or minute indices, counted from 1 January of Constants.FIRST_YEAR. Byte
 * blocks pass through a run-length codec.
 */
using System;
using System.Drawing.Printing;
using System.Text;

namespace FlexTime.Client
{
    public static class Useful
    {
        #region public properties (static)

        /// <summary>
        /// Index 0 decodes to midnight on 1 January of Constants.FIRST_YEAR.
        /// </summary>
        public static DateTime MinDate { get { return Useful.Index2DateTime(0); } }
        public static DateTime MaxDate { get { return new DateTime(Constants.LAST_YEAR, 12, 31, 0, 0, 0, 0); } }

        #endregion



        #region public methods (static)



        public static DateTime PacketToDateTime(byte[] data, ref int pos)
        {
            // BitConverter reads the value in the machine's byte order, and here the value is a
            // minute index.
            int i = BitConverter.ToInt32(data, pos);
            pos += 4;
            return Index2DateTime(i);
        }

        public static DateTime PacketToDate(byte[] data, ref int pos)
        {
            int i = BitConverter.ToInt32(data, pos);
            pos += 4;
            return Index2Date(i);
        }

        public static int PacketToInt(byte[] data, ref int pos)
        {
            int i = BitConverter.ToInt32(data, pos);
            pos += 4;
            return i;
        }

        public static ushort PacketToShort(byte[] data, ref int pos)
        {
            ushort s = BitConverter.ToUInt16(data, pos);
            pos += 2;
            return s;
        }

        public static byte PacketToByte(byte[] data, ref int pos)
        {
            byte b = data[pos];
            pos += 1;
            return b;
        }

        public static string PacketToString(byte[] data, ref int pos)
        {
            // The field is an unsigned 2-byte byte count, then that many bytes in the system ANSI
            // code page.
            ushort strLen = PacketToShort(data, ref pos);
            string s = Encoding.Default.GetString(data, pos, strLen);
            pos += strLen; 
            return s;
        }

        public static string PacketToString(byte[] data, ref int pos, int strLen)
        {
            // This form has no prefix, so any zero padding stays in the string until
            // TrimEndingZeros removes it.
            string s = Encoding.Default.GetString(data, pos, strLen);
            pos += strLen;
            return s;
        }

        /// <summary>
        /// Strips trailing whitespace and NUL characters. A string made only of these comes back
        /// empty.
        /// </summary>
        public static string TrimEndingZeros(string data)
        {
            string returnString = "";
            byte[] b = new byte[1];
            string nullChar = Encoding.ASCII.GetString(b);
            // The loop walks back from the end, and the first character that is neither whitespace
            // nor NUL sets the cut.
            for (int i = data.Length; i > 0; i--)
            {
                if (!char.IsWhiteSpace(data[i - 1]) && data.Substring(i - 1, 1) != nullChar)
                {
                    returnString = data.Substring(0, i);
                 
                    break;
                }
            }
            return returnString;
        }

        public static byte[] JoinByteArray(byte[] b1, byte[] b2)
        {
            // Every call allocates a fresh array and leaves both inputs unchanged.
            byte[] newByteArray = new byte[b1.Length + b2.Length];
            Buffer.BlockCopy(b1, 0, newByteArray, 0, b1.Length);
            Buffer.BlockCopy(b2, 0, newByteArray, b1.Length, b2.Length);
            
            return newByteArray;            
        }

        /// <summary>
        /// Writes the length as a 2-byte prefix from the byte count, then the ANSI bytes, as
        /// PacketToString reads them.
        /// </summary>
        public static byte[] StringToBytes(String str)
        {
            byte[] bytes = Encoding.Default.GetBytes(str);
            return JoinByteArray(
                JoinByteArray(
                    new byte[0],
                    BitConverter.GetBytes((short)bytes.Length)),
                    bytes);
        }

        /// <summary>
        /// Fixed-width field. The copy length is the byte count, so a string longer than
        /// strLen throws.
        /// </summary>
        public static byte[] StringToBytes(String str, int strLen)
        {
            byte[] newByteArray = new byte[strLen];
            byte[] bytes = Encoding.Default.GetBytes(str);
            // The new array starts zeroed, so a shorter string is followed by zero padding.
            Buffer.BlockCopy(bytes, 0, newByteArray, 0, bytes.Length);

            return newByteArray;
        }


        public static int DateTime2Index(DateTime dt)
        {
            // Dates past MaxDate become MinDate, which encodes as index 0.
            if(dt > MaxDate) dt = MinDate;

            // Seconds are dropped. Day 10 at 08:30 gives 10 * 1440 + 480 + 30 = 14910.
            return Date2Index(dt) * 1440 + dt.Hour * 60 + dt.Minute;         
        }

        public static int Date2Index(DateTime date)
        {
            // Whole years add the truncated 365.25 multiple (365, 730, 1095, 1461), then the
            // earlier months with February counted as 28, then the day. March 5 of FIRST_YEAR
            // gives 31 + 28 + 5 = 64.
            int dateIndex = (int)(365.25 * (date.Year - Constants.FIRST_YEAR));
            dateIndex += date.Day;
            if (date.Month > 1) dateIndex += 31;
            if (date.Month > 2) dateIndex += 28;
            if (date.Month > 3) dateIndex += 31;
            if (date.Month > 4) dateIndex += 30;
            if (date.Month > 5) dateIndex += 31;
            if (date.Month > 6) dateIndex += 30;
            if (date.Month > 7) dateIndex += 31;
            if (date.Month > 8) dateIndex += 31;
            if (date.Month > 9) dateIndex += 30;
            if (date.Month > 10) dateIndex += 31;
            if (date.Month > 11) dateIndex += 30;
            if (date.Month > 12) dateIndex += 31;
            
            // The result is clamped into the range 0 to MAX_DAYS - 1.
            if(dateIndex < 0) dateIndex = 0;
            if(dateIndex >= Constants.MAX_DAYS) dateIndex = Constants.MAX_DAYS - 1;
            return dateIndex;
        }

        public static DateTime Index2DateTime(int index)
        {
            // Index 14910 gives day 10 plus 510 minutes, which is 08:30.
            DateTime dt = Index2Date(index / 1440);
            int hourmin = index % 1440;
            dt = dt.AddMinutes(hourmin);
            return dt;
        }

        public static DateTime Index2Date(int index)
        {
            int remainder = 0;
            int year = Constants.FIRST_YEAR;
            int month = 1;
            int day = 1;
            year = (int)Math.Floor(index / 365.25) + Constants.FIRST_YEAR;
            // The remainder is the offset within the year, using the same year multiples as
            // Date2Index, so index 366 gives year 1 with remainder 1.
            remainder = index - (int)(365.25 * (year - Constants.FIRST_YEAR));
            // The tests run from the latest month down, and once one fires no later test can. A
            // remainder of 64 becomes March 5, and 59 becomes February 28.
            if (remainder - 365 > 0) { month = 13; remainder -= 365; }
            if (remainder - 334 > 0) { month = 12; remainder -= 334; }
            if (remainder - 304 > 0) { month = 11; remainder -= 304; }
            if (remainder - 273 > 0) { month = 10; remainder -= 273; }
            if (remainder - 243 > 0) { month = 9; remainder -= 243; }
            if (remainder - 212 > 0) { month = 8; remainder -= 212; }
            if (remainder - 181 > 0) { month = 7; remainder -= 181; }
            if (remainder - 151 > 0) { month = 6; remainder -= 151; }
            if (remainder - 120 > 0) { month = 5; remainder -= 120; }
            if (remainder - 90 > 0) { month = 4; remainder -= 90; }
            if (remainder - 59 > 0) { month = 3; remainder -= 59; }
            if (remainder - 31 > 0) { month = 2; remainder -= 31; }
            // A remainder of 0 becomes day 1, so indices 0 and 1 both give 1 January.
            day = remainder > 0 ? remainder : 1; 

            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Runs of up to 256 equal bytes become (length - 1, value) pairs after a 4-byte pair
        /// count. If that form is not shorter than the input, the output is the negated input
        /// length followed by the raw bytes.
        /// </summary>
        public static byte[] CompressData(byte[] data)
        {
            byte[] result = new byte[0];
            int count = 0;
            int groupCount = 0;
            byte toFind;

            if(data.Length > 0)
            {
                toFind = data[0];
                groupCount = 1;
                for (int pos = 1; pos < data.Length; pos++)
                {
                    // The 256 cap keeps length - 1 within one byte.
                    if (data[pos] == toFind && groupCount < 256)

                        groupCount++;
                    else
                    {

                        result = Useful.JoinByteArray(
                                    result,
                                        new byte[] { BitConverter.GetBytes(groupCount - 1)[0], toFind });

                        count++;
                        toFind = data[pos];

                        groupCount = 1;
                        
                    }

                    // At the last position the open run is flushed, whether it was just extended
                    // or just started.
                    if (pos == data.Length - 1)
                    {
                        result = Useful.JoinByteArray(
                                    result,
                                        new byte[] { BitConverter.GetBytes(groupCount - 1)[0], toFind });

                        count++;
                    }
                }
            }

            // Ten 5s give header 1 and pair (9, 5), 6 bytes in all. {7,7,7,9} gives 4 bytes of
            // pairs, which is not shorter, so the output is header -4 plus the raw bytes. Empty or
            // one-byte input also goes raw.
            if(result.Length < data.Length && count > 0)
            {
                result = Useful.JoinByteArray(
                                    BitConverter.GetBytes(count),
                                        result);
            }
            else
            {
                result = Useful.JoinByteArray(
                                    BitConverter.GetBytes(-data.GetLength(0)),
                                        data);
            }

            return result;
        }

        public static byte[] DecompressData(byte[] data, ref int pos)
        {
            int header = PacketToInt(data, ref pos);
            int remaining = data.Length - pos;
            byte[] bytes;
            // A positive header needs two bytes per pair, and a negative one needs that many raw
            // bytes. Afterwards pos ends just after the consumed data.
            if (header > remaining / 2 || header < -remaining)
                throw new ArgumentException("Packet length does not match the data.", "data");
            if (header > 0)
            {
                // Each pair yields at most 256 bytes, which bounds this buffer before it is
                // trimmed to count.
                byte[] newBytes = new byte[header * 256];
                byte toFind;
                int toFindCNT;
                int count = 0;
                for (int i = 0; i < header; i++)
                {
                    toFindCNT = data[pos] + 1;
                    toFind = data[pos + 1];
                    pos += 2;
                    for (int j = 0; j < toFindCNT; j++)
                    {
                        newBytes[count] = toFind;
                        count++;
                    }
                }
                bytes = new byte[count];
                Buffer.BlockCopy(newBytes, 0, bytes, 0, count);


            }
            else
            {
                // A header of 0 gives an empty array.
                bytes = new byte[-header];
                Buffer.BlockCopy(data, pos, bytes, 0, -header);
                pos += -header;
            }

            return bytes;
        }

        /// <summary>
        /// Converts minutes since midnight to HHMM, so 510 gives 830. TimeInt2TimeShort turns 830
        /// back into 510.
        /// </summary>
        public static int TimeShort2TimeInt(short time)
        {
            int hour = (int)Math.Floor(time / 60f);
            int min = time - (hour * 60);
            return hour * 100 + min;
        }

        public static short TimeInt2TimeShort(int time)
        {
            int hour = (int)Math.Floor(time / 100f);
            int min = time - (hour * 100);
            return (short)(hour * 60 + min);                
        }

        /// <summary>
        /// Returns a new array of the same elements, so replacing entries in the copy leaves the
        /// source array untouched.
        /// </summary>
        public static StartStopTime[] CopyStartStop(StartStopTime[] from)
        {
            StartStopTime[] to = new StartStopTime[from.Length];
            from.CopyTo(to, 0);
            return to;
        }

        #endregion
    }

}
