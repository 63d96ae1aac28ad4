using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace Win32SerialPortInterop
{
    #region ENUM, Structures
    // COMSTAT structure status constants
    /// <summary>
    /// Flags for the COMSTAT structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct COMSTAT
    {
        /// <summary>
        /// Bit masks for the Flags field; test them with a bitwise AND, since several can be set at
        /// once.
        /// </summary>
        public const uint fCtsHold = 0x1;
        public const uint fDsrHold = 0x2;
        public const uint fRlsdHold = 0x4;
        public const uint fXoffHold = 0x8;
        public const uint fXoffSent = 0x10;
        public const uint fEof = 0x20;
        public const uint fTxim = 0x40;

        /// <summary>
        /// Layout must match the native COMSTAT, a bit field word followed by the input and output
        /// queue byte counts.
        /// </summary>
        public uint Flags;
        public uint cbInQue;
        public uint cbOutQue;
    }

    /// <summary>
    /// Controls the DTR Method
    /// </summary>
    /// <remarks>The equ. to DCB structure</remarks>
    public enum DtrControl
    {
        /// <summary>
        /// Order gives 0, 1 and 2, matching the DCB DTR control values.
        /// </summary>
        Disable,
        Enable,
        Handshake
    }

    /// <summary>
    /// IOCTL or other extended functions
    /// </summary>
    [Flags]
    public enum ExtendedFunctions : uint
    {
        /// <summary>
        /// Set XON
        /// </summary>
        SETXON = 2,
        /// <summary>
        /// Set XOFF
        /// </summary>
        SETXOFF = 1,
        /// <summary>
        /// Clear RTS
        /// </summary>
        CLRRTS = 4,
        /// <summary>
        /// Set RTS
        /// </summary>
        SETRTS = 3,
        /// <summary>
        /// Clear DTR
        /// </summary>
        CLRDTR = 6,
        /// <summary>
        /// Set DTR
        /// </summary>
        SETDTR = 5,
        /// <summary>
        /// Clear Break
        /// </summary>
        CLRBREAK = 9,
        /// <summary>
        /// SetBreak
        /// </summary>
        SETBREAK = 8

    }

    /// <summary>
    /// Purge flags for Tx and Rx
    /// </summary>
    [Flags]
    public enum PurgeFlags : uint
    {
        /// <summary>
        /// Abort and clear flags may be combined, for example 0xF stops pending I/O and empties
        /// both buffers.
        /// </summary>
        PURGE_TXABORT = 0x1,
        PURGE_RXABORT = 0x2,
        PURGE_TXCLEAR = 0x4,
        PURGE_RXCLEAR = 0x8
    }

    /// <summary>
    /// Controls the RTS line of SerialPort
    /// </summary>
    /// <remarks>Equ. to DCB Structure</remarks>
    public enum RtsControl
    {
        /// <summary>
        /// Values 0 to 3 follow the DCB RTS control field, so the order must be kept.
        /// </summary>
        Disable,
        Enable,
        Handshake,
        Toggle
    }
    #endregion
}
