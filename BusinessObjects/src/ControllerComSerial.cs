#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;
using AppUtilities;

#endregion

namespace BusinessObjects
{
    /// <summary>
    /// Talks to a Nano controller over a serial port, a pseudo-terminal or TCP. Every command is
    /// one request/response transaction in the frames below (little-endian fields, CRC-16 of
    /// CompileBuffer.ComputeCRC over everything after the A5 marker, stored low byte first):
    ///   request : A5 | cmd | seq | lenLo lenHi | payload | crcLo crcHi
    ///   response: A5 | cmd | seq | status | lenLo lenHi | payload | crcLo crcHi
    /// status 0x01 is OK; 0x02 is NAK with one error byte as payload. Payloads longer than 250
    /// bytes of image go in records (UploadProject, TransferRecord). A stand-in device that speaks
    /// this is in stubs/NanoDevice.
    /// </summary>
    public class ControllerComSerial : ControllerComBase
    {
        /// <summary>
        /// The reader skips bytes until this marker, and the CRC starts with the byte after it.
        /// </summary>
        private const byte StartOfFrame = 0xA5;
        /// <summary>
        /// A download record carries a 4-byte offset plus up to 250 image bytes, so its payload is
        /// at most 254 bytes.
        /// </summary>
        private const int MaxRecordData = 250;
        /// <summary>
        /// Used when a TCP address has no ":port" part.
        /// </summary>
        private const int DefaultTcpPort = 10001;

        // A free EasyTrac slot holds this execution order, as ControllerComBase.ClearEasyTracStatus sets it.
        private const int NoChart = (int)UI.EasyTracChart.Off;

        // NAK error bytes sent by the controller.
        private const byte NakRemoteCRC = 0x0C;
        private const byte NakRemoteSequence = 0x0D;
        private const byte NakCmdIgnored = 0x0E;
        private const byte NakBadCommand = 0x20;
        private const byte NakDataSize = 0x21;
        private const byte NakAccessDenied = 0x22;
        private const byte NakBadSchema = 0x23;
        private const byte NakUnableToSwitch = 0x24;
        /// <summary>
        /// The message for this error depends on the command that was refused; see Command.
        /// </summary>
        private const byte NakTooManyItems = 0x25;

        /// <summary>
        /// The owning project, or null (connection manager, flash updater).
        /// </summary>
        private readonly Project _Project;

        /// <summary>
        /// Serialises whole transactions: the UI thread, the heartbeat and the monitor timer share
        /// this object.
        /// </summary>
        private readonly object _TransactionLock = new object();

        /// <summary>
        /// All traffic goes through _Stream; _Port and _Tcp are kept only so Close can close them.
        /// </summary>
        private Stream _Stream;
        private SerialPort _Port;
        private TcpClient _Tcp;

        /// <summary>
        /// Bytes received by the reader thread and not yet consumed.
        /// </summary>
        private readonly Queue<byte> _Received = new Queue<byte>();

        /// <summary>
        /// Incremented on every attempt, retries included, and wraps from 255 to 0; ReadResponse
        /// matches the reply against it.
        /// </summary>
        private byte _Sequence;
        /// <summary>
        /// One-shot timer that is re-armed after each good heartbeat; null means the heartbeat is
        /// stopped.
        /// </summary>
        private Timer _HeartBeatTimer;

        public ControllerComSerial(Project project, DeviceType deviceType)
            : base(deviceType)
        {
            _Project = project;
            _ConnectedDevice = DeviceType.None;
            _ProjectHash = new MD5Hash();
            // At least one EasyTrac slot, even when the configured count is zero or negative.
            _MaxEasyTracSessions = Math.Max(1, App.Config_MaxEasyTracSessions);
            _ActiveEasyTrac = new ControllerEasyTracStatus[_MaxEasyTracSessions];
            for (int i = 0; i < _ActiveEasyTrac.Length; i++)
                _ActiveEasyTrac[i] = new ControllerEasyTracStatus();
        }

        public override int EasyTracSamplePeriod
        {
            get { return App.Config_EasyTracUpdateInterval; }
        }

        public override int DataItemUpdatePeriod
        {
            get { return Milliseconds(App.Config_DataItemUpdateInterval, 500); }
        }

        /// <summary>
        /// Zero or a negative setting selects the fallback; for example, Config_NormalTimeout 0
        /// gives 500 ms.
        /// </summary>
        private static int Milliseconds(int configured, int fallback)
        {
            return configured > 0 ? configured : fallback;
        }

        private static int NormalTimeout { get { return Milliseconds(App.Config_NormalTimeout, 500); } }
        private static int RunCommandTimeout { get { return Milliseconds(App.Config_RunCommandTimeout, 3000); } }
        private static int DownloadTimeout { get { return Milliseconds(App.Config_DownloadTimeout, 10000); } }

        #region Connection

