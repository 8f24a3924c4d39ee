/*
 * Loads a record-based database file. The header is parsed and checked, then one entry is read per
 * record, and each entry's data length is set from the gap to the next entry's offset. When asked,
 * each record's bytes are then read in order from the same stream. Read resets all state first and
 * reports failure through Error and a false return rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace pdb2mobiGUI
{
    class PDBFile
    {
        public string originalFileName { get; private set; }
        public readonly PDBHeader Header = new PDBHeader();
        public readonly List<PDBRecord> Records = new List<PDBRecord>();
        public readonly StringBuilder Log = new StringBuilder();
        public Exception Error = null;
        /// <summary>
        /// Set only after every record's bytes are loaded, so a failed or entries-only read leaves
        /// it false.
        /// </summary>
        bool DataRead = false;
        
        /// <summary>
        /// Returns false, with Error holding the exception, for any failure: a missing file, a bad
        /// header, zero records, a type other than "TEXt", a bad record entry, or out-of-order
        /// offsets.
        /// </summary>
        public bool Read(string fileName, bool readData)
        {
            Header.Reset();
            Records.Clear();
            DataRead = false;
            Error = null;
            originalFileName = fileName;
            
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        if (!Header.Read(br)) {
                            throw new InvalidOperationException("invalid header!");
                        }
                        
                        if (Header.NumRecords <= 0) {
                            throw new InvalidOperationException("No records in file!");
                        }
                        
                        if (Header.DbType != "TEXt") {
                            throw new InvalidOperationException(string.Format("DB Type is not 'TEXt' but [{0}]", Header.DbType));
                        }
                        
                        PDBRecord prevRecord = null;
                        for (int i = 0; i < Header.NumRecords; i++)
                        {
                            PDBRecord record = new PDBRecord();
                            if (!record.Read(br))
                            {
                                throw new InvalidOperationException("Invalid record in file!");
                            }
                            
                            if (prevRecord != null)
                            {
                                // Offsets 100 and 350 give this record 250 bytes. The last record
                                // never gets a later neighbour, so its length stays unset.
                                prevRecord.dataLength = (int)record.offset - (int)prevRecord.offset;
                            }
                            prevRecord = record;
                            
                            Records.Add(record);
                        }
                        
                        if (readData && !ReadDataInternal(br)) {
                            throw new InvalidOperationException("Record offsets are not ascending!");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Error = e;
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Expects the reader to sit just after the record entries. It only moves forward, so
        /// offsets must not decrease.
        /// </summary>
        public bool ReadDataInternal(BinaryReader br)
        {
            foreach (PDBRecord record in Records)
            {
                // The stream never seeks backward, so being past this offset means the offsets
                // overlap or go down.
                if (br.BaseStream.Position > record.offset) {
                    return false; // fail
                }
                
                if (br.BaseStream.Position < record.offset) {
                    br.BaseStream.Seek(record.offset, SeekOrigin.Begin);
                }
                
                if (record.dataLength != null)
                {
                    record.Data = br.ReadBytes(record.dataLength.Value);
                }
                else
                {
                    // With no following offset, the last record takes every remaining byte up to
                    // the end of the file.
                    record.Data = br.ReadBytes((int)(br.BaseStream.Length - br.BaseStream.Position));
                }
            }
            
            DataRead = true;
            
            return true;
        }
    }
}
