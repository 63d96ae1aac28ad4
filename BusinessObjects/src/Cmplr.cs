using System;
using System.Collections.Generic;
using System.Diagnostics;
using AppUtilities;

namespace BusinessObjects
{
    internal static class Cmplr
    {
        #region Constants

        /// <summary>
        ///  This is the size the compile buffer starts with.  It will allocate more memory later if needed.
        /// </summary>
        public const int InitialCompileBufferSize = 4000;

        /// <summary>
        ///  List of task charts that were encountered during compilation.
        /// </summary>
        public static List<TaskInfo> TaskInfoList = new List<TaskInfo>();

        public const int ExpressionLengthOffset = 2;
        #endregion

        #region Properties

        /// <summary>
        /// Next task ID property - keeps track of the task chart execution (or task) sets necessary for execution ordering.
        /// </summary>
        public static int NextTaskID { get; set; }

        private static byte _schema = 0;

        // Binary schemas: 1 to 3 have the short header, 10 to 13 the long one.
        public const byte UMC800_v1GUID = 1;
        public const byte UMC800_v2GUID = 2;
        public const byte MRC1GUID = 3;
        public const byte MRC2GUID = 10;
        public const byte UMC800_v3GUID = 11;
        public const byte UMK33GUID = 12;
        public const byte UMK38GUID = 13;

        /// <summary>
        /// Project file schema property - this marks the version of file schema used to compile the project.
        /// </summary>
        public static byte Schema
        {
            [DebuggerStepThrough()]
            get { return _schema; }

            set
            {
                Debug.Assert(Project.IsBinarySchemaValid(value), "Project.IsSchemaValid(_Schema)");

                // Set the new schema
                _schema = value;

                // Set a variety of dependencies
                switch (_schema)
                {
                    // Previous schema values
                    case 1:
                    case 2:
                    case 3:

                        // Schemas 1 to 3 use fixed 12-character names so the output keeps the
                        // older layout.
                        ProjectNameLength = 12;
                        FlowchartNameLength = 12;
                        break;


                    // Newer schema values
                    case 10:
                    case 11:
                    case 12:
                    case 13:

                        ProjectNameLength = App.Max_ProjectNameLength;
                        FlowchartNameLength = App.Max_FlowchartNameLength;
                        break;
                }
            }
        }

        /// <summary>
        /// Maximum project compile size property.
        /// </summary>
        public static int MaxProjectCompileSize { get; private set; }

        /// <summary>
        /// Project name length property - this forces the compiler to generate same-size project names for backward versions.
        /// </summary>
        public static int ProjectNameLength { get; private set; }

        /// <summary>
        /// Flowchart name length property - this forces the compiler to generate same-size flowchart names for backward 
        /// versions.
        /// </summary>
        public static int FlowchartNameLength { get; private set; }
        #endregion

        #region Structures

        /// <summary>
        /// Struct to store data for Block Offset Stack
        /// </summary>
        public struct BlockOffsetStructure
        {
            /// <summary>
            /// Offset is shown as four hex digits, for example 0x0010.
            /// </summary>
            public int Offset;
            public bool TwoDestBlock;

            public BlockOffsetStructure(int offset, bool twoDestBlock)
            {
                Offset = offset;
                TwoDestBlock = twoDestBlock;
            }

            public override string ToString()
            {
                return string.Format("Offset=0x{0:x4} 2xDest={1}", Offset, TwoDestBlock);
            }
        }
        #endregion

        #region Dictionaries

        /// <summary>
        /// Max Datatype number for each DI. This is used to create the "details by datatype logic"
        /// </summary>
        public static readonly SortedList<DITypes, int> MaxDataItems = new SortedList<DITypes, int>
        {
            {DITypes.DI_Input, 0},
            {DITypes.DI_Output, 0},
            {DITypes.DI_AnalogIn, 0},
            {DITypes.DI_AnalogOut, 0},
            {DITypes.Tmr_Cntr, 0},
            {DITypes.DI_RTC_Msec, 0},
            {DITypes.DI_Accumulator, 0},
            {DITypes.DI_HSC, 0},
            {DITypes.DI_TCStatus, 0},
            {DITypes.DI_Micro, 0}
        };