        /// <summary>
        /// connectionString is port[,baud[,parity[,databits[,stopbits]]]] (default 115200,N,8,1).
        /// The port is COMn, a device path (/dev/ttyS0, /dev/pts/N or a link to one), or host[:port]
        /// for TCP. TCP is used for ConnectMethod.Tcp and whenever the port field holds a ':'.
        /// </summary>
        public override bool Connect(string connectionString, ConnectMethod connectMethod)
        {
            // Closing first drops any earlier link, its heartbeat and its reader, so a reconnect
            // never runs two of them.
            base.Connect(connectionString, connectMethod);
            Close();

            if (!Open(connectionString, connectMethod))
            {
                Close();
                return false;
            }
            // The break is only pulsed on a real serial port; TCP and pseudo-terminals ignore
            // SendBreak.
            if (connectMethod == ConnectMethod.SendBreak && _Port != null)
            {
                _Port.BreakState = true;
                Thread.Sleep(100);
                _Port.BreakState = false;
            }

            byte[] reply;
            // The first byte of the Connect reply is taken as the device type.
            if (!Command(ControllerCommands.Connect, null, NormalTimeout, Project_Resources.nanoLC_UnableToConnect, out reply))
            {
                Close();
                return false;
            }
            _ConnectedDevice = (DeviceType)reply[0];
            _Connected = true;
            _ConnectTickCount = Environment.TickCount;
            _HeartBeatFault = false;
            // The timer is due once and never periodic; HeartBeatTick re-arms it, so ticks cannot
            // overlap.
            if (!App.HeartBeatDisabled)
                _HeartBeatTimer = new Timer(HeartBeatTick, null, Milliseconds(App.Config_HeartBeatInterval, 1000), Timeout.Infinite);
            return true;
        }

        private bool Open(string connectionString, ConnectMethod connectMethod)
        {
            string[] fields = connectionString.Split(',');
            string port = fields[0].Trim();
            // A ':' after the first character selects TCP; "plc:4001" is TCP, while "COM3" and
            // "/dev/ttyS0" are serial.
            bool tcp = connectMethod == ConnectMethod.Tcp || port.IndexOf(':') > 0;
            try
            {
                if (tcp)
                {
                    // A serial port name cannot be a TCP address: fail at once.
                    if (port.Length == 0 || (port.IndexOf(':') < 0 &&
                        (port.StartsWith("/") || port.StartsWith("COM", StringComparison.OrdinalIgnoreCase))))
                    {
                        _Errors.Add(Project_Resources.nanoLC_ComPortError_PortInvalid);
                        return false;
                    }
                    // Splitting at the last colon gives "plc:10002" host "plc" and port 10002; a
                    // non-numeric port makes int.Parse throw, which is reported as
                    // UnableToConnect.
                    int colon = port.LastIndexOf(':');
                    string host = colon < 0 ? port : port.Substring(0, colon);
                    int tcpPort = colon < 0 ? DefaultTcpPort : int.Parse(port.Substring(colon + 1));
                    _Tcp = new TcpClient(host, tcpPort);
                    // Turns off Nagle coalescing, so short frames go out at once instead of
                    // waiting for more data.
                    _Tcp.NoDelay = true;
                    _Stream = _Tcp.GetStream();
                }
                else if (port.Length == 0)
                {
                    _Errors.Add(Project_Resources.nanoLC_ComPortError_PortInvalid);
                    return false;
                }
                else if (Array.IndexOf(SerialPort.GetPortNames(), port) < 0 && File.Exists(port))
                {
                    // A pseudo-terminal (or a link to one): Mono's SerialPort cannot open it, a
                    // plain FileStream can. The line settings do not apply.
                    _Stream = new FileStream(port, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                }
                else
                {
                    // Missing fields take defaults: "COM3,9600,E" opens 9600 baud, even parity, 8
                    // data bits and one stop bit. Parity other than E or O means none, and stop
                    // bits other than "2" or "1.5" mean one.
                    _Port = new SerialPort(port,
                        Field(fields, 1).Length > 0 ? int.Parse(Field(fields, 1)) : 115200,
                        Field(fields, 2) == "E" ? Parity.Even : Field(fields, 2) == "O" ? Parity.Odd : Parity.None,
                        Field(fields, 3).Length > 0 ? int.Parse(Field(fields, 3)) : 8,
                        Field(fields, 4) == "2" ? StopBits.Two : Field(fields, 4) == "1.5" ? StopBits.OnePointFive : StopBits.One);
                    _Port.Open();
                    _Stream = _Port.BaseStream;
                }
            }
            catch (UnauthorizedAccessException)
            {
                _Errors.Add(Project_Resources.nanoLC_ComPortAccessError);
                return false;
            }
            catch (Exception e)
            {
                _Errors.Add(tcp ? Project_Resources.nanoLC_UnableToConnect : Project_Resources.nanoLC_ComPortError_PortOpen);
                _Errors.Add(e.Message);
                return false;
            }

            // Drops bytes left from an earlier link before the new reader starts filling the
            // queue.
            lock (_Received)
                _Received.Clear();
            // The reader gets its own stream rather than reading _Stream, so it ends when that
            // stream closes. It runs as a background thread so it does not keep the process alive.
            Thread reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Start(_Stream);
            return true;
        }

        /// <summary>
        /// A missing field returns empty, which selects the default; values are trimmed and
        /// upper-cased, so "e" counts as even parity.
        /// </summary>
        private static string Field(string[] fields, int index)
        {
            return fields.Length > index ? fields[index].Trim().ToUpperInvariant() : string.Empty;
        }

        /// <summary>
        /// Moves received bytes into _Received until the stream closes.
        /// </summary>
        private void ReadLoop(object state)
        {
            Stream stream = (Stream)state;
            byte[] buffer = new byte[512];
            try
            {
                int count;
                // Read returns 0 at end of stream, which ends the loop.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (_Received)
                    {
                        for (int i = 0; i < count; i++)
                            _Received.Enqueue(buffer[i]);
                        // Wakes ReadByte, which waits on this same object.
                        Monitor.PulseAll(_Received);
                    }
                }
            }
            catch (Exception)
            {
                // The stream was closed.
            }
        }

