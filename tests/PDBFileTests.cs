/*
 * Builds Palm database files byte by byte and checks how PDBFile reads them back: which malformed
 * inputs it reports and how it sizes each record. WritePdb lays out the header, the entries and
 * the records, and WriteTextBook wraps a text in that layout; MainFormTests uses both to make its
 * books. Read failures come back through the Error property rather than as exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace pdb2mobiGUI.Tests
{
    public class PDBFileTests
    {
        /// <summary>
        /// Writes a database: the 78-byte header, one 8-byte entry a record, then the records.
        /// </summary>
        internal static void WritePdb(string path, string type, string creator, int numRecords, params byte[][] records)
        {
            using (var bw = new BinaryWriter(File.Create(path)))
            {
                // The file name is padded with NUL, cut to 31 characters and closed with a NUL,
                // filling the 32-byte name field.
                bw.Write(Encoding.ASCII.GetBytes(Path.GetFileNameWithoutExtension(path).PadRight(32, '\0').Substring(0, 31) + "\0"));
                bw.Write(new byte[28]);
                bw.Write(Encoding.ASCII.GetBytes(type + creator));
                bw.Write(new byte[8]);
                // The count is written separately from records.Length, so a header can claim more
                // records than it lists.
                bw.Write(new[] { (byte)(numRecords >> 8), (byte)numRecords });
                // The first record starts after the header and all the entries: three records of
                // 3, 2 and 4 bytes get offsets 102, 105 and 107.
                int offset = 78 + 8 * records.Length;
                foreach (var record in records)
                {
                    bw.Write(new[] { (byte)(offset >> 24), (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)0, (byte)0, (byte)0, (byte)0 });
                    offset += record.Length;
                }
                foreach (var record in records)
                {
                    bw.Write(record);
                }
            }
        }

        /// <summary>
        /// An uncompressed PalmDoc book: record 0 describes the text, record 1 holds it in code page 1250.
        /// </summary>
        internal static void WriteTextBook(string path, string text, string creator = "REAd")
        {
            var bytes = Encoding.GetEncoding(1250).GetBytes(text);
            // Compression 1, the text length in the low two bytes of its four-byte field, one text
            // record, and record size 0x1000. Texts must therefore stay under 65536 bytes.
            var info = new byte[] { 0, 1, 0, 0, 0, 0, (byte)(bytes.Length >> 8), (byte)bytes.Length, 0, 1, 0x10, 0, 0, 0, 0, 0 };
            WritePdb(path, "TEXt", creator, 2, info, bytes);
        }

        static PDBFile ReadFile(Action<string> write, bool readData = false)
        {
            // GetTempFileName creates an empty file, which write then overwrites.
            var path = Path.GetTempFileName();
            write(path);
            var pdbFile = new PDBFile();
            pdbFile.Read(path, readData);
            File.Delete(path);
            return pdbFile;
        }

        [Fact]
        public void Read_RejectsFilesThatAreNotTextDatabases()
        {
            // 77 bytes is one byte short of the 78-byte header.
            Assert.Equal("invalid header!", ReadFile(path => File.WriteAllBytes(path, new byte[77])).Error.Message);
            Assert.Equal("No records in file!", ReadFile(path => WritePdb(path, "TEXt", "REAd", 0)).Error.Message);
            // Two records are claimed but only one entry is listed, so reading the second entry
            // finds just the 3 record bytes and comes up short.
            Assert.Equal("Invalid record in file!", ReadFile(path => WritePdb(path, "TEXt", "REAd", 2, new byte[3])).Error.Message);
            Assert.Equal("DB Type is not 'TEXt' but [data]", ReadFile(path => WritePdb(path, "data", "REAd", 1, new byte[3])).Error.Message);
        }

        [Fact]
        public void Read_MeasuresEachRecordUpToTheNextAndReadsItsData()
        {
            var records = new[] { new byte[] { 1, 2, 3 }, new byte[] { 4, 5 }, new byte[] { 6, 7, 8, 9 } };
            var pdbFile = ReadFile(path => WritePdb(path, "TEXt", "REAd", 3, records), true);

            Assert.Null(pdbFile.Error);
            Assert.Equal(Path.GetFileNameWithoutExtension(pdbFile.originalFileName), pdbFile.Header.DataBaseName);
            // 102 to 105 gives 3 and 105 to 107 gives 2; the last record has no next offset, so
            // its length stays null.
            Assert.Equal(new int?[] { 3, 2, null }, pdbFile.Records.Select(r => r.dataLength));
            Assert.Equal(records, pdbFile.Records.Select(r => r.Data));
        }
    }
}
