#region Using directives

using System;
using BusinessObjects;
using AppUtilities;
using System.Diagnostics;

#endregion

namespace BusinessObjects
{
	/// <summary>
	/// This structure holds the current status of the controller.
	/// </summary>
	public struct DeviceStatus
	{
		/// <summary>
		/// Record layout: mode, lock status, password low byte, password high byte, scan time.
		/// </summary>
		private const int BinaryRecordLength = 5;
		private const byte LockedBit = 0x01;
		private const byte RtcMemoryFaultBit = 0x02;

		public enum LockMode
		{
			Lock,		// Lock controller to prevent updates.
			UnLock,		// Unlock controller to allow udpates.
			locked = Lock	// another name callers use for Lock (same value)
		}

		// Current device operational mode (e.g., run, stop, reset, etc.)
		public DeviceModes Mode;

		public DeviceStoppedMode StoppedMode;

		// True when performing local debugging operations from infrared port.
		public bool LocalDebug;

		// True when the controller is locked to prevent updates.
		public bool Locked;

		// True battery backed memory fault.
		public bool RtcMemoryFault;

		/// <summary>
		/// Security password.
		/// </summary>
		public ushort Password;

		/// <summary>
		/// Scan time in system ticks (100ms each).
		/// </summary>
		public Byte ScanTime;

		/// <summary>
		/// Decode device status from controller. The controller's response is
		/// a buffer with the following fields:
		/// byte 0:        current device mode
		/// byte 1:        reserved.
		/// byte 2-3:      LSB/MSB password.
		/// byte 4:        scan time in ticks
		/// The caller must ensure buffer is at least 5 bytes long.
		/// </summary>
		/// <param name="buf">Buffer reference.</param>
		/// <param name="offset">Start offset in buffer, advanced to the next 
		/// unread position in the buffer when the method is completed.</param>
		public void FromByteBuf(Byte[] buf, ref int offset)
		{
			Debug.Assert(buf.Length >= offset + BinaryRecordLength, "buf.Length >= offset + BinaryRecordLength");

			// Save initial offset in buffer for debug.
			int startOffset = offset;

			// Byte 0 is current controller mode.
			byte mode = buf[offset++];
			// The high bit of the mode byte marks a stop, and the low seven bits give the stop
			// reason. For example, 0x83 gives Mode Stopped with StoppedMode 3.
			if ((mode & 0x80) == 0)
			{
				Mode = (DeviceModes)mode;
				StoppedMode = DeviceStoppedMode.None;
			}
			else
			{
				Mode = DeviceModes.Stopped;
				StoppedMode = (DeviceStoppedMode)(mode & ~0x80);
			}

			// Byte 1 is some lock status.
			byte lockStatus = buf[offset++];
			// Bit 0 is the lock and bit 1 the RTC memory fault. Other bits are ignored.
			Locked = (lockStatus & LockedBit) == LockedBit;
            RtcMemoryFault = (lockStatus & RtcMemoryFaultBit) == RtcMemoryFaultBit;

			// Bytes 2 and 3 are controller passwords.
			Password = (ushort)(buf[offset++] | (buf[offset++] << 8));
			ScanTime = buf[offset++];

			Debug.Assert(offset - startOffset == BinaryRecordLength, "offset - startOffset == BinaryRecordLength");
		}

		/// <summary>
		/// This method is used in simulation only so the only concern
		/// is to write out the status structure in the same format as the
		/// controller would was it running.
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="offset"></param>
		public void ToByteBuf(Byte[] buf, ref int offset)
		{
			// Writes the same 5-byte layout that FromByteBuf reads.
			Debug.Assert(buf.Length >= offset + BinaryRecordLength, "buf.Length >= offset + Record_Length");
			
			// Save initial offset in buffer for debug.
			int startOffset = offset;

			// Byte 0 is current controller mode.
			buf[offset++] = (Mode == DeviceModes.Stopped && StoppedMode != DeviceStoppedMode.None)
				? (byte)(0x80 | (byte)StoppedMode) : (byte)Mode;

			// Byte 1 is some lock status.
			byte lockStatus = (byte)((Locked ? LockedBit : 0) |
				            (RtcMemoryFault ? RtcMemoryFaultBit : 0));
			// Only bits 0 and 1 are ever set.
			buf[offset++] = lockStatus;

			// Bytes 2 and 3 are controller passwords.
			buf[offset++] = (byte)(Password & 0xff);
			// High byte second, matching the little-endian read.
			buf[offset++] = (byte)((Password >> 8) & 0xff);
			buf[offset++] = ScanTime;

			Debug.Assert(offset - startOffset == BinaryRecordLength, "offset - startOffset == Record_Length");
		}
	}
}
