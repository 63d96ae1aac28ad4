using System;

namespace AppUtilities
{

	public enum Clients
	{
		/// <summary>
		/// Explicit values let stored client codes stay stable if members are reordered.
		/// </summary>
		None = 0,
		Nano = 1,
		LantaLor = 2,
		TnD = LantaLor,				// the client code stored as "TnD"
		Brarara = 3
	}

	public enum ConnectMethod
	{
		/// <summary>
		/// Implicit 0-based values; None is also the default for an unset field.
		/// </summary>
		None,
		SendBreak,
		Modbus
	}

	public enum ChartTypes
	{
		/// <summary>
		/// Negative values are outside the numbered chart kinds; Flowchart starts the implicit
		/// 0-based run, so adding a member inside that run shifts every later value.
		/// </summary>
		None = -1,
		LogicChart = -2,
		ObjectCharts = -3,
		Flowchart = 0,
		Subchart,
		LadderChart,
		ActionObj,
		TestObj,
		TaskChart
	}

	public enum Directions
	{
		None,
		Up,
		Down,
		Left,
		Right,
		Loop,
	}

	public enum AdjacentCellDirections
	{
		None,
		North,
		NorthEast,
		East,
		SouthEast,
		South,
		SouthWest,
		West,
		NorthWest
	}

	// Enums used to guide how the symbols connect. Each symbol has a connector architecture or style with 
	// an applicable anchor point. Blocks may have two styles to allow for different working styles, e.g. C++
	// vs. SepTAC.
	public enum Anchors
	{
		// No anchor
		None = 1,

		// One input one output (blocks, etc.)
		TopCenter,
		/// <summary>
		/// Implicit values continue from None = 1, so TopCenter is 2 and reordering renumbers every
		/// later anchor.
		/// </summary>
		TopLeft,
		Left,
		BottomLeft,
		BottomCenter,
		BottomRight,
		Right,
		TopRight,
		Center,

		// Multiple input blocks (type C.1)
		BlockTop,
		BlockBottom,
		BlockRightSide,
		BlockRightBottomSide,
		BlockLeftSide,

		// Null Connector (none really required [static])
		NullConnectorAnchor
	}

	public enum ConnectionTypes
	{
		None,
		Out,
		Yes,
		No
	}

	/// <summary>
	/// Flags enum: values combine bitwise, so each new attribute needs its own unused bit; Reserved
	/// holds bit 6 (0x40), and Retentive | ReadOnly gives 0x05.
	/// </summary>
	[Flags]
	public enum DIAttributes : uint
	{
		// Attributes for Data Items
		None = 0,        // No attributes
		Retentive = (1 << 0),
		PointsToLog = (1 << 1),
		ReadOnly = (1 << 2),
		SystemDI = (1 << 3),
		Unavailable = (1 << 4),
		NotEditable = (1 << 5),
		Reserved = (1 << 6),

		// Synonymous with SystemDI
		SystemFlag = SystemDI,
		SystemRegister = SystemDI
	}

