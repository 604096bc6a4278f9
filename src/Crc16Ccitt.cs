// C# program for CCITT CRC16

using System;
using System.Linq;
using System.Text;

namespace TellaRio
{
    public class Crc16Ccitt
    {
        /// <summary>
        /// 4129 is 0x1021: the value XORed into the register each time a set top bit is shifted out
        /// while the table is built.
        /// </summary>
        const ushort poly = 4129;
        ushort[] table = new ushort[256];
        /// <summary>
        /// Seed for every calculation, 0xFFFF. CalculateCRC and ComputePatternCRC start from it,
        /// and ResetCRC restores it.
        /// </summary>
        ushort initialCRC = 0xFFFF;

        public Crc16Ccitt()
        {
            // Initialiser table des valeurs CRC
            ushort temp, a;
            // Each of the 256 entries holds the CRC of byte value i on its own, starting from
            // zero. That lets CalculateCRC handle a whole byte per step instead of eight bit
            // steps.
            for (ushort i = 0; i < table.Length; ++i)
            {
                temp = 0;
                a = (ushort)(i << 8);
                for (ushort j = 0; j < 8; ++j)
                {
                    // The generator is applied when the top bit of the register XOR the next data
                    // bit is set. Data is consumed most significant bit first.
                    if (((temp ^ a) & 0x8000) != 0)
                        temp = (ushort)((temp << 1) ^ poly);
                    else
                        temp <<= 1;
                    a <<= 1;
                }
                table[i] = temp;
            }
        }

        public void ResetCRC()
        {
            initialCRC = 0xFFFF;
        }

        private ushort CalculateCRC(byte[] bytes)
        {
            ushort crc = initialCRC;

            // Each byte picks a table entry by XORing the high byte of crc with the data byte. The
            // new crc is crc shifted left eight bits, cut to 16 bits, XOR that entry. An empty
            // array returns the seed unchanged.
            for (int i = 0; i < bytes.Length; i++)
                crc = (ushort)((uint)(crc << 8) ^ table[((uint)(crc >> 8) ^ (0xff & bytes[i]))]);

            return crc;
        }

        public ushort ComputeChecksumASCII(string ACSII_String)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(ACSII_String);
            return CalculateCRC(bytes);
        }

        private ushort ComputeArrayCRC(byte[] bytes)
        {
            return CalculateCRC(bytes);
        }

        public ushort ComputePatternCRC(byte Pattern, ushort PageSize, ushort Pages)
        {
            // Multiplying as uint cannot overflow. The largest case, 65535 * 65535 = 4294836225,
            // still fits. The loop feeds the same Pattern byte that many times.
            uint length = ((uint)PageSize * (uint)Pages);
            ushort crc = initialCRC;
            for (uint i = 0; i < length; i++)
                crc = (ushort)((uint)(crc << 8) ^ table[((uint)(crc >> 8) ^ (0xff & Pattern))]);
            return crc;
        }

        private ushort ComputeByteCRC(byte[] bytes)
        {
            return CalculateCRC(bytes);
        }

        public ushort ComputeChecksumBytes(byte[] bytes)
        {
            return ComputeByteCRC(bytes);
        }

        public byte[] CalcCmdCRC(byte[] cmd)
        {
            ResetCRC();
            // BitConverter.GetBytes gives the bytes in machine order, low byte first on
            // little-endian hosts. CheckReponseCRC expects that layout.
            return BitConverter.GetBytes(ComputeArrayCRC(cmd));
        }

        public bool CheckReponseCRC(byte[] response)
        {
            // A response needs at least two payload bytes plus the two-byte CRC trailer. Anything
            // shorter is rejected.
            if (response.Length >= 4)
            {
                ResetCRC();
                ushort crcresult = ComputeArrayCRC(response.Take(response.Length - 2).ToArray()); // take all except the CRC
                byte[] resultCRC = response.Skip(response.Length - 2).Take(2).ToArray(); // take only CRC of response

                // The trailer is read low byte first. For example, a computed 0x1234 matches only
                // when the last two bytes are 0x34, 0x12.
                if (resultCRC[0] == (byte)crcresult && resultCRC[1] == (byte)(crcresult >> 8))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }
}
