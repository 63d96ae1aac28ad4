// NanoDevice: a STAND-IN for the Nano controller (or, started with "mm", for its memory module), for
// tests and for running the program without hardware. It is not the controller's firmware and does not run the downloaded program. It keeps
// the state a controller reports (run/stop/bootloader mode, lock and password, clock, revision,
// configuration, the downloaded project image, data-item values) and answers the frames of
// BusinessObjects.ControllerComSerial from that state, over TCP on the loopback address.
//
// Build and run:
//     dotnet build stubs/NanoDevice/NanoDevice.csproj
//     mono stubs/NanoDevice/bin/Debug/net48/NanoDevice.exe <port> [mm]
// With "mm" it answers Connect as the memory module (DeviceType.nanoMM, 2) instead of the controller
// (nanoLC, 1); everything else is the same. It prints "NanoDevice listening on 127.0.0.1:<port>" (port 0 picks a free one) and serves one
// client at a time until killed. Point the program at it with the connection "127.0.0.1:<port>".
//
// Frames (little-endian; CRC-16/MODBUS as CompileBuffer.ComputeCRC over everything after A5, low
// byte first):
//     request : A5 | cmd | seq | lenLo lenHi | payload | crcLo crcHi
//     response: A5 | cmd | seq | status | lenLo lenHi | payload | crcLo crcHi
// status 01 = OK, 02 = NAK with one error byte: 0C bad CRC, 20 unknown command, 21 bad size or
// offset, 22 access denied (locked or wrong password), 23 schema not supported, 24 unable to
// switch mode.
//
// What it models:
// - Starts stopped, unlocked, password 0, no project; base unit 9800000 (nano10); revision: base
//   firmware 2.5, no display, schemas 10 to 13.
// - Run needs a project. Download and clear are refused while locked, and stop the device.
//   Unlocking needs the current password as its first code; locking does not.
// - Upload returns exactly the bytes downloaded. Download is checked against the announced size
//   and CompileBuffer.CRC32 (which for schemas 11 and 12 leaves out the trailing 16-byte MD5).
//   The hash is that trailing MD5 for schemas 11 and 12, otherwise MD5 of the image zero-padded
//   to a multiple of 4.
// - Data items are kept per (type, index): value, preset and force. Flowchart and EasyTrac status
//   report nothing running.
// - After SetBootLoadMode it ignores every frame until the client disconnects (as if the flash
//   update ran and the controller restarted).
// State lasts for the life of the process.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace NanoDevice
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || args.Length > 2 || !int.TryParse(args[0], out port) || (args.Length == 2 && args[1] != "mm"))
            {
                Console.Error.WriteLine("usage: mono NanoDevice.exe <tcp port> [mm]");
                return 2;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("NanoDevice listening on 127.0.0.1:{0}", ((IPEndPoint)listener.LocalEndpoint).Port);
            Device device = new Device(args.Length == 2 ? (byte)2 : (byte)1);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    client.NoDelay = true;
                    try
                    {
                        device.Serve(client.GetStream());
                    }
                    catch (IOException)
                    {
                        // The client went away.
                    }
                }
            }
        }
    }

    internal class Device
    {
        private const byte Ok = 0x01, Nak = 0x02;
        private const byte BadCrc = 0x0C, BadCommand = 0x20, DataSize = 0x21, AccessDenied = 0x22, BadSchema = 0x23, UnableToSwitch = 0x24;
        private const byte SchemaMin = 10, SchemaMax = 13;
        private const byte Running = 0, Stopped = 2, LocalDebug = 3, Bootloader = 5;
        // The base unit this stand-in is (the configuration's base ID): the hardware catalogue's
        // first base (nano10). Its base board's hardware ID, in the module list, is 1.
        private const int BaseId = 9800000;
        // Connect's device type: 1 nanoLC (the controller), 2 nanoMM (the memory module).
        private readonly byte _DeviceType;

        public Device(byte deviceType)
        {
            _DeviceType = deviceType;
        }

        private class Item
        {
            public int Value, Preset;
            public bool Forced;
        }

        private byte _Mode = Stopped;
        private bool _Locked;
        private int _Password;
        private TimeSpan _ClockOffset;
        private byte[] _Image;                  // null: no project
        private byte[] _Download;               // image being received
        private int _DownloadCount;
        private uint _DownloadCrc;
        private bool _InBootloader;
        // The stand-in flash library (stubs/FlashMagic) answers as this controller's bootloader
        // while this flag file exists; it deletes it after a verified update.
        private static readonly string IspFlag = (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FLASHMAGIC_IMAGE"))
            ? Path.Combine(Path.GetTempPath(), "flashmagicarm-flash.bin") : Environment.GetEnvironmentVariable("FLASHMAGIC_IMAGE")) + ".isp";
        private readonly SortedDictionary<int, Item> _Items = new SortedDictionary<int, Item>();   // key: type << 16 | index
        private readonly List<int> _Selection = new List<int>();
        private readonly List<int> _EasyTrac = new List<int>();

        public void Serve(Stream stream)
        {
            _InBootloader = File.Exists(IspFlag);
            while (true)
            {
                int first = stream.ReadByte();
                if (first < 0)
                    return;
                if (first != 0xA5)
                    continue;
                byte[] header = Read(stream, 4);
                byte[] rest = Read(stream, (header[2] | (header[3] << 8)) + 2);
                if (_InBootloader)
                    continue;

                byte[] body = new byte[header.Length + rest.Length];
                header.CopyTo(body, 0);
                rest.CopyTo(body, header.Length);
                byte[] payload = new byte[rest.Length - 2];
                Array.Copy(rest, payload, payload.Length);

                List<byte> reply = new List<byte>();
                byte status = Crc16(body, body.Length) != 0 ? Fail(reply, BadCrc) : Handle(header[0], payload, reply);

                List<byte> frame = new List<byte> { 0xA5, header[0], header[1], status, (byte)reply.Count, (byte)(reply.Count >> 8) };
                frame.AddRange(reply);
                ushort crc = Crc16(frame.GetRange(1, frame.Count - 1).ToArray(), frame.Count - 1);
                frame.Add((byte)crc);
                frame.Add((byte)(crc >> 8));
                stream.Write(frame.ToArray(), 0, frame.Count);

                if (header[0] == 0x8F && status == Ok)
                {
                    _InBootloader = true;
                    File.WriteAllText(IspFlag, string.Empty);
                }
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = stream.Read(buffer, done, count - done)) <= 0)
                    throw new IOException("closed");
            return buffer;
        }

        private static byte Fail(List<byte> reply, byte error)
        {
            reply.Clear();
            reply.Add(error);
            return Nak;
        }

        private static int U16(byte[] p, int i) { return p[i] | (p[i + 1] << 8); }
        private static int I32(byte[] p, int i) { return BitConverter.ToInt32(p, i); }
        private static void Add32(List<byte> list, int value) { list.AddRange(BitConverter.GetBytes(value)); }

        private Item ItemAt(int type, int index)
        {
            Item item;
            if (!_Items.TryGetValue((type << 16) | index, out item))
                _Items[(type << 16) | index] = item = new Item();
            return item;
        }

        private byte Handle(byte command, byte[] p, List<byte> reply)
        {
            switch (command)
            {
                case 0x80: // Connect: device type, protocol 1
                    reply.AddRange(new byte[] { _DeviceType, 1 });
                    return Ok;
                case 0x81: // Disconnect
                    return Ok;
                case 0x82: // Heartbeat
                case 0x84: // QueryStatus: mode, lock, password, scan time
                    reply.Add(_Mode == Stopped && _Image == null ? (byte)0x81 : _Mode);
                    reply.Add((byte)(_Locked ? 1 : 0));
                    reply.Add((byte)_Password);
                    reply.Add((byte)(_Password >> 8));
                    reply.Add(1);
                    return Ok;
                case 0x83: // QueryConfig: project info + config record (from the image), modules, Ethernet
                    if (_Image != null)
                        reply.AddRange(new ArraySegment<byte>(_Image, 0, 52 + U16(_Image, 50)));
                    else
                    {
                        reply.Add(12);                      // schema 12, empty GUID and name
                        reply.AddRange(new byte[49]);
                        reply.AddRange(new byte[] { 106, 0 });
                        Add32(reply, BaseId);               // config record: this base, the rest 0
                        reply.AddRange(new byte[102]);
                    }
                    reply.AddRange(new byte[] { 1, 0 });   // one module: the base, hardware ID 1
                    Add32(reply, 1);
                    reply.AddRange(new byte[12]);           // IP address, mask, gateway
                    return Ok;
                case 0x85: // QueryRevision
                    reply.AddRange(new byte[] { 2, 5, 0, 0, SchemaMin, SchemaMax, 0, 0 });
                    return Ok;
                case 0x86: // SetPasswords
                    if (_Locked)
                        return Fail(reply, AccessDenied);
                    _Password = U16(p, 0);
                    return Ok;
                case 0x87: // SetLockMode: code1, code2, mode (0 lock, 1 unlock); unlocking takes the password
                    if (p[4] != 0 && U16(p, 0) != _Password)
                        return Fail(reply, AccessDenied);
                    _Locked = p[4] == 0;
                    return Ok;
                case 0x88: // SetRunMode
                    if (p[0] == Running && _Image == null)
                        return Fail(reply, UnableToSwitch);
                    if (p[0] != Running && p[0] != Stopped && p[0] != LocalDebug && p[0] != Bootloader)
                        return Fail(reply, UnableToSwitch);
                    if (p[0] != Bootloader)
                        _Mode = p[0];
                    return Ok;
                case 0x89: // UploadProject: offset, count (0 = size)
                {
                    int size = _Image == null ? 0 : _Image.Length;
                    int offset = I32(p, 0), count = U16(p, 4);
                    if (count == 0)
                        Add32(reply, size);
                    else if (offset < 0 || offset + count > size)
                        return Fail(reply, DataSize);
                    else
                        reply.AddRange(new ArraySegment<byte>(_Image, offset, count));
                    return Ok;
                }
                case 0x8A: // DownloadProject: size, CRC32
                    if (_Locked)
                        return Fail(reply, AccessDenied);
                    if (I32(p, 0) <= 0 || I32(p, 0) > 1 << 20)
                        return Fail(reply, DataSize);
                    _Download = new byte[I32(p, 0)];
                    _DownloadCount = 0;
                    _DownloadCrc = (uint)I32(p, 4);
                    _Mode = Stopped;
                    return Ok;
                case 0x8B: // TransferRecord: offset, data
                {
                    int count = p.Length - 4;
                    if (_Download == null || I32(p, 0) != _DownloadCount || _DownloadCount + count > _Download.Length)
                        return Fail(reply, DataSize);
                    Array.Copy(p, 4, _Download, _DownloadCount, count);
                    _DownloadCount += count;
                    if (_DownloadCount < _Download.Length)
                        return Ok;
                    byte[] image = _Download;
                    _Download = null;
                    if (image[0] < SchemaMin || image[0] > SchemaMax)
                        return Fail(reply, BadSchema);
                    bool hasDigest = image[0] == 11 || image[0] == 12;
                    if (Crc32(image, hasDigest ? image.Length - 16 : image.Length) != _DownloadCrc)
                        return Fail(reply, BadCrc);
                    _Image = image;
                    return Ok;
                }
                case 0x8C: // QueryDateTime: sec min hour dow day month year-2000
                {
                    DateTime now = DateTime.Now + _ClockOffset;
                    reply.AddRange(new byte[] { (byte)now.Second, (byte)now.Minute, (byte)now.Hour, (byte)now.DayOfWeek,
                                                (byte)now.Day, (byte)now.Month, (byte)(now.Year - 2000) });
                    return Ok;
                }
                case 0x8D: // SetDateTime
                    try
                    {
                        _ClockOffset = new DateTime(2000 + p[6], p[5], p[4], p[2], p[1], p[0]) - DateTime.Now;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        return Fail(reply, DataSize);
                    }
                    return Ok;
                case 0x8E: // ClearProject
                    if (_Locked)
                        return Fail(reply, AccessDenied);
                    _Image = null;
                    _Mode = Stopped;
                    return Ok;
                case 0x8F: // SetBootLoadMode
                    return Ok;
                case 0x90: // QueryFlowchartStatus: none
                    reply.AddRange(new byte[] { 0, 0 });
                    return Ok;
                case 0x91: // QueryForces: count, then type, index, TC field, value
                {
                    List<byte> forces = new List<byte>();
                    int n = 0;
                    foreach (KeyValuePair<int, Item> pair in _Items)
                    {
                        if (!pair.Value.Forced)
                            continue;
                        n++;
                        forces.AddRange(new byte[] { (byte)(pair.Key >> 16), (byte)pair.Key, (byte)(pair.Key >> 8), 0 });
                        Add32(forces, pair.Value.Value);
                    }
                    reply.Add((byte)n);
                    reply.AddRange(forces);
                    return Ok;
                }
                case 0x92: // AddEasyTracFlowchart
                    _EasyTrac.Add(U16(p, 0));
                    return Ok;
                case 0x93: // RemoveEasyTracChart (FFFF: all)
                    if (U16(p, 0) == 0xFFFF)
                        _EasyTrac.Clear();
                    else
                        _EasyTrac.Remove(U16(p, 0));
                    return Ok;
                case 0x94: // QueryEasyTracStatus: each chart disabled at 0,0 with no blocks
                    reply.Add((byte)_EasyTrac.Count);
                    foreach (int order in _EasyTrac)
                        reply.AddRange(new byte[] { (byte)order, (byte)(order >> 8), 0, 0, 0, 0, 0 });
                    return Ok;
                case 0x95: // SelectActiveDataItems: count, then type, index
                    _Selection.Clear();
                    for (int i = 0; i < p[0]; i++)
                        _Selection.Add((p[1 + 3 * i] << 16) | U16(p, 2 + 3 * i));
                    return Ok;
                case 0x96: // QueryActiveDataItems: value, preset per selected item
                    foreach (int key in _Selection)
                    {
                        Item item = ItemAt(key >> 16, key & 0xFFFF);
                        Add32(reply, item.Value);
                        Add32(reply, item.Preset);
                    }
                    return Ok;
                case 0x97: // ForceDataItem: count, then type, index, forced, value
                    for (int i = 0, o = 1; i < p[0]; i++, o += 8)
                    {
                        Item item = ItemAt(p[o], U16(p, o + 1));
                        item.Forced = p[o + 3] != 0;
                        if (item.Forced)
                            item.Value = I32(p, o + 4);
                    }
                    return Ok;
                case 0x98: // RemoveAllForces
                    foreach (Item item in _Items.Values)
                        item.Forced = false;
                    return Ok;
                case 0x99: // SetBitDataItems: count, then type, index, on (a forced item keeps its value)
                    for (int i = 0, o = 1; i < p[0]; i++, o += 4)
                    {
                        Item item = ItemAt(p[o], U16(p, o + 1));
                        if (!item.Forced)
                            item.Value = p[o + 3];
                    }
                    return Ok;
                case 0x9A: // SetValueDataItems: count, then type, index, TC field (3 = preset), value
                    for (int i = 0, o = 1; i < p[0]; i++, o += 8)
                    {
                        Item item = ItemAt(p[o], U16(p, o + 1));
                        if (p[o + 3] == 3)
                            item.Preset = I32(p, o + 4);
                        else
                            item.Value = I32(p, o + 4);
                    }
                    return Ok;
                case 0x9C: // QueryHashValue
                    if (_Image != null && (_Image[0] == 11 || _Image[0] == 12))
                        reply.AddRange(new ArraySegment<byte>(_Image, _Image.Length - 16, 16));
                    else
                    {
                        byte[] padded = new byte[_Image == null ? 0 : (_Image.Length + 3) / 4 * 4];
                        if (_Image != null)
                            _Image.CopyTo(padded, 0);
                        using (MD5 md5 = MD5.Create())
                            reply.AddRange(md5.ComputeHash(padded));
                    }
                    return Ok;
                case 0xF0: // SetDebugOptions: accepted, no effect
                    return Ok;
                default:
                    return Fail(reply, BadCommand);
            }
        }

        /// <summary>
        /// CompileBuffer.ComputeCRC: CRC-16, reflected polynomial A001, initial FFFF. Over data
        /// followed by its own CRC (low byte first) the result is 0.
        /// </summary>
        private static ushort Crc16(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        private static readonly uint[] Crc32Table = {
            0x4DBDF21C, 0x500AE278, 0x76D3D2D4, 0x6B64C2B0, 0x3B61B38C, 0x26D6A3E8, 0x000F9344, 0x1DB88320,
            0xA005713C, 0xBDB26158, 0x9B6B51F4, 0x86DC4190, 0xD6D930AC, 0xCB6E20C8, 0xEDB71064, 0xF0000000 };

        /// <summary>
        /// CompileBuffer.CalculateCRC32: nibble-table CRC from 0, fed zero bytes up to a multiple of 4.
        /// </summary>
        private static uint Crc32(byte[] data, int count)
        {
            uint reg = 0;
            for (int i = 0; i < (count + 3) / 4 * 4; i++)
            {
                uint b = i < count ? data[i] : 0u;
                reg = (reg >> 4) ^ Crc32Table[(reg ^ b) & 0x0F];
                reg = (reg >> 4) ^ Crc32Table[(reg ^ (b >> 4)) & 0x0F];
            }
            return reg;
        }
    }
}
