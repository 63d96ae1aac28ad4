/*
 * Wraps a Win32 COM port handle in a component shaped like SerialPort. Property setters store line
 * settings, timeouts and buffer sizes in fields, and Open creates the handle and pushes all of
 * them to the driver through the interop layer. Once the handle is valid, changes to baud rate,
 * data bits, parity or stop bits are rewritten at once through SaveCommState, and timeout changes
 * through SaveCommTimeouts. Reads go through one private ReadFile wrapper that turns an empty read
 * into TimeoutException, and the char, string and line readers build on it one byte per character.
 * Status properties query ClearCommError, and Close resets the handle to -1, which IsOpen treats
 * as closed.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using System.ComponentModel;

namespace System.IO.Ports
{
  public partial class Win32SerialPort : System.ComponentModel.Component
  {
    // The amount of time before a read operation times out.
    public const int InfiniteTimeout = -1;
    /// <summary>
    /// Shared timeout block: ReadTimeout and WriteTimeout edit its fields, and SaveCommTimeouts
    /// hands it by reference to SetCommTimeouts on Open and on every change while the port is open.
    /// </summary>
    private Win32SerialPortInterop.COMMTIMEOUTS commTimeouts = new Win32SerialPortInterop.COMMTIMEOUTS(true);
    // Represents the file handle on the COM port.
    private IntPtr hFile = new IntPtr(-1);
    // Backing fields for the properties.
    private string PortName_ = "COM1";
    private int BaudRate_ = 9600;
    private int DataBits_ = 8;
    private Handshake Handshake_ = Handshake.None;
    private Parity Parity_ = Parity.None;
    private StopBits StopBits_ = StopBits.One;
    private bool BreakState_ = false;
    private bool DtrEnable_ = false;
    private bool RtsEnable_ = false;
    /// <summary>
    /// Terminator that ReadLine searches for and WriteLine appends after the text.
    /// </summary>
    private string NewLine_ = "\r\n";
    private Byte ParityReplace_ = (Byte)0xff;
    /// <summary>
    /// The read and write sizes can only be changed while closed; Open passes both to SetupComm.
    /// </summary>
    private int ReadBufferSize_ = 4096;
    private int WriteBufferSize_ = 2048;
    private int ReceivedBytesThreshold_ = 1;
    private bool DiscardNull_ = false;
    private System.Text.Encoding Encoding_ = System.Text.Encoding.ASCII;

    // Constructors
    public Win32SerialPort()
    {
      // Defaults are checked only in debug builds, and no port name check is made, so this form
      // never touches the device.
      Debug.Assert(9600 == this.BaudRate);
      Debug.Assert(!this.BreakState);
      Debug.Assert(8 == this.DataBits);
      Debug.Assert(Handshake.None == this.Handshake);
      Debug.Assert(Parity.None == this.Parity);
      Debug.Assert("COM1" == this.PortName);
      Debug.Assert(StopBits.One == this.StopBits);
    }
    public Win32SerialPort(IContainer container)
    {
      Debug.Assert(false, this.ToString()+".Win32SerialPort(IContainer container) not implemented yet.");
      Debug.Assert(9600 == this.BaudRate);
      Debug.Assert(!this.BreakState);
      Debug.Assert(8 == this.DataBits);
      Debug.Assert(Handshake.None == this.Handshake);
      Debug.Assert(Parity.None == this.Parity);
      Debug.Assert("COM1" == this.PortName);
      Debug.Assert(StopBits.One == this.StopBits);
      throw new System.IO.IOException();
    }
    /// <summary>
    /// Setting properties here only stores them, because IsOpen is false and SaveCommState does
    /// nothing; CheckPortName then throws IOException if the name is not among the ports the system
    /// reports.
    /// </summary>
    public Win32SerialPort(string portName)
    {
      this.PortName = portName;
      Debug.Assert(9600 == this.BaudRate);
      Debug.Assert(!this.BreakState);
      Debug.Assert(8 == this.DataBits);
      Debug.Assert(Handshake.None == this.Handshake);

      CheckPortName();
    }
    public Win32SerialPort(string portName, int baudRate)
    {
      this.PortName = portName;
      this.BaudRate = baudRate;

      Debug.Assert(!this.BreakState);
      Debug.Assert(8 == this.DataBits);
      Debug.Assert(Handshake.None == this.Handshake);

      CheckPortName();
    }
    public Win32SerialPort(string portName, int baudRate, Parity parity)
    {
      this.PortName = portName;
      this.BaudRate = baudRate;
      this.Parity = parity;

      Debug.Assert(!this.BreakState);
      Debug.Assert(8 == this.DataBits);
      Debug.Assert(Handshake.None == this.Handshake);

      CheckPortName();
    }
    public Win32SerialPort(string portName, int baudRate, Parity parity, int dataBits)
    {
      this.PortName = portName;
      this.BaudRate = baudRate;
      this.Parity = parity;
      this.DataBits = dataBits;

      Debug.Assert(!this.BreakState);
      Debug.Assert(Handshake.None == this.Handshake);

      CheckPortName();
    }
    /// <summary>
    /// Every line setting is stored the same way as in the shorter forms; nothing reaches the
    /// driver until Open.
    /// </summary>
    public Win32SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
    {
      this.PortName = portName;
      this.BaudRate = baudRate;
      this.Parity = parity;
      this.DataBits = dataBits;
      this.StopBits = stopBits;

      Debug.Assert(!this.BreakState);
      Debug.Assert(Handshake.None == this.Handshake);

      CheckPortName();
    }

    // Helpers
    private void CheckPortName()
    {
      // Exact, case-sensitive match against GetPortNames: "com3" does not match "COM3". A name
      // that is not listed ends in IOException rather than a return value.
      foreach (string name in GetPortNames())
      {
        if (name == this.PortName)
        {
          return;
        }
      }
      throw new System.IO.IOException();
    }
    private void GetCommState(out Win32SerialPortInterop.DCB dcb)
    {
      // A false return is turned into an exception built from the last Win32 error code, so
      // callers go on only after a successful read of the DCB.
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.GetCommState(this.hFile, out dcb))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
    }
    private void SetCommState(ref Win32SerialPortInterop.DCB dcb)
    {
      // Same error conversion as GetCommState, so a rejected DCB throws instead of being ignored.
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.SetCommState(this.hFile, ref dcb))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
    }
    private bool VerifyCommState(ref Win32SerialPortInterop.DCB dcbConfig)
    {
      Win32SerialPortInterop.DCB dcbCurrent;
      // Only the four framing fields are compared. A failing GetCommState gives false instead of
      // throwing, which SaveCommState treats as a mismatch and retries.
      if (Win32SerialPortInterop.Win32SerialPortInterop.GetCommState(hFile, out dcbCurrent))
      {
        return ((dcbCurrent.BaudRate == dcbConfig.BaudRate)
             && (dcbCurrent.ByteSize == dcbConfig.ByteSize)
             && (dcbCurrent.btParity == dcbConfig.btParity)
             && (dcbCurrent.btStopBits == dcbConfig.btStopBits));

      }
      return false;
    }
    private void SaveCommState()
    {
      // While closed this does nothing, which is why setters can store values freely before Open.
      if (IsOpen)
      {
        int tries = 10;
        bool retry;
        do
        {
          Win32SerialPortInterop.DCB dcb;
          // Starting from the driver's current DCB keeps any fields not assigned below as they
          // were.
          GetCommState(out dcb);
          dcb.BaudRate = (uint)this.BaudRate;
          dcb.ByteSize = (byte)this.DataBits;
          // The Parity enum values None 0, Odd 1, Even 2, Mark 3 and Space 4 are written as their
          // numbers; for example Parity.Even becomes 2.
          dcb.btParity = (byte)(int)this.Parity;
          dcb.btStopBits = (this.StopBits == StopBits.Two ? (byte)2 : (this.StopBits == StopBits.OnePointFive ? (byte)1 : (byte)0)); // From StopBits to DCB.btStopBits: 1 goes to 0, 1.5 to 1, and 2 to 2.
          // The flags below switch off flow control, parity checking and error-char handling and
          // set DTR and RTS control to Disable; Open afterwards raises DTR or RTS through
          // EscapeCommFunction when DtrEnable or RtsEnable is set.
          dcb.Binary = true;
          dcb.CheckParity = false;
          dcb.OutxCtsFlow = false;
          dcb.OutxDsrFlow = false;
          dcb.DtrControl = Win32SerialPortInterop.DtrControl.Disable;
          dcb.RtsControl = Win32SerialPortInterop.RtsControl.Disable;
          dcb.DsrSensitivity = false;
          dcb.TxContinueOnXoff = false;
          dcb.OutX = false;
          dcb.InX = false;
          dcb.ReplaceErrorChar = false;
          dcb.Null = false;
          dcb.AbortOnError = false;
          // Each pass sleeps about 20 ms around the set call, so ten passes that never verify cost
          // roughly 200 ms of sleeping before the exception.
          Thread.Sleep(10);
          SetCommState(ref dcb);
          Thread.Sleep(10);
          // tries counts down before the check, so success on pass 1 leaves 9 and ends the loop.
          // The state must verify within nine passes: on the tenth, --tries reaches 0, the &&
          // short-circuits, and the check below throws IOException.
          retry = (--tries > 0) && (false == VerifyCommState(ref dcb));
        } while (retry);
        if (!(tries > 0))
        {
          throw new System.IO.IOException();
        }
      }
    }
    private void SaveCommTimeouts()
    {
      // Does nothing while closed; the values held in commTimeouts are applied by Open.
      if (IsOpen)
      {
        if (false == Win32SerialPortInterop.Win32SerialPortInterop.SetCommTimeouts(this.hFile, ref this.commTimeouts))
        {
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
      }
    }
    private void SaveEscapeFunction(Win32SerialPortInterop.ExtendedFunctions dwFunc)
    {
      if (IsOpen)
      {
        if (false == Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(this.hFile, dwFunc))
        {
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
      }
    }

    // Methods
    #region Methods
    #region Methods (not dynamicly impacted by one or more properties)
    public void Open()
    {
      // Opening twice is rejected, and the name is checked again because PortName may have changed
      // since construction.
      if (this.IsOpen)
      {
        throw new InvalidOperationException();
      }
      CheckPortName();

      // I dunno why but open, close, open always works
      System.IO.Ports.SerialPort serialPort = new SerialPort(this.PortName, this.BaudRate, this.Parity, this.DataBits, this.StopBits);
      serialPort.Open();
      Thread.Sleep(200);
      serialPort.Close();
      Thread.Sleep(200);

      // The \\.\ device prefix lets names such as COM10 open; PortName refuses names starting with
      // a backslash, so the prefix is never doubled. FileShare.None gives exclusive access, and a
      // zero flags argument means reads and writes are synchronous.
      this.hFile = Win32SerialPortInterop.Win32SerialPortInterop.CreateFile(
        @"\\.\"+this.PortName_, 
        FileAccess.ReadWrite, 
        FileShare.None, 
        0, 
        FileMode.Open, 
        0, 
        IntPtr.Zero
        );
      // A failed CreateFile returns -1, which IsOpen reports as closed, so the last Win32 error is
      // thrown here.
      if (false == this.IsOpen)
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }

      // Pushes everything set while closed: buffer sizes first, then the DCB with its retry check,
      // then timeouts, then break, DTR and RTS from their stored fields.
      SetupComm();
      SaveCommState();
      SaveCommTimeouts();
      Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(this.hFile, this.BreakState_ ? Win32SerialPortInterop.ExtendedFunctions.SETBREAK : Win32SerialPortInterop.ExtendedFunctions.CLRBREAK);
      Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(this.hFile, this.DtrEnable_ ? Win32SerialPortInterop.ExtendedFunctions.SETDTR : Win32SerialPortInterop.ExtendedFunctions.CLRDTR);
      Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(this.hFile, this.RtsEnable_ ? Win32SerialPortInterop.ExtendedFunctions.SETRTS : Win32SerialPortInterop.ExtendedFunctions.CLRRTS);
    }
    public void Close()
    {
      if (false == this.IsOpen)
      {
        throw new InvalidOperationException();
      }

      // If CloseHandle fails the exception leaves hFile unchanged, so IsOpen stays true.
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.CloseHandle(this.hFile))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
      // Resetting to -1 makes IsOpen false and lets Open run again.
      this.hFile = new IntPtr(-1);
    }
    public void DiscardInBuffer()
    {
      if (false == this.IsOpen)
      {
        throw new InvalidOperationException();
      }
      // PURGE_RXCLEAR empties the driver's receive queue; pending output is left alone.
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.PurgeComm(hFile, Win32SerialPortInterop.PurgeFlags.PURGE_RXCLEAR))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
    }
    public void DiscardOutBuffer()
    {
      if (false == this.IsOpen)
      {
        throw new InvalidOperationException();
      }
      // PURGE_TXCLEAR drops bytes still queued for sending; received data is left alone.
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.PurgeComm(hFile, Win32SerialPortInterop.PurgeFlags.PURGE_TXCLEAR))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
    }
    protected override void Dispose(bool disposing)
    {
      // Disposing a closed port does nothing; an open one is closed first.
      if (IsOpen)
      {
        Close();
      }
    }
    /// <summary>
    /// Framework list of port names, which CheckPortName compares against.
    /// </summary>
    public static string[] GetPortNames()
    {
      return System.IO.Ports.SerialPort.GetPortNames();
    }
    #endregion
    #region Methods which are impacted by the numerous properties most directly.
    /// <summary>
    /// Core read used by every reader below. The caller must pass 1 &lt;= count &lt;=
    /// buffer.Length; the assert checks this only in debug builds.
    /// </summary>
    unsafe int Read(Byte[] buffer, int count)
    {
      if (false == IsOpen)
      {
        throw new InvalidOperationException();
      }
      Debug.Assert((count > 0) && (count - 1 <= buffer.GetUpperBound(0)));
      uint nCount = 0;
      // ReadFile with no overlapped structure blocks until data arrives or the timeouts in
      // commTimeouts expire, and nCount may be less than count.
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.ReadFile(hFile, buffer, (uint)count, out nCount, IntPtr.Zero))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
      // An empty read means the timeout elapsed with no data, so callers never get 0 back; they
      // get TimeoutException instead.
      if (0 == nCount)
      {
        throw new TimeoutException();
      }
      return (int)nCount;
    }
    /// <summary>
    /// buffer must hold offset + count entries. A count of 0 returns 0 without touching the port or
    /// checking IsOpen.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
      int retValue = 0;
      if (offset < 0)
      {
        throw new ArgumentOutOfRangeException("offset", "offset must be positive.");
      }
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count", "count must be positive.");
      }
      if (count > 0)
      {
        Byte[] aBuf = new Byte[count];
        retValue = Read(aBuf, count);
        // All count slots are copied, so slots after the returned count hold zeros from the fresh
        // temporary array. Example: count 8 with 3 bytes read returns 3 and writes those 3 bytes
        // followed by 5 zeros.
        for (uint i = 0; i <= aBuf.GetUpperBound(0); i++)
        {
          buffer[offset + i] = aBuf[i];
        }
      }
      return retValue;
    }
    public int Read(char[] buffer, int offset, int count)
    {
      int retValue = 0;
      if (offset < 0)
      {
        throw new ArgumentOutOfRangeException("offset", "offset must be positive.");
      }
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count", "count must be positive.");
      }
      if (count > 0)
      {
          Byte[] aBuf = new Byte[count];
        retValue = Read(aBuf, count);
          for (uint i = 0; i <= aBuf.GetUpperBound(0); i++)
        {
            // Each byte is widened to a char with no Encoding applied: 0x41 becomes 'A' and 0xE9
            // becomes U+00E9.
            buffer[offset + i] = (char)aBuf[i];
        }
      }
      return retValue;
    }
    public int ReadByte()
    {
      Byte[] @byte = new Byte[1];
      // Read either returns 1 here or throws, so a timeout shows up as TimeoutException rather
      // than as the 0 below.
      if (1 == Read(@byte, 1))
      {
        return @byte[0];
      }
      return 0;
    }
    /// <summary>
    /// Same path as ReadByte; the byte value comes back as an int, and ReadTo casts it to char.
    /// </summary>
    public int ReadChar()
    {
      Byte[] c = new Byte[1];
      if (1 == Read(c, 1))
      {
        return c[0];
      }
      return 0;
    }
    public string ReadExisting()
    {
      string s = "";
      // Snapshot of the driver's input queue from ClearCommError. With nothing queued this returns
      // an empty string without calling ReadFile, so it never waits.
      int nCount = BytesToRead;
      Byte[] aBuf = new Byte[nCount];
      int done = (nCount > 0) ? Read(aBuf, nCount) : 0;
      if (done > 0)
      {
          for (uint i = 0; i <= aBuf.GetUpperBound(0); i++)
          {
              s += ((char)aBuf[i]).ToString();
          }
      }
      return s;
    }
    public string ReadLine()
    {
      return ReadTo(NewLine);
    }
    /// <summary>
    /// Reads one byte at a time until the gathered text contains value, and the terminator stays in
    /// the result: with NewLine "\r\n" and input "OK\r\n" it returns "OK\r\n". An empty value
    /// returns "" at once; a timeout throws and the gathered text is lost.
    /// </summary>
    public string ReadTo(string value)
    {
      string strReturn = "";
      if (value.Length > 0)
      {
        while (false == strReturn.Contains(value))
        {
            strReturn += ((char)ReadChar()).ToString();
        }
      }
      return strReturn;
    }
    public void Write(char[] buffer, int offset, int count)
    {
        // Each char is cut to its low byte: 'A' (U+0041) becomes 0x41, and U+0141 also becomes
        // 0x41. The bytes then go to the byte-array Write overload.
        Byte[] aBytes = new Byte[count];
        for (uint i=0; i <= aBytes.GetUpperBound(0); i++)
            aBytes[i]=(Byte)buffer[offset + i];
        Write(aBytes, 0, count);
    }
    public void Write(string text)
    {
        char[] c=text.ToCharArray();
        Write(c, 0, c.Length);
    }
    public void WriteLine(string text)
    {
      // Text and NewLine go out as two separate writes.
      Write(text);
      Write(NewLine);
    }
    #endregion
    #endregion
    #region Properties
    #region (not impacted by the numerous properties)
    /// <summary>
    /// Is the port open?
    /// </summary>
    [Browsable(false)]
    public bool IsOpen
    {
        // -1 is the invalid-handle value CreateFile returns on failure and the value Close stores,
        // so it marks the closed state for every method that checks IsOpen.
        get { return !(-1 == this.hFile.ToInt32()); }
    }
    #endregion
    #region (which dynamicly impact various methods)
    /// <summary>
    /// The name of the port.
    /// </summary>
    [DefaultValue("COM1")]
    [MonitoringDescription("PortName")]
    [Browsable(true)]
    public string PortName
    {
      get
      {
        return this.PortName_;
      }
      set
      {
        // Reassigning the current name is accepted even while open; any other name is validated
        // and then refused while open. Whether the port exists is checked later by CheckPortName.
        if (this.PortName_ != value)
        {
          if (null == value)
          {
            throw new ArgumentNullException();
          }
          // A leading backslash is refused because Open adds the device prefix itself.
          if ((0 == value.Length) || value.StartsWith((@"\")))
          {
            throw new ArgumentException();
          }
          if (this.IsOpen)
          {
            throw new InvalidOperationException();
          }
          this.PortName_ = value;
        }
      }
    }
    /// <summary>
    /// Baud rate (speed of communicatation with serial device) per second.
    /// </summary>
    [MonitoringDescription("BaudRate")]
    [DefaultValue(9600)]
    [Browsable(true)]
    public int BaudRate
    {
      get
      {
        return this.BaudRate_;
      }
      set
      {
        // Stored first, then sent to the driver only if open; while closed, Open applies it. On an
        // open port a rate that never verifies makes SaveCommState throw IOException with the new
        // value already stored.
        this.BaudRate_ = value;
        SaveCommState();
      }
    }
    /// <summary>
    /// Bits per byte.
    /// </summary>
    [MonitoringDescription("DataBits")]
    [DefaultValue(8)]
    [Browsable(true)]
    public int DataBits
    {
      get
      {
        return this.DataBits_;
      }
      set
      {
        // Same store-then-save path as BaudRate; SaveCommState casts the value to byte for
        // DCB.ByteSize.
        this.DataBits_ = value;
        SaveCommState();
      }
    }
    /// <summary>
    /// Flow control between sender and receiver.
    /// </summary>
    [MonitoringDescription("Handshake")]
    [Browsable(true)]
    public Handshake Handshake
    {
      get
      {
        return this.Handshake_;
      }
      set
      {
        if (false == this.IsOpen)
        {
          throw new InvalidOperationException();
        }
        if (this.Handshake_ != value)
        {
          throw new ArgumentOutOfRangeException();
        }
      }
    }
    /// <summary>
    /// Parity bit
    /// </summary>
    [MonitoringDescription("Parity")]
    [Browsable(true)]
    public Parity Parity
    {
      get
      {
        return this.Parity_;
      }
      set
      {
        // Same store-then-save path as BaudRate, written to DCB.btParity as the enum's number.
        this.Parity_ = value;
        SaveCommState();
      }
    }
    /// <summary>
    /// Stop bit
    /// </summary>
    [MonitoringDescription("StopBits")]
    [Browsable(true)]
    public StopBits StopBits
    {
      get
      {
        return this.StopBits_;
      }
      set
      {
        // Same store-then-save path as BaudRate, mapped to DCB.btStopBits in SaveCommState.
        this.StopBits_ = value;
        SaveCommState();
      }
    }
    /// <summary>
    /// Clear or set the break condition.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool BreakState
    {
        get
        {
          return this.BreakState_;
        }
        set
        {
            // Break can only change while open, and an unchanged value skips the driver call.
            if (this.IsOpen)
            {
                if (this.BreakState_ != value)
                {
                    this.BreakState_ = value;
                    Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(hFile, this.BreakState_ ? Win32SerialPortInterop.ExtendedFunctions.SETBREAK : Win32SerialPortInterop.ExtendedFunctions.CLRBREAK);
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }
    }
    [Browsable(true)]
    [DefaultValue(false)]
    [MonitoringDescription("DtrEnable")]
    public bool DtrEnable
    {
      get
      {
        return this.DtrEnable_;
      }
      set
      {
        // Only a change calls EscapeCommFunction with SETDTR or CLRDTR; Open also applies the
        // stored value when the port is opened.
        if (this.DtrEnable_ != value)
        {
            this.DtrEnable_ = value;
            Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(hFile, this.DtrEnable_ ? Win32SerialPortInterop.ExtendedFunctions.SETDTR : Win32SerialPortInterop.ExtendedFunctions.CLRDTR);
        }
      }
    }
    [Browsable(true)]
    [DefaultValue(false)]
    [MonitoringDescription("RtsEnable")]
    public bool RtsEnable
    {
      get
      {
        return this.RtsEnable_;
      }
      set
      {
        // Only a change calls EscapeCommFunction with SETRTS or CLRRTS; Open also applies the
        // stored value when the port is opened.
        if (this.RtsEnable_ != value)
        {
          this.RtsEnable_ = value;
          Win32SerialPortInterop.Win32SerialPortInterop.EscapeCommFunction(hFile, this.RtsEnable_ ? Win32SerialPortInterop.ExtendedFunctions.SETRTS : Win32SerialPortInterop.ExtendedFunctions.CLRRTS);
        }
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CtsHolding
    {
      get
      {
        if (this.IsOpen)
        {
          Win32SerialPortInterop.COMSTAT comStat;
          uint aStat;
          // ClearCommError fills COMSTAT, and bit 0 of Flags is read as CTS holding. The call also
          // reports and clears any pending line error, so reading this status resets that error
          // state.
          if (false != Win32SerialPortInterop.Win32SerialPortInterop.ClearCommError(this.hFile, out aStat, out comStat))
          {
            return (comStat.Flags & 1) != 0;
          }
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
        else
        {
          throw new InvalidOperationException();
        }
        return false;
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool DsrHolding
    {
      get
      {
        if (this.IsOpen)
        {
          Win32SerialPortInterop.COMSTAT comStat;
          uint aStat;
          if (false != Win32SerialPortInterop.Win32SerialPortInterop.ClearCommError(this.hFile, out aStat, out comStat))
          {
            // Same ClearCommError query as CtsHolding, reading bit 1 (mask 2) of COMSTAT.Flags.
            return (comStat.Flags & 2) != 0;
          }
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
        else
        {
          throw new InvalidOperationException();
        }
        return false;
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CDHolding
    {
      get
      {
        if (this.IsOpen)
        {
          Win32SerialPortInterop.COMSTAT comStat;
          uint aStat;
          if (false != Win32SerialPortInterop.Win32SerialPortInterop.ClearCommError(this.hFile, out aStat, out comStat))
          {
            // Same ClearCommError query as CtsHolding, reading bit 2 (mask 4) of COMSTAT.Flags.
            return (comStat.Flags & 4) != 0;
          }
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
        else
        {
          throw new InvalidOperationException();
        }
        return false;
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int BytesToRead
    {
      get
      {
        if (this.IsOpen)
        {
          Win32SerialPortInterop.COMSTAT comStat;
          uint aStat;
          if (false != Win32SerialPortInterop.Win32SerialPortInterop.ClearCommError(this.hFile, out aStat, out comStat))
          {
            // cbInQue is the count of bytes received but not yet read, which ReadExisting uses as
            // its read size.
            return (int)comStat.cbInQue;
          }
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
        else
        {
          throw new InvalidOperationException();
        }
        return 0;
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int BytesToWrite
    {
      get
      {
        if (this.IsOpen)
        {
          Win32SerialPortInterop.COMSTAT comStat;
          uint aStat;
          if (false != Win32SerialPortInterop.Win32SerialPortInterop.ClearCommError(this.hFile, out aStat, out comStat))
          {
            // cbOutQue counts bytes still waiting to be sent; if ClearCommError fails this returns
            // 0 instead of throwing.
            return (int)comStat.cbOutQue;
          }
        }
        else
        {
          throw new InvalidOperationException();
        }
        return 0;
      }
    }
    [Browsable(false)]
    [MonitoringDescription("NewLine")]
    [DefaultValue("\r\n")]
    public string NewLine
    {
      get
      {
        return this.NewLine_;
      }
      set
      {
        // Stored without checks; an empty terminator makes ReadLine return "" at once.
        this.NewLine_ = value;
      }
    }
    [MonitoringDescription("ParityReplace")]
    [DefaultValue((byte)'?')]
    [Browsable(true)]
    public byte ParityReplace
    {
      get
      {
        return this.ParityReplace_;
      }
      set
      {
        throw new System.IO.IOException();
      }
    }
    private void SetupComm()
    {
      if (IsOpen)
      {
        // Passes the stored read and write sizes to the driver as its queue size requests; does
        // nothing while closed.
        if (false == Win32SerialPortInterop.Win32SerialPortInterop.SetupComm(this.hFile, (uint)this.ReadBufferSize, (uint)this.WriteBufferSize))
        {
          Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
      }
    }
    [DefaultValue(4096)]
    [Browsable(true)]
    [MonitoringDescription("ReadBufferSize")]
    public int ReadBufferSize
    {
      get
      {
        return this.ReadBufferSize_;
      }
      set
      {
        // Must be a positive even number and may change only while closed: 0 throws
        // ArgumentOutOfRangeException, 4095 throws IOException, and 8192 is stored for Open to
        // use.
        if (!(value > 0))
        {
          throw new ArgumentOutOfRangeException();
        }
        if (0 != (value % 2))
        {
          throw new System.IO.IOException();
        }
        if (this.IsOpen)
        {
          throw new InvalidOperationException();
        }
        this.ReadBufferSize_ = value;
        SetupComm();
      }
    }
    [DefaultValue(2048)]
    [Browsable(true)]
    [MonitoringDescription("WriteBufferSize")]
    public int WriteBufferSize
    {
      get
      {
        return this.WriteBufferSize_;
      }
      set
      {
        // Same rules as ReadBufferSize: positive, even, and only while closed; Open passes the
        // stored value to SetupComm.
        if (!(value > 0))
        {
          throw new ArgumentOutOfRangeException();
        }
        if (0 != (value % 2))
        {
          throw new System.IO.IOException();
        }
        if (this.IsOpen)
        {
          throw new InvalidOperationException();
        }
        this.WriteBufferSize_ = value;
        SetupComm();
      }
    }
    [DefaultValue(InfiniteTimeout)]
    [Browsable(true)]
    [MonitoringDescription("ReadTimeout")]
    public int ReadTimeout
    {
      get
      {
        // The interval field doubles as the read timeout. Unchecked conversion turns a stored
        // 0xFFFFFFFF back into -1, so InfiniteTimeout round-trips.
        return (int)this.commTimeouts.ReadIntervalTimeout;
      }
      set
      {
        if ((value < 0) && !(value == InfiniteTimeout))
        {
          throw new ArgumentOutOfRangeException();
        }
        if ((uint)this.commTimeouts.ReadIntervalTimeout != value)
        {
            // Interval and total-constant read timeouts get the same value: 500 stores 500 in
            // each, and -1 stores 0xFFFFFFFF. They reach the driver now if open, otherwise at
            // Open.
            this.commTimeouts.ReadIntervalTimeout = this.commTimeouts.ReadTotalTimeoutConstant = (uint)value;
          SaveCommTimeouts();
        }
      }
    }
    [DefaultValue(InfiniteTimeout)]
    [Browsable(true)]
    [MonitoringDescription("WriteTimeout")]
    public int WriteTimeout
    {
      get
      {
        return (int)this.commTimeouts.WriteTotalTimeoutConstant;
      }
      set
      {
        if ((value < 0) && !(value == InfiniteTimeout))
        {
          throw new ArgumentOutOfRangeException();
        }
        if ((uint)this.commTimeouts.WriteTotalTimeoutConstant != value)
        {
          // Only the total-constant write timeout is set; -1 becomes 0xFFFFFFFF in the same way,
          // and the getter turns it back into -1.
          this.commTimeouts.WriteTotalTimeoutConstant = (uint)value;
          SaveCommTimeouts();
        }
      }
    }
    /// <summary>
    /// The number of bytes in the internal input buffer before a DataReceived event occurs
    /// </summary>
    [Browsable(true)]
    [DefaultValue(1)]
    [MonitoringDescription("ReceivedBytesThreshold")]
    public int ReceivedBytesThreshold
    {
      get
      {
        return this.ReceivedBytesThreshold_;
      }
      set
      {
        if (!(value > 0))
        {
          throw new ArgumentOutOfRangeException();
        }
        throw new ArgumentOutOfRangeException();
      }
    }
    [MonitoringDescription("DiscardNull")]
    [DefaultValue(false)]
    [Browsable(true)]
    public bool DiscardNull
    {
      get
      {
        return this.DiscardNull_;
      }
      set
      {
        if (false == IsOpen)
        {
          throw new InvalidOperationException();
        }
        throw new InvalidOperationException();
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [MonitoringDescription("Encoding")]
    [Browsable(false)]
    public System.Text.Encoding Encoding
    {
        get
        {
          return this.Encoding_;
        }
        set
        {
            if (null == value)
            {
                throw new ArgumentNullException();
            }
            throw new ArgumentException();
        }
    }
    #endregion
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public Stream BaseStream
    {
      get
      {
        if (false == this.IsOpen)
        {
          throw new InvalidOperationException();
        }
        throw new NotSupportedException();
      }
    }
    #endregion

    // Interface Events
    [MonitoringDescription("SerialDataReceived")]
    public event SerialDataReceivedEventHandler DataReceived;
    [MonitoringDescription("SerialErrorReceived")]
    public event SerialErrorReceivedEventHandler ErrorReceived;
    [MonitoringDescription("SerialPinChanged")]
    public event SerialPinChangedEventHandler PinChanged;
  }
}
