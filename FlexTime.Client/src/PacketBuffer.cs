/*
 * Collects one incoming message in two stages. It starts with an 8-byte buffer for the Header.
 * After ProcessHeader, it holds a buffer of the header's length for the payload. Callers fill
 * Buffer, advance BytesRecieved and use GetBytesLeft to know how much is still to read.
 */
using System;

namespace FlexTime.Client
{
    public class PacketBuffer
    {
        public Header Header;
        public bool HeaderRecieved;
        public int BytesRecieved;
        public byte[] Buffer = new byte[0];

        public PacketBuffer()
        {
            this.Header = null;
            this.HeaderRecieved = false;
            this.Buffer = new byte[8];
            this.BytesRecieved = 0;
        }

        public void ProcessHeader()
        {
            int pos = 0;
            Header = new Header(this.Buffer, ref pos);
            // The counter is reset so payload counting starts at zero. A length of 0 gives an
            // empty buffer with nothing left to read.
            this.Buffer = new byte[this.Header.Length];
            this.BytesRecieved = 0;
            this.HeaderRecieved = true;
        }

        public int GetBytesLeft()
        {
            return this.Buffer.Length - this.BytesRecieved;
        }
    }
}