        /// <summary>
        /// Mapping of DI type to token.
        /// </summary>
        public static readonly SortedList<DITypes, byte> DiTypeToToken = new SortedList<DITypes, byte>
        {
            { DITypes.DI_Micro, 0 },            // SubType=   0
            { DITypes.DI_Input, 1 },            // SubType=   1
            { DITypes.DI_Accumulator,  1 },     // SubType=   1
            { DITypes.DI_RTC_Msec, 2 },         // SubType=   2
            { DITypes.DI_HSC, 3 },              // SubType=   3
            { DITypes.DI_Output, 4 },           // SubType=   4
            { DITypes.DI_AnalogIn, 5 },         // SubType=   5
            { DITypes.DI_AnalogOut, 5 },        // SubType=   5
            { DITypes.DI_TCStatus, 6 },         // SubType=   6
            { DITypes.DI_RTDs, 7 },             // SubType=   7
            { DITypes.DI_Constant, 8 },         // SubType=   8
            { DITypes.DI_Bargraph, 11},         // SubType=  11
            { DITypes.DI_TouchKey,12 },         // SubType=  12
            { DITypes.DI_TOD_Date, 13 },        // SubType=  13
            { DITypes.DI_TOD_Time, 14 },        // SubType=  14
            { DITypes.DI_TOD_Day,  15 },        // SubType=  15
            { DITypes.DI_KMatrix_Device,  19 }, // SubType=  19
            { DITypes.DI_KMatrix_Terminal,  35 },// SubType=  35
            { DITypes.DI_KMatrix_Expression,  23 },// SubType=  23
            { DITypes.DI_LockoutStatus,  39 },  // SubType=  39
        };

        /// <summary>
        /// Token values and their corresponding types
        /// </summary>
        public static readonly SortedList<int, DITypes> TokenToDiType = new SortedList<int, DITypes>
        {
            { 0, DITypes.DI_Micro }, 
            { 1, DITypes.DI_Input },  
            { 2, DITypes.DI_RTC_Msec }, 
            { 3, DITypes.DI_HSC },
            { 4, DITypes.DI_Output },
            { 5, DITypes.DI_AnalogIn }, 
            { 6, DITypes.DI_TCStatus},
            { 7, DITypes.DI_RTDs},            
            { 8, DITypes.DI_Constant}, 
            { 9, DITypes.DI_Invalid}, 
            { 10, DITypes.DI_Invalid}, 
            { 11, DITypes.DI_Bargraph},
            { 12, DITypes.DI_TouchKey},
            { 13, DITypes.DI_TOD_Date},
            { 14, DITypes.DI_TOD_Time},
            { 15, DITypes.DI_TOD_Day},
            { 19, DITypes.DI_KMatrix_Device},
            { 35, DITypes.DI_KMatrix_Terminal},
            { 23, DITypes.DI_KMatrix_Expression},
            { 39, DITypes.DI_LockoutStatus}
        };
        #endregion

        #region Sorted Lists

        /// <summary>
        ///  Compare operators
        /// </summary>
        public static readonly SortedList<CompareOperator.OpTypes, byte> CompareOperatorToToken = new SortedList
        <CompareOperator.OpTypes, byte>
        {
            {CompareOperator.OpTypes.IsEven, 112},
            {CompareOperator.OpTypes.Equal, 113},
            {CompareOperator.OpTypes.Greater, 114},
            {CompareOperator.OpTypes.GreaterOrEqual, 115},
            {CompareOperator.OpTypes.Less, 116},
            {CompareOperator.OpTypes.LessOrEqual, 117}
        };

        /// <summary>
        /// Token to compare operator type SortedList
        /// </summary>
        public static readonly SortedList<byte, CompareOperator.OpTypes> TokenToCompareOperator = new SortedList
        <byte, CompareOperator.OpTypes>
        {
            {112, CompareOperator.OpTypes.IsEven},
            {113, CompareOperator.OpTypes.Equal},
            {114, CompareOperator.OpTypes.Greater},
            {115, CompareOperator.OpTypes.GreaterOrEqual},
            {116, CompareOperator.OpTypes.Less},
            {117, CompareOperator.OpTypes.LessOrEqual}
        };
        #endregion

        #region Constants

        /// <summary>
        /// The ladder chart, decision base, empty enable, accumulator and push tokens all share
        /// 0x80. Which meaning applies depends on where the byte sits in the stream.
        /// </summary>
        public const byte TokenLadderchart = 0x80;
        #endregion

        #region Sorted Lists

