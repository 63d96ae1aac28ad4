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
		DigitalInput = DITCACCUMLATOR,				// TimerCounter Accumulator (DlgEditMath)
		diInput = DIINPUT,					// Boolean Input
		Expander = DIINPUT,					// Boolean Input
		INPUT = DIINPUT,					// Boolean Input
		Input = DIINPUT,					// Boolean Input
		LG = DIINPUT,						// Boolean Input
		B = DIFLAG,							// Boolean Flag
		Bit = DIFLAG,						// Boolean Flag
		BOOLEAN = DIINPUT,					// Boolean Input (Move dialog kind)
		CRBit = DIFLAG,						// Boolean Flag
		DI_Micro = DIFLAG,					// Boolean Flag
		diBooleanDI = DIAIN,				// Analog Input (compare kind DC)
		DIFlag = DIFLAG,					// Boolean Flag
		DIMEMBIT = DIREGISTER,				// Register (CompareBlock's register operand)
		Flag = DIFLAG,						// Boolean Flag
		LB = DIFLAG,						// Boolean Flag
		Markers = DIFLAG,					// Boolean Flag
		Transitions = DIHSC,				// High Speed Counter (Decision kind; DlgEditDecision's HSC tests)
		AnalogDINoUI = DIOUTPUT,			// Boolean Output
		ComRevBit = DIOUTPUT,				// Boolean Output
		DI_Output = DIOUTPUT,				// Boolean Output
		DIDISCRETEOUTPUT = DIOUTPUT,		// Boolean Output
		DigitalHolding = DITCPRESET,			// TimerCounter Preset (DlgEditMath)
		DigitalOut = DIOUTPUT,				// Boolean Output
		DIGLOBALOUT = DIMESSAGE,			// Message (CompareBlock's message operand)
		diOutput = DIOUTPUT,				// Boolean Output
		DO = DIOUTPUT,						// Boolean Output
		Long = DIOUTPUT,					// Boolean Output
		LR = DIOUTPUT,						// Boolean Output
		NVOutputs = DIOUTPUT,				// Boolean Output
		OUTPUT = DIOUTPUT,					// Boolean Output
		Output = DIOUTPUT,					// Boolean Output
		HscBit = DIREGISTER,				// Register (Control block: increment, decrement, reset)
		N = DIREGISTER,						// Register (compare kind)
		Numeric = DIFLAG,					// Boolean Flag (Move kind)
		A = DICONSTANT,						// Constant (compare second operand kind)
		ASCII = DICURRENTDOY,				// Current Day of the Year (Move kind)
		diCharacterDI = DIREGISTER,			// Register (compare kind N)
		Motion = DICURRENTDATE,				// Current Date (Move kind)
		Button = DIFKEY,					// Function key
		DI_Accumulator = DIFKEY,			// Function key
		FlashTimerBit = DIFKEY,				// Function key
		KeyPad = DIFKEY,					// Function key
		diFloatingPointDI = DIAOUT,		// Analog Output (compare kind DT)
		DReal = DIAOUT,					// Analog Output (MathBlock; math kind RealRegister)
		FLOAT = DIOUTPUT,					// Boolean Output (Move dialog kind)
		R = DIFLOAT,						// Real Time Float
		Real = DIFLOAT,						// Real Time Float
		RealRegister = DIAOUT,				// Analog Output (math kind)
		System = DISYSTEM,					// System - no subtypes
		REALARRAY = DIARRAY,				// Array Reference
		DString = DISTRING,					// String Reference
		S = DISTRING,						// String Reference
		String = DIOUTPUT,					// Boolean Output (Move kind)
		DIPARAMETER = DIMSGIN,				// Input to Message (ExpressionOperand)
		Local = DILOCAL,					// Local Variable
		LocalBool = DILOCAL,				// Local Variable
		LocalVar = DILOCAL,					// Local Variable
		LocalVariable = DILOCAL,			// Local Variable
		BYTE = DIAIN,						// Analog Input (Move dialog kind)
		IntConstant = DIREGISTER,		// Register (math kind)
		Integer = DICONSTANT,			// Constant (DlgEditMath's constant entry)
		CD = DICURRENTDATE,					// Current Date (updated in real time)
		Date = DICURRENTDATE,				// Current Date (updated in real time)
		DI_TOD_Date = DICURRENTDATE,		// Current Date (updated in real time)
		DICURDATE = DICURRENTDATE,			// Current Date (updated in real time)
		DIDATE = DICURRENTDATE,				// Current Date (updated in real time)
		diSpecialCurrentDate = DITCPRESET,		// TimerCounter Preset (compare kind; folds into diTimerDI, field DateField)
		CT = DICURRENTTIME,					// Current Time (ever cycle)
		DI_TOD_Time = DICURRENTTIME,		// Current Time (ever cycle)
		DICURTIME = DICURRENTTIME,			// Current Time (ever cycle)
		diSpecialCurrentTime = DITCACCUMLATOR,		// TimerCounter Accumulator (compare kind; folds into diTimerDI, field TimeField)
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
		diIntegerDI = DIHSC,			// High Speed Counter (compare kind M)
		GlobalRegister = DIREGISTER,		// Register
		InputRegister = DIREGISTER,			// Register
		INTEGER32 = DIFLAG,					// Boolean Flag (Move dialog kind)
		IntRegister = DIHSC,			// High Speed Counter (math kind)
		IR = DIREGISTER,					// Register
		LocalI = DIREGISTER,				// Register
		Register = DIREGISTER,				// Register
		Tag = DIREGISTER,					// Register
		VirtualRegisters = DIREGISTER,		// Register
		ChartTransitions = DITMRCNTR,		// Timer / Counter
		Count = DITMRCNTR,					// Timer / Counter
		CounterRegister = DISYSREGISTER,	// System Register (kept among the registers)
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
		DateConstantValue = DITMRCNTR,		// Timer / Counter (math: TagCalculationDate/TODConstant fold into it)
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
		DISTAGE = DIAIN,					// Analog Input (ExpressionOperand)
		DISTEP = DIAOUT,					// Analog Output (ExpressionOperand)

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
		DISFCFLAG = DIFKEY,					// Function key (ExpressionOperand)
		DISFCREGISTER = DIREGISTER,			// Register (ExpressionOperand)
		Stage = DIFKEY,						// Function key (Decision operand)
		Step = DIMESSAGE,					// Message (Move dialog kind, must carry a subtype)
		DDWord = DIAIN,		// Analog Input (math operand shown by tag name)
		DateRegister = DIAIN,		// Analog Input (math operand, only if the project has some)
		TODRegister = DICONSTANT,		// Constant (math operand, always offered last)
		TagCalculationDateConstant = DITCPRESET,		// TimerCounter Preset (math kind; folds into DateConstantValue, field DateValue)
		TagCalculationDateFloating = DIHSCPRESET,		// HSC Preset (math kind; folds into IntRegister, field DateValue)
		TagCalculationTODConstant = DITCACCUMLATOR,		// TimerCounter Accumulator (math kind; folds into DateConstantValue, field TODValue)
		TagCalculationTODFloating = DIHSCACCUMLATOR,		// HSC Accumulator (math kind; folds into IntRegister, field TODValue)
		TagCalculationDateUntilTimerValue = DITCENABLE,		// TimerCounter Enable (not valid in math)
		TagCalculationDateSinceReferenceTimeValue = DITCDONE,		// TimerCounter Done (not valid in math)
		TagCalculationTODConstantValue = DIHSCENABLE,		// HSC Enable (not valid in math)
		TagCalculationTODFloatingValue = DIHSCDONE,		// HSC Done (not valid in math)
		UnspecifiedIntOutput = DIAOUT,		// Analog Output (DlgEditMath; also the unary placeholder)
		Expression = DIHSC,					// High Speed Counter (DlgEditMath)
		Timestamp = DIMESSAGE,				// Message (DlgEditMath: needs a subtype, as the compare's message)
		WORD = DIAOUT,						// Analog Output (Move dialog kind)
		DoubleINTEGER = DIREGISTER,			// Register (Move dialog kind)
		diTimerDateDI = DIMESSAGE,		// Message (compare operand, must carry a subtype)
		diDateTimeDI = DICURRENTDATE,		// Current Date (compare operand)
		diSpecialCurrentDateTime = DICURRENTTIME,		// Current Time (compare operand)
		diSpecialTimerDate = DIHSCPRESET,		// HSC Preset (compare kind; folds into diIntegerDI, field DateField)
		diSpecialTimerTime = DIHSCACCUMLATOR,		// HSC Accumulator (compare kind; folds into diIntegerDI, field TimeField)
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
		SL = DITMRCNTR,		// Timer / Counter (compare kind; stored L and LN fold into it)
		LN = DITCPRESET,		// TimerCounter Preset (compare kind; folds into SL, field W)
		L = DITCACCUMLATOR,		// TimerCounter Accumulator (compare kind; folds into SL, field V)
		W = DIHSCPRESET,		// HSC Preset (compare kind; folds into M, field W)
		F = DIHSCACCUMLATOR,		// HSC Accumulator (compare kind; folds into M, field V)
		M = DIHSC,		// High Speed Counter (compare kind)
		DC = DIAIN,		// Analog Input (compare kind)
		DT = DIAOUT,		// Analog Output (compare kind)
		DE = DICURRENTDATE,		// Current Date (compare kind, subtype DC = Date)
		LP = DICURRENTTIME,		// Current Time (compare kind, subtype DT = Time)
		P = DICURRENTDOW,		// Current Day of the Week (compare kind, subtype DE = DayOfWeek)
		PP = DICURRENTDOM,		// Current Day of the Month (compare kind)
		PB = DICURRENTDOY,		// Current Day of the Year (compare kind)
		AF = DIMSGIN,		// Input to Message (display name of the compare kind D)
		AL = 0xB6,							// Compare operand type AL
		ALLDATA = 0xB7,						// All data (not valid in a compare)
		ADAPTOR = 0xB8,						// Adaptor (not valid in a compare)
		PF = 0xB9,							// Compare operand type PF (not valid in a compare)
		I = 0xBA,							// Integer datatype (maps to either DC or DT)
		D = DIMESSAGE,		// Message (compare kind, shown with the AF = DIMSGIN name)
		Expando = DIREGISTER,				// Register (Move kind)
		LocalStr = DITCPRESET,				// TimerCounter Preset (Move kind; folds into DITMRCNTR, field WriteAccess)
		LocalWstr = DITCACCUMLATOR,			// TimerCounter Accumulator (Move kind; folds into DITMRCNTR, field Description)
		NumericArray = DIAIN,				// Analog Input (Move kind)
		StringArray = DIAOUT,				// Analog Output (Move kind)
		Device = DIHSC,						// High Speed Counter (Move kind)
		Diagnostic = DIINPUT,				// Boolean Input (Move kind)
		Link = DIMESSAGE,					// Message (Move kind; shown with the DIMSGIN name, Link + 1)
		Faults = DICURRENTTIME,				// Current Time (Move kind)
		Alarms = DICURRENTDOW,				// Current Day of the Week (Move kind)
		Security = DICURRENTDOM,				// Current Day of the Month (Move kind)
		TagBool = 0xC7,						// Tag boolean
		TagStr = DIHSCPRESET,				// HSC Preset (Move kind; folds into DIHSC, field WriteAccess)
		TagWstr = DIHSCACCUMLATOR,			// HSC Accumulator (Move kind; folds into DIHSC, field Description)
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
		Diagnostic = Unconfigured,	// new registers, timers and messages (Project.Configuration.cs): no subtype chosen yet
		diUnconfigured = Unconfigured,
		Undefined = Unconfigured,
		UNSPECIFIED = Unconfigured,
		Normal = Unconfigured,		// new registers and timers: no subtype chosen yet
		BINARY = None,
		BooleanUnused = None,
		Default = None,
		diNone = None,
		ds_NONE = None,
		Input = None,
		LogicalBoolean = None,
		NONE = None,
		OnOff = None,
		Unspecified = None,
		User = None,			// new flags and keypad keys (Project.Configuration.cs): bits carry no subtype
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
		DE = DayOfWeek,		// Compare subtype DE (current DOW's subtype)
		LP = MSec,		// Compare subtype LP (Integer register moves to P, DE, LP)
		PF = HrsMinSec,		// Compare subtype PF (timer subtypes are P, PF, LP)
		M = None,		// Compare subtype M (DC, DT and M items carry no value subtype)
		EASCII = 10004,		// Extended ASCII message data entry (written as wire code 1)
		Bool = DayOfWeek,		// Move subtype (GetFromDISubTypeDataTable lists the six constant subtypes)
		Long = Date,		// Move subtype
		Float = Time,		// Move subtype
		Double = HrsMinSec,		// Move subtype
		String = MSec,		// Move subtype
		Unknown = Deleted,		// Move: a source whose item was deleted
		ChartTransitionParallel = Integer,		// Counter (Decision: Enabled texts)
		ChartTransitionNormal = HrsMinSec,		// Timer (Decision: Running texts)
		ChartTransitionAll = MSec		// Timer (Decision: Running texts)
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
