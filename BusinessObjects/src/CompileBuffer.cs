/*
 * Holds a compiled project image as an append-only byte list with a forward-moving read cursor,
 * and records the index at which each named section starts. Writers append bytes and call
 * SetSectionStart as each section begins. Readers use SeekSection or SetReadIndex, then GetByte,
 * GetUInt16 and PeekByte, which all work at ReadIndex. The section table drives comparison of two
 * images, per-section CRC16 checks and the flowchart dump, while CalculateCRC32 and CalculateMD5
 * summarise the whole buffer into CRC32 and Hash. The class derives from List<byte>, but its
 * indexer, Count, Add and enumerator are redeclared here to work on the private _byteBuffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using AppUtilities;

namespace BusinessObjects
{
    public class CompileBuffer : List<byte>
    {
        public enum Sections
        {
            ProjectInfo,
            InitialData,
            RetentiveMasks,
            DataItemPresets,
            Flowcharts,
            Messages,
            ModuleConfigData
        };

        // A byte (can) indicate many things
        private List<byte> _byteBuffer;
        /// <summary>
        /// Maps each section to the index of its first byte. A section can be set only once until
        /// ClearSections or Clear empties the map, and SortedList keeps the entries in enum order.
        /// </summary>
        private SortedList<Sections, int> _SectionStarts; 

        // Properties
        public List<byte> ByteBuffer
        {
            [DebuggerStepThrough]
            get
            {
                return _byteBuffer;
            }
            set
            {
                _byteBuffer = value;
            }
        }

        public int BlockCount { get; set; }

        public int MsgFieldCount { get; set; }

        public UInt32 CRC32 { get; private set; }

        public MD5Hash Hash { get; private set; }

        public bool CompileOK { get; set; }

        public int CompileSchema { get; set; }

        public CompileBuffer()
        {
            // 4000 is only the initial capacity of _byteBuffer; the list grows as bytes are
            // appended.
            CommonCtor(4000);
        }

        public CompileBuffer(int capacity)
        {
            CommonCtor(capacity);
        }

        // Standard simple list case or the extended version
        // that allows you to set the starting capacity
        private void CommonCtor(int capacity)
        {
            // Every read method depends on ReadIndex starting at 0 and on the section map existing
            // before the first SetSectionStart.
            _byteBuffer = new List<byte>(capacity);
            ReadIndex = 0;
            _SectionStarts = new SortedList<Sections, int>();
        }


        public override string ToString()
        {
            return string.Format("Count={0}, ReadIndex={1}, #BLKs={2}, &MGSs={3}",
                Count, ReadIndex, BlockCount, MsgFieldCount);
        }


        #region Synthesis of IList (see C# 3.0 In A Nutshell p.179)

        // Base List Class Implementation
        // Allows the use of foreach etc.
        public byte this[int index]
        {
            [DebuggerStepThrough]
            get
            {
                return _byteBuffer[index];
            }
            set
            {
                _byteBuffer[index] = value;
            }
        }

        // Base List Class Implementation
        public int Count
        {
            [DebuggerStepThrough]
            get
            {
                return _byteBuffer.Count;
            }
        }

        // Base List Class Implementation
        public void Clear()
        {
            // Resets the content, the section table and the status fields; BlockCount and
            // ReadIndex are not touched here.
            _byteBuffer.Clear();
            CompileSchema = 0;
            CompileOK = false;
            MsgFieldCount = 0;
            _SectionStarts.Clear();
        }

        // Only appending bytes to the end is permitted
        public void Add(byte byteValue)
        {
            _byteBuffer.Add(byteValue);
        }

        // Only appending bytes to the end is permitted
        public void AddRange(byte[] buffer)
        {
            // Appends byte by byte in array order, so the result equals appending the whole array.
            foreach (byte t in buffer)
            {
                _byteBuffer.Add(t);
            }
        }

        // Only appending bytes to the end is permitted
        public void AddRange(List<byte> byteList)
        {
            _byteBuffer.AddRange(byteList);
        }

        // Only appending bytes to the end is permitted
        public void AddRange(CompileBuffer compileBuffer)
        {
            // Only the other buffer's bytes are appended; its section starts, read index and
            // status fields are not carried over.
            _byteBuffer.AddRange(compileBuffer._byteBuffer);
        }

        // For logging purposes
        public void WriteToLogFile(string fileName)
        {
            // Replaces any existing file with the raw bytes. Every exception is caught and
            // discarded, so a failed write leaves no file or a partial one and the caller is not
            // told.
            FileInfo fi = new FileInfo(fileName);
            try
            {
                fi.Delete();
                using (BinaryWriter bw = new BinaryWriter(fi.OpenWrite()))
                {
                    // foreach binds to this class's GetEnumerator, so it walks _byteBuffer and
                    // casts each item back to byte.
                    foreach (byte b in this) bw.Write(b);
                }
            }
            catch (Exception)
            {
            }
        }

        // For debug purposes
        public void ReadFromLogFile(string fileName)
        {
            // Clear runs first, so the file's bytes replace the content and the section table is
            // emptied. The loop reads one byte at a time until Read returns 0 at end of file, and
            // unlike WriteToLogFile, I/O errors propagate.
            Clear();
            FileInfo fi = new FileInfo(fileName);
            using (BinaryReader br = new BinaryReader(fi.OpenRead()))
            {
                byte[] b = new byte[1];
                var n = br.Read(b, 0, 1);
                while (n != 0)
                {
                    Add(b[0]);
                    n = br.Read(b, 0, 1);
                }
            }
        }

        #endregion


        #region Read Subset of IList - byte reads allowed only
        // ReSharper disable UnusedMember.Global
        // ReSharper disable FieldCanBeMadeReadOnly.Local

        // Read-only index into the buffer - we only allow
        // Get, Set affects an internal member
        public int ReadIndex { get; private set; }

        public void ResetReadIndex()
        {
            ReadIndex = 0;
        }

        public void SetReadIndex(int newIndex)
        {
            // Clamps only the upper end: any value above Count becomes Count, the end of the data.
            // Negative values are stored unchanged.
            ReadIndex = (newIndex > Count)? Count: newIndex;
        }

        public void ClearSections() { _SectionStarts.Clear(); }

        /// <summary>
        /// Throws on a duplicate section; index is stored as given and is not checked against
        /// Count.
        /// </summary>
        public void SetSectionStart(int index, Sections section)
        {
            if (_SectionStarts.ContainsKey(section))
                throw new Exception("CompileBuffer.SetSectionStart: Section has already been set.");

            _SectionStarts.Add(section, index);
        }

        public int GetSectionStart(Sections section)
        {
            if (!_SectionStarts.ContainsKey(section))
                throw new Exception("CompileBuffer.GetSectionStart: Requested setion was never set.");

            return _SectionStarts[section];
        }

        /// <summary>
        /// Unlike GetSectionStart, this returns false instead of throwing when the section is
        /// absent, and it leaves ReadIndex unchanged in that case.
        /// </summary>
        public bool SeekSection(Sections section)
        {
            if (!_SectionStarts.ContainsKey(section)) return false;

            ReadIndex = _SectionStarts[section];

            return true;
        }

        /// <summary>
        /// The first five sections must exist in fromBuf. Otherwise GetSectionStart throws part-way
        /// through, and this buffer keeps only the entries copied up to that point.
        /// </summary>
        public void CopySectionStarts(CompileBuffer fromBuf)
        {
            _SectionStarts.Clear();

            // Messages and ModuleConfigData are copied only when the source buffer has them set.
            SetSectionStart(fromBuf.GetSectionStart(Sections.ProjectInfo), Sections.ProjectInfo);
            SetSectionStart(fromBuf.GetSectionStart(Sections.InitialData), Sections.InitialData);
            SetSectionStart(fromBuf.GetSectionStart(Sections.RetentiveMasks), Sections.RetentiveMasks);
            SetSectionStart(fromBuf.GetSectionStart(Sections.DataItemPresets), Sections.DataItemPresets);
            SetSectionStart(fromBuf.GetSectionStart(Sections.Flowcharts), Sections.Flowcharts);
            if (fromBuf._SectionStarts.ContainsKey(Sections.Messages))
                SetSectionStart(fromBuf.GetSectionStart(Sections.Messages), Sections.Messages);
            if (fromBuf._SectionStarts.ContainsKey(Sections.ModuleConfigData))
                SetSectionStart(fromBuf.GetSectionStart(Sections.ModuleConfigData), Sections.ModuleConfigData);
        }

        // Case 54251 - Don't compare the binary schema byte
        // or the Outboard ethernet module configuration
        public bool ProjectMatchTest(CompileBuffer matchBuf)
        {
            // Both buffers must have ModuleConfigData set, or GetSectionStart throws. Equal starts
            // imply equal prefix lengths, so the loop can compare index by index through
            // ByteBuffer; the read indexes are only reset to 0 and stay there.
            const int originalOutboardTypeEthernetByte = 71; // 54251

            bool isEthernet = false;
 
            // DO the module configuration bytes match?
            if (this.GetSectionStart(Sections.ModuleConfigData) !=
                matchBuf.GetSectionStart(Sections.ModuleConfigData)) return false;
            
            // Set readers at start and walk down both buffers checking for matching values
            SetReadIndex(0);
            matchBuf.SetReadIndex(0);

            // Covers every byte before ModuleConfigData, which includes all earlier sections.
            for (var index = 0; index < GetSectionStart(Sections.ModuleConfigData); index++)
            {
                // 54251 Exclude the binary schema byte from the comparison
                if (index == 63)
                {
                    // do nothing
                }
                else
                {
                    // 54251 Capture the Ethernet option byte from the first buffer
                    // then use that to exclude the bytes describing the Ethernet config c2001e
                    // 54251 If compiled on Ethernet exclude comparison of the Ethernet specific configuration
                    if (index == originalOutboardTypeEthernetByte) isEthernet = (ByteBuffer[index] & 0x0C) != 0;
                    // isEthernet is taken from this buffer's byte 71 alone, tested with mask 0x0C,
                    // so 0x04 enables the skips and 0x03 does not. Because the flag is set at
                    // index 71, it only affects later indexes, 73 to 84 and 118 to 119.
                    if (isEthernet && ((index >= 73 && index <= 84) || (index >= 118 && index <= 119))) continue;

                    // 54251 Not on Ethernet or a config byte we're supposed to test anyway
                    if (ByteBuffer[index] != matchBuf.ByteBuffer[index]) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares one section byte by byte, with both readers starting at this buffer's start
        /// index for it. The length runs to the next section's start in this buffer, or to Count
        /// for ModuleConfigData, and a missing next section throws from GetSectionStart. The method
        /// returns false if this buffer lacks the section or matchBuf is too short.
        /// </summary>
        public bool SectionMatchTest(CompileBuffer matchBuf, byte binarySchema, Sections section)
        {
            if (!SeekSection(section)) return false;

            // The match buffer is read from the same absolute index, so both buffers must place
            // the section at the same start for the comparison to mean anything.
            matchBuf.SetReadIndex(ReadIndex);
            int sectionByteCount = 0;
            switch (section)
            {
                case Sections.ProjectInfo:
                    sectionByteCount = GetSectionStart(Sections.InitialData) - ReadIndex;
                    break;
                case Sections.InitialData:
                    sectionByteCount = GetSectionStart(Sections.RetentiveMasks) - ReadIndex;
                    break;
                case Sections.RetentiveMasks:
                    sectionByteCount = GetSectionStart(Sections.DataItemPresets) - ReadIndex;
                    break;
                case Sections.DataItemPresets:
                    sectionByteCount = GetSectionStart(Sections.Flowcharts) - ReadIndex;
                    break;
                case Sections.Flowcharts:
                    sectionByteCount = GetSectionStart(Sections.Messages) - ReadIndex;
                    break;
                case Sections.Messages:
                    sectionByteCount = GetSectionStart(Sections.ModuleConfigData) - ReadIndex;
                    break;
                case Sections.ModuleConfigData:
                    sectionByteCount = Count - ReadIndex;
                    break;
                default:
                    return false;
            }

            // Prevents matchBuf.GetByte from running past its end during the loop.
            if (ReadIndex + sectionByteCount > matchBuf.Count)
                return false;

            for (int i = 0; i < sectionByteCount; i++)
            {
                // Case 54251 allowance for Schema 2 differences from update to schema 3
                // Skip the schema bytes
                switch (binarySchema)
                {
                    // A skipped byte still counts toward sectionByteCount and advances both
                    // readers by one, so they stay aligned. The position tested is
                    // matchBuf.ReadIndex, which equals this buffer's index because both move
                    // together.
                    case 2:
                        if (section == Sections.ProjectInfo && matchBuf.ReadIndex == 30)
                        {
                            GetByte();
                            matchBuf.GetByte();
                            continue;
                        }
                        break;
                    case 3:
                        if (section == Sections.ProjectInfo && matchBuf.ReadIndex == 63)
                        {
                            GetByte();
                            matchBuf.GetByte();
                            continue;
                        }
                        break;
                }

                // An early false leaves both ReadIndex values in the middle of the section.
                if (GetByte() != matchBuf.GetByte()) return false;
            }

            return true;
        }

        #endregion


        #region CRC

        /// <summary>
        /// Sixteen-entry lookup table indexed by a 4-bit value. CalculateCRC32 feeds each byte
        /// through it as two nibbles, low nibble first.
        /// </summary>
        private static readonly uint[] crc2Table = new uint[16] {
            0x4DBDF21C, 0x500AE278, 0x76D3D2D4, 0x6B64C2B0, 0x3B61B38C, 0x26D6A3E8, 0x000F9344, 0x1DB88320,
            0xA005713C, 0xBDB26158, 0x9B6B51F4, 0x86DC4190, 0xD6D930AC, 0xCB6E20C8, 0xEDB71064, 0xF0000000};

        #region Buffer Access
        public byte GetByte()
        {
            // Returns the byte at ReadIndex and then advances it; reading at Count throws from the
            // list indexer.
            return this[ReadIndex++];
        }

        // Not efficient - relies on this class's bytes being
        // stored in a little-endian byte order
        public ushort GetUInt16()
        {
            // Operands are evaluated left to right, so the first byte read is the low byte. Bytes
            // 0x34 then 0x12 give 0x1234, and ReadIndex moves by 2.
            return (ushort)(this[ReadIndex++] + (this[ReadIndex++] << 8));
        }

        // Read the next byte without incrementing ReadIndex
        public byte PeekByte()
        {
            return this[ReadIndex];
        }
        #endregion


        #region CRC Calculations
        /// <summary>
        /// Reflected CRC-16 with initial value 0xFFFF and polynomial 0xA001 over the half-open
        /// range [startIndex, endIndex). startIndex is a value parameter, so the caller's variable
        /// is not advanced, and an empty range returns 0xFFFF.
        /// </summary>
        public ushort ComputeCRC(int startIndex, int endIndex)
        {
            ushort CRC = 0xffff;
            while (startIndex < endIndex)
            {
                CRC ^= this[startIndex++];
                for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                    CRC = (CRC & 0x0001) == 0x0001 ? (ushort)((CRC >> 1) ^ 0xa001) : (ushort)(CRC >> 1);
            }
            return CRC;
        }

        public ushort ComputeCRC(int startIndex)
        {
            return ComputeCRC(startIndex, Count);
        }

        /// <summary>
        /// The low byte goes first. Because of that order, ComputeCRC over the data plus these two
        /// bytes yields 0, which both IsCRCValid overloads test for.
        /// </summary>
        public void AddCRC(int startIndex)
        {
            ushort crc = ComputeCRC(startIndex);
            Add((byte)(crc & 0xff));
            Add((byte)((crc >> 8) & 0xff));
        }

        /// <summary>
        /// Expects ReadIndex to sit just before the stored two-byte CRC. It steps over those bytes,
        /// checks from startIndex through them, and leaves ReadIndex after the CRC.
        /// </summary>
        public bool IsCRCValid(int startIndex)
        {
            ReadIndex += 2;
            ushort crc = ComputeCRC(startIndex, ReadIndex);
            return (crc == 0);
        }

        /// <summary>
        /// Assumes the section's last two bytes hold its CRC as AddCRC writes it. ModuleConfigData
        /// has no case, so endIndex stays 0 and the result is false; Messages runs to the end of
        /// the buffer.
        /// </summary>
        public bool IsCRCValid(Sections section)
        {
            System.Diagnostics.Debug.Assert(section != Sections.Flowcharts, "section != Sections.Flowcharts");
            int startIndex = GetSectionStart(section);
            int endIndex = 0;
            
            switch (section)
            {
                case Sections.ProjectInfo:
                    endIndex = GetSectionStart(Sections.InitialData);
                    break;
                case Sections.InitialData:
                    endIndex = GetSectionStart(Sections.RetentiveMasks);
                    break;
                case Sections.RetentiveMasks:
                    endIndex = GetSectionStart(Sections.DataItemPresets);
                    break;
                case Sections.DataItemPresets:
                    endIndex = GetSectionStart(Sections.Flowcharts);
                    break;
                case Sections.Messages:
                    endIndex = Count;
                    break;
            }
            // An endIndex of 0 also covers sections without a case, and an empty or inverted range
            // cannot carry a CRC.
            if (endIndex == 0 || endIndex <= startIndex) return false;

            ushort crc = ComputeCRC(startIndex, endIndex);
            return (crc == 0);
        }

        /// <summary>
        /// Nibble-wise table CRC starting from 0 with no final inversion, taking each byte's low
        /// nibble and then its high nibble. The result is stored in CRC32 rather than returned, and
        /// the buffer is not modified.
        /// </summary>
        public void CalculateCRC32()
        {
            UInt32 reg = 0;
            for (int i = 0; i < Count; i++)
            {
                reg = reg >> 4 ^ crc2Table[((ulong) reg ^ this[i]) & 0x0f];
                reg = reg >> 4 ^ crc2Table[((ulong) reg ^ ((ulong) this[i] >> 4)) & 0x0f];
            }
            var index = Count;
            // Count 10 runs this loop twice, so the checksum covers 12 bytes, including two
            // virtual zero bytes (four zero nibbles), without appending anything.
            while ((index % 4) != 0)
            {
                // In the case that the byte buffer is nor multiple of 4, zeros are applied at the end of it, until it become multiple of 4
                reg = reg >> 4 ^ crc2Table[(reg ^ (ulong) 0) & 0x0f];
                reg = reg >> 4 ^ crc2Table[(reg ^ (ulong) 0) & 0x0f];
                index++;
            }

            CRC32 = reg;
        }
        #endregion
        #endregion

        #region Hash MD5

        /// <summary>
        /// For example, Count 10 gets 2 zero bytes appended, all 12 bytes are hashed, and the 2
        /// bytes are then removed, so content and Count end as they started. The stored Hash
        /// therefore reflects the padded length, and the padded copy exists only in the array
        /// passed to ComputeHash.
        /// </summary>
        public void CalculateMD5()
        {
            // Hard to avoid this copy since the md5 class needs an array
            // Insert buffer padding to make the block count an integral 32-bit number
            var padByteCount = (Count%4 == 0) ? 0 : 4 - (Count%4);
            for (var padIndex = 0; padIndex < padByteCount; padIndex++) Add(0);
            var md5Alg = new MD5CryptoServiceProvider();

            // Calculate the MD5
            byte[] digest = md5Alg.ComputeHash(_byteBuffer.ToArray(), 0, Count);
            // The digest is 16 bytes, which is exactly what the MD5Hash list constructor copies.
            Hash = new MD5Hash(digest);

            // Remove the buffer padding
            for (var padIndex = 0; padIndex < padByteCount; padIndex++) _byteBuffer.RemoveAt(Count-1);
        }

        #endregion

        // Base List Class Implementation
        public System.Collections.IEnumerator GetEnumerator()
        {
            return _byteBuffer.GetEnumerator();
        }


        #region Converting Binary to Pseudocode:

        /// <summary>
        /// Writes a text listing of the Flowcharts section. Each line is prefixed with the hex
        /// buffer offset and, inside a flowchart, the offset from that flowchart's start. Reading
        /// uses ReadIndex, so the cursor ends where the dump stops. The schema comes from byte 0:
        /// schemas 3 and 10 to 13 are decoded, and any other value yields zero flowcharts.
        /// </summary>
        public void DumpFlowcharts(string dumpFile)
        {
            // An empty name falls back to a fixed default file in the root of drive C.
            if (dumpFile == string.Empty) dumpFile = @"c:\fcdump.txt";
            FileInfo outputFinfo = new FileInfo(dumpFile);
            outputFinfo.Delete();
            int schemaVersion = _byteBuffer[0];
            using (System.IO.StreamWriter output = new StreamWriter(outputFinfo.OpenWrite()))
            {
                SeekSection(Sections.Flowcharts);
                output.Write(string.Format("{0,5:x4}  ", ReadIndex));

                // # of Flowcharts
                ushort numberFlowcharts = 0;
                switch (schemaVersion)
                {
                    case 3:
                        // Schema 3 takes the count from absolute byte 32 without moving ReadIndex,
                        // while schemas 10 to 13 read a two-byte count at the section start.
                        numberFlowcharts = _byteBuffer[32];
                        break;
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                        numberFlowcharts = GetUInt16();
                        break;
                }
                output.WriteLine(string.Format("Number of Flowcharts: {0}", numberFlowcharts));
                output.WriteLine(string.Empty);

                // Each flowchart
                for (int ifc = 0; ifc < numberFlowcharts; ifc++)
                {
                    // Captured before any field is read, so the first relative offset printed for
                    // each flowchart is 0.
                    int fcStartInx = ReadIndex;
                    output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                    // FC Length
                    ushort fcLength = 0;
                    // Schema 3 has no length field, so its listing shows a length of 0 and
                    // consumes no bytes here.
                    switch (schemaVersion)
                    {
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            fcLength = GetUInt16();
                            break;
                    }
                    output.WriteLine(string.Format("   FC Length: {0} ", fcLength));
                    output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                    // Flowchart name
                    byte[] fcLabelBuffer = null;
                    switch (schemaVersion)
                    {
                        case 3:
                            fcLabelBuffer = new byte[12];
                            for (int i = 0; i < fcLabelBuffer.Length; i++)
                                fcLabelBuffer[i] = GetByte();
                            break;
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            fcLabelBuffer = new byte[30];
                            for (int i = 0; i < fcLabelBuffer.Length; i++)
                                fcLabelBuffer[i] = GetByte();
                            break;
                    }
                    System.Text.ASCIIEncoding encoder = new System.Text.ASCIIEncoding();
                    // TrimEnd with an empty array removes trailing white space; the label is the
                    // fixed 12 or 30 bytes read above.
                    string fcName = encoder.GetString(fcLabelBuffer).TrimEnd(new char[0]);
                    output.WriteLine(string.Format("   FC Name:   {0}", fcName));
                    output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                    // FC ID #
                    ushort fcId = 0;
                    switch (schemaVersion)
                    {
                        case 3:
                            fcId = GetByte();
                            break;
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            fcId = GetUInt16();
                            break;
                    }
                    output.WriteLine(string.Format("   FC ID:     {0} ", fcId));
                    output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                    // Version number
                    byte fcVersion = GetByte();
                    output.WriteLine(string.Format("   FC Ver.:   {0} ", fcVersion));
                    output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                    // Number of blocks (not counting stops)
                    ushort numberBlocks = 0;
                    switch (schemaVersion)
                    {
                        case 3:
                            numberBlocks = GetByte();
                            break;
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            numberBlocks = GetUInt16();
                            break;
                    }
                    output.WriteLine(string.Format("   FC # Blks: {0} ", numberBlocks));

                    // Block data
                    for (int i = 0; i < numberBlocks; i++)
                    {
                        output.WriteLine(string.Format("                Block #: {0} ", i));
                        output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                        // Coordinates
                        byte col = GetByte();
                        byte row = GetByte();
                        // A row value above 15 carries the No-at-bottom marker in its upper bits,
                        // and masking with 0x0F keeps rows 0 to 15. For example, 0x13 becomes row
                        // 3 with the marker set.
                        bool isNoAtBottom = row > 15;
                        row &= 0x0f;
                        if (isNoAtBottom) 
                            output.WriteLine(string.Format("       Cell:   {0} {1}  {2} No @ Bottom ", 
                                col, row, new BlockAddress(col, row)));
                        else
                            output.WriteLine(string.Format("       Cell:   {0} {1}  {2}", col, row, new BlockAddress(col, row)));
                        output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                        // Block length
                        byte len = GetByte();
                        output.WriteLine(string.Format("       Length: {0}", len));
                        int blockDataLength = len - 2; // We've read the length and this byte

                        // Decided on based on block ID token
                        BlockTypes currentBlockType = GetBlockTypeFromToken(i, row, PeekByte());
                        // An unrecognised token ends the whole dump at once, and the using block
                        // still closes the file. PeekByte leaves the token unread, so it is
                        // printed as the first data byte.
                        if (currentBlockType == BlockTypes.Default) return;
                        if ((currentBlockType == BlockTypes.Decision) ||
                            (currentBlockType == BlockTypes.DecisionC))
                        {
                            // With this reduction, both kinds consume len bytes after the length
                            // byte. For example, len 8 gives 6 data bytes plus a 2-byte out link,
                            // or for a decision, 4 data bytes plus 4 link bytes.
                            blockDataLength -= 2;
                        }

                        // Block data
                        output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));
                        output.Write(string.Format("       Data:   ", len));
                        for (int j = 0; j < blockDataLength; j++)
                            output.Write(string.Format("{0,02:x2} ", GetByte()));
                        output.WriteLine("  (" + currentBlockType + ")");

                        // Decision blocks output has 2 links
                        output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));
                        if ((currentBlockType == BlockTypes.Decision) ||
                            (currentBlockType == BlockTypes.DecisionC))
                        {
                            // Yes Link
                            output.Write(string.Format("       Yes:    ", len));
                            output.Write(string.Format("{0,02:x2} ", GetByte()));
                            output.WriteLine(string.Format("{0,02:x2} ", GetByte()));
                            output.Write(string.Format("{0,5:x4} {1,4:x3}  ", ReadIndex, ReadIndex - fcStartInx));

                            // No Link
                            output.Write(string.Format("       No:     ", len));
                            output.Write(string.Format("{0,02:x2} ", GetByte()));
                            output.WriteLine(string.Format("{0,02:x2} ", GetByte()));
                        }
                        else
                        {
                            output.Write(string.Format("       Out:    ", len));
                            output.Write(string.Format("{0,02:x2} ", GetByte()));
                            output.WriteLine(string.Format("{0,02:x2} ", GetByte()));
                        }
                    }

                    // Stop
                    ushort stopOwnerId = GetUInt16();

                    output.WriteLine(string.Empty);
                }
            }
        }

        /// <summary>
        /// The first block of every flowchart is classed as Enable whatever its token. For 0x40 to
        /// 0x5F, the second argument picks Return when it is 5; DumpFlowcharts passes the masked
        /// row there. Tokens outside the listed ranges give Default, which stops the dump.
        /// </summary>
        private static BlockTypes GetBlockTypeFromToken(int blockIndex, int col, byte blockToken)
        {
            if (blockIndex == 0) return BlockTypes.Enable;
            if (blockToken >= 0x40 && blockToken <= 0x5F) return (col == 5) ? BlockTypes.Return : BlockTypes.Control;
            if (blockToken >= 0x70 && blockToken <= 0x75) return BlockTypes.Decision;
            if (blockToken == 0x78) return BlockTypes.Move;
            if (blockToken == 0x7A) return BlockTypes.Call;
            if (blockToken >= 0x7C && blockToken <= 0x7E) return BlockTypes.Wait;
            if (blockToken >= 0x80 && blockToken <= 0xFF) return BlockTypes.DecisionC;
            return BlockTypes.Default;
        }


        #endregion


    }
}
