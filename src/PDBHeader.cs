/*
 * Holds the fixed-size header of a .pdb database and fills it from a stream. The constructor calls
 * Reset to set defaults and the current time. Read then overwrites every field from the next 78
 * bytes, in header order. The string properties convert between byte fields and text through the
 * shared CodePage, and the date setters store whole seconds since Epoch.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace pdb2mobiGUI {
  internal class PDBHeader {

    /// <summary>
    /// The MarshalAs widths match the byte counts that SizeOfStructure adds up. Read parses by
    /// offset and does not use these attributes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    byte[] databaseName;//name of palmOS database, zero terminated
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    UInt16 fileAttributes = 0x0008;//database attributes
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    UInt16 version = 0x0000;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 creationDate;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 modificationDate;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 lastBackupDate;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 modification = 0x00000000;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 appInfoID = 0x00000000;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 sortInfoID = 0x00000000;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    byte[] dbType = new byte[] { 100, 97, 116, 97 };
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    byte[] creatorID = new byte[] {85,78,75,78 };
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 uniqueID = 0;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    UInt32 nextRecordID = 0;
    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    UInt16 numRecords = 0;

    /// <summary>
    /// Static, so it is shared by every instance; changing it changes how all name, type and
    /// creator strings are encoded and decoded.
    /// </summary>
    public static int CodePage = 1250;

    /// <summary>
    /// The three dates count seconds from the start of 1904.
    /// </summary>
    static readonly DateTime Epoch = DateTime.Parse("01-01-1904");

    public PDBHeader() {
      Reset();
    }

    public  UInt16 NumRecords {
      get { return numRecords; }
      set {
        numRecords = value;
      }
    }

    /// <summary>
    /// The cast drops fractions: one day and 0.5 seconds after Epoch stores 86400.
    /// </summary>
    public DateTime CreationDate {
      set {
        var sinceEpoch = value - Epoch;
        creationDate = (UInt32)sinceEpoch.TotalSeconds;
      }
    }
    public DateTime ModificationDate {
      set {
        var sinceEpoch = value - Epoch;
        modificationDate = (UInt32)sinceEpoch.TotalSeconds;
      }
    }
    public DateTime LastBackupDate {
      set {
        var sinceEpoch = value - Epoch;
        lastBackupDate = (UInt32)sinceEpoch.TotalSeconds;
      }
    }


    /// <summary>
    /// The setter accepts exactly four characters; anything else throws.
    /// </summary>
    public string CreatorID {
      get {
        return Encoding.GetEncoding(CodePage).GetString(creatorID);
      }
      set {
        if (value.Length == 4) {
          creatorID = Encoding.GetEncoding(CodePage).GetBytes(value);
        } else {
          throw new InvalidOperationException("Creator ID is invalid (must be 4 charactors)");
        }
      }
    }

    /// <summary>
    /// The getter stops at the first zero byte: "Book" followed by 28 zeros reads as "Book". With
    /// no zero byte, all bytes are decoded.
    /// </summary>
    public string DataBaseName {
      get {
        var count = databaseName.Length;
        for (int i = 0; i < count; i++) {
          if (databaseName[i] == 0) {
            count = i;
            break;
          }
        }
        return Encoding.GetEncoding(CodePage).GetString(databaseName, 0, count);
      }
      set {
        if (value.Length <= 32) {
          databaseName = Encoding.GetEncoding(CodePage).GetBytes(value);
        }
        else {
          throw new InvalidOperationException("Database Name Exceeds 32 Charactors");
        }
      }
    }

    public string DbType {
      get {
        return Encoding.GetEncoding(CodePage).GetString(dbType);
      }
      set {
        if (value.Length <= 32)
        {
          dbType = Encoding.GetEncoding(CodePage).GetBytes(value);
        }
        else
        {
          throw new InvalidOperationException("Database Name Exceeds 32 Charactors");
        }
      }
    }





    /// <summary>
    /// 32 name bytes, two 2-byte fields, ten 4-byte fields and the final 2-byte count add up to 78.
    /// </summary>
    public int SizeOfStructure { get { return 32 + 2 + 2 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 2; } }

    public void Reset() {
      // Allocated as 32 zero bytes, which Read copies into and which the getter reads as an empty
      // name.
      databaseName = new byte[32];
      fileAttributes = 0x0008;
      version = 0x0000;
      var sinceEpoch = DateTime.Now - Epoch;
      creationDate = (UInt32)sinceEpoch.TotalSeconds;
      modificationDate = (UInt32)sinceEpoch.TotalSeconds;
      lastBackupDate = (UInt32)sinceEpoch.TotalSeconds;
      modification = 0x00000000;
      appInfoID = 0x00000000;
      sortInfoID = 0x00000000;
      dbType = new byte[] { 100, 97, 116, 97 };
      creatorID = new byte[] { 85, 78, 75, 78 };
      uniqueID = 0;
      nextRecordID = 0;
      numRecords = 0;
    }

    /// <summary>
    /// Returns false without changing any field if fewer than 78 bytes remain, though the stream
    /// has already advanced past what ReadBytes returned.
    /// </summary>
    internal bool Read(BinaryReader br) {

      int size = SizeOfStructure;
      byte[] buf = br.ReadBytes(size);
      if (buf.Length < size) {
        return false;
      }
      int idx = 0;
      // idx is passed by reference through each helper in header order, so the order of these
      // calls sets the layout.
      Utils.Copy(buf, databaseName, ref idx, 32);
      fileAttributes = Utils.ConvertBigEndianUInt16(buf, ref idx);
      version = Utils.ConvertBigEndianUInt16(buf, ref idx);
      creationDate = Utils.ConvertBigEndianUInt32(buf, ref idx);
      modificationDate = Utils.ConvertBigEndianUInt32(buf, ref idx);
      lastBackupDate = Utils.ConvertBigEndianUInt32(buf, ref idx);
      modification = Utils.ConvertBigEndianUInt32(buf, ref idx);
      appInfoID = Utils.ConvertBigEndianUInt32(buf, ref idx);
      sortInfoID = Utils.ConvertBigEndianUInt32(buf, ref idx);
      Utils.Copy(buf, dbType, ref idx, 4);
      Utils.Copy(buf, creatorID, ref idx, 4);
      uniqueID = Utils.ConvertBigEndianUInt32(buf, ref idx);
      nextRecordID = Utils.ConvertBigEndianUInt32(buf, ref idx);
      numRecords = Utils.ConvertBigEndianUInt16(buf, ref idx);
      return true;
    }
  }

}
