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
		Modbus,
		BOTH,						// FlashUpdater's application connection
		Serial,
		Tcp,
		USB,						// DeviceConfig's default
		Simulator,
		MemoryOnly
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
		TaskChart,

		// Other names callers use for the members above (same values).
		FlowChart = Flowchart,
		FLOWCHART = Flowchart,
		Logic_Chart = Flowchart,
		SubChart = Subchart,
		State = Subchart,
		Null_CallBack_Logic_Chart = Subchart,
		Ladder = LadderChart,
		LadderLogic = LadderChart,
		Local = LadderChart,
		Action = ActionObj,
		ActionObject = ActionObj,
		ACTIONOBJ = ActionObj,
		Object = ActionObj,
		SFC = ActionObj,
		FP_Setup = ActionObj,
		FP_ActionObj = ActionObj,		// File > New menu tag, read with Enum.Parse
		Test = TestObj,
		TestObject = TestObj,
		TESTOBJ = TestObj,
		Method = TestObj,
		DFC = TestObj,
		Event_Chart = TestObj,
		FP_TestObj = TestObj,			// File > New menu tag, read with Enum.Parse
		Task = TaskChart,
		TaskObj = TaskChart,
		TaskObject = TaskChart,
		TASKCHART = TaskChart,
		AppTask = TaskChart,
		ProgramConnect = TaskChart,
		FP_TaskObj = TaskChart,			// also a File > New menu tag
		Object_Chart = ObjectCharts
	}

	public enum Directions
	{
		None,
		Up,
		Down,
		Left,
		Right,
		Loop,

		// Other names callers use for the members above (same values).
		NotDefined = None,
		Null = None,
		North = Up,
		South = Down,
		West = Left,
		East = Right,
		Forward = Right,
		Auto = Loop,				// the hop-over loop back into the block's own top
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
		No,

		// Other names callers use for the members above (same values).
		Unknown = None,
		COT_OUT = Out,
		OUT = Out,
		Aux = Out,
		Next = Out,
		Default = Out,
		COT_YES = Yes,
		eYes = Yes,
		Success = Yes,
		ContNoYes_Yes = Yes,
		COT_NO = No,
		eNo = No,
		Fail = No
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
		DI_LAST_ITEM,	// Must be last item in list! (1 past highest defined value)

		// Other names callers use for the members above (same values, so stored and
		// exchanged codes do not change).
		DI_Invalid = DINULL,				// Is null
		diBlank = DINULL,					// Is null
		Int = DINULL,						// Is null
		None = DINULL,						// Is null
		NotDefined = DINULL,				// Is null
		Null = DINULL,						// Is null
		Undefined = DINULL,					// Is null
		Unknown = DINULL,					// Is null
		UNSPECIFIED = DINULL,				// Is null
		DI_Input = DIINPUT,					// Boolean Input
		DIDISCRETEINPUT = DIINPUT,			// Boolean Input
		DigitalInput = DIINPUT,				// Boolean Input
		diInput = DIINPUT,					// Boolean Input
		Expander = DIINPUT,					// Boolean Input
		INPUT = DIINPUT,					// Boolean Input
		Input = DIINPUT,					// Boolean Input
		LG = DIINPUT,						// Boolean Input
		B = DIFLAG,							// Boolean Flag
		Bit = DIFLAG,						// Boolean Flag
		BOOLEAN = DIFLAG,					// Boolean Flag
		CRBit = DIFLAG,						// Boolean Flag
		DI_Micro = DIFLAG,					// Boolean Flag
		diBooleanDI = DIFLAG,				// Boolean Flag
		DIFlag = DIFLAG,					// Boolean Flag
		DIMEMBIT = DIFLAG,					// Boolean Flag
		Flag = DIFLAG,						// Boolean Flag
		LB = DIFLAG,						// Boolean Flag
		Markers = DIFLAG,					// Boolean Flag
		Transitions = DITIMER,				// Timer
		AnalogDINoUI = DIOUTPUT,			// Boolean Output
		ComRevBit = DIOUTPUT,				// Boolean Output
		DI_Output = DIOUTPUT,				// Boolean Output
		DIDISCRETEOUTPUT = DIOUTPUT,		// Boolean Output
		DigitalHolding = DIOUTPUT,			// Boolean Output
		DigitalOut = DIOUTPUT,				// Boolean Output
		DIGLOBALOUT = DIOUTPUT,				// Boolean Output
		diOutput = DIOUTPUT,				// Boolean Output
		DO = DIOUTPUT,						// Boolean Output
		Long = DIOUTPUT,					// Boolean Output
		LR = DIOUTPUT,						// Boolean Output
		NVOutputs = DIOUTPUT,				// Boolean Output
		OUTPUT = DIOUTPUT,					// Boolean Output
		Output = DIOUTPUT,					// Boolean Output
		HscBit = DICOUNTER,					// Counter
		N = DINUMBER,						// Real Time Number
		Numeric = DINUMBER,					// Real Time Number
		A = DIASCII,						// Ascii Constant
		ASCII = DIASCII,					// Ascii Constant
		diCharacterDI = DIASCII,			// Ascii Constant
		Motion = DIAXIS,					// Axis
		Button = DIFKEY,					// Function key
		DI_Accumulator = DIFKEY,			// Function key
		FlashTimerBit = DIFKEY,				// Function key
		KeyPad = DIFKEY,					// Function key
		diFloatingPointDI = DIFLOAT,		// Real Time Float
		DReal = DIFLOAT,					// Real Time Float
		FLOAT = DIFLOAT,					// Real Time Float
		R = DIFLOAT,						// Real Time Float
		Real = DIFLOAT,						// Real Time Float
		RealRegister = DIFLOAT,				// Real Time Float
		System = DISYSTEM,					// System - no subtypes
		REALARRAY = DIARRAY,				// Array Reference
		DString = DISTRING,					// String Reference
		S = DISTRING,						// String Reference
		String = DISTRING,					// String Reference
		DIPARAMETER = DIPARAM,				// Parameter Variable
		Local = DILOCAL,					// Local Variable
		LocalBool = DILOCAL,				// Local Variable
		LocalVar = DILOCAL,					// Local Variable
		LocalVariable = DILOCAL,			// Local Variable
		BYTE = DIBYTE,						// Bit - 8 Bit Number
		IntConstant = DIFIXEDINTEGER,		// Fixed Integer Constant
		Integer = DIFIXEDINTEGER,			// Fixed Integer Constant
		CD = DICURRENTDATE,					// Current Date (updated in real time)
		Date = DICURRENTDATE,				// Current Date (updated in real time)
		DI_TOD_Date = DICURRENTDATE,		// Current Date (updated in real time)
		DICURDATE = DICURRENTDATE,			// Current Date (updated in real time)
		DIDATE = DICURRENTDATE,				// Current Date (updated in real time)
		diSpecialCurrentDate = DICURRENTDATE,	// Current Date (updated in real time)
		CT = DICURRENTTIME,					// Current Time (ever cycle)
		DI_TOD_Time = DICURRENTTIME,		// Current Time (ever cycle)
		DICURTIME = DICURRENTTIME,			// Current Time (ever cycle)
		diSpecialCurrentTime = DICURRENTTIME,	// Current Time (ever cycle)
		DITIME = DICURRENTTIME,				// Current Time (ever cycle)
		Time = DICURRENTTIME,				// Current Time (ever cycle)
		DI_TouchKey = DIKEYBUF,				// Keyboard Buffer
		DSSTRING = DISTRINGDATA,			// Access the Data member of the string structure
		AIN = DIAIN,						// Analog Input
		ANALOG = DIAIN,						// Analog Input
		AnalogDI = DIAIN,					// Analog Input
		AnalogInput = DIAIN,				// Analog Input
		AnalogInRegister = DIAIN,			// Analog Input
		DI_AnalogIn = DIAIN,				// Analog Input
		diAInput = DIAIN,					// Analog Input
		DIANALOGIN = DIAIN,					// Analog Input
		DIDIGIN = DIAIN,					// Analog Input
		LocalO = DIAIN,						// Analog Input
		AnalogDO = DIAOUT,					// Analog Output
		AnalogOutput = DIAOUT,				// Analog Output
		AnalogOutRegister = DIAOUT,			// Analog Output
		AO = DIAOUT,						// Analog Output
		AOUT = DIAOUT,						// Analog Output
		DI_AnalogOut = DIAOUT,				// Analog Output
		DIANALOGOUT = DIAOUT,				// Analog Output
		DIAOUTPUT = DIAOUT,					// Analog Output
		DIDIGMM = DIAOUT,					// Analog Output
		Counter = DIHSC,					// High Speed Counter
		DI_HSC = DIHSC,						// High Speed Counter
		Event = DIHSC,						// High Speed Counter
		HSC = DIHSC,						// High Speed Counter
		HSCCount = DIHSC,					// High Speed Counter
		HSCReg = DIHSC,						// High Speed Counter
		TD = DIHSC,							// High Speed Counter
		DI_TOD_Day = DICURRENTDOW,			// Current Day of the Week (read via system i.e. microbytes not in real time)
		DICURDOW = DICURRENTDOW,			// Current Day of the Week (read via system i.e. microbytes not in real time)
		DIDAYOFWEEK = DICURRENTDOW,			// Current Day of the Week (read via system i.e. microbytes not in real time)
		diIntegerDW = DICURRENTDOW,			// Current Day of the Week (read via system i.e. microbytes not in real time)
		DOW = DICURRENTDOW,					// Current Day of the Week (read via system i.e. microbytes not in real time)
		DICURDOM = DICURRENTDOM,			// Current Day of the Month (read via system)
		DIDAYOFMONTH = DICURRENTDOM,		// Current Day of the Month (read via system)
		diIntegerDM = DICURRENTDOM,			// Current Day of the Month (read via system)
		DOM = DICURRENTDOM,					// Current Day of the Month (read via system)
		DICURDOY = DICURRENTDOY,			// Current Day of the Year (read via system)
		DIDAYOFYEAR = DICURRENTDOY,			// Current Day of the Year (read via system)
		diIntegerDY = DICURRENTDOY,			// Current Day of the Year (read via system)
		DOY = DICURRENTDOY,					// Current Day of the Year (read via system)
		AnalogHolding = DIREGISTER,			// Register
		DAReal = DIREGISTER,				// Register
		DI_RTC_Msec = DIREGISTER,			// Register
		diIntegerDI = DIREGISTER,			// Register
		GlobalRegister = DIREGISTER,		// Register
		InputRegister = DIREGISTER,			// Register
		INTEGER32 = DIREGISTER,				// Register
		IntRegister = DIREGISTER,			// Register
		IR = DIREGISTER,					// Register
		LocalI = DIREGISTER,				// Register
		Register = DIREGISTER,				// Register
		Tag = DIREGISTER,					// Register
		VirtualRegisters = DIREGISTER,		// Register
		ChartTransitions = DITMRCNTR,		// Timer / Counter
		Count = DITMRCNTR,					// Timer / Counter
		CounterRegister = DITMRCNTR,		// Timer / Counter
		CV_Real = DITMRCNTR,				// Timer / Counter
		DI_RTDs = DITMRCNTR,				// Timer / Counter
		diTimerDI = DITMRCNTR,				// Timer / Counter
		FlowTimerBit = DITMRCNTR,			// Timer / Counter
		OutputRegister = DITMRCNTR,			// Timer / Counter
		TA = DITMRCNTR,						// Timer / Counter
		TC = DITMRCNTR,						// Timer / Counter
		Timer = DITMRCNTR,					// Timer / Counter
		TimerCounter = DITMRCNTR,			// Timer / Counter
		TimerCounters = DITMRCNTR,			// Timer / Counter
		Tmr_Cntr = DITMRCNTR,				// Timer / Counter
		TmrCntr = DITMRCNTR,				// Timer / Counter
		Constant = DICONSTANT,				// Constant (Timer, Integer, etc.)
		DateConstantValue = DICONSTANT,		// Constant (Timer, Integer, etc.)
		DI_Constant = DICONSTANT,			// Constant (Timer, Integer, etc.)
		diConstantDI = DICONSTANT,			// Constant (Timer, Integer, etc.)
		DITIMECONST = DICONSTANT,			// Constant (Timer, Integer, etc.)
		DIVALUE = DICONSTANT,				// Constant (Timer, Integer, etc.)
		PublicConstUint = DICONSTANT,		// Constant (Timer, Integer, etc.)
		VALUE = DICONSTANT,					// Constant (Timer, Integer, etc.)
		DI_TCStatus = DIMESSAGE,			// Message
		Message = DIMESSAGE,				// Message
		MessageDataType = DIMESSAGE,		// Message
		Block_ReturnRecord = DIMSGIN,		// Input to Message
		DI_Bargraph = DIMSGIN,				// Input to Message
		DIDISPLAY = DIMSGIN,				// Input to Message
		LI = DIMSGIN,						// Input to Message
		CRIndexedBit = DISYSFLAG,			// System Flag
		DINODE = DISYSFLAG,					// System Flag
		SeqMessage = DISYSFLAG,				// System Flag
		SystemFlag = DISYSFLAG,				// System Flag
		DISTATUS = DISYSREGISTER,			// System Register
		PtpRegister = DISYSREGISTER,		// System Register
		SystemOutputRegister = DISYSREGISTER,	// System Register
		DITIMERTT = DITCENABLE,				// TimerCounter Enable
		DITIMERRC = DITCDONE,				// TimerCounter Done
		DI_KMatrix_Expression = DITCPRESET,	// TimerCounter Preset
		DIAPRESET = DITCPRESET,				// TimerCounter Preset
		DILNDPRESETTC = DITCPRESET,			// TimerCounter Preset
		DIPRESET = DITCPRESET,				// TimerCounter Preset
		DITIMERDN = DITCPRESET,				// TimerCounter Preset
		TCP = DITCPRESET,					// TimerCounter Preset
		TCPRE32 = DITCPRESET,				// TimerCounter Preset
		DI_LockoutStatus = DITCACCUMLATOR,	// TimerCounter Accumulator (Counter)
		DIAACCUM = DITCACCUMLATOR,			// TimerCounter Accumulator (Counter)
		DIACCUM = DITCACCUMLATOR,			// TimerCounter Accumulator (Counter)
		DILNDACCTC = DITCACCUMLATOR,		// TimerCounter Accumulator (Counter)
		DITIMERCV = DITCACCUMLATOR,			// TimerCounter Accumulator (Counter)
		TCA = DITCACCUMLATOR,				// TimerCounter Accumulator (Counter)
		TCCURR32 = DITCACCUMLATOR,			// TimerCounter Accumulator (Counter)
		DIHSCTT = DIHSCENABLE,				// HSC Enable
		DIHSCRC = DIHSCDONE,				// HSC Done
		CPRE32 = DIHSCPRESET,				// HSC Preset
		DI_KMatrix_Terminal = DIHSCPRESET,	// HSC Preset
		DIDCPRESET = DIHSCPRESET,			// HSC Preset
		DIHSCDN = DIHSCPRESET,				// HSC Preset
		DIONTIMETC = DIHSCPRESET,			// HSC Preset
		DSSPRESET = DIHSCPRESET,			// HSC Preset
		TTP = DIHSCPRESET,					// HSC Preset
		CCURR32 = DIHSCACCUMLATOR,			// HSC Accumulator (Counter)
		DI_KMatrix_Device = DIHSCACCUMLATOR,	// HSC Accumulator (Counter)
		DIDCACCUM = DIHSCACCUMLATOR,		// HSC Accumulator (Counter)
		DIHSCCV = DIHSCACCUMLATOR,			// HSC Accumulator (Counter)
		DIPULSETC = DIHSCACCUMLATOR,		// HSC Accumulator (Counter)
		DSSACCUM = DIHSCACCUMLATOR,			// HSC Accumulator (Counter)
		TCT = DIHSCACCUMLATOR,				// HSC Accumulator (Counter)
		DISTAGE = Stage,					// Stage
		DISTEP = Step,						// Step

		// Types callers use that no member above covers. Appended after DI_LAST_ITEM so that
		// every existing value, DI_LAST_ITEM included, keeps its number.
		AnalogFaultFlag = 0x79,				// Analog fault flag (DeviceConfig.GetMaxDICount; no count)
		Window = 0x7A,						// Window (DeviceConfig.GetMaxDICount; no count)
		DIALMCONDPRIORITY = 0x7B,			// Alarm condition: priority
		DIALMCONDSTATE = 0x7C,				// Alarm condition: state
		DIALMCONDSTART = 0x7D,				// Alarm condition: start
		DIALMCONDEND = 0x7E,				// Alarm condition: end
		DIALMCONDSUBPRIORITY = 0x7F,		// Alarm condition: sub-priority
		DIALMCONDMESSAGE = 0x80,			// Alarm condition: message
		DIALMCONDEMAIL = 0x81,				// Alarm condition: e-mail
		DIALMCONDMODBUS = 0x82,				// Alarm condition: Modbus
		DIHASCALARMS = 0x83,				// Has alarms
		DIHASALMEVENTS = 0x84,				// Has alarm events
		DISFCFLAG = 0x85,					// SFC (sequencer) flag
		DISFCREGISTER = 0x86,				// SFC controlled register (has subtype)
		Stage = 0x87,						// Stage (batch/SFC stage)
		Step = 0x88,						// Step (SFC step, must carry a subtype)
		DDWord = 0x89,						// DWORD data item (math operand)
		DateRegister = 0x8A,				// Date register (math operand)
		TODRegister = 0x8B,					// Time-of-day register (math operand)
		TagCalculationDateConstant = 0x8C,	// Tag calculation: date constant
		TagCalculationDateFloating = 0x8D,	// Tag calculation: floating date
		TagCalculationTODConstant = 0x8E,	// Tag calculation: time-of-day constant
		TagCalculationTODFloating = 0x8F,	// Tag calculation: floating time of day
		TagCalculationDateUntilTimerValue = 0x90,	// Tag calculation: date until timer value
		TagCalculationDateSinceReferenceTimeValue = 0x91,	// Tag calculation: date since reference time value
		TagCalculationTODConstantValue = 0x92,	// Tag calculation: time-of-day constant value
		TagCalculationTODFloatingValue = 0x93,	// Tag calculation: floating time-of-day value
		UnspecifiedIntOutput = 0x94,		// Unspecified integer output (math placeholder operand)
		Expression = 0x95,					// Expression (math operand)
		Timestamp = 0x96,					// Timestamp (math operand)
		WORD = 0x97,						// WORD (16-bit move operand)
		DoubleINTEGER = 0x98,				// Double integer (move operand)
		diTimerDateDI = 0x99,				// Timer date item (compare operand, must carry a subtype)
		diDateTimeDI = 0x9A,				// Date/time item (compare operand)
		diSpecialCurrentDateTime = 0x9B,	// Current date and time (compare operand)
		diSpecialTimerDate = 0x9C,			// Timer date (compare special operand)
		diSpecialTimerTime = 0x9D,			// Timer time (compare special operand)
		UInt = 0x9E,						// Unsigned integer
		PublicConstBit = 0x9F,				// Public bit constant
		PublicConstDate = 0xA0,				// Public date constant (root PublicConstUint)
		PublicConstTime = 0xA1,				// Public time constant (root PublicConstUint)
		PublicConstDayOfWeek = 0xA2,		// Public day-of-week constant (root PublicConstUint)
		PublicConstDateTime = 0xA3,			// Public date/time constant (root PublicConstUint)
		PublicConstDurationDays = 0xA4,		// Public duration constant, days (root Real)
		PublicConstDurationHours = 0xA5,	// Public duration constant, hours (root Real)
		PublicConstDurationMinutes = 0xA6,	// Public duration constant, minutes (root Real)
		PublicConstDurationSeconds = 0xA7,	// Public duration constant, seconds (root Real)
		SL = 0xA8,							// Compare operand type SL (stored L and LN fold into it)
		LN = 0xA9,							// Compare operand type LN (shown for SL rules)
		L = 0xAA,							// Compare operand type L (folds into SL, field V)
		W = 0xAB,							// Compare operand type W (folds into M, field W)
		F = 0xAC,							// Compare operand type F (folds into M, field V)
		M = 0xAD,							// Compare operand type M
		DC = 0xAE,							// Compare operand type DC
		DT = 0xAF,							// Compare operand type DT
		DE = 0xB0,							// Compare operand type DE
		LP = 0xB1,							// Compare operand type LP
		P = 0xB2,							// Compare operand type P
		PP = 0xB3,							// Compare operand type PP
		PB = 0xB4,							// Compare operand type PB
		AF = 0xB5,							// Floating point number in character string
		AL = 0xB6,							// Compare operand type AL
		ALLDATA = 0xB7,						// All data (not valid in a compare)
		ADAPTOR = 0xB8,						// Adaptor (not valid in a compare)
		PF = 0xB9,							// Compare operand type PF (not valid in a compare)
		I = 0xBA,							// Integer datatype (maps to either DC or DT)
		D = 0xBB,							// Date/Time datatype as passed by the TimeCode subroutine
		Expando = 0xBC,						// Expando (move operand)
		LocalStr = 0xBD,					// Local string (folds into Tag, field WriteAccess)
		LocalWstr = 0xBE,					// Local wide string (folds into Tag, field Description)
		NumericArray = 0xBF,				// Numeric array
		StringArray = 0xC0,					// String array
		Device = 0xC1,						// Device (move operand)
		Diagnostic = 0xC2,					// Diagnostic (move operand)
		Link = 0xC3,						// Link (move operand)
		Faults = 0xC4,						// Faults (move operand)
		Alarms = 0xC5,						// Alarms (move operand)
		Security = 0xC6,					// Security (move operand)
		TagBool = 0xC7,						// Tag boolean
		TagStr = 0xC8,						// Tag string (folds into Device, field WriteAccess)
		TagWstr = 0xC9,						// Tag wide string (folds into Device, field Description)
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
		Deleted = 9999,		// Deleted

		// Other names callers use for the members above
		Configured = Unconfigured,
		diUnconfigured = Unconfigured,
		Undefined = Unconfigured,
		UNSPECIFIED = Unconfigured,
		User = Unconfigured,
		BINARY = None,
		BooleanUnused = None,
		Default = None,
		Diagnostic = None,
		diNone = None,
		ds_NONE = None,
		Input = None,
		LogicalBoolean = None,
		NONE = None,
		Normal = None,
		OnOff = None,
		Unspecified = None,
		CompileTimeConstantEntry = Integer,
		Counter = Integer,
		CounterInt = Integer,
		DDTimer = Integer,
		DIINTEGER = Integer,
		diProgram = Integer,
		ds_INTEGER = Integer,
		INT = Integer,
		INTEGER32 = Integer,
		Numeric = Integer,
		P = Integer,
		Register = Integer,
		Short = Integer,
		TC = Integer,
		da_accumulatorDate = Date,
		DATEONLY = Date,
		DC = Date,
		DIDATE = Date,
		diDate = Date,
		FullDate = Date,
		JulianTC = Date,
		da_accumulatorTime = Time,
		DITIME = Time,
		diTime = Time,
		DT = Time,
		JNXDTTC = Time,
		TimeOfDay = Time,
		TIMEONLY = Time,
		DIDOW = DayOfWeek,
		DOW = DayOfWeek,
		da_realTime = HrsMinSec,
		DateTime = HrsMinSec,
		DIHMS = HrsMinSec,
		DO_TOFF_AccessOnly = HrsMinSec,
		dsTime = HrsMinSec,
		DurationHMS = HrsMinSec,
		HMS = HrsMinSec,
		HOURMINSEC = HrsMinSec,
		HourMinSec = HrsMinSec,
		TimerHMSRTC = HrsMinSec,
		da_real = MSec,
		DDuration = MSec,
		decMin = MSec,
		DIMSEC = MSec,
		DO_AutoReset = MSec,
		dsMsec = MSec,
		Duration = MSec,
		DurationMS = MSec,
		MILLISECONDS = MSec,
		MiscCrossUnitTransmit = MSec,
		mSec = MSec,
		Seconds = MSec,
		Timer = MSec,
		TimerSecondsRTC = MSec,
		AllTCs = Counter_OLD,
		ds_STATUS = Counter_OLD,
		INTEGER16 = Counter_OLD,
		Master_Cntr = Counter_OLD,
		SetToCost = Counter_OLD,

		// Subtypes callers use that no member above covers (appended after Deleted)
		DE = 10000,		// Compare subtype DE
		LP = 10001,		// Compare subtype LP
		PF = 10002,		// Compare subtype PF
		M = 10003,		// Compare subtype M
		EASCII = 10004,		// Extended ASCII message data entry (written as wire code 1)
		Bool = 10005,		// Boolean (move subtype)
		Long = 10006,		// Long (move subtype)
		Float = 10007,		// Float (move subtype)
		Double = 10008,		// Double (move subtype)
		String = 10009,		// String (move subtype)
		Unknown = 10010,		// Unknown (move subtype)
		ChartTransitionParallel = 10011,		// Chart transition: parallel
		ChartTransitionNormal = 10012,		// Chart transition: normal
		ChartTransitionAll = 10013		// Chart transition: all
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

		// A block being executed right now (monitor colouring); a new value after Always.
		Executing = 4,

		// Other names callers use for the members above (same values).
		None = Unknown,
		Default = Unknown,
		Unassigned = Never,
		Passed = Sometimes,
		Identified = Always,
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
		TaskTest = 1002,
		// Tool-bar entries that are no block kind (BlockToolBar_Click/_Drag)
		Animation = 1003,
		Connector = 1004,
		Etiquette = 1005,
		LeftLine = 1006,
		RightLine = 1007,
		Segment = 1008,

		// Other names callers use for the members above (same values).
		Undefined = None,
		Default = None,
		Calculate = Math,
		Communication = Comm,
		Communications = Comm,
		Comparison = Compare,
		DecisionC = Compare,
		LeftDecision = Compare,
		If = Decision,
		RightDecision = Decision,
		EnableExpression = Enable,
		MenuBatch = Enable,
		BeginBlock = Enable,
		ObjectName = Enable,
		Entry = Enable,
		WaitDelay = Wait,
		TimeEventWait = Wait,
		WaitFor = Wait,
		JmpLableExpression = Begin,
		Termination = Begin,
		End = Begin,
		A2LGoTo = Return,
		ObjectRead = Return,
		Exit = Return,
		TruncatedRightDecision = NoOp,
		EndCollect = RungEnd,
		RUNG_END = RungEnd,
		SubStop = RungEnd,
		OutputsStop = RungEnd,
		CSFC = ExAction,
		UdfCall = ExTest,
		TruncatedLeftDecision = ExTest,
		CDFC = ExTest,
		LoadOpcodeStati = ExStop,
		StopTask = ExStop,
		ReadResourceInfo = ExAbort,
		AbortTask = ExAbort,
		StartAndOrWaitOnChart = ExStart,
		StartTimer = ExStart,
		CProgram = ExStart,
		Resume = ExRestart,
		StartTasks = TaskStart,
		ExTaskStart = TaskStart,
		StartTests = TaskRestart,
		ExTaskRestart = TaskRestart,
		ExTaskTest = TaskTest
	};

}
