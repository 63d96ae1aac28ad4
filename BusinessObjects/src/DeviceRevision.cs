/*
 * Holds a controller's firmware revisions and the range of binary schemas it supports, stored as
 * one fixed 8-byte record. FromByteBuf and ToByteBuf use the same byte order: base major, base
 * minor, display major, display minor, schema minimum, schema maximum and two reserved bytes. Each
 * method advances the caller's offset past the record.
 */
#region Using directives

using System;
using System.Diagnostics;
using BusinessObjects;
using AppUtilities;

#endregion

namespace BusinessObjects
{
    /// <summary>
    /// This structure holds the current status of the controller.
    /// </summary>
    public struct DeviceRevision
    {
        /// <summary>
        /// The closing asserts check that offset advanced by exactly this many bytes, one per field
        /// below.
        /// </summary>
        private const int BinaryRecordLength = 8;
        public byte BaseFwMajorRev;
        public byte BaseFwMinorRev;
        public byte DisplayFwMajorRev;
        public byte DisplayFwMinorRev;
        public byte SchemaMinimum;
        public byte SchemaMaximum;
        /// <summary>
        /// Reserved bytes are kept so that ToByteBuf writes back what FromByteBuf read.
        /// </summary>
        private byte _reserved0;
        private byte _reserved1;

        public void FromByteBuf(Byte[] buf, ref int offset)
        {
            Debug.Assert(buf.Length >= (offset + BinaryRecordLength), "buf.Length >= (offset + BinaryRecordLength)");

            // Save initial offset in buffer for debug.
            int startOffset = offset;

            BaseFwMajorRev = buf[offset++];
            BaseFwMinorRev = buf[offset++];
            DisplayFwMajorRev = buf[offset++];
            DisplayFwMinorRev = buf[offset++];
            SchemaMinimum = buf[offset++];
            SchemaMaximum = buf[offset++];
            _reserved0 = buf[offset++];
            _reserved1 = buf[offset++];

            // When both schema bytes are zero, only the default schema is assumed. For example, 00
            // 00 in bytes 4-5 gives both bounds the value Project.DefaultBinarySchema.
            if (SchemaMinimum == 0x00 && SchemaMaximum == 0x00)
            {
                SchemaMinimum = Project.DefaultBinarySchema;
                SchemaMaximum = Project.DefaultBinarySchema;
            }

            Debug.Assert(offset - startOffset == BinaryRecordLength, "offset - startOffset == BinaryRecordLength");
        }

        /// <summary>
        /// If FromByteBuf replaced a zero schema range, that default is written here, not zero.
        /// </summary>
        public void ToByteBuf(Byte[] buf, ref int offset)
        {
            Debug.Assert(buf.Length >= offset + BinaryRecordLength, "buf.Length >= offset + BinaryRecordLength");

            // Save initial offset in buffer for debug.
            int startOffset = offset;

            buf[offset++] = BaseFwMajorRev;
            buf[offset++] = BaseFwMinorRev;
            buf[offset++] = DisplayFwMajorRev;
            buf[offset++] = DisplayFwMinorRev;
            buf[offset++] = SchemaMinimum;
            buf[offset++] = SchemaMaximum;
            buf[offset++] = _reserved0;
            buf[offset++] = _reserved1;

            Debug.Assert(offset - startOffset == BinaryRecordLength, "offset - startOffset == BinaryRecordLength");
        }
    }
}
