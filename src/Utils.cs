using System;

namespace pdb2mobiGUI
{
    /// <summary>
    /// Reads fields out of a byte buffer; each call moves idx past the bytes it consumed.
    /// </summary>
    static class Utils
    {
        /// <summary>
        /// Copies count bytes of src, starting at idx, to the start of dest.
        /// </summary>
        public static void Copy(byte[] src, byte[] dest, ref int idx, int count)
        {
            Array.Copy(src, idx, dest, 0, count);
            idx += count;
        }

        public static UInt16 ConvertBigEndianUInt16(byte[] buf, ref int idx)
        {
            UInt16 value = (UInt16)((buf[idx] << 8) | buf[idx + 1]);
            idx += 2;
            return value;
        }

        public static UInt32 ConvertBigEndianUInt32(byte[] buf, ref int idx)
        {
            UInt32 value = ((UInt32)buf[idx] << 24) | ((UInt32)buf[idx + 1] << 16) | ((UInt32)buf[idx + 2] << 8) | buf[idx + 3];
            idx += 4;
            return value;
        }
    }
}