        /// <summary>
        /// Stops the heartbeat and closes the transport. Never throws.
        /// </summary>
        private void Close()
        {
            // The timer is detached before it is disposed, so a HeartBeatTick already running sees
            // a different timer and drops its result.
            Timer heartBeat = _HeartBeatTimer;
            _HeartBeatTimer = null;
            if (heartBeat != null)
                heartBeat.Dispose();
            // Taking the lock waits for a transaction in progress to finish before its stream is
            // closed.
            lock (_TransactionLock)
            {
                try
                {
                    // Close errors are ignored so the fields below are always reset.
                    if (_Stream != null) _Stream.Close();
                    if (_Port != null) _Port.Close();
                    if (_Tcp != null) _Tcp.Close();
                }
                catch (Exception)
                {
                }
                _Stream = null;
                _Port = null;
                _Tcp = null;
                _Connected = false;
                _ConnectedDevice = DeviceType.None;
            }
        }

        public override void Disconnect()
        {
            if (_Connected)
            {
                byte[] reply;
                // The reply is not checked; the link is closed either way.
                Transact(ControllerCommands.Disconnect, null, NormalTimeout, out reply);
            }
            Close();
        }

        public override void Dispose()
        {
            Close();
        }

        private void HeartBeatTick(object state)
        {
            // A null timer means the heartbeat was stopped before this tick ran.
            Timer timer = _HeartBeatTimer;
            if (timer == null)
                return;
            byte[] reply;
            // Transact holds the transaction lock, so heartbeat frames never interleave with UI or
            // monitor frames.
            ControllerResponses response = Transact(ControllerCommands.Heartbeat, null,
                Milliseconds(App.Config_HeartBeatTimeout, 3000), out reply);
            // Stopped while the heartbeat waited.
            if (timer != _HeartBeatTimer)
                return;
            if (response == ControllerResponses.OK)
            {
                // The heartbeat reply carries the device status.
                SetStatus(reply);
                OnHeartBeat(new NanoHeartBeatEventArgs(response));
                try
                {
                    // Re-arming only after the reply is handled keeps ticks from overlapping;
                    // Close may already have disposed the timer.
                    timer.Change(Milliseconds(App.Config_HeartBeatInterval, 1000), Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                // Any failed heartbeat stops the heartbeat until the next Connect; the link itself
                // stays open.
                _HeartBeatTimer = null;
                timer.Dispose();
                _HeartBeatFault = true;
                _Errors.Add(Project_Resources.nanoLC_HeartBeat_Error);
                OnHeartBeatError(new NanoHeartBeatEventArgs(response));
            }
        }

        #endregion

        #region Frames

        /// <summary>
        /// Sends one request and reads its response. A timeout is retried once.
        /// </summary>
        private ControllerResponses Transact(ControllerCommands command, List<byte> payload, int timeout, out byte[] reply)
        {
            // On failure, callers get an empty reply, never null.
            reply = new byte[0];
            lock (_TransactionLock)
            {
                ControllerResponses response = ControllerResponses.TimeoutError;
                // Only timeouts are retried, so there are at most two attempts; CRC, sequence and
                // NAK results return at once.
                for (int attempt = 0; attempt < 2 && response == ControllerResponses.TimeoutError; attempt++)
                {
                    if (_Stream == null)
                        return ControllerResponses.ComPortError;
                    // Discards stale bytes, such as a late reply to the first attempt, before
                    // sending again.
                    lock (_Received)
                        _Received.Clear();

                    byte sequence = _Sequence++;
                    int length = payload == null ? 0 : payload.Count;
                    // The capacity covers the payload plus 7 bytes: marker, cmd, seq, two length
                    // bytes and two CRC bytes.
                    CompileBuffer frame = new CompileBuffer(length + 7);
                    frame.Add(StartOfFrame);
                    frame.Add((byte)command);
                    frame.Add(sequence);
                    frame.Add((byte)length);
                    frame.Add((byte)(length >> 8));
                    if (payload != null)
                        frame.AddRange(payload);
                    // Index 1 leaves the marker out of the CRC.
                    frame.AddCRC(1);
                    try
                    {
                        _Stream.Write(frame.ByteBuffer.ToArray(), 0, frame.Count);
                        _Stream.Flush();
                    }
                    catch (Exception)
                    {
                        return ControllerResponses.TransmitError;
                    }
                    response = ReadResponse(command, sequence, timeout, out reply);
                }
                return response;
            }
        }

        private ControllerResponses ReadResponse(ControllerCommands command, byte sequence, int timeout, out byte[] reply)
        {
            reply = new byte[0];
            byte value;
            do
            {
                if (!ReadByte(timeout, out value))
                    return ControllerResponses.TimeoutError;
            } while (value != StartOfFrame);

            // cmd, seq, status, lenLo, lenHi, then the payload and the CRC.
            CompileBuffer frame = new CompileBuffer(64);
            // The first five bytes are read before frame[3] and frame[4] are touched; after that,
            // the loop reads 5 + length + 2 bytes in all. For example, a 3-byte payload means 10
            // bytes after the marker.
            for (int i = 0; i < 5 || i < 5 + (frame[3] | (frame[4] << 8)) + 2; i++)
            {
                if (!ReadByte(timeout, out value))
                    return ControllerResponses.TimeoutError;
                frame.Add(value);
            }
            // The marker was not stored, so the CRC runs from index 0. The check expects the CRC
            // over the data plus its stored CRC to come out zero.
            if (frame.ComputeCRC(0) != 0)
                return ControllerResponses.CRCError;
            // Command and sequence are checked only on an intact frame, and a mismatch is returned
            // rather than retried.
            if (frame[0] != (byte)command)
                return ControllerResponses.CmdMismatch;
            if (frame[1] != sequence)
                return ControllerResponses.SequenceError;
            // The payload lies between the 5 header bytes and the 2 CRC bytes; a NAK payload holds
            // the error byte.
            reply = frame.ByteBuffer.GetRange(5, frame.Count - 7).ToArray();
            // The status byte maps straight onto ControllerResponses.
            return (ControllerResponses)frame[2];
        }

        private bool ReadByte(int timeout, out byte value)
        {
            // The deadline is per byte, so a whole frame can take longer than timeout.
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (_Received)
            {
                while (_Received.Count == 0)
                {
                    TimeSpan left = deadline - DateTime.UtcNow;
                    // Monitor.Wait releases the lock so the reader can enqueue, and returns false
                    // when the time runs out.
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_Received, left))
                    {
                        value = 0;
                        return false;
                    }
                }
                value = _Received.Dequeue();
                return true;
            }
        }