        /// <summary>
        /// Mapping Math Operator to Token SortedList
        /// </summary>
        public static readonly SortedList<MathOperator.OpTypes, byte> MathOpToToken = new SortedList<MathOperator.OpTypes, byte>
        {
            { MathOperator.OpTypes.Plus, 0x90 },
            { MathOperator.OpTypes.Minus, 0x91 },
            { MathOperator.OpTypes.Multiply, 0x92 },
            { MathOperator.OpTypes.Divide, 0x93 },
            { MathOperator.OpTypes.Modulus, 0x94 },
            { MathOperator.OpTypes.Negate, 0x95 }
        };

        /// <summary>
        /// Token to Math Operator Type SortedList
        /// </summary>
        public static readonly SortedList<byte, MathOperator.OpTypes> TokenToMathOp = new SortedList<byte, MathOperator.OpTypes>
        {
            { 0x90, MathOperator.OpTypes.Plus },
            { 0x91, MathOperator.OpTypes.Minus },
            { 0x92, MathOperator.OpTypes.Multiply },
            { 0x93, MathOperator.OpTypes.Divide },
            { 0x94, MathOperator.OpTypes.Modulus },
            { 0x95, MathOperator.OpTypes.Negate }
        };
        #endregion

        #region Constants

        public const byte TokenControl = 0x40;
        #endregion

        #region Sorted Lists

        /// <summary>
        /// Control action to token lookup list
        /// </summary>
        public static readonly SortedList<ControlItem.ActionTypes, byte> ControlActionToToken = new SortedList
        <ControlItem.ActionTypes, byte>
        {
            { ControlItem.ActionTypes.TurnOn, 0 },
            { ControlItem.ActionTypes.TurnOff, 0x08 },
            { ControlItem.ActionTypes.Pulse, 0x10 },
            { ControlItem.ActionTypes.Flash, 0x18 },
            { ControlItem.ActionTypes.Reset, 0x10 },
            { ControlItem.ActionTypes.Restart, 0x18 },
            { ControlItem.ActionTypes.Start, 0 },
            { ControlItem.ActionTypes.Stop, 0x08 },
            { ControlItem.ActionTypes.Increment, 0 },
            { ControlItem.ActionTypes.Decrement, 0x08 },
            { ControlItem.ActionTypes.Enable, 0 },
            { ControlItem.ActionTypes.Disable, 0x08 },
            { ControlItem.ActionTypes.Reenable, 0x18 }, 
            { ControlItem.ActionTypes.LDE_Set, 0}, 
            { ControlItem.ActionTypes.LDE_Reset, 0x08}
        };
        #endregion

        #region Constants

        public const byte TokenDecisionBase = 0x80;        // First decision token =  0x80
        #endregion

        #region Sorted Lists

        /// <summary>
        /// Test condition to token lookup list.
        /// </summary>
        public static readonly SortedList<DecisionItem.TestCondition, byte> TestConditionToToken = new SortedList
        <DecisionItem.TestCondition, byte>(8)
        {
            { DecisionItem.TestCondition.ON, 0 },
            { DecisionItem.TestCondition.OFF, 0x08 },
            { DecisionItem.TestCondition.RISING, 0x10 },
            { DecisionItem.TestCondition.FALLING, 0x18 },
            { DecisionItem.TestCondition.EnableON, 0x20 },
            { DecisionItem.TestCondition.EnableOFF, 0x28 },
            { DecisionItem.TestCondition.EnableRISING, 0x30 },
            { DecisionItem.TestCondition.EnableFALLING, 0x38 }
        };
        #endregion

        #region Constants

        public const byte TokenEmptyEnable = 0x80;      // System empty enable input
        /// <summary>
        /// The And and Or flags are ORed into a compare token, so Or adds nothing and And sets
        /// 0x40.
        /// </summary>
        public const byte OperatorAnd = 0x40;           //             2nd bit of compare operator = And
        public const byte OperatorOr = 0x00;            //             1st bit of compare operator = Or

        public const byte TokenMove = 0x78;        // Copy source to destination
        public const byte TokenMath = 0x79;        // Evaluate math expression - at end of expression
        public const byte TokenMessage = 0x7A;     // message commands
        public const byte DataTypeMessage = 6;      // DiTypeToToken of the message number
        public const byte DataTypeIntConstant = 8;  // DiTypeToToken of a constant
        public const byte TokenWaitMsec = 0x7c;        // wait # of milliseconds
        public const byte TokenWaitHMS = 0x7d;        // wait until hour/min/sec
        public const byte TokenWaitDI = 0x7e;        // wait until Decision Item true

