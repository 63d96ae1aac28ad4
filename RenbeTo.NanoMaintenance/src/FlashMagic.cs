/*
 * Declares managed bindings to a native flashing library that connects to a device over a port,
 * sets timeouts, erases, programs, verifies and resets it. It also declares the structs, enums and
 * progress delegate those calls use. Every import uses the Cdecl calling convention, and the calls
 * that take strings marshal them as ANSI. Connect, Disconnect and the operation calls return an
 * IntPtr, while Result describes a status code followed by fixed-size data and details buffers.
 */
using System;
using System.Runtime.InteropServices;


// ReSharper disable once CheckNamespace
namespace RenbeTo.NanoMaintenance
{
	internal class FlashMagic
	{
		/// <summary>
		/// These two values match the SizeConst literals in Result only by hand, so changing them
		/// here does not change how Result is marshalled.
		/// </summary>
		public static readonly int MAXDATALEN = 60;
		public static readonly int MAXDETAILSLEN = 400;

		#region Imported functions

		/// <summary>
		/// ConnectOptions is passed by ref, so the native side receives a pointer to the two-int
		/// struct.
		/// </summary>
		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_connect", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr Connect(double osc, int port, int baudrate, int device,
			int highspeed, int clocks, int halfduplex, int hwconfig, int hwt1, int hwt2, byte reserved1, int maxbaudrate, ref ConnectOptions options);

		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_set_timeouts", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetTimeouts(uint shortTimeout, uint longTimeout);

		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_disconnect", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr Disconnect();

        [DllImport("flashmagicarm.dll", EntryPoint = "_fm_erase", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Erase(int mode, uint blocks, int protectisp, ProgressCallBack progressCallBack, IntPtr callbackparam, string path);

		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_set_default_timeouts", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetDefaultTimeouts();

		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_program", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr Program(string path, int checksums, int fill, byte fillbyte, int protectisp,
			string jitcmd, string jitoptions, int jittimeout, int finishopt, uint options, ProgressCallBack progressCallBack, IntPtr callbackparam);

		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_verify", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr Verify(string path, int ignorechecksumlocs, ProgressCallBack progressCallBack, IntPtr callbackparam);

		[DllImport("flashmagicarm.dll", EntryPoint = "_fm_reset", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr Reset(int type, uint address, uint options);
		#endregion


		/// <summary>
		/// A caller must keep the delegate instance referenced while native code can still call it,
		/// or the garbage collector may reclaim it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int ProgressCallBack(int status, uint value, uint value2, IntPtr callbackparam);

		public struct Result
		{
			public int result;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
			public byte[] data; // always 60 bytes worth of data       

			/// <summary>
			/// ByValTStr reads a fixed inline buffer of 400 characters, and the string ends at the
			/// first null character.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 400)]
			public string details;
		}


		/// <summary>
		/// Success codes are positive and failures are negative, so a sign check separates them.
		/// </summary>
		public enum StatusT
		{
			OK=1,
			OK_BLANK=2,
			OK_NOTBLANK=3,
			ERROR=-1,
			ERROR_PORT=-2,
			ERROR_BAUDRATE=-3,
			ERROR_AUTOBAUD=-4,
			ERROR_INVALID_PARAMS=-5,
			ERROR_UNKNOWN_DEVICE=-6,
			ERROR_CONNECT=-7,
			ERROR_READ=-8,
			ERROR_FILE=-9,
			ERROR_PROGRAM=-10,
			ERROR_HEX_CHECKSUM=-11,
			ERROR_CHECKSUMS=-12,
			ERROR_GENERATE_CHECKSUMS=-13,
			ERROR_FILL=-14,
			ERROR_OPEN=-15,
			ERROR_UNSUPPORTED=-16,
			ERROR_VERIFY=-17,
			ERROR_CMD=-18,
			ERROR_ALLOCATION=-19,
			ERROR_CANCELLED=-20,
			ERROR_SECURITY=-21,
			ERROR_NACK=-22,
			ERROR_JIT=-23,
			ERROR_PASSWORD=-24,
            ERROR_ALREADYAUTOBAUDED=-25,
        }

		/// <summary>
		/// Only ERASING_BLOCK has an explicit value, and the rest count up from it, so VERIFYING is
		/// 6 and JIT_COMPLETE is 9. Inserting a member shifts every later value.
		/// </summary>
		public enum CallbackStatusT
		{
			ERASING_BLOCK = 1,
			ERASING_DEVICE,
			PROGRAMMING,
			CHECKSUMS,
			FILLING_MEMORY,
			VERIFYING,
			READING,
			ERASING_PAGE,
			JIT_COMPLETE
		}

		/// <summary>
		/// Sequential layout keeps the field order the native side expects, and CharSet has no
		/// effect because both fields are ints.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct ConnectOptions
		{
			public int usingicp;
			public int interfacetype;
		}
	}
}
