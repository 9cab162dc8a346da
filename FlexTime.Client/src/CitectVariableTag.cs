/*
 * Holds the four text fields of a variable tag and converts them to and from packet bytes. The
 * constructor reads the fields from a buffer at a cursor passed by ref and leaves the cursor after
 * the last field. PacketToData writes the fields back in the same order, each as a 2-byte length
 * prefix followed by ANSI bytes.
 */
using System;

namespace FlexTime.Client
{
    public class CitectVariableTag : IPacket, IPacketData
    {
        
        public string VariableTagName;
        public string IODeviceName;
        public string Address;
        public string Comment;


        public CitectVariableTag(byte[] data, ref int pos)
        {
            this.DataToPacket(data, ref pos);
        }
        



        #region Packet Members

        public PacketTypes Type { get { return PacketTypes.CITECTTAG; } }

        public int Size
        {
            get
            {
                // Each call serializes all four fields just to measure them, so the value follows
                // any change to the fields.
                return this.PacketToData().Length;
            }
        }

        public void DataToPacket(byte[] data, ref int pos)
        {
            VariableTagName = Useful.PacketToString(data, ref pos);
            IODeviceName = Useful.PacketToString(data, ref pos);
            Address = Useful.PacketToString(data, ref pos);
            Comment = Useful.PacketToString(data, ref pos);
        }

        public byte[] PacketToData()
        {
            return Useful.JoinByteArray(
                            Useful.JoinByteArray(
                                Useful.JoinByteArray(
                                    Useful.JoinByteArray(new byte[0],
                                        Useful.StringToBytes(this.VariableTagName)),
                                        Useful.StringToBytes(this.IODeviceName)),
                                        Useful.StringToBytes(this.Address)),
                                        Useful.StringToBytes(this.Comment));
        }

        #endregion
    }
}