        /// <summary>
        /// One transaction. On failure adds errorText and the reason to Errors and returns false.
        /// </summary>
        private bool Command(ControllerCommands command, List<byte> payload, int timeout, string errorText, out byte[] reply)
        {
            ControllerResponses response = Transact(command, payload, timeout, out reply);
            if (response == ControllerResponses.OK)
                return true;

            // Errors gets errorText first, then one line giving the reason.
            _Errors.Add(errorText);
            switch (response)
            {
                case ControllerResponses.NAK:
                    // A NAK with no payload counts as error 0 and gets the generic NAK text.
                    switch (reply.Length > 0 ? reply[0] : (byte)0)
                    {
                        case NakRemoteCRC: _Errors.Add(Project_Resources.nanoLC_CommError_RemoteCRC); break;
                        case NakRemoteSequence: _Errors.Add(Project_Resources.nanoLC_CommError_RemoteSequence); break;
                        case NakCmdIgnored: _Errors.Add(Project_Resources.nanoLC_CommError_CmdIgnored); break;
                        case NakBadCommand: _Errors.Add(Project_Resources.nanoLC_CommError_BadCommand); break;
                        case NakDataSize: _Errors.Add(Project_Resources.nanoLC_CommError_DataSize); break;
                        case NakAccessDenied: _Errors.Add(Project_Resources.nanoLC_CommError_AccessDenied); break;
                        case NakBadSchema: _Errors.Add(Project_Resources.nanoLC_CommError_BadSchema); break;
                        case NakUnableToSwitch: _Errors.Add(Project_Resources.nanoLC_CommError_UnableToSwitch); break;
                        case NakTooManyItems:
                            _Errors.Add(command == ControllerCommands.ForceDataItem ? Project_Resources.nanoLC_TooManyForces :
                                        command == ControllerCommands.SetBitDataItems ? Project_Resources.nanoLC_TooManyBitSets :
                                        Project_Resources.nanoLC_TooManyValueSets);
                            break;
                        default: _Errors.Add(Project_Resources.nanoLC_CommError_NAK); break;
                    }
                    break;
                case ControllerResponses.TimeoutError: _Errors.Add(Project_Resources.nanoLC_CommError_Timeout); break;
                case ControllerResponses.CRCError: _Errors.Add(Project_Resources.nanoLC_CommError_CRC); break;
                case ControllerResponses.SequenceError: _Errors.Add(Project_Resources.nanoLC_CommError_Sequence); break;
                case ControllerResponses.TransmitError: _Errors.Add(Project_Resources.nanoLC_CommError_Transmit); break;
                case ControllerResponses.ComPortError: _Errors.Add(Project_Resources.nanoLC_ComErrorDeviceDisconnected); break;
                default: _Errors.Add(Project_Resources.nanoLC_CommError_Unknown); break;
            }
            return false;
        }