        // Message types
        public const byte TokenShiftUp = 0x40;        // Shift Message up one line
        public const byte TokenShiftDown = 0x41;        // Shift Message down one line
        public const byte TokenRotateUp = 0x42;        // Rotate Message up one line
        public const byte TokenRotateDown = 0x43;        // Rotate Message down one line

        public const byte TokenNoType = 0x00;       // No conversion
        public const byte TokenHMSType = 0x01;       // hms conversion
        public const byte TokenMsecType = 0x02;       // msec conversion
        public const byte TokenCntrType = 0x03;       // Tc conversion

        public const byte TokenMopPush = 0x80;
        public const byte TokenMopPop = 0x81;
        public const byte TokenMopXchg = 0x82;
        /// <summary>
        /// These match the MathOpToToken values 0x90 to 0x95, so the two must be changed together.
        /// </summary>
        public const byte TokenMopAdd = 0x90;
        public const byte TokenMopSub = 0x91;
        public const byte TokenMopMul = 0x92;
        public const byte TokenMopDiv = 0x93;
        public const byte TokenMopMod = 0x94;
        public const byte TokenMopNeg = 0x95;

        public const byte TokenObjBeginAction = 0x60;
        public const byte TokenObjExitAction = 0x61;
        public const byte TokenObjBeginTest = 0x62;
        public const byte TokenObjExitTestYes = 0x63;
        public const byte TokenObjExitTestNo = 0x64;
        public const byte TokenObjBeginTask = 0x65;
        public const byte TokenObjExitTask = 0x66;
        public const byte TokenObjTaskStop = 0x6a;
        public const byte TokenObjTaskRestart = 0x6b;
        public const byte TokenObjTaskStart = 0x6c;
        public const byte TokenObjTaskAbort = 0x6d;
        public const byte TokenObjTaskTest = 0x6f;
        #endregion

        #region Constants

        public const byte TokenAccumulator = 0x80;      // In accumulator

        /// <summary>
        /// Offset applied for DIF Key actions.
        /// </summary>
        public static readonly int DIFKeyOffset = 0x80;

        /// <summary>
        ///  Offset applied for DIAO actions
        /// </summary>
        public static readonly int DIAOUTOffset = 0x10;
        #endregion


        /// <summary>
        /// Set the compiler limits from the given device configuration.
        /// </summary>
        /// <param name="configuration"></param>
        public static void SetCompilerLimits(DeviceConfig configuration)
        {
            // Items not set from the device configuration take their limits from App.
            MaxDataItems[DITypes.DI_Input] = App.Max_Inputs;
            MaxDataItems[DITypes.DI_Output] = App.Max_Outputs;
            MaxDataItems[DITypes.DI_AnalogIn] = App.Max_AnalogIns;
            MaxDataItems[DITypes.DI_AnalogOut] = App.Max_AnalogOuts;
            // Timers/counters take the device configuration's count.
            MaxDataItems[DITypes.Tmr_Cntr] = configuration.GetMaxDICount(DITypes.Tmr_Cntr);

            MaxDataItems[DITypes.DI_TCStatus] = configuration.GetMaxDICount(DITypes.DI_TCStatus);
            MaxDataItems[DITypes.DI_HSC] = configuration.GetMaxDICount(DITypes.DI_HSC);
            MaxDataItems[DITypes.DI_RTC_Msec] = configuration.GetMaxDICount(DITypes.DI_RTC_Msec);
            MaxDataItems[DITypes.DI_Micro] = configuration.GetMaxDICount(DITypes.DI_Micro);
            MaxDataItems[DITypes.DI_Accumulator] = configuration.GetMaxDICount(DITypes.DI_Accumulator);

            // This limit comes from the device configuration, so this method must run before any
            // size check against MaxProjectCompileSize.
            MaxProjectCompileSize = configuration.GetMaxCompileSize();
        }

        /// <summary>
        ///  Sets the DITypes and the TC fields needed to represent the given TC/HSC objects in the FW
        /// </summary>
        /// <param name="operand"></param>
        public static void SetTCField(ExpressionOperand operand)
        {
            // This maps each matrix or lockout type onto an HSC or RTD item plus a field selector,
            // so the emitted token can come from DiTypeWithTCField. Any other type throws. The
            // operand is changed in place.
            switch (operand.DiType)
            {
                case DITypes.DI_KMatrix_Terminal:
                    operand.DiType = DITypes.DI_HSC;
                    operand.TCField = TCFields.Preset;
                    break;
                case DITypes.DI_KMatrix_Device:
                    operand.DiType = DITypes.DI_HSC;
                    operand.TCField = TCFields.Count;
                    break;

                case DITypes.DI_LockoutStatus:
                    operand.DiType = DITypes.DI_RTDs;
                    operand.TCField = TCFields.Count;
                    break;
                case DITypes.DI_KMatrix_Expression:
                    operand.DiType = DITypes.DI_RTDs;
                    operand.TCField = TCFields.Preset;
                    break;

                default:
                    throw new Exception("Cmplr.SetTCField: Unsupported T/C or HSC type!");
            }
        }