	// Type definitions of types used internally to denote Data Item types. This does not correspond to CsCpp/CpTac
	// data item definitions or type names.
	public enum DITypes
	{
		// From Data Item Engine
		DINULL = 0x00,						// Is null
		/// <summary>
		/// Codes are explicit; changing one alters what stored or exchanged data item values mean.
		/// </summary>
		DIINPUT = 0x01,						// Boolean Input
		DIFLAG = 0x02,						// Boolean Flag
		DITIMER = 0x03,						// Timer
		DIOUTPUT = 0x04,					// Boolean Output
		DICOUNTER = 0x05,					// Counter
		DIBCDREGISTER = 0x06,				// BCD Register
		DINUMBER = 0x07,					// Real Time Number
		DIASCII = 0x08,						// Ascii Constant
		DIRMU = 0x09, 						// Remote Modbus
		DICOMM = 0x0A,						// Comm Variable
		DIAXIS = 0x0C,						// Axis
		DIFKEY = 0x12,						// Function key
		DIFLOAT = 0x13,						// Real Time Float
		DISYSTEM = 0x14,					// System - no subtypes
		DIARRAY = 0x15,						// Array Reference
		DISTRING = 0x16,					// String Reference
		DIPARAM = 0x17,						// Parameter Variable
		DILOCAL = 0x18,						// Local Variable
		DIBYTE = 0x19,						// Bit - 8 Bit Number
		DISYSTEMRT = 0x1A,					// System Runtime
		DITIMERPRESET = 0x1D,				// Timer Preset (Stored in EEPROM)
		DIFIXEDINTEGER = 0x22,				// Fixed Integer Constant
		DIASCIICONSTANT = 0x23,				// ASCII Character constant (two characters \a##)
		DICURRENTDATE = 0x24,				// Current Date (updated in real time)
		DICURRENTTIME = 0x25,				// Current Time (ever cycle)
		DIKEYBUF = 0x26,					// Keyboard Buffer
		DIFLOATCONSTANT = 0x29,				// Float Constant (may hold up to ten Digits) for use in data types.
		DISTRINGCONSTANT = 0x2A,			// String Constant (up to 16-ascii charceters)
		DIARRAYREF = 0x2B,					// Array Reference Without Parameters
		DIARRAYPARAM = 0x2C,				// Array Reference with Constant / Variable indexes (class 3)
		DIFIXEDINDE = 0x2D,					// Fixed Constant Index (\i##)
		DIARRAYPARAMREF = 0x2E,				// Array Reference with Variable Indexes (Class 2)
		DICOMMPARAM = 0x2F,					// Comm Paramater for DIRMU struct (multi-dimensial array?)
		DITIMERDONE = 0x32,					// Timer Done
		DITIMERENABLE = 0x33,				// Timer Enable
		DISTRINGDATA = 0x39,				// Access the Data member of the string structure (Data is follwed by 16-bytes of data and then Size and Length)
		FRCEN = 0x3C,						// Forcing Enable Message (not in reference guide)
		DIINPUTFRCEN = 0x3D,				// Input Forcing Enable Message (Reference Guide doesn't show as a data item type)
		DIFLAGFRCEN = 0x3E,					// Flag Forcing Enable Message
		DIOUTPUTFRCEN = 0x40,				// Output Forcing Enable Message
		DITIMERSTRUCT = 0x41,				// Timer Struct (Preset = struct, Count = Counter, Done = Done, Enable = Enable)
		DIFIXEDDWORD = 0x50,				// Fixed DWORD Constant (\d#########)
		DIFIXEDASCII = 0x51,				// Fixed Ascii Constant (\x##)
		DIFCSTATUS = 0x53,					// SM/DF Function
		DIFCWAIT = 0x54,					// SM/DF Function
		DIFIXEDDOUBLE = 0x55,				// Fixed Dobule Constant (\r#.#####)
		DIFIXEDSTRING = 0x56,				// Fixed String Constant (\s<...>)
		DIAIN = 0x60,						// Analog Input
		DIAOUT = 0x61,						// Analog Output
		DIHSC = 0x62,						// High Speed Counter
		DICURRENTDOW = 0x63,				// Current Day of the Week (read via system i.e. microbytes not in real time)
		DICURRENTDOM = 0x64,				// Current Day of the Month (read via system)
		DICURRENTDOY = 0x65,				// Current Day of the Year (read via system)
		DIREGISTER = 0x66,					// Register
		DITMRCNTR = 0x67,					// Timer / Counter
		DICONSTANT = 0x68,					// Constant (Timer, Integer, etc.)
		DIMESSAGE = 0x69,					// Message
		DIMSGIN = 0x6A,						// Input to Message
		DISYSFLAG = 0x6B,					// System Flag
		DISYSREGISTER = 0x6C,				// System Register
		DITCENABLE = 0x70,					// TimerCounter Enable
		DITCDONE = 0x71,					// TimerCounter Done
		DITCPRESET = 0x72,					// TimerCounter Preset
		DITCACCUMLATOR = 0x73,				// TimerCounter Accumulator (Counter)
		DIHSCENABLE = 0x74,					// HSC Enable
		DIHSCDONE = 0x75,					// HSC Done
		DIHSCPRESET = 0x76,					// HSC Preset
		/// <summary>
		/// Values are sparse hex codes, not a sequence, so gaps such as 0x0B or 0x0D must not be
		/// assumed free or filled by inserting entries between others.
		/// </summary>
		DIHSCACCUMLATOR = 0x77,				// HSC Accumulator (Counter),