        private static List<byte> Bytes(params byte[] values)
        {
            return new List<byte>(values);
        }

        /// <summary>
        /// Low byte first, and only the low 16 bits are kept: -1 becomes FF FF, and 0x12345 becomes
        /// 45 23.
        /// </summary>
        private static void AddUInt16(List<byte> list, int value)
        {
            list.Add((byte)value);
            list.Add((byte)(value >> 8));
        }

        private static void AddUInt32(List<byte> list, uint value)
        {
            AddUInt16(list, (int)(value & 0xFFFF));
            AddUInt16(list, (int)(value >> 16));
        }

        /// <summary>
        /// A case-insensitive match with the ON text; any other text counts as off.
        /// </summary>
        private static bool IsOn(string value)
        {
            return string.Compare(value, Project_Resources.DataItem_BitText_ON, StringComparison.OrdinalIgnoreCase) == 0;
        }

        #endregion

        #region Queries

        private void SetStatus(byte[] reply)
        {
            int offset = 0;
            DeviceStatus status = new DeviceStatus();
            status.FromByteBuf(reply, ref offset);
            // LocalDebug is set only in Edit mode.
            status.LocalDebug = (status.Mode == DeviceModes.Edit);
            // The status is filled before it is published, so other threads see either the old
            // status or the whole new one.
            _DeviceStatus = status;
        }

        public override bool QueryStatus()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryStatus, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            SetStatus(reply);
            return true;
        }

