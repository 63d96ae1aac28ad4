/*
 * Gives System.IO.Ports.Win32SerialPort direct access to the kernel32 serial-port calls and to the
 * two native structures they exchange. DCB and COMMTIMEOUTS are laid out field by field in native
 * order, so the marshaller can copy them to and from GetCommState, SetCommState and
 * SetCommTimeouts. DCB keeps its flags in one private word that is reached only through bit
 * accessors. Every import sets SetLastError, so a false return can be turned into an exception
 * from the last Win32 error, as Write does.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Win32SerialPortInterop
{
    /// <summary>
    /// The kernel32 DCB structure. The flag bits of the native fBits word are exposed as
    /// properties.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DCB
    {
        /// <summary>
        /// Declared order is the marshalled order; moving, adding or removing any field here shifts
        /// every later field in the native copy.
        /// </summary>
        public uint DCBlength;
        public uint BaudRate;
        /// <summary>
        /// Holds all the one- and two-bit flags; it is private so it changes only through GetBit,
        /// SetBit and the two control properties.
        /// </summary>
        private uint fBits;
        private ushort wReserved;
        public ushort XonLim;
        public ushort XoffLim;
        public byte ByteSize;
        public byte btParity;
        public byte btStopBits;
        public byte XonChar;
        public byte XoffChar;
        public byte ErrorChar;
        public byte EofChar;
        public byte EvtChar;
        private ushort wReserved1;

        /// <summary>
        /// Tests one bit: for bit 2, 1u &lt;&lt; 2 is 4, so the result is true when fBits has 4
        /// set.
        /// </summary>
        private bool GetBit(int bit) { return (fBits & (1u << bit)) != 0; }
        private void SetBit(int bit, bool value)
        {
            // Setting ORs the mask in and clearing ANDs with its complement; for bit 9 the mask is
            // 0x200, and the complement leaves every other flag as it was.
            if (value) fBits |= (1u << bit); else fBits &= ~(1u << bit);
        }

        public bool Binary { get { return GetBit(0); } set { SetBit(0, value); } }
        public bool CheckParity { get { return GetBit(1); } set { SetBit(1, value); } }
        public bool OutxCtsFlow { get { return GetBit(2); } set { SetBit(2, value); } }
        public bool OutxDsrFlow { get { return GetBit(3); } set { SetBit(3, value); } }
        // Bits 4-5.
        public DtrControl DtrControl
        {
            // Shifts bits 4 and 5 down and keeps two bits, so the result is 0 to 3; fBits 0x20
            // reads back as 2.
            get { return (DtrControl)((fBits >> 4) & 3); }
            // Clears bits 4-5 with ~0x30 before OR-ing the new value in. The value is masked to
            // two bits first, so an out-of-range 5 stores 1 and never reaches bit 6
            // (DsrSensitivity).
            set { fBits = (fBits & ~(3u << 4)) | (((uint)value & 3) << 4); }
        }
        public bool DsrSensitivity { get { return GetBit(6); } set { SetBit(6, value); } }
        public bool TxContinueOnXoff { get { return GetBit(7); } set { SetBit(7, value); } }
        public bool OutX { get { return GetBit(8); } set { SetBit(8, value); } }
        public bool InX { get { return GetBit(9); } set { SetBit(9, value); } }
        public bool ReplaceErrorChar { get { return GetBit(10); } set { SetBit(10, value); } }
        public bool Null { get { return GetBit(11); } set { SetBit(11, value); } }
        // Bits 12-13.
        public RtsControl RtsControl
        {
            // Same scheme as DtrControl, eight places higher: the field mask is 0x3000, fBits
            // 0x1000 reads back as 1, and the two-bit mask keeps a value from reaching bit 14
            // (AbortOnError).
            get { return (RtsControl)((fBits >> 12) & 3); }
            set { fBits = (fBits & ~(3u << 12)) | (((uint)value & 3) << 12); }
        }
        public bool AbortOnError { get { return GetBit(14); } set { SetBit(14, value); } }
    }

    /// <summary>
    /// The kernel32 COMMTIMEOUTS structure, in milliseconds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct COMMTIMEOUTS
    {
        public uint ReadIntervalTimeout;
        public uint ReadTotalTimeoutMultiplier;
        public uint ReadTotalTimeoutConstant;
        public uint WriteTotalTimeoutMultiplier;
        public uint WriteTotalTimeoutConstant;

        /// <summary>
        /// infinite true sets the read interval and both constants to 0xFFFFFFFF, which
        /// Win32SerialPort reads back as InfiniteTimeout (-1); false sets every field to 0.
        /// </summary>
        public COMMTIMEOUTS(bool infinite)
        {
            // uint.MaxValue is 0xFFFFFFFF. The two multipliers stay 0 in both cases, so each total
            // timeout is its constant alone, with no per-byte term.
            uint value = infinite ? uint.MaxValue : 0;
            ReadIntervalTimeout = value;
            ReadTotalTimeoutMultiplier = 0;
            ReadTotalTimeoutConstant = value;
            WriteTotalTimeoutMultiplier = 0;
            WriteTotalTimeoutConstant = value;
        }
    }

    /// <summary>
    /// kernel32 serial-port calls used by System.IO.Ports.Win32SerialPort. Windows only.
    /// </summary>
    internal static class Win32SerialPortInterop
    {
        /// <summary>
        /// Access-right bits for CreateFileW; CreateFile ORs them together according to the managed
        /// FileAccess.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;

        /// <summary>
        /// Bound to the wide entry point with Unicode marshalling, so the port name is passed as
        /// UTF-16. On failure CreateFileW returns INVALID_HANDLE_VALUE (-1), not IntPtr.Zero.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFileNative(string fileName, uint desiredAccess, uint shareMode,
            IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        /// <summary>
        /// Maps the managed FileAccess to GENERIC_READ/GENERIC_WRITE. FileShare and FileMode (Open =
        /// OPEN_EXISTING) already carry the native values.
        /// </summary>
        public static IntPtr CreateFile(string fileName, FileAccess access, FileShare share, int securityAttributes,
            FileMode mode, int flags, IntPtr template)
        {
            // FileAccess.Read is 1 and Write is 2; ReadWrite (3) passes both tests and yields
            // 0xC0000000, while either one alone yields just its own bit.
            uint nativeAccess = (((access & FileAccess.Read) != 0) ? GENERIC_READ : 0)
                              | (((access & FileAccess.Write) != 0) ? GENERIC_WRITE : 0);
            // The int security-attributes argument becomes a pointer, so 0 passes a null pointer;
            // share, mode and flags are cast to uint unchanged.
            return CreateFileNative(fileName, nativeAccess, (uint)share, new IntPtr(securityAttributes),
                (uint)mode, (uint)flags, template);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetCommState(IntPtr handle, out DCB dcb);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetCommState(IntPtr handle, ref DCB dcb);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetCommTimeouts(IntPtr handle, ref COMMTIMEOUTS timeouts);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetupComm(IntPtr handle, uint inQueue, uint outQueue);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool EscapeCommFunction(IntPtr handle, ExtendedFunctions function);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool PurgeComm(IntPtr handle, PurgeFlags flags);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadFile(IntPtr handle, byte[] buffer, uint count, out uint read, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(IntPtr handle, byte[] buffer, uint count, out uint written, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ClearCommError(IntPtr handle, out uint errors, out COMSTAT stat);
    }
}