		// Data Item Values for programs
		DI_LAST_ITEM	// Must be last item in list! (1 past highest defined value)
	};

	// Data Item SubType Values copied from CsCpp and used to define Data Item Subtypes for the Data Item DataBase.
	public enum DISubTypes
	{
		// Furthur classification of data item types
		Unconfigured = 0,
		/// <summary>
		/// Unconfigured (0) is distinct from None (1); zero means no subtype chosen yet, which
		/// default-initialized fields also yield.
		/// </summary>
		None = 1,
		Integer = 2,
		Date = 3,
		Time = 4,
		DayOfWeek = 5,
		HrsMinSec = 6,
		MSec = 7,
		/// <summary>
		/// Kept so older stored subtype 8 still converts; Integer is the current counter subtype.
		/// </summary>
		Counter_OLD = 8, // (Old, now used Integer for counters)

		// Other
		Deleted = 9999		// Deleted
	}

	public enum EasyTracStates
	{
		// Values read from the RAM file have been reinterpretted as an integer
		Unknown,		// Error has occurred converting number to enum. For some reason an unexpected vale has
						//   been read from the file (or hasn't yet been written to the file).
		Never,			// No EasyTrac implemented (blank file)
		Sometimes,		// Partial EasyTrac with some motion triggers available
		Always,			// Full EasyTrac with all motion triggers available

		// Synonymous Values to match the names used in CsCpp and CpTac
		Disabled = Never,
		/// <summary>
		/// Aliases share the values of Never, Sometimes and Always, so ToString on them may print
		/// either name.
		/// </summary>
		Waiting = Sometimes,
		Enabled = Always,
	}

	// This identifies the dialoge tab to open when the double-click edit dialog box or block help form is displayed.
	public enum EditDialogTab
	{
		/// <summary>
		/// Implicit order: Expression is 0, so a default value selects the expression tab.
		/// </summary>
		Expression,		// Used by C++ Math/Comparison only
		Properties		// All blocks Params/Properties
	}

	public enum BlockTypes
	{
		// These must correspond to the block .SYM file header names when the symbol is associated with a logic block
		// Math operation is identified as MATH(BIG).SYM, while compare operation is idenfied as MATHRLS.SYM
		// Messaging operation is identifed as MSG.SYM so names must match
		// Values for the enum may be changed as necessary to suit requirements. The block name is detected
		//   by ParseSymbolHeaderName()
		None = 0,
		/// <summary>
		/// Implicit values follow declaration order; inserting a member renumbers every later one
		/// up to ExRestart.
		/// </summary>
		Math,
		Call,
		Control,
		Note,
		Comm,
		Compare,
		Decision,
		Message,
		DoLoop,
		EFB,
		Enable,
		Freeze,
		Motion,
		Move,
		PID,
		RunPgm,
		SQL,
		Wait,
		Begin,
		Return,
		NoOp,
		RungEnd,
		ExAction,
		ExTest,
		ExAbort,
		ExStop,
		ExStart,
		ExRestart,
		/// <summary>
		/// Starts a separate range at 1000 so these never collide with the implicit values of the
		/// entries above.
		/// </summary>
		TaskStart = 1000,	// Tac program element titles
		TaskRestart = 1001,
		TaskTest = 1002
	};

}