        public override bool QueryRevision()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryRevision, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            int offset = 0;
            _DeviceRevision.FromByteBuf(reply, ref offset);
            return true;
        }

        /// <summary>
        /// Reply: project-info record, config length + record, module count and (type, hardware
        /// ID) pairs, then Ethernet address, mask and gateway.
        /// </summary>
        public override bool QueryConfig()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryConfig, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            int offset = 0;
            DeviceProjectInfo info = new DeviceProjectInfo();
            info.FromByteBuf(reply, ref offset);
            DeviceConfig config = new DeviceConfig();
            // FromByteBuf reads the length prefix but does not advance offset.
            config.FromByteBuf(reply, ref offset, info.BinarySchema);
            // Skips the 2-byte length and the record itself; a length of 40 moves offset on by 42.
            offset += 2 + (reply[offset] | (reply[offset + 1] << 8));
            int modules = reply[offset++];
            // Each module takes 5 bytes: a type and a 4-byte hardware ID. Unknown types are
            // skipped but still stepped over.
            for (int i = 0; i < modules; i++, offset += 5)
            {
                ModuleTypes type = (ModuleTypes)reply[offset];
                if (config.ModuleConfigList.ContainsKey(type))
                    config.ModuleConfigList[type].HardwareID = BitConverter.ToUInt32(reply, offset + 1);
            }
            config.Ethernet.IPAddress = BitConverter.ToUInt32(reply, offset);
            config.Ethernet.SubnetMask = BitConverter.ToUInt32(reply, offset + 4);
            config.Ethernet.Gateway = BitConverter.ToUInt32(reply, offset + 8);
            // Published only after the whole reply is parsed.
            _ProjectInfo = info;
            _Configuration = config;
            return true;
        }

        public override bool QueryHashValue()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryHashValue, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            _ProjectHash = new MD5Hash(reply);
            return true;
        }

        /// <summary>
        /// Reply: sec, min, hour, day of week, day, month, year - 2000. An impossible date is
        /// reported in Errors but the call still succeeds.
        /// </summary>
        public override bool QueryDateTime()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryDateTime, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            try
            {
                // reply[3], the day of week, is not used; DateTime throws for values such as month
                // 0 or day 31 in a 30-day month.
                _ControllerDateTime = new DateTime(2000 + reply[6], reply[5], reply[4], reply[2], reply[1], reply[0]);
            }
            catch (ArgumentOutOfRangeException)
            {
                _Errors.Add(Project_Resources.nanoLC_ComErrorInvalidDateTimeFromNano);
            }
            return true;
        }

        public override bool QueryFlowchartStatus()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryFlowchartStatus, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            // A 16-bit count followed by 3 bytes per chart; charts beyond the local array are
            // ignored.
            int count = reply[0] | (reply[1] << 8);
            for (int i = 0; i < count && i < _FlowchartStatus.Length; i++)
            {
                _FlowchartStatus[i].Mode = (FlowchartModes)reply[2 + 3 * i];
                _FlowchartStatus[i].Row = reply[3 + 3 * i];
                _FlowchartStatus[i].Col = reply[4 + 3 * i];
            }
            return true;
        }

        /// <summary>
        /// Reply: count, then (type, index, TC field, value) per forced item, in the controller's
        /// order.
        /// </summary>
        public override bool QueryForces()
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryForces, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnDIForcing, out reply))
                return false;
            _ForceList.Clear();
            // Each entry takes 8 bytes: type, 16-bit index, TC field and a 4-byte value, where any
            // nonzero value reads as ON.
            for (int i = 0, offset = 1; i < reply[0]; i++, offset += 8)
            {
                ControllerDataItemStatus force = new ControllerDataItemStatus((DITypes)reply[offset],
                    reply[offset + 1] | (reply[offset + 2] << 8), true,
                    BitConverter.ToInt32(reply, offset + 4) != 0 ? Project_Resources.DataItem_BitText_ON : Project_Resources.DataItem_BitText_OFF);
                force.TCField = (TCFields)reply[offset + 3];
                _ForceList.Add(force);
            }
            return true;
        }

        #endregion

        #region Settings

        public override bool SetPasswords(int password)
        {
            List<byte> payload = new List<byte>();
            // Only the low 16 bits of the password are sent.
            AddUInt16(payload, password);
            byte[] reply;
            return Command(ControllerCommands.SetPasswords, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnSetPassword, out reply);
        }

        public override bool SetLockMode(int lockCode1, int lockCode2, DeviceStatus.LockMode lockMode)
        {
            List<byte> payload = new List<byte>();
            AddUInt16(payload, lockCode1);
            AddUInt16(payload, lockCode2);
            payload.Add((byte)lockMode);
            byte[] reply;
            return Command(ControllerCommands.SetLockMode, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnSetProtection, out reply);
        }

        public override bool SetRunMode(DeviceModes requestedMode)
        {
            byte[] reply;
            // Mode changes get the longer run-command timeout, 3000 ms by default.
            return Command(ControllerCommands.SetRunMode, Bytes((byte)requestedMode), RunCommandTimeout, Project_Resources.nanoLC_ComErrorOnSetMode, out reply);
        }

        public override bool SetDateTime(DateTime dateTime)
        {
            byte[] reply;
            return Command(ControllerCommands.SetDateTime,
                Bytes((byte)dateTime.Second, (byte)dateTime.Minute, (byte)dateTime.Hour, (byte)dateTime.DayOfWeek,
                      (byte)dateTime.Day, (byte)dateTime.Month, (byte)(dateTime.Year - 2000)),
                NormalTimeout, Project_Resources.nanoLC_ComErrorOnSetDateTime, out reply);
        }

        public override bool ClearProject()
        {
            byte[] reply;
            return Command(ControllerCommands.ClearProject, null, RunCommandTimeout, Project_Resources.nanoLC_ComErrorOnClearProject, out reply);
        }

        /// <summary>
        /// The controller restarts into its bootloader, so the link is closed here.
        /// </summary>
        public override bool SetBootLoadMode()
        {
            byte[] reply;
            bool result = Command(ControllerCommands.SetBootLoadMode, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnSetMode, out reply);
            // The link is closed even when the command failed.
            Close();
            return result;
        }

        /// <summary>
        /// Bit 0 tells the controller not to expect heartbeats, so the PC stops sending them.
        /// </summary>
        public override bool SetDebugOptions(UInt32 debugOptions)
        {
            List<byte> payload = new List<byte>();
            AddUInt32(payload, debugOptions);
            byte[] reply;
            if (!Command(ControllerCommands.SetDebugOptions, payload, NormalTimeout, Project_Resources.nanoLC_CommError, out reply))
                return false;
            // Only bit 0 stops the heartbeat, and it stays stopped until the next Connect.
            if ((debugOptions & 1) != 0)
            {
                Timer heartBeat = _HeartBeatTimer;
                _HeartBeatTimer = null;
                if (heartBeat != null)
                    heartBeat.Dispose();
            }
            return true;
        }

        #endregion

        #region Project image

        /// <summary>
        /// Appends the controller's image to compileBuf: size first, then records of up to 250
        /// bytes.
        /// </summary>
        public override bool UploadProject(CompileBuffer compileBuf)
        {
            List<byte> payload = new List<byte>();
            // Offset 0 with length 0 asks only for the image size, which comes back in the first 4
            // reply bytes.
            AddUInt32(payload, 0);
            AddUInt16(payload, 0);
            byte[] reply;
            if (!Command(ControllerCommands.UploadProject, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnUpload, out reply))
                return false;
            uint size = BitConverter.ToUInt32(reply, 0);
            // The offset advances by the bytes actually returned; a size of 600 requests 250, 250
            // and 100 bytes.
            for (uint offset = 0; offset < size; offset += (uint)reply.Length)
            {
                payload.Clear();
                AddUInt32(payload, offset);
                AddUInt16(payload, (int)Math.Min(MaxRecordData, size - offset));
                if (!Command(ControllerCommands.UploadProject, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnUpload, out reply))
                    return false;
                compileBuf.AddRange(reply);
            }
            // Section starts are parsed only when there is a project and the buffer holds data.
            if (_Project != null && compileBuf.Count > 0)
                _Project.ParseAndSetSectionStarts(compileBuf);
            return true;
        }

        /// <summary>
        /// Announces size and CRC32, then sends the image in records of up to 250 bytes. The
        /// controller checks the CRC32 after the last record.
        /// </summary>
        public override bool DownloadProject(CompileBuffer compileBuf)
        {
            List<byte> image = compileBuf.ByteBuffer;
            List<byte> payload = new List<byte>();
            AddUInt32(payload, (uint)image.Count);
            AddUInt32(payload, compileBuf.CRC32);
            byte[] reply;
            if (!Command(ControllerCommands.DownloadProject, payload, DownloadTimeout, Project_Resources.nanoLC_ComErrorOnDownload, out reply))
                return false;
            // Records go out in order and stop at the first failure; a 600-byte image is sent at
            // offsets 0, 250 and 500, the last record holding 100 bytes.
            for (int offset = 0; offset < image.Count; offset += MaxRecordData)
            {
                payload.Clear();
                AddUInt32(payload, (uint)offset);
                payload.AddRange(image.GetRange(offset, Math.Min(MaxRecordData, image.Count - offset)));
                if (!Command(ControllerCommands.TransferRecord, payload, DownloadTimeout, Project_Resources.nanoLC_ComErrorOnDownload, out reply))
                    return false;
            }
            return true;
        }

        #endregion

        #region EasyTrac

        public override bool AddEasyTracFlowchart(int flowchartNumber)
        {
            // Reuses the slot already tracking this chart, otherwise a free one; when none is
            // free, the controller is not contacted.
            int slot = FindEasyTracStatus(flowchartNumber);
            if (slot < 0)
                slot = FindEasyTracStatus(NoChart);
            if (slot < 0)
            {
                _Errors.Add(Project_Resources.nanoLC_CommError_DataSize);
                return false;
            }
            List<byte> payload = new List<byte>();
            AddUInt16(payload, flowchartNumber);
            byte[] reply;
            if (!Command(ControllerCommands.AddEasyTracFlowchart, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            // The slot is claimed only after the controller accepts the chart.
            _ActiveEasyTrac[slot].FlowchartExecutionOrder = flowchartNumber;
            return true;
        }

        /// <summary>
        /// -1 removes every chart (sent as 0xFFFF).
        /// </summary>
        public override bool RemoveEasyTracFlowchart(int flowchartNumber)
        {
            List<byte> payload = new List<byte>();
            AddUInt16(payload, flowchartNumber);
            byte[] reply;
            if (!Command(ControllerCommands.RemoveEasyTracChart, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            // Local slots change only after the controller confirms the removal.
            if (flowchartNumber == -1)
                ClearEasyTracStatus();
            else if (FindEasyTracStatus(flowchartNumber) >= 0)
                _ActiveEasyTrac[FindEasyTracStatus(flowchartNumber)].FlowchartExecutionOrder = NoChart;
            return true;
        }

        /// <summary>
        /// Reply: count, then per chart: order (i16), mode, row, col, block count (u16) and two
        /// status bytes per block.
        /// </summary>
        public override bool QueryEasyTracStatus(bool resetHistory)
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryEasyTracStatus, Bytes((byte)(resetHistory ? 1 : 0)), NormalTimeout,
                         Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            int offset = 1;
            for (int i = 0; i < reply[0]; i++)
            {
                // The order is sign-extended from 16 bits; charts not tracked locally are skipped
                // but still stepped over.
                int order = (short)(reply[offset] | (reply[offset + 1] << 8));
                int blocks = reply[offset + 5] | (reply[offset + 6] << 8);
                int slot = FindEasyTracStatus(order);
                if (slot >= 0)
                {
                    ControllerEasyTracStatus status = _ActiveEasyTrac[slot];
                    status.Mode = (FlowchartModes)reply[offset + 2];
                    status.Row = reply[offset + 3];
                    status.Col = reply[offset + 4];
                    status.BlockCount = blocks;
                    // At most BlockStatus.Length bytes are copied, whatever block count the
                    // controller reports.
                    Array.Copy(reply, offset + 7, status.BlockStatus, 0, Math.Min(2 * blocks, status.BlockStatus.Length));
                }
                // Each entry takes 7 + 2 × blocks bytes; 3 blocks take 13.
                offset += 7 + 2 * blocks;
            }
            return true;
        }

        #endregion

        #region Data items

        /// <summary>
        /// Sends (type, index) of every row; QueryActiveDataItems then returns their values in
        /// the same order.
        /// </summary>
        public override bool SelectActiveDataItems(DataTable itemsDT)
        {
            // The count goes out in a single byte.
            if (itemsDT.Rows.Count > 255)
            {
                _Errors.Add(Project_Resources.nanoLC_CommError_DataSize);
                return false;
            }
            // Each row adds 3 bytes: type and a 16-bit logical index.
            List<byte> payload = Bytes((byte)itemsDT.Rows.Count);
            foreach (DataRow row in itemsDT.Rows)
            {
                payload.Add((byte)(DITypes)row[(int)DebugTableColumns.DIType]);
                AddUInt16(payload, DataItem.GetLogicalIndex((string)row[(int)DebugTableColumns.LogicalID]));
            }
            byte[] reply;
            return Command(ControllerCommands.SelectActiveDataItems, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply);
        }

        /// <summary>
        /// Reply: (value, preset) per selected item.
        /// </summary>
        public override bool QueryActiveDataItems(DataTable itemsDT)
        {
            byte[] reply;
            if (!Command(ControllerCommands.QueryActiveDataItems, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnMonitor, out reply))
                return false;
            // Eight bytes per row, value then preset, in the order sent by SelectActiveDataItems;
            // rows beyond the reply are left unchanged.
            for (int i = 0; i < itemsDT.Rows.Count && 8 * i + 8 <= reply.Length; i++)
            {
                DataRow row = itemsDT.Rows[i];
                DITypes type = (DITypes)row[(int)DebugTableColumns.DIType];
                DISubTypes subType = (DISubTypes)row[(int)DebugTableColumns.DISubType];
                row[(int)DebugTableColumns.Value] = DataItem.ConvertInt32ToDataItemValueString(type, subType, BitConverter.ToInt32(reply, 8 * i), false, true);
                row[(int)DebugTableColumns.Preset] = DataItem.ConvertInt32ToDataItemValueString(type, subType, BitConverter.ToInt32(reply, 8 * i + 4), true, true);
            }
            return true;
        }

        /// <summary>
        /// Forced items carry ON/OFF text; Forced false removes the force.
        /// </summary>
        public override bool ForceDataItems(ControllerDataItemStatus[] forces)
        {
            // Each force adds 8 bytes: type, index, forced flag and a 4-byte value of 1 or 0.
            List<byte> payload = Bytes((byte)forces.Length);
            foreach (ControllerDataItemStatus force in forces)
            {
                payload.Add((byte)force.Type);
                AddUInt16(payload, force.Index);
                payload.Add((byte)(force.Forced ? 1 : 0));
                AddUInt32(payload, IsOn(force.Value) ? 1u : 0u);
            }
            byte[] reply;
            return Command(ControllerCommands.ForceDataItem, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnDIForcing, out reply);
        }

        public override bool RemoveAllForces()
        {
            byte[] reply;
            return Command(ControllerCommands.RemoveAllForces, null, NormalTimeout, Project_Resources.nanoLC_ComErrorOnDIForcing, out reply);
        }

        public override bool SetBitDataItems(ControllerDataItemStatus[] bitItems)
        {
            List<byte> payload = Bytes((byte)bitItems.Length);
            foreach (ControllerDataItemStatus item in bitItems)
            {
                payload.Add((byte)item.Type);
                AddUInt16(payload, item.Index);
                payload.Add((byte)(IsOn(item.Value) ? 1 : 0));
            }
            byte[] reply;
            return Command(ControllerCommands.SetBitDataItems, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnDISetValue, out reply);
        }

        /// <summary>
        /// Values are display strings, parsed with the item's sub-type from the project.
        /// </summary>
        public override bool SetValueDataItems(ControllerDataItemStatus[] valueItems)
        {
            List<byte> payload = Bytes((byte)valueItems.Length);
            foreach (ControllerDataItemStatus item in valueItems)
            {
                payload.Add((byte)item.Type);
                AddUInt16(payload, item.Index);
                payload.Add((byte)item.TCField);
                // A negative value keeps its bit pattern when cast to uint, so -1 is sent as FF FF
                // FF FF.
                AddUInt32(payload, (uint)DataItem.ConvertDataItemValueStringToInt32(item.Type,
                    _Project.GetDataItem(item.Type, item.Index).SubType, item.Value));
            }
            byte[] reply;
            return Command(ControllerCommands.SetValueDataItems, payload, NormalTimeout, Project_Resources.nanoLC_ComErrorOnDISetValue, out reply);
        }

        #endregion
    }
}