        /// <summary>
        /// Emit the given operand's stream of bytes into the compiler buffer
        /// </summary>
        /// <param name="compileBuffer"></param>
        /// <param name="operand"></param>
        public static void EmitOperand(CompileBuffer compileBuffer, ExpressionOperand operand)
        {
            // emit the operand type token
            compileBuffer.Add(DiTypeToToken[operand.DiTypeWithTCField]);

            // A real data item is written as a type token plus a one-byte index. Every other
            // operand is written as a type token plus a four-byte value. In both cases the index
            // or value follows straight after the token.
            if (operand.IsRealDI())
            {
                switch (operand.DiType)
                {
                    case DITypes.DI_AnalogOut:
                        // Analog outputs get the same type token as analog inputs (5), so the
                        // index is offset by DIAOUTOffset to keep them apart. For example, logical
                        // index 2 is written as 0x12. An index of 0xF0 or more goes past one byte
                        // and wraps.
                        compileBuffer.Add((byte)(operand.LogicalIndex + DIAOUTOffset));
                        break;

                    case DITypes.DI_Accumulator:
                        // Accumulators get the same type token as inputs (1), so the index is
                        // offset by DIFKeyOffset. For example, index 3 is written as 0x83. An
                        // index of 0x80 or more wraps in the byte cast.
                        compileBuffer.Add((byte)(operand.LogicalIndex + DIFKeyOffset));
                        break;

                    default:
                        compileBuffer.Add((byte)operand.LogicalIndex);
                        break;
                }
            }
            else
            {
                // A subtype not listed here writes no value bytes at all. Only the type token is
                // left in the buffer.
                switch (operand.DiSubType)
                {
                    case DISubTypes.Integer:
                        // emit the constant as 4 bytes, LSB first
                        int operandValue = operand.GetIntegerValue();
                        for (int i = 0; i < 4; i++)
                        {
                            // Writes the constant as four bytes, lowest byte first. The arithmetic
                            // shift keeps the sign, so negative values come out in two's
                            // complement. For example, 0x01020304 is written as 04 03 02 01.
                            compileBuffer.Add((byte)(operandValue & 0xFF));
                            operandValue >>= 8;
                        }
                        break;

                    case DISubTypes.Date:
                        DateTime date = operand.GetDateTimeValue();
                        // 0xFF in any field means that field is ignored. Each date value is day,
                        // month, and year as an offset from 2000, followed by a zero pad byte, so
                        // the value always takes four bytes.
                        if (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Day))
                            compileBuffer.Add((byte)0xFF);
                        else
                            compileBuffer.Add((byte)date.Day);
                        if (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Month))
                            compileBuffer.Add((byte)0xFF);
                        else
                            compileBuffer.Add((byte)date.Month);
                        if (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Year))
                            compileBuffer.Add((byte)0xFF);
                        else
                            compileBuffer.Add((byte)(date.Year - 2000));
                        compileBuffer.Add(0); // padding
                        break;

