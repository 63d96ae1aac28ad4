/*
 * Packs boolean flags into a byte list, eight per byte, with bit 0 of each byte holding the lowest
 * index. SingleType buffers are filled at construction with zeros, with a slice of an array, or
 * with bytes read from a CompileBuffer, and they are addressed by a plain index at offset 0. The
 * RetentiveFlags constructor lays out one region per data item type, sized from
 * Cmplr.MaxDataItems. The typed SetBit, ClearBit and GetBit overloads resolve the region for the
 * type and check the index before the shared offset-based BitOp turns the index into a byte
 * position and a mask.
 */
using System;
using System.Collections.Generic;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// A byte array subclass. Instead of individual bytes containing 8-bit values,
    /// each bit represents a single flag. Eight bits fit in each byte.
    /// There are two modes: SingleFlagType mode, in which all flags in the buffer
    /// are of the same type (ie. all Outputs or all Flags or ...) and RetentiveFlags
    /// mode in which all retentive flag types are intermixed in the buffer.
    /// Byte order:
    /// RetentiveFlags mode: Outputs, Aout Flags, Flag, Timer Masks, Counter Masks, Registers Masks.
    /// </summary>
    public class BitBuffer : List<byte>
    {
        /// <summary>
        /// Byte offsets of each type's region inside a RetentiveFlags buffer, plus its total size.
        /// They are static, so every instance shares them, and each RetentiveFlags construction
        /// recomputes them from Cmplr.MaxDataItems.
        /// </summary>
        static int _outputOffset;
        static int _aOutOffset;
        static int _flagOffset;
        static int _tmrCntrOffset;
        static int _registerOffset;
        static int _bufSize;

        // Bit masks for each of the eight bits in a byte

        static readonly byte[] Mask = new byte[8] { 0x01, 0x02, 0x04, 0x08,
            0x10, 0x20, 0x40, 0x80 };

        /// <summary>
        /// The mode fixes which overloads are valid: SingleType takes a bare index, while
        /// RetentiveFlags needs a data item type too. Each public accessor asserts the mode it
        /// expects, and that check exists only in debug builds.
        /// </summary>
        public enum Mode { SingleType, RetentiveFlags };
        private readonly Mode _Mode;
        /// <summary>
        /// base(size) sets Capacity to size, which bounds the fill loop, so the buffer holds
        /// exactly size zero bytes, that is 8*size cleared flags.
        /// </summary>
        public BitBuffer(int size) : base(size)
        {
            _Mode = Mode.SingleType;
            for (int i = 0; i < Capacity; i++) Add(0x00);
        }

        /// <summary>
        /// Copies buf[offset] through buf[offset+size-1]; if that range runs past the end of buf,
        /// the array access throws part-way through.
        /// </summary>
        public BitBuffer(byte[] buf, int offset, int size) : base(size)
        {
            _Mode = Mode.SingleType;
            for (int i = 0; i < Capacity; i++) Add(buf[offset + i]);
        }

        /// <summary>
        /// Pulls size bytes through compileBuffer.GetByte, starting at its current ReadIndex and
        /// advancing it by size, so the caller must position that reader first.
        /// </summary>
        public BitBuffer(CompileBuffer compileBuffer, int size) : base(size)
        {
            _Mode = Mode.SingleType;
            for (int i = 0; i < Capacity; i++) Add(compileBuffer.GetByte());
        }

        // Constructor: multiple buffer flags stored together
        public BitBuffer(Mode mode)
        {
            System.Diagnostics.Debug.Assert(mode == Mode.RetentiveFlags,
                "mode == BitBufferMode.RetentiveFlags");

            // With the assert compiled out, any other mode returns here and leaves an empty buffer
            // whose readonly _Mode keeps its default, SingleType.
            if (mode != Mode.RetentiveFlags) return;
            // Buffer offsets in the order dictated by the SVR
            _outputOffset = 0;
            // Each region starts after the previous type's maximum count divided by 8. For
            // example, 64 outputs and 32 analog outputs put _aOutOffset at 8 and _flagOffset at
            // 12.
            _aOutOffset = _outputOffset + Cmplr.MaxDataItems[DITypes.DIOUTPUT]/8;
            _flagOffset = _aOutOffset + Cmplr.MaxDataItems[DITypes.DIAOUTPUT]/8;
            _tmrCntrOffset = _flagOffset + Cmplr.MaxDataItems[DITypes.DIFLAG]/8;
            _registerOffset = _tmrCntrOffset + Cmplr.MaxDataItems[DITypes.DITMRCNTR]/8;
            _bufSize = _registerOffset + Cmplr.MaxDataItems[DITypes.DIREGISTER]/8;
            // Capacity is set before the fill loop so that the loop adds exactly _bufSize zero
            // bytes.
            Capacity = _bufSize;

            _Mode = Mode.RetentiveFlags;
            for (int i = 0; i < Capacity; i++) Add(0x00);
        }

        private enum OpType { Set, Clear, Get };

        public void SetBit(int index)
        {
            System.Diagnostics.Debug.Assert(_Mode == Mode.SingleType,
                "Project.BitBuffer: Invalid MultiType operation on SingleType buffer!");
            BitOp(OpType.Set, 0, index);
        }

        public void ClearBit(int index)
        {
            System.Diagnostics.Debug.Assert(_Mode == Mode.SingleType,
                "Project.BitBuffer: Invalid MultiType operation on SingleType buffer!");
            BitOp(OpType.Clear, 0, index);
        }

        public bool GetBit(int index)
        {
            System.Diagnostics.Debug.Assert(_Mode == Mode.SingleType,
                "Project.BitBuffer: Invalid MultiType operation on SingleType buffer!");
            return BitOp(OpType.Get, 0, index);
        }

        /// <summary>
        /// The index is relative to the start of the type's region. For example, flag 10 with
        /// _flagOffset 12 lands in byte 13, bit 2.
        /// </summary>
        public void SetBit(DITypes type, int index)
        {
            System.Diagnostics.Debug.Assert(_Mode == Mode.RetentiveFlags,
                "Project.BitBuffer: Invalid SingleType operation on MultiType buffer!");
            BitOp(OpType.Set, type, index);
        }

        public void ClearBit(DITypes type, int index)
        {
            System.Diagnostics.Debug.Assert(_Mode == Mode.RetentiveFlags,
                "Project.BitBuffer: Invalid SingleType operation on MultiType buffer!");
            BitOp(OpType.Clear, type, index);
        }

        public bool GetBit(DITypes type, int index)
        {
            System.Diagnostics.Debug.Assert(_Mode == Mode.RetentiveFlags,
                "Project.BitBuffer: Invalid SingleType operation on MultiType buffer!");
            return BitOp(OpType.Get, type, index);
        }

        // Invalid dit types handled in this function
        // (SETBIT and CLRBIT are flow control statements that
        // allow OUTPUT, AOUTPUT, and FLAG dit types only.)
        private bool BitOp(OpType opType, DITypes type, int index)
        {
            // Maps the type to its region start and throws when index is at or above that type's
            // maximum; negative indexes are not checked here. Any type outside the five retentive
            // ones throws from the default case.
            int typeOffset;
            switch (type)
            {
                case DITypes.DIOUTPUT:
                    if (index >= Cmplr.MaxDataItems[DITypes.DIOUTPUT])
                        throw new Exception("RetentiveBuffer:SetBit - DIOUTPUT index too big.");
                    typeOffset = _outputOffset;
                    break;
                case DITypes.DIAOUTPUT:
                    if (index >= Cmplr.MaxDataItems[DITypes.DIAOUTPUT])
                        throw new Exception("RetentiveBuffer:SetBit - DIOUTPUT index too big.");
                    typeOffset = _aOutOffset;
                    break;
                case DITypes.DIFLAG:
                    if (index >= Cmplr.MaxDataItems[DITypes.DIFLAG])
                        throw new Exception("RetentiveBuffer:SetBit - DIOUTPUT index too big.");
                    typeOffset = _flagOffset;
                    break;
                case DITypes.DITMRCNTR:
                    if (index >= Cmplr.MaxDataItems[DITypes.DITMRCNTR])
                        throw new Exception("RetentiveBuffer:SetBit - DIOUTPUT index too big.");
                    typeOffset = _tmrCntrOffset;
                    break;
                case DITypes.DIREGISTER:
                    if (index >= Cmplr.MaxDataItems[DITypes.DIREGISTER])
                        throw new Exception("RetentiveBuffer:SetBit - DIOUTPUT index too big.");
                    typeOffset = _registerOffset;
                    break;
                default:
                    throw new Exception("RetentiveBuffer:SetBit - Invalid DiType.");
            }

            return BitOp(opType, typeOffset, index);
        }

        /// <summary>
        /// Single-type calls reach this overload directly with typeOffset 0. Set returns true and
        /// Clear returns false, matching the bit's new value, and Get returns the stored bit. For
        /// example, index 13 gives byte 1, bit 5, mask 0x20.
        /// </summary>
        private bool BitOp(OpType opType, int typeOffset, int index)
        {
            var byteIndex = index/8;
            var bitIndex = index%8;

            switch (opType)
            {
                case OpType.Set:
                    var setIndex = typeOffset + byteIndex;
                    this[setIndex] = (byte)(this[setIndex] | Mask[bitIndex]);
                    return true;

                case OpType.Clear:
                    var clrIndex = typeOffset + byteIndex;
                    // ~Mask promotes to int; the AND keeps every other bit of the byte, and the
                    // cast back to byte drops the high bits the complement produced.
                    this[clrIndex] = (byte)(this[clrIndex] & ~Mask[bitIndex]);
                    return false;

                case OpType.Get:
                    return ((this[typeOffset + byteIndex] & Mask[bitIndex]) != 0);
            }
            return false;
        }
    }
}
