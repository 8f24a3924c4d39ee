using System;
using System.IO;

namespace pdb2mobiGUI
{
    /// <summary>
    /// One 8-byte entry of the record list that follows the header: a big-endian offset, then one
    /// attribute byte and a 3-byte unique id, which are not kept.
    /// </summary>
    class PDBRecord
    {
        public UInt32 offset;
        /// <summary>
        /// Set by PDBFile from the next record's offset; null means "to the end of the file".
        /// </summary>
        public int? dataLength = null;
        public byte[] Data;

        /// <summary>
        /// Returns false on a short read.
        /// </summary>
        public bool Read(BinaryReader br)
        {
            byte[] buf = br.ReadBytes(8);
            if (buf.Length < 8) {
                return false;
            }
            int idx = 0;
            offset = Utils.ConvertBigEndianUInt32(buf, ref idx);
            return true;
        }
    }
}