                    case DISubTypes.Time:
                        DateTime time = operand.GetDateTimeValue();
                        // The time value is laid out as second, minute, hour, then a pad byte.
                        // This is the reverse of how the time reads. An ignored field is written
                        // as 0xFF.
                        if (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Second))
                            compileBuffer.Add((byte)0xFF);
                        else
                            compileBuffer.Add((byte)time.Second);
                        if (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Minute))
                            compileBuffer.Add((byte)0xFF);
                        else
                            compileBuffer.Add((byte)time.Minute);
                        if (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Hour))
                            compileBuffer.Add((byte)0xFF);
                        else
                            compileBuffer.Add((byte)time.Hour);
                        compileBuffer.Add(0); // padding
                        break;

                    case DISubTypes.DayOfWeek:
                        int dow = operand.GetDayOfWeekValue();
                        // The day of the week takes one byte and is padded with three zeros, so it
                        // fills the same four-byte slot as the other values.
                        compileBuffer.Add((byte)dow);
                        compileBuffer.Add(0);
                        compileBuffer.Add(0);
                        compileBuffer.Add(0);
                        break;

                    case DISubTypes.HrsMinSec:
                        int nval = operand.GetHrsMinSecValue();
                        for (int i = 0; i < 4; i++)
                        {
                            compileBuffer.Add((byte)(nval & 0xFF));
                            nval >>= 8;
                        }
                        break;

                    case DISubTypes.MSec:
                        int nv = operand.GetMSecValue();
                        for (int i = 0; i < 4; i++)
                        {
                            compileBuffer.Add((byte)(nv & 0xFF));
                            nv >>= 8;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Merge the new task chart Item into the global task chart list.
        /// It also updates the old parameter mapping with the new one, but only if the old was NULL.
        /// If the chart is already in the list, then the old ParamMap will only be updated if it was NULL.
        /// </summary>
        /// <param name="callingChart"></param>
        /// <param name="taskChartExecutionID"></param>
        /// <param name="taskChartName"></param>
        /// <param name="paramMap"></param>
        /// <returns></returns>
        public static int UpdateTaskChartInfoList(FlowChart callingChart, int taskChartExecutionID, string taskChartName, List<ParamMapping> paramMap)
        {
            // Check if the item is already in the list
            int i;

            // An entry matches on calling chart type, calling chart execution order and task
            // execution ID. The task name is not part of the match. A repeated call reuses the
            // first matching entry.
            for (i = 0; i < TaskInfoList.Count; i++)
            {
                if (TaskInfoList[i].CallingChartType == callingChart.Type &&
                    TaskInfoList[i].CallingChartExecutionOrder == callingChart.ExecutionOrder && 
                    TaskInfoList[i].TaskChartExecutionID == taskChartExecutionID)
                {
                    break;
                }
            }

            // If the item was not found, then add it to the end of the list
            if (i >= TaskInfoList.Count)
            {
                TaskInfoList.Add(new TaskInfo(callingChart, taskChartExecutionID, taskChartName, paramMap));
            }

            // Otherwise this is just an update
            else if (TaskInfoList[i].ParamMap == null)
                TaskInfoList[i].ParamMap = paramMap;

            // Return the location of insertion or update
            return i;
        }

        /// <summary>
        /// Task Info Class - used to store all task chart info encountered during compilation.
        /// </summary>
        public class TaskInfo
        {
            /// <summary>
            /// Calling chart type.
            /// </summary>
            public ChartTypes CallingChartType { get; set; }

            /// <summary>
            /// Calling chart name.
            /// </summary>
            public string CallingChartName { get; set; }

            /// <summary>
            /// Calling chart execution ID.
            /// </summary>
            public int CallingChartExecutionID { get; set; }

            /// <summary>
            /// Calling chart execution order.
            /// </summary>
            public int CallingChartExecutionOrder { get; set; }

            /// <summary>
            /// Task chart name.
            /// </summary>
            public string TaskChartName { get; set; }

            /// <summary>
            /// Task chart execution ID.
            /// </summary>
            public int TaskChartExecutionID { get; set; }

            /// <summary>
            /// Execution order of the called subchart.  This is linked to the calling chart's execution order if it
            /// is unique, otherwise a unique execution order is assigned to it.
            /// </summary>
            public int TaskChartExecutionOrder { get; set; }

            /// <summary>
            /// Parameter map describing all the inputs/outputs expected by the called subchart.
            /// </summary>
            public List<ParamMapping> ParamMap { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="callingChart"></param>
            /// <param name="taskChartExecutionID"></param>
            /// <param name="taskChartName"></param>
            /// <param name="paramMap"></param>
            public TaskInfo(FlowChart callingChart, int taskChartExecutionID, string taskChartName,
                            List<ParamMapping> paramMap)
            {
                CallingChartType = callingChart.Type;
                CallingChartName = callingChart.Name;
                CallingChartExecutionID = callingChart.ExecutionID;
                CallingChartExecutionOrder = callingChart.ExecutionOrder;
                TaskChartName = taskChartName;
                TaskChartExecutionID = taskChartExecutionID;
                ParamMap = paramMap;
            }

            /// <summary>
            /// Show the single task info line (TaskChartExecutionOrder: TaskChartName)
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return string.Format("{0}: {1}", TaskChartExecutionOrder, TaskChartName);
            }
        }
    }
}
