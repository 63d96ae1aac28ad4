/*
 * Holds the application-wide static state and lookup tables, most of them built once by the static
 * constructor on first use of App: size limits, display names for block and data item types, help
 * keywords, trace sources, preferences and the autoroute table for connections between adjacent
 * cells. The constructor also prepares the per-user preferences folder, copying default preference
 * files from the executable's folder when they are missing, and then loads the user preferences.
 * The autoroute table AdjacentRoutes is filled either from an XML file or from the built-in
 * AddRoute calls. DumpRoutes can write it back, and ValidateRoutes checks it by walking each route
 * on a sub cell grid in CheckRoute. The other members are small helpers for byte extraction,
 * attribute bits, sending trace output to several sources and formatting message box text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Threading;


namespace AppUtilities
{
    /// <summary>
    /// Every member is static, and the static constructor runs before the first access to any of
    /// them, so reading even a simple field triggers the file and resource work below. A failure
    /// there surfaces as a TypeInitializationException and leaves App unusable for the rest of the
    /// process.
    /// </summary>
    public static class App
    {
        public static bool __BPEnable_1;
        public static bool DisableDoEvents;
        /// <summary>
        /// A relative path with a leading separator. The constructor appends it to the application
        /// data folder, then adds a major.minor version folder, to form PreferencesPath.
        /// </summary>
        public static string PreferencesFolderRoot;
        public static string UserPreferencesFile;
        public static string DefaultProjectPreferencesFile;
        public static string HardwareConfigurationsFile;
        public static string ProjectFileExtention;
        public static string OpenSaveDialogFileFilter;
        public static int Config_MaxEasyTracSessions;
        public static bool Switch_AppTrace;
        public static bool Switch_AutoRouteTrace;
        public static bool Switch_DebugEventsTrace;
        public static bool Switch_EditEventsTrace;
        public static bool Switch_MouseTrace;
        public static bool Switch_NanoComTrace;
        public static bool Switch_PaintTrace;
        public static bool Switch_SimulatorTrace;
        public static bool Switch_UpdaterTrace;
        public static int Config_EasyTracUpdateInterval;
        public static int Config_DataItemUpdateInterval;
        public static int Config_HeartBeatInterval;
        public static int Config_HeartBeatTimeout;
        public static int Config_NormalTimeout;
        public static int Config_RunCommandTimeout;
        public static int Config_DownloadTimeout;
        public static bool Config_DisplayBlockNumbers;
        public static bool Config_DisplayBlockNumbersInMagnifier;
        public static bool Config_AutomationLoggingEnabled;
        public static bool Config_CompileLogsEnabled;
        public static bool Config_DumpFlowcharts;
        public static bool Config_AutoRouteAllConnections;
        public static bool Config_DeleteConnectionWithConnector;
        public static bool Config_ModbusTCPRestrictedWrite;
        public static bool Config_ModbusRTURestrictedWrite;
        public static bool Config_BootLoadModeEnabled;
        public static bool Config_SimulatorEnabled;
        public static int Config_SimulatorScanInterval;
        public static int Config_ProgrammingBaudRate;
        public static int Config_SplashScreenDuration;
        public static int Config_SplashScreenDurationDebug;
        public static bool Config_ObjectMappingEnabled;
        public static int Config_ObjectDoubleClockAction;
        public static int Config_OpenObjectZoomOption;
        public static int Config_OpenLastChartOption;
        public static bool Config_CompilerMetricsEnabled;
        public static bool Config_AutoSaveOnVerify;
        public static bool HeartBeatDisabled;
        /// <summary>
        /// The folder of the running executable, without a trailing separator, so file names are
        /// joined to it with a leading backslash.
        /// </summary>
        public static readonly string AppPath;
        public static readonly string Machine;
        public static readonly string UserName;
        public static string HelpFile;
        /// <summary>
        /// Holds 26 column header strings, indexed 0 to 25, taken from the invariant resources
        /// rather than the localized ones.
        /// </summary>
        public static readonly string[] ColumnNames;
        /// <summary>
        /// Localized display names keyed by block type. DbgBlockNames holds fixed English names for
        /// debugging and also covers types this table lacks, such as EFB and RungEnd.
        /// </summary>
        public static readonly SortedList<BlockTypes, string> BlockNames;
        public static readonly SortedList<BlockTypes, string> DbgBlockNames;
        public static readonly SortedList<Anchors, string> DbgAnchorNames;
        /// <summary>
        /// Data item types in a fixed list order; unlike the keys of MaxDICounts, it leaves out
        /// system flags.
        /// </summary>
        public static readonly List<DITypes> DITypeList;
        /// <summary>
        /// The invariant tables are filled once in the constructor. The Localized tables are
        /// rebuilt in place by ReLocalize, so references held elsewhere stay valid.
        /// </summary>
        public static readonly SortedList<DITypes, string> DINameInvariant;
        public static readonly SortedList<DITypes, string> DINameLocalized;
        public static readonly SortedList<DITypes, string> DIPrefixInvariant;
        public static readonly SortedList<DITypes, string> DIPrefixLocalized;
        public static readonly SortedList<DISubTypes, string> SubTypeNameInvariant;
        public static readonly SortedList<DISubTypes, string> SubTypeNameLocalized;
        public static readonly SortedList<ModuleTypes, string> ModuleNamesLocalized;
        /// <summary>
        /// 64-bit values read in stream order from an embedded resource by the constructor.
        /// </summary>
        public static readonly List<ulong> BlockRules;
        public static readonly DateTime NoDateDate;
        /// <summary>
        /// Maps help topics to keyword strings. The constructor asserts that every HelpID value has
        /// an entry, and some keywords are shared by more than one ID.
        /// </summary>
        public static readonly SortedList<HelpID, string> HelpKeywords;
        /// <summary>
        /// Each TraceSource takes its switch and listeners from the configuration entry matching
        /// its name, so each can be turned on or off separately.
        /// </summary>
        public static readonly TraceSource AppTrace;
        public static readonly TraceSource AutoRouteTrace;
        public static readonly TraceSource DebugEventsTrace;
        public static readonly TraceSource EditEventsTrace;
        public static readonly TraceSource MouseTrace;
        public static readonly TraceSource NanoComTrace;
        public static readonly TraceSource PaintTrace;
        public static readonly TraceSource SimulatorTrace;
        /// <summary>
        /// The eight sources that the ...ToAll helpers fan out to; the list is filled in the
        /// constructor.
        /// </summary>
        private static List<TraceSource> TraceSourceList;
        /// <summary>
        /// Prefix put before each edit event message. IndentEditEventsTrace and
        /// UnIndentEditEventsTrace change it two spaces at a time, so its length is always even.
        /// </summary>
        private static string EditEventsTraceIndent;
        /// <summary>
        /// Counts every TraceEditEvent call, whether or not the source's switch lets the event
        /// through.
        /// </summary>
        public static int EditEventsTraceCount;
        /// <summary>
        /// Created and loaded with the user preferences by the constructor; indexed by preference
        /// kind.
        /// </summary>
        public static PreferencesManager Preferences;
        public static ProductConfig Product;
        public static bool OnLine;
        public static bool MonitorMode;
        public static bool UnhandledExceptionExit;
        /// <summary>
        /// Candidate routes between anchors in the source cell and a neighbouring cell. Several
        /// entries share one descriptor (same start, end and destination) and differ only in
        /// priority. AutoRouteGenerateRoutes only appends to this list, so a second call adds a
        /// second copy of every route.
        /// </summary>
        public static List<KeyValuePair<RouteDescriptor, RouteList>> AdjacentRoutes;
        public static string LastPrinter;
        public static int FirstRow;
        public static AdjacentCellAutoroutes AdjacentCellAutorouteDS;
        public static DataTable TimeZoneDataTable;
        /// <summary>
        /// Upper count for each data item type, copied from the Max_ fields assigned in the
        /// constructor.
        /// </summary>
        public static readonly SortedList<DITypes, int> MaxDICounts;
        public static readonly int Max_Inputs;
        public static readonly int Max_Outputs;
        public static readonly int Max_AnalogIns;
        public static readonly int Max_AnalogOuts;
        public static readonly int Max_HSCs;
        public static readonly int Max_Flags;
        public static readonly int Max_SysFlags;
        public static readonly int Max_TmrCntrs;
        public static readonly int Max_Registers;
        public static readonly int Max_Messages;
        public static readonly int Max_FKeys;
        public static readonly int Max_FlowchartNameLength;
        public static readonly int Max_ProjectNameLength;
        public static readonly int Max_IntValue;
        public static readonly int Min_IntValue;
        /// <summary>
        /// Messages of edit events with IDs 1000 to 1999. It stays null until TraceEditEvent first
        /// needs it, so readers must allow for null.
        /// </summary>
        public static ErrorList ValidationErrors;

        // Row and column offsets of each start anchor inside its cell, indexed by anchor
        private static readonly int[] AnchorRowOffsets = new int[] { -1, -1, 0, 0, 1, 2, 2, 2, 1, 0, 1, -1, 2, 1, 2, -1 };
        /// <summary>
        /// CheckRoute adds each of these offsets and the matching AnchorRowOffsets entry to 3, the
        /// first sub row and column of the middle cell. An offset of 0 to 2 therefore lands inside
        /// the source cell, and a -1 entry puts the start one sub cell outside it. Both arrays have
        /// 16 entries and are indexed by the anchor's integer value.
        /// </summary>
        private static readonly int[] AnchorColOffsets = new int[] { -1, -1, 1, 0, 0, 0, 1, 2, 2, 2, 1, -1, 1, 1, 1, -1 };

        // Row and column of the destination cell, indexed by adjacent cell direction
        private static readonly int[] DestinationRows = new int[] { 1, 0, 0, 1, 2, 2, 2, 1, 0 };
        /// <summary>
        /// Gives the destination as row and column 0 to 2 of the 3 x 3 block of cells around the
        /// source, whose own cell is (1, 1), as in the first entry. CheckRoute compares the final
        /// sub cell divided by 3 against these.
        /// </summary>
        private static readonly int[] DestinationCols = new int[] { 1, 1, 2, 2, 2, 1, 0, 0, 0 };

        //
        // Identification of application folder
        //
        // I have moved these here from PlcIoControl so I could do initialization before any plcio object was constructed.
        // I also did an overzelous rename of GetLocalSettingsPath to PreferencesPath since it is the only allowed path now per vista rules.
        //
        static App()
        {
            // The steps below run in dependency order: limits before MaxDICounts, the localized
            // tables before ReLocalize, AdjacentRoutes before AutoRouteGenerateRoutes, and the
            // preferences folder before the preference files are copied and loaded.
            Config_MaxEasyTracSessions = 1;

            //
            // Folder location
            //
            // This will get us the path to us.  I don't think this will work in managed code
            // because the exe directory is a component of folder client hive name.  I've done
            // this as a temporary measure for TIS35 until I can do it the right way.
            //
            AppPath = System.Windows.Forms.Application.ExecutablePath;
            // This drops the file name and the last separator: "C:\App\fp.exe" gives "C:\App".
            AppPath = AppPath.Substring(0, AppPath.LastIndexOf(Path.DirectorySeparatorChar));

            //
            // Product part numbers, display names and preferences folder setup
            //
            Product = new ProductConfig();
            // Starts with a separator because it is appended directly to the application data
            // folder path when PreferencesPath is built.
            PreferencesFolderRoot = @"\LandaRel Solutions\Brarara";
            UserPreferencesFile = @"UserPreferences.xml";
            DefaultProjectPreferencesFile = @"DefaultProjectPreferences.xml";
            // The extension and the dialog filter are read from localized resources once, here;
            // ReLocalize does not refresh them.
            ProjectFileExtention = UIResources.SaveDialogExtension_Brarara;
            OpenSaveDialogFileFilter = UIResources.SaveFileDialog_Filter_Brarara;

            //
            // Configuration files.
            //
            HardwareConfigurationsFile = AppPath + @"\fpConfigurations.xml";

            //
            // Limits
            //
            Max_Inputs = 256;
            // These readonly limits can only be assigned in this constructor. MaxDICounts below
            // copies their values, so it must come after them.
            Max_Outputs = 256;
            Max_AnalogIns = 16;
            Max_AnalogOuts = 16;
            Max_HSCs = 8;
            Max_Flags = 256;
            Max_SysFlags = 8;
            Max_TmrCntrs = 64;
            Max_Registers = 64;
            Max_Messages = 64;
            Max_FKeys = 32;

            Max_FlowchartNameLength = 30;
            Max_ProjectNameLength = 30;
            // The full Int32 range: -2147483648 to 2147483647.
            Min_IntValue = Int32.MinValue;
            Max_IntValue = Int32.MaxValue;


            //
            // Initialize the SortedList for the DI, setting the max value of each type
            //
            MaxDICounts = new SortedList<DITypes, int>() 
            {
                {DITypes.DIINPUT, Max_Inputs},
                {DITypes.DIOUTPUT, Max_Outputs},
                {DITypes.DIAIN, Max_AnalogIns},
                {DITypes.DIAOUT, Max_AnalogOuts},
                {DITypes.DIHSC, Max_HSCs},
                {DITypes.DIFLAG, Max_Flags},
                {DITypes.DISYSFLAG, Max_SysFlags},
                {DITypes.DITMRCNTR, Max_TmrCntrs},
                {DITypes.DIREGISTER, Max_Registers},
                {DITypes.DIMESSAGE, Max_Messages},
                {DITypes.DIFKEY, Max_FKeys}
            };
            // End, DI

            FirstRow = 0;
            // Fixed at 26 entries. Each is assigned by index from the invariant resources, so the
            // headers do not change with the UI language.
            ColumnNames = new string[26];
            ColumnNames[0] = UIResources_Invariant.Col00_Head;
            ColumnNames[1] = UIResources_Invariant.Col01_Head;
            ColumnNames[2] = UIResources_Invariant.Col02_Head;
            ColumnNames[3] = UIResources_Invariant.Col03_Head;
            ColumnNames[4] = UIResources_Invariant.Col04_Head;
            ColumnNames[5] = UIResources_Invariant.Col05_Head;
            ColumnNames[6] = UIResources_Invariant.Col06_Head;
            ColumnNames[7] = UIResources_Invariant.Col07_Head;
            ColumnNames[8] = UIResources_Invariant.Col08_Head;
            ColumnNames[9] = UIResources_Invariant.Col09_Head;
            ColumnNames[10] = UIResources_Invariant.Col10_Head;
            ColumnNames[11] = UIResources_Invariant.Col11_Head;
            ColumnNames[12] = UIResources_Invariant.Col12_Head;
            ColumnNames[13] = UIResources_Invariant.Col13_Head;
            ColumnNames[14] = UIResources_Invariant.Col14_Head;
            ColumnNames[15] = UIResources_Invariant.Col15_Head;
            ColumnNames[16] = UIResources_Invariant.Col16_Head;
            ColumnNames[17] = UIResources_Invariant.Col17_Head;
            ColumnNames[18] = UIResources_Invariant.Col18_Head;
            ColumnNames[19] = UIResources_Invariant.Col19_Head;
            ColumnNames[20] = UIResources_Invariant.Col20_Head;
            ColumnNames[21] = UIResources_Invariant.Col21_Head;
            ColumnNames[22] = UIResources_Invariant.Col22_Head;
            ColumnNames[23] = UIResources_Invariant.Col23_Head;
            ColumnNames[24] = UIResources_Invariant.Col24_Head;
            ColumnNames[25] = UIResources_Invariant.Col25_Head;
            
            // -----------
            // Initialize the SortedList for Block names
            // -----------
            BlockNames = new SortedList<BlockTypes, string>() 
            {
                {BlockTypes.Begin, UIResources.BlockName_Begin},
                {BlockTypes.Call, UIResources.BlockName_Call},
                {BlockTypes.Comm, UIResources.BlockName_Comm},
                {BlockTypes.Compare, UIResources.BlockName_Compare},
                {BlockTypes.Control, UIResources.BlockName_Control},
                {BlockTypes.Decision, UIResources.BlockName_Decision},
                {BlockTypes.DoLoop, UIResources.BlockName_DoLoop},                
                {BlockTypes.Enable, UIResources.BlockName_Enable},
                {BlockTypes.ExStop, UIResources.BlockName_ExStop},
                {BlockTypes.ExAbort, UIResources.BlockName_ExAbort},
                {BlockTypes.ExAction, UIResources.BlockName_ExAction},
                {BlockTypes.ExStart, UIResources.BlockName_ExStart},
                {BlockTypes.ExRestart, UIResources.BlockName_ExRestart},
                {BlockTypes.ExTest, UIResources.BlockName_ExTest},
                {BlockTypes.Freeze, UIResources.BlockName_Freeze},
                {BlockTypes.Message, UIResources.BlockName_Message},
                {BlockTypes.Motion, UIResources.BlockName_Motion},
                {BlockTypes.Math, UIResources.BlockName_Math},
                {BlockTypes.Move, UIResources.BlockName_Move},
                {BlockTypes.Note, UIResources.BlockName_Note},
                {BlockTypes.PID, UIResources.BlockName_PID},
                {BlockTypes.Return, UIResources.BlockName_Return},
                {BlockTypes.RunPgm, UIResources.BlockName_Run},
                {BlockTypes.SQL, UIResources.BlockName_SQL},
                {BlockTypes.Wait, UIResources.BlockName_Wait},
                {BlockTypes.NoOp, UIResources.BlockName_NoOp},
            };
            // End, Block Names

            // Debugger names for block types
            DbgBlockNames = new SortedList<BlockTypes, string>()
            {
                {BlockTypes.Begin, "Begin Block"},
                {BlockTypes.Call, "Call Block"},
                {BlockTypes.Comm, "Comm. Block"},
                {BlockTypes.Compare, "Compare Block"},
                {BlockTypes.Control, "Control Block"},
                {BlockTypes.Decision, "Decision Block"},
                {BlockTypes.DoLoop, "DoLoop Block"},
                {BlockTypes.EFB, "EFB Block"},
                {BlockTypes.Enable, "Enable Block"},
                {BlockTypes.Freeze, "Freeze Block"},
                {BlockTypes.Message, "Message Block"},
                {BlockTypes.Motion, "Motion Block"},
                {BlockTypes.Math, "Math Block"},
                {BlockTypes.Move, "Move Block"},
                {BlockTypes.Note, "Note Block"},
                {BlockTypes.PID, "PID Block"},
                {BlockTypes.Return, "Return Block"},
                {BlockTypes.RunPgm, "Run Block"},
                {BlockTypes.SQL, "SQL Block"},
                {BlockTypes.Wait, "Wait Block"},
                {BlockTypes.NoOp, "NoOp Block"},
                {BlockTypes.RungEnd, "RungEnd Block"},
                {BlockTypes.ExAction, "ExAction Block"},
                {BlockTypes.ExStart, "ExStart Block"},
                {BlockTypes.ExRestart, "ExRestart Block"},
                {BlockTypes.ExTest, "ExTest Block"},
                {BlockTypes.ExStop, "ExStop Block"},
                {BlockTypes.ExAbort, "ExAbort Block"}
            };
            // End, Block Names

            DITypeList = new List<DITypes>()
            {
                DITypes.DIINPUT,
                DITypes.DIOUTPUT,
                DITypes.DIAIN,
                DITypes.DIAOUT,
                DITypes.DIHSC,
                DITypes.DIFLAG,
                DITypes.DIREGISTER,
                DITypes.DITMRCNTR,
                DITypes.DIFKEY,
                DITypes.DIMESSAGE
            };

            // Debugger names for anchors
            DbgAnchorNames = new SortedList<Anchors, string>()
            {
                {Anchors.None, "none"},
                {Anchors.TopLeft, "TL"},
                {Anchors.TopCenter, "TC"},
                {Anchors.TopRight, "TR"},
                {Anchors.Left, "CL"},
                {Anchors.Center, "CC"},
                {Anchors.Right, "CR"},
                {Anchors.BottomLeft, "BL"},
                {Anchors.BottomCenter, "BC"},
                {Anchors.BottomRight, "BR"},
                {Anchors.BlockTop, "BlkT"},
                {Anchors.BlockBottom, "BlkB"},
                {Anchors.BlockRightSide, "BlkR"},
                {Anchors.BlockRightBottomSide, "BlkRB"},
                {Anchors.BlockLeftSide, "BlkL"},
                {Anchors.NullConnectorAnchor, "Null"}
            };
            // Debug builds stop here if an Anchors value has no debug name.
            // RouteDescriptor.ToString looks names up in this table and would throw
            // KeyNotFoundException for a missing one.
            Debug.Assert(DbgAnchorNames.Count == Enum.GetNames(typeof(Anchors)).Length, "DbgAnchorNames.Count == Enum.GetNames(typeof(Anchors)).Length");

            // -----------
            // Initialize the SortedList for DI Types
            // -----------
            DINameInvariant = new SortedList<DITypes, string> 
            {
                {DITypes.DIINPUT, UIResources_Invariant.DIName_Input},
                {DITypes.DIFLAG, UIResources_Invariant.DIName_Flag},
                {DITypes.DIOUTPUT, UIResources_Invariant.DIName_Output},
                {DITypes.DINUMBER, UIResources_Invariant.DIName_Number},
                {DITypes.DIFKEY, UIResources_Invariant.DIName_FKEY_Nano},
                {DITypes.DITIMERPRESET, UIResources_Invariant.DIName_TimerPreset_Nano},
                {DITypes.DIFIXEDINTEGER, UIResources_Invariant.DIName_ConstantInteger},
                {DITypes.DICURRENTDATE, UIResources_Invariant.DIName_CurrentDate},
                {DITypes.DICURRENTTIME, UIResources_Invariant.DIName_CurrentTime},
                {DITypes.DIKEYBUF, UIResources_Invariant.DIName_KeyboardBuffer_Nano},
                {DITypes.DITIMERDONE, UIResources_Invariant.DIName_TimerDone_Nano},
                {DITypes.DITIMERENABLE, UIResources_Invariant.DIName_TimerEnable_Nano},
                {DITypes.DIAIN, UIResources_Invariant.DIName_AnalogInput},
                {DITypes.DIAOUT, UIResources_Invariant.DIName_AnalogOutput},
                {DITypes.DIHSC, UIResources_Invariant.DIName_HSC},
                {DITypes.DICURRENTDOW, UIResources_Invariant.DIName_CurrentDOW},
                {DITypes.DICURRENTDOM, UIResources_Invariant.DIName_CurrentDOM},
                {DITypes.DICURRENTDOY, UIResources_Invariant.DIName_CurrentDOY},
                {DITypes.DIREGISTER, UIResources_Invariant.DIName_Register},
                {DITypes.DITMRCNTR, UIResources_Invariant.DIName_TimerCounter},
                {DITypes.DICONSTANT, UIResources_Invariant.DIName_Constant},
                {DITypes.DIMESSAGE, UIResources_Invariant.DIName_Message},
                {DITypes.DIMSGIN, UIResources_Invariant.DIName_MessageInput},
                {DITypes.DISYSFLAG, UIResources_Invariant.DIName_SystemFlag},
                {DITypes.DISYSREGISTER, UIResources_Invariant.DIName_SystemRegister},
                // 
                // Help to identify these freaks
                //
                {DITypes.DITCENABLE, UIResources_Invariant.DIName_TimerEnable_Nano},
                {DITypes.DITCDONE, UIResources_Invariant.DIName_TimerDone_Nano},
                {DITypes.DITCPRESET, UIResources_Invariant.DIName_TimerPreset_Nano},
                {DITypes.DITCACCUMLATOR, UIResources_Invariant.DIName_TimerAccum_Nano},
                {DITypes.DIHSCENABLE, UIResources_Invariant.DIName_HSCEnable_Nano},
                {DITypes.DIHSCDONE, UIResources_Invariant.DIName_HSCDone_Nano},
                {DITypes.DIHSCPRESET, UIResources_Invariant.DIName_HSCPreset_Nano},
                {DITypes.DIHSCACCUMLATOR, UIResources_Invariant.DIName_HSCAccum_Nano}
             };
            // End DI Types

            // -----------
            // Initialize the SortedList for DI Subtype names
            // -----------
            SubTypeNameInvariant = new SortedList<DISubTypes, string> 
            {
                {DISubTypes.None, UIResources_Invariant.DISubTypeName_None},
                {DISubTypes.Unconfigured, UIResources_Invariant.DISubType_Unconfigured},
                {DISubTypes.Integer, UIResources_Invariant.DISubTypeName_Integer},
                {DISubTypes.Date, UIResources_Invariant.DISubTypeName_Date},
                {DISubTypes.Time, UIResources_Invariant.DISubTypeName_Time},
                {DISubTypes.DayOfWeek, UIResources_Invariant.DISubTypeName_DayOfWeek},
                {DISubTypes.HrsMinSec, UIResources_Invariant.DISubTypeName_HrsMinSec},
                {DISubTypes.MSec, UIResources_Invariant.DISubTypeName_MSec},
                {DISubTypes.Counter_OLD, UIResources_Invariant.DISubTypeName_Counter},
                {DISubTypes.Deleted, UIResources_Invariant.DISubTypeName_Counter}
            };
            // End, DI Subtypes

            // -----------
            // Initialize the SortedList for DI Prefixes (the Types for drag/drop copy/swap)
            // -----------
            DIPrefixInvariant = new SortedList<DITypes, string> 
            {                
                {DITypes.DIINPUT, UIResources_Invariant.DIPrefix_Input},
                {DITypes.DIFLAG, UIResources_Invariant.DIPrefix_Flag},
                {DITypes.DIOUTPUT, UIResources_Invariant.DIPrefix_Output},
                {DITypes.DIFKEY, UIResources_Invariant.DIPrefix_FKEY_Nano},
                {DITypes.DIAIN, UIResources_Invariant.DIPrefix_AnalogInput},
                {DITypes.DIAOUT, UIResources_Invariant.DIPrefix_AnalogOutput},
                {DITypes.DIHSC, UIResources_Invariant.DIPrefix_HSC},
                {DITypes.DIREGISTER, UIResources_Invariant.DIPrefix_Register},
                {DITypes.DITMRCNTR, UIResources_Invariant.DIPrefix_TimerCounter},
                {DITypes.DIMESSAGE, UIResources_Invariant.DIPrefix_Messages},
                {DITypes.DICURRENTDATE, UIResources_Invariant.DIPrefix_CurrentDate},
                {DITypes.DICURRENTTIME, UIResources_Invariant.DIPrefix_CurrentTime},
                {DITypes.DICURRENTDOW, UIResources_Invariant.DIPrefix_CurrentDOW},
                {DITypes.DICURRENTDOM, UIResources_Invariant.DIPrefix_CurrentDOM},
                {DITypes.DICURRENTDOY, UIResources_Invariant.DIPrefix_CurrentDOY},
                {DITypes.DITCENABLE, UIResources_Invariant.DIPrefix_TC_Enable},
                {DITypes.DITCDONE, UIResources_Invariant.DIPrefix_TC_Done},
                {DITypes.DITCPRESET, UIResources_Invariant.DIPrefix_TC_Preset},
                {DITypes.DITCACCUMLATOR, UIResources_Invariant.DIPrefix_TC_Accumulator},
                {DITypes.DIHSCENABLE, UIResources_Invariant.DIPrefix_HSC_Enable},
                {DITypes.DIHSCDONE, UIResources_Invariant.DIPrefix_HSC_Done},
                {DITypes.DIHSCPRESET, UIResources_Invariant.DIPrefix_HSC_Preset},
                {DITypes.DIHSCACCUMLATOR, UIResources_Invariant.DIPrefix_HSC_Accumulator}
            };
            // End, DI Subtypes
             
            // Localized stuff, all here
            DINameLocalized = new SortedList<DITypes, string>();
            // All four localized tables must exist before ReLocalize runs, because it clears and
            // fills them rather than creating them.
            SubTypeNameLocalized = new SortedList<DISubTypes, string>();
            ModuleNamesLocalized = new SortedList<ModuleTypes, string>();
            DIPrefixLocalized = new SortedList<DITypes, string>();
            // Fills the localized tables for the first time; the same call can be repeated later
            // to refresh them.
            ReLocalize();
            // End Localized stuff

            // Help keyword list for context sensitive help
            HelpKeywords = new SortedList<HelpID, string>()
            {
                { HelpID.Dialog_MathBlock, "310" },
                { HelpID.Dialog_CompareBlock, "10" },
                { HelpID.Dialog_ControlBlock, "20" },
                { HelpID.Dialog_DecisionBlock, "30" },
                { HelpID.Dialog_EnableBlock, "40" },
                { HelpID.Dialog_MessageBlock, "50" },
                { HelpID.Dialog_MoveBlock, "60" },
                { HelpID.Dialog_NoteBlock, "70" },
                { HelpID.Dialog_WaitBlock, "80" },
                { HelpID.Dialog_CompareContact, "11" },
                { HelpID.Dialog_ControlCoil, "21" },
                { HelpID.Dialog_DecisionContact, "31" },
                { HelpID.Dialog_EnableContact, "41" },
                { HelpID.Dialog_MessageCoil, "51" },
                { HelpID.Dialog_MoveCoil, "61" },
                { HelpID.Dialog_ConfigureNano, "90" },
                { HelpID.Dialog_ConfigureBase, "100" },
                { HelpID.Dialog_ConfigureFaults, "110" },
                { HelpID.Dialog_ConfigureENet, "120" },
                { HelpID.Dialog_Configure_AI4SF, "130" },
                { HelpID.Dialog_FlowchartManager, "140" },
                { HelpID.Dialog_StartUp, "150" },
                { HelpID.Dialog_Preferences, "160"},
                { HelpID.Form_MessageEditor, "170" },
                { HelpID.Form_FlowchartEditor, "180" },
                { HelpID.Form_DataItemsEditor, "190" },
                {HelpID.Dialog_ConnectionSettings, "200" },
                { HelpID.Dialog_PreferencesSave, "210" },
                { HelpID.Dialog_Protection, "220" }, 
                { HelpID.Dialog_Merge, "230" }, 
                { HelpID.Dialog_ConfigureRealTimeClock, "240" },
                { HelpID.Dialog_ConfigureSerialPort, "250" },
                { HelpID.Dialog_SetDateTime, "260" },
                {HelpID.Dialog_ConnectionManager, "270" }, 
                {HelpID.Dialog_FlashManager, "280" }, 
                {HelpID.Dialog_OffsetDataItems, "290" }, 
                {HelpID.Dialog_ImportFlowcharts, "300" },
                {HelpID.Form_LadderDiagramEditor, "310"  },
                { HelpID.Dialog_BeginBlock, "320" },
                { HelpID.Dialog_ExActionBlock, "330" },
                { HelpID.Dialog_ExTestBlock, "340" },
                { HelpID.DLG_UPDATE_NI_FW, "280" }     // the firmware-update dialog, same topic as Dialog_FlashManager
            };
            // Debug builds check that every HelpID has a keyword. A duplicate key above would
            // already have thrown ArgumentException from SortedList.Add.
            Debug.Assert(HelpKeywords.Count == Enum.GetNames(typeof(HelpID)).Length, "HelpKeywords.Count == Enum.GetNames(HelpID).Length");

            // Some kinds of ambient constants
            NoDateDate = new DateTime(1900, 1, 1);
            
            //
            // Global defaults. We don't want to save these.
            //
            MonitorMode = false;
            OnLine = false;
            UnhandledExceptionExit = false;

            // So we can show it after crashes
            HelpFile = AppPath + @"\Brarara.chm";

            //
            // Preferences files help is below
            //
            PreferencesPath = Win32API.GetApplicationDataFolder() + App.PreferencesFolderRoot + @"\" +
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() +
            "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();

            // PreferencesPath ends in a major.minor folder taken from the assembly version, so
            // version 4.1.x.y gives a folder named 4.1 and each minor release keeps separate
            // preferences. CreateDirectory also creates any missing parent folders, so one call is
            // enough even on first run.
            if (!Directory.Exists(PreferencesPath))
                Directory.CreateDirectory(PreferencesPath);

            // The defaults are taken from the executable's folder. The substring keeps the
            // trailing separator: "C:\App\fp.exe" gives "C:\App\".
            if (!File.Exists(PreferencesPath + @"\" + UserPreferencesFile))
            {
                // Copies the shipped default only when the user has no file yet, so later edits
                // survive. File.Copy throws if the default is missing next to the executable,
                // which aborts the static constructor.
                string appPath = Application.ExecutablePath;
                appPath = appPath.Substring(0, appPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                File.Copy(appPath + UserPreferencesFile, PreferencesPath + @"\" + UserPreferencesFile);
            }

            // Same copy-if-missing rule, applied to the default project preferences.
            if (!File.Exists(PreferencesPath + @"\" + DefaultProjectPreferencesFile))
            {
                string appPath = Application.ExecutablePath;
                appPath = appPath.Substring(0, appPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                File.Copy(appPath + DefaultProjectPreferencesFile, PreferencesPath + @"\" + DefaultProjectPreferencesFile);
            }

            //
            // To have a .NET application use only the user's own documents and settings folders, even if she is
            // running as an administrator, call the following method prior to any other code which checks'
            // which Windows user is in charge. You should call this method on your application's first thread.
            //

            if (string.IsNullOrEmpty(App.PrefsPathOverride))
            {
                // Machine and UserName are readonly, so every branch must assign both;
                // TraceShutDown puts them into its shutdown messages.
                Machine = string.Empty;
                UserName = string.Empty;
            }
            else
            {
                // get some user info for other logging
                try
                {
                    // Switching the principal policy makes Thread.CurrentPrincipal a
                    // WindowsPrincipal, which the casts on the next line rely on. If anything in
                    // this block throws, the catch leaves both names empty.
                    System.AppDomain.CurrentDomain.SetPrincipalPolicy(
                    System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
                    string un = ((System.Security.Principal.WindowsIdentity)((System.Security.Principal.WindowsPrincipal)Thread.CurrentPrincipal).Identity).Name;
                    if (un.LastIndexOf(@"\") == 0)       // workgroup
                    {
                        Machine = string.Empty;
                        UserName = un;
                    }
                    else
                    {
                        Machine = un.Substring(0, un.LastIndexOf(@"\"));
                        UserName = un.Substring(un.LastIndexOf(@"\") + 1);
                    }
                }
                catch
                {
                    Machine = string.Empty;
                    UserName = string.Empty;
                }
            }


            // All trace switches start off; nothing in the constructor turns them on.
            Switch_AppTrace = false;
            Switch_AutoRouteTrace = false;
            Switch_EditEventsTrace = false;
            Switch_MouseTrace = false;
            Switch_NanoComTrace = false;
            Switch_PaintTrace = false;
            Switch_SimulatorTrace = false;
            Switch_UpdaterTrace = false;

            //
            // separate loggers and trace sources
            //
            AppTrace = new TraceSource("Application_Diagnostics");
            AutoRouteTrace = new TraceSource("AutoRoute_Diagnostics");
            DebugEventsTrace = new TraceSource("DebugEvents_Diagnostics");
            EditEventsTrace = new TraceSource("EditEvents_Diagnostics");
            MouseTrace = new TraceSource("Mouse_Diagnostics");
            NanoComTrace = new TraceSource("NanoCom_Diagnostics");
            PaintTrace = new TraceSource("Painting_Diagnostics");
            SimulatorTrace = new TraceSource("Simulator_Diagnostics");

            // The ...ToAll helpers iterate this list, so a new source must be added here to
            // receive messages sent to all sources.
            TraceSourceList = new List<TraceSource>()
            {
                AppTrace,
                AutoRouteTrace,
                DebugEventsTrace,
                EditEventsTrace,
                MouseTrace,
                NanoComTrace,
                PaintTrace,
                SimulatorTrace
            };

            // The indent starts empty, so UnIndentEditEventsTrace has nothing to remove until
            // IndentEditEventsTrace has been called.
            EditEventsTraceIndent = String.Empty;
            // The count starts at zero here, and no method in this class resets it.
            EditEventsTraceCount = 0;

            //
            // The global preferences object
            //
            Preferences = new PreferencesManager();
            // Loads only the user preferences, from PreferencesPath, which the copy step above has
            // just made sure contains the file.
            Preferences[pt.User].Load(App.PreferencesPath, App.UserPreferencesFile, false);

            //
            // Init routing links.
            //
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when the resource name is not found, and the
            // BinaryReader constructor then throws ArgumentNullException.
            System.IO.Stream myStream = myAssembly.GetManifestResourceStream("AppUtilities.blockrules.bin");

            using (BinaryReader br = new BinaryReader(myStream))
            {
                AppUtilities.App.BlockRules = new List<ulong>();

                // PeekChar returns -1 at the end of the stream, so values are read until the
                // resource is used up. Each ReadUInt64 takes 8 bytes, so a leftover of fewer than
                // 8 bytes would throw EndOfStreamException.
                while (br.PeekChar() >= 0)
                    AppUtilities.App.BlockRules.Add(br.ReadUInt64());

                br.Close();
            }

            //
            // New "smart" routing
            //
            AdjacentCellAutoroutes autoRouteDS = new AdjacentCellAutoroutes();
            // AdjacentRoutes must exist before the call below, which only appends to it.
            AdjacentRoutes = new List<KeyValuePair<RouteDescriptor, RouteList>>();

            // The data set passed in serves only as the reader for the optional route file and is
            // a local here, so it is not kept after construction.
            AutoRouteGenerateRoutes(autoRouteDS);

            //
            // Other, random, stuff
            //
            LastPrinter = String.Empty;

            //
            // We'll use this to generate the list of time zones that can be
            // selected in the app.
            //
            // Time zone name is not localized and returned as a string. Currently
            // only dates and time use .NET's localization methodology of formatting.
            // this timezone string must be max function_nameDescription length for Nano as the whole
            // string is returned in getdiconfigresult for product_timezonestring
            // 
            TimeZoneDataTable = new DataTable();
            // GMT_Diff is an int column holding the offset in whole hours, matching the
            // (GMT+hh:00) prefix of each description.
            TimeZoneDataTable.Columns.Add("GMT_Diff", typeof(int));
            TimeZoneDataTable.Columns.Add("Description", typeof(string));
            TimeZoneDataTable.Rows.Add(new object[] { 0, "(GMT+00:00) Casablanca, Monrovia, Reykjavik" });
            TimeZoneDataTable.Rows.Add(new object[] { 0, "(GMT+00:00) Greenwich Mean Time ; Dublin, Edinburgh, Lisbon, London" });
            TimeZoneDataTable.Rows.Add(new object[] { 1, "(GMT+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna" });
            TimeZoneDataTable.Rows.Add(new object[] { 1, "(GMT+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague" });
            TimeZoneDataTable.Rows.Add(new object[] { 1, "(GMT+01:00) Brussels, Copenhagen, Madrid, Paris" });
            TimeZoneDataTable.Rows.Add(new object[] { 1, "(GMT+01:00) Sarajevo, Skopje, Warsaw, Zagreb" });
            TimeZoneDataTable.Rows.Add(new object[] { 1, "(GMT+01:00) West Central Africa" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Amman" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Athens, Bucharest, Istanbul" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Beirut" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Cairo" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Harare, Pretoria" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Jerusalem" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Minsk" });
            TimeZoneDataTable.Rows.Add(new object[] { 2, "(GMT+02:00) Windhoek" });
        }

        /// <summary>
        /// Setting this property runs the static constructor first if it has not run yet. The
        /// constructor's folder creation, default copying and preference loading therefore always
        /// use the computed folder, and the override only affects later reads of PreferencesPath.
        /// </summary>
        static string prefsPathOverride;
        public static string PrefsPathOverride
        {
            get { return prefsPathOverride; }
            set { prefsPathOverride = value; }
        }
        static string preferencesPath;
        public static string PreferencesPath
        {
            // Any non-null override wins, even an empty string; otherwise the computed per-version
            // folder is returned.
            get { return prefsPathOverride ?? preferencesPath; }
            // Only the static constructor sets the computed folder.
            private set { preferencesPath = value; }
        }

        /// <summary>
        /// Each table is cleared before it is refilled, so the method can be called any number of
        /// times without SortedList.Add throwing on duplicate keys. Between Clear and the last Add,
        /// another thread reading a table can see it empty or partly filled.
        /// </summary>
        public static void ReLocalize()
        {
            DINameLocalized.Clear();
            DINameLocalized.Add(DITypes.DIINPUT, UIResources.DIName_Input);
            DINameLocalized.Add(DITypes.DIFLAG, UIResources.DIName_Flag);
            DINameLocalized.Add(DITypes.DIOUTPUT, UIResources.DIName_Output);
            DINameLocalized.Add(DITypes.DINUMBER, UIResources.DIName_Number);
            DINameLocalized.Add(DITypes.DIFKEY, UIResources.DIName_FKEY_Nano);
            DINameLocalized.Add(DITypes.DITIMERPRESET, UIResources.DIName_TimerPreset_Nano);
            DINameLocalized.Add(DITypes.DIFIXEDINTEGER, UIResources.DIName_ConstantInteger);
            DINameLocalized.Add(DITypes.DICURRENTDATE, UIResources.DIName_CurrentDate);
            DINameLocalized.Add(DITypes.DICURRENTTIME, UIResources.DIName_CurrentTime);
            DINameLocalized.Add(DITypes.DIKEYBUF, UIResources.DIName_KeyboardBuffer_Nano);
            DINameLocalized.Add(DITypes.DITIMERDONE, UIResources.DIName_TimerDone_Nano);
            DINameLocalized.Add(DITypes.DITIMERENABLE, UIResources.DIName_TimerEnable_Nano);
            DINameLocalized.Add(DITypes.DIAIN, UIResources.DIName_AnalogInput);
            DINameLocalized.Add(DITypes.DIAOUT, UIResources.DIName_AnalogOutput);
            DINameLocalized.Add(DITypes.DIHSC, UIResources.DIName_HSC);
            DINameLocalized.Add(DITypes.DICURRENTDOW, UIResources.DIName_CurrentDOW);
            DINameLocalized.Add(DITypes.DICURRENTDOM, UIResources.DIName_CurrentDOM);
            DINameLocalized.Add(DITypes.DICURRENTDOY, UIResources.DIName_CurrentDOY);
            DINameLocalized.Add(DITypes.DIREGISTER, UIResources.DIName_Register);
            DINameLocalized.Add(DITypes.DITMRCNTR, UIResources.DIName_TimerCounter);
            DINameLocalized.Add(DITypes.DICONSTANT, UIResources.DIName_Constant);
            DINameLocalized.Add(DITypes.DIMESSAGE, UIResources.DIName_Message);
            DINameLocalized.Add(DITypes.DIMSGIN, UIResources.DIName_MessageInput);
            DINameLocalized.Add(DITypes.DISYSFLAG, UIResources.DIName_SystemFlag);
            DINameLocalized.Add(DITypes.DISYSREGISTER, UIResources.DIName_SystemRegister);
            DINameLocalized.Add(DITypes.DITCENABLE, UIResources.DIName_TimerEnable_Nano);
            DINameLocalized.Add(DITypes.DITCDONE, UIResources.DIName_TimerDone_Nano);
            DINameLocalized.Add(DITypes.DITCPRESET, UIResources.DIName_TimerPreset_Nano);
            DINameLocalized.Add(DITypes.DITCACCUMLATOR, UIResources.DIName_TimerAccum_Nano);
            DINameLocalized.Add(DITypes.DIHSCENABLE, UIResources.DIName_HSCEnable);
            DINameLocalized.Add(DITypes.DIHSCDONE, UIResources.DIName_HSCDone);
            DINameLocalized.Add(DITypes.DIHSCPRESET, UIResources.DIName_HSCPreset);
            DINameLocalized.Add(DITypes.DIHSCACCUMLATOR, UIResources.DIName_HSCAccum);

            SubTypeNameLocalized.Clear();
            SubTypeNameLocalized.Add(DISubTypes.None, UIResources.DISubTypeName_None);
            SubTypeNameLocalized.Add(DISubTypes.Unconfigured, UIResources.DISubType_Unconfigured);
            SubTypeNameLocalized.Add(DISubTypes.Integer, UIResources.DISubTypeName_Integer);
            SubTypeNameLocalized.Add(DISubTypes.Date, UIResources.DISubTypeName_Date);
            SubTypeNameLocalized.Add(DISubTypes.Time, UIResources.DISubTypeName_Time);
            SubTypeNameLocalized.Add(DISubTypes.DayOfWeek, UIResources.DISubTypeName_DayOfWeek);
            SubTypeNameLocalized.Add(DISubTypes.HrsMinSec, UIResources.DISubTypeName_HrsMinSec);
            SubTypeNameLocalized.Add(DISubTypes.MSec, UIResources.DISubTypeName_MSec);
            SubTypeNameLocalized.Add(DISubTypes.Counter_OLD, UIResources.DISubTypeName_Counter);
            SubTypeNameLocalized.Add(DISubTypes.Deleted, UIResources.DISubTypeName_Counter);

            // Module names exist only in localized form; there is no invariant module table.
            ModuleNamesLocalized.Clear();
            ModuleNamesLocalized.Add(ModuleTypes.Base, UIResources.ModuleName_Base);
            ModuleNamesLocalized.Add(ModuleTypes.IOSlot1, UIResources.ModuleName_IOSlot1);
            ModuleNamesLocalized.Add(ModuleTypes.IOSlot2, UIResources.ModuleName_IOSlot2);
            ModuleNamesLocalized.Add(ModuleTypes.IOSlot3, UIResources.ModuleName_IOSlot3);
            ModuleNamesLocalized.Add(ModuleTypes.BaseSlot1, UIResources.ModuleName_BaseSlot1);
            ModuleNamesLocalized.Add(ModuleTypes.BaseSlot2, UIResources.ModuleName_BaseSlot2);
            ModuleNamesLocalized.Add(ModuleTypes.ComSlot, UIResources.ModuleName_ComSlot);
            ModuleNamesLocalized.Add(ModuleTypes.Display, UIResources.ModuleName_Display);

            DIPrefixLocalized.Clear();
            DIPrefixLocalized.Add(DITypes.DIINPUT, UIResources.DIPrefix_Input);
            DIPrefixLocalized.Add(DITypes.DIFLAG, UIResources.DIPrefix_Flag);
            DIPrefixLocalized.Add(DITypes.DIOUTPUT, UIResources.DIPrefix_Output_Brarara);
            DIPrefixLocalized.Add(DITypes.DIFKEY, UIResources.DIPrefix_FKEY_Nano);
            DIPrefixLocalized.Add(DITypes.DIAIN, UIResources.DIPrefix_AnalogInput);
            DIPrefixLocalized.Add(DITypes.DIAOUT, UIResources.DIPrefix_AnalogOutput);
            DIPrefixLocalized.Add(DITypes.DIHSC, UIResources.DIPrefix_HSC);
            DIPrefixLocalized.Add(DITypes.DIREGISTER, UIResources.DIPrefix_Register);
            DIPrefixLocalized.Add(DITypes.DITMRCNTR, UIResources.DIPrefix_TimerCounter);
            DIPrefixLocalized.Add(DITypes.DIMESSAGE, UIResources.DIPrefix_Messages);
            DIPrefixLocalized.Add(DITypes.DICURRENTDATE, UIResources.DIPrefix_CurrentDate);
            DIPrefixLocalized.Add(DITypes.DICURRENTTIME, UIResources.DIPrefix_CurrentTime);
            DIPrefixLocalized.Add(DITypes.DICURRENTDOW, UIResources.DIPrefix_CurrentDOW);
            DIPrefixLocalized.Add(DITypes.DICURRENTDOM, UIResources.DIPrefix_CurrentDOM);
            DIPrefixLocalized.Add(DITypes.DICURRENTDOY, UIResources.DIPrefix_CurrentDOY);
            DIPrefixLocalized.Add(DITypes.DITCENABLE, UIResources.DIPrefix_TC_Enable);
            DIPrefixLocalized.Add(DITypes.DITCDONE, UIResources.DIPrefix_TC_Done);
            DIPrefixLocalized.Add(DITypes.DITCPRESET, UIResources.DIPrefix_TC_Preset);
            DIPrefixLocalized.Add(DITypes.DITCACCUMLATOR, UIResources.DIPrefix_TC_Accumulator);
            DIPrefixLocalized.Add(DITypes.DIHSCENABLE, UIResources.DIPrefix_HSC_Enable);
            DIPrefixLocalized.Add(DITypes.DIHSCDONE, UIResources.DIPrefix_HSC_Done);
            DIPrefixLocalized.Add(DITypes.DIHSCPRESET, UIResources.DIPrefix_HSC_Preset);
            DIPrefixLocalized.Add(DITypes.DIHSCACCUMLATOR, UIResources.DIPrefix_HSC_Accumulator);
        }

        //
        // Byte extraction methods
        //
        //
        // Least significant byte
        //
        public static byte lsb(ushort value)
        {
            // Masks the low 8 bits: 0x1234 gives 0x34.
            return (byte)(value & 0xFF);
        }

        //
        // Most significant byte
        //
        public static byte msb(ushort value)
        {
            // Shifts the high byte down: 0x1234 gives 0x12.
            return (byte)((value >> 8) & 0xFF);
        }

        //
        // Least significant byte
        //
        public static byte lsb(short value)
        {
            // The short is widened to int with sign extension before the mask, and the mask
            // removes the extended bits: -2 (0xFFFE) gives 0xFE.
            return (byte)(value & 0xFF);
        }

        //
        // Most significant byte
        //
        public static byte msb(short value)
        {
            // The right shift on a signed value copies the sign bit, so the mask is needed to drop
            // those copies: -2 gives 0xFF and 0x1234 gives 0x12.
            return (byte)((value >> 8) & 0xFF);
        }

        //
        // Byte 0 (least significant)
        //
        public static byte byte0(uint value)
        {
            // Bytes are numbered from the least significant: for 0x12345678, byte0 to byte3 give
            // 0x78, 0x56, 0x34 and 0x12.
            return ((byte)(value & 0xFF));
        }

        //
        // Byte 1
        //
        public static byte byte1(uint value)
        {
            return ((byte)((value >> 8) & 0xFF));
        }

        //
        // Byte 2
        //
        public static byte byte2(uint value)
        {
            return ((byte)((value >> 16) & 0xFF));
        }

        //
        // Byte 3 (most significant)
        //
        public static byte byte3(uint value)
        {
            // After a 24-bit shift of a uint only 8 bits remain, so the mask changes nothing here;
            // it just follows the pattern of the other byte methods.
            return ((byte)((value >> 24) & 0xFF));
        }

        //
        // Misc bit manip
        //
        public static bool IsBooleanType(DITypes diType)
        {
            // True only for the five types listed. Every other type returns false, including the
            // timer and HSC sub items and types such as DIHSC and DIMESSAGE.
            return ((diType == DITypes.DIOUTPUT) ||
                (diType == DITypes.DIINPUT) ||
                (diType == DITypes.DIFKEY) ||
                (diType == DITypes.DIFLAG) ||
                (diType == DITypes.DISYSFLAG));
        }

        public static bool IsValueType(DITypes diType)
        { 
            // No type passes both this and IsBooleanType, while some, such as DIHSC and DIMESSAGE,
            // pass neither.
            return ((diType == DITypes.DIREGISTER) ||
                (diType == DITypes.DISYSREGISTER) ||
                (diType == DITypes.DITMRCNTR) ||
                (diType == DITypes.DIAIN) ||
                (diType == DITypes.DIAOUT));
        
        }

        public static bool IsReadOnly(uint attr)
        {
            // Tests the bit with value 4 of the attribute word and ignores all other bits.
            return ((attr & 4) != 0);
        }

        public static bool IsSystemFlag(uint attr)
        {
            // Tests the bit with value 8 and ignores all other bits.
            return ((attr & 8) != 0);
        }

        //
        // point log attribute bit  
        //
        public static bool GetPointToLog(uint attr)
        {
            // The log setting is the bit with value 2; SetPointToLog and ClearPointToLog below
            // change only that bit.
            return ((attr & 2) != 0);
        }

        public static uint SetPointToLog(uint attr)
        {
            // Works on a copy of the argument and returns it, so the caller's value is unchanged
            // until the result is assigned back: 5 gives 7, and 7 stays 7.
            uint retval = attr;
            retval |= 2;
            return retval;
        }

        public static uint ClearPointToLog(uint attr)
        {
            uint retval = attr;
            // 0xfffffffd has every bit set except the one with value 2, so 7 gives 5 and 5 stays
            // 5.
            retval &= 0xfffffffd;
            return retval;
        }

        // Methods for Trace
        public static void TraceShutDown()
        {
            // build 514 for now, special shutdown message for each source
            AppTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            // Flush runs before Close so buffered listener output is written out. Close also
            // closes the source's listeners, so this method belongs at the end of the run. Machine
            // and UserName can be empty, which gives a message such as 'Shutdown  at '.
            AppTrace.Flush();
            AppTrace.Close();
            
            AutoRouteTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            AutoRouteTrace.Flush();
            AutoRouteTrace.Close();

            DebugEventsTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            DebugEventsTrace.Flush();
            DebugEventsTrace.Close();
            
            EditEventsTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            EditEventsTrace.Flush();
            EditEventsTrace.Close();
            
            MouseTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            MouseTrace.Flush();
            MouseTrace.Close();
            
            NanoComTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            NanoComTrace.Flush();
            NanoComTrace.Close();
            
            PaintTrace.TraceEvent(TraceEventType.Information, 1, "Shutdown " + UserName + " at " + Machine);
            PaintTrace.Flush();
            PaintTrace.Close();
        }

        public static void TraceWriteLineToAll(string message)
        {
            // Writes straight to each source's listener named File, bypassing the source's switch
            // and filters, so the text appears even when tracing for that source is off. The name
            // lookup returns null for sources without such a listener, and those are skipped.
            foreach (TraceSource thisTraceSource in TraceSourceList)
            {
                TraceListener thisTraceListener = thisTraceSource.Listeners["File"];

                if (thisTraceListener != null)
                    thisTraceListener.WriteLine(message);
            }
        }

        // A shotgun approach to traceinformation
        public static void TraceInformationToAll(string intoMessage)
        {
            foreach (TraceSource thisTraceSource in TraceSourceList)
            {
                // Unlike TraceWriteLineToAll, this goes through each source's switch and
                // listeners, so only sources whose switch passes Information events record it.
                thisTraceSource.TraceInformation(intoMessage);
            }
        }

        // A shotgun approach to traceevent
        public static void TraceEventToAll(TraceEventType eventType, Int32 eventID, string eventMessage)
        {
            foreach (TraceSource thisTraceSource in TraceSourceList)
            {
                // Each source applies its own switch level to eventType, so one call can be
                // recorded by some sources and dropped by others.
                thisTraceSource.TraceEvent(eventType, eventID, eventMessage);
            }
        }

        // for verify and compile logs 
        public static void IndentEditEventsTrace()
        {
            // Each call adds two spaces to the prefix used by TraceEditEvent; pair it with
            // UnIndentEditEventsTrace to return to the outer level.
            EditEventsTraceIndent += "  ";
        }

        public static void UnIndentEditEventsTrace()
        {
            // Removes one level of two spaces. At zero depth it does nothing, so an extra call
            // cannot take the length below zero.
            if (EditEventsTraceIndent.Length > 0)
                EditEventsTraceIndent = EditEventsTraceIndent.Substring(0, EditEventsTraceIndent.Length - 2);
        }

        public static void TraceEditEvent(TraceEventType type, EditEventID id, string message)
        {
            // The count goes up even when the edit events switch filters the event out.
            EditEventsTraceCount++;
            EditEventsTrace.TraceEvent(type, (int)id, EditEventsTraceIndent + message);

            // IDs 1000 to 1999 inclusive are also collected as validation errors, whether or not
            // the trace switch passes them. An id with value 1005 adds its enum name, a colon and
            // the message, while 999 and 2000 are only traced.
            if ((int)id >= 1000 && (int)id <= 1999)
            {
                // Created lazily; later calls append to the same list.
                if (ValidationErrors == null)
                    ValidationErrors = new ErrorList();

                // The message is stored without the indent prefix that the trace line carries.
                ValidationErrors.Add(string.Format("{0}: {1}", id, message));
            }
        }

        /// <summary>
        /// Takes a list of error strings from verify procedures and converts it to a string that
        /// looks like a bulleted list when displayed in a messagebox.
        /// </summary>
        /// <param name="errorList"></param>
        /// <returns></returns>
        public static string ErrorListToMsgBox(ErrorList errorList)
        {
            // just call the fn with a 0 indent value
            return ErrorListToMsgBox(errorList, 0);
        }

        /// <summary>
        /// Each error goes on its own line, preceded by indent spaces and followed by
        /// Environment.NewLine, so the result ends with a line break. An empty list gives an empty
        /// string, and a zero or negative indent adds no spaces. With indent 2 and errors A and B
        /// the result is '  A', a newline, '  B' and a newline.
        /// </summary>
        public static string ErrorListToMsgBox(ErrorList errorList, int indent)
        {
            StringBuilder retVal = new StringBuilder();
            foreach (string error in errorList)
            {
                for (int i = 0; i < indent; i++)
                    retVal.Append(' ');
                retVal.Append(error);
                retVal.Append(Environment.NewLine);
            }

            return retVal.ToString();
        }

        /// <summary>
        /// RichTextFormat (rename this later) applies formatting to plain text
        /// for msg boxes
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string RichTextFormat(string message)
        {
            // Only the major version number is tested. An OS reporting major version 6 takes the
            // first branch, and every other value, higher or lower, takes the second.
            OperatingSystem OSInfo = Environment.OSVersion;

            // Example: 'A~nB~n~nC~bD' becomes AB, two newlines, C, a newline and '  - D' under
            // major version 6, because ~n~n pairs become ~~ first and single ~n markers are then
            // dropped. In the other branch every ~n is a newline. The pair must be replaced before
            // single ~n, or it would be split. A literal ~~ already in the text also becomes a
            // blank line in the first branch.
            string direction = message; ;

            // Determine if OS is Vista regardless of version
            if (OSInfo.Version.Major == 6)
            {
                // replace ~n~n with two carriage returns
                direction = direction.Replace("~n~n", "~~");
                // replace ~n with ''
                direction = direction.Replace("~n", "");
                // replace ~~ with two carriage returns for Vista
                direction = direction.Replace("~~", "\n\n");
                // replace ~b with bullet
                direction = direction.Replace("~b", "\n  - ");
                // replace ~t with a tab
                direction = direction.Replace("~t", "\n     ");
            }
            else
            {
                // replace ~n with a carriage return
                direction = direction.Replace("~n", "\n");
                // replace ~b with bullet
                direction = direction.Replace("~b", "\n  - ");
                // replace ~t with a tab
                direction = direction.Replace("~t", "\n     ");
            }

            return direction;
        }

        //
        // Adjacent cell routes. They are read from c:\autoroutes.xml when that file
        // exists and can be read, otherwise the built-in table is used.
        //
        public static void AutoRouteGenerateRoutes(AdjacentCellAutoroutes autoRouteDS)
        {
            // Set only after every row of the file has been added. A failure part way through
            // leaves it false, so the built-in routes are appended after whatever rows were
            // already added.
            bool loadedFromFile = false;

            // File.Exists returns false rather than throwing when the path cannot be checked, so
            // that case also falls back to the built-in table.
            if (File.Exists(@"c:\autoroutes.xml"))
            {
                try
                {
                    // ReadXml fills the typed data set's RouteDescriptor table; any exception from
                    // reading or converting is swallowed by the empty catch below.
                    autoRouteDS.ReadXml(@"c:\autoroutes.xml");

                    foreach (AdjacentCellAutoroutes.RouteDescriptorRow row in autoRouteDS.RouteDescriptor.Rows)
                    {
                        // The file stores anchors and direction as numbers, which are cast
                        // straight to the enums without range checks. Unlike AddRoute, the end
                        // anchor comes from the file.
                        RouteDescriptor descriptor = new RouteDescriptor(row.RouteCode, (Anchors)row.StartAnchor, (Anchors)row.EndAnchor,
                            (AdjacentCellDirections)row.DestCellDirection, row.RoutePriority);
                        // DirectionList is parsed with ParseRoute, so an empty path gives an empty
                        // route.
                        AdjacentRoutes.Add(new KeyValuePair<RouteDescriptor, RouteList>(descriptor, ParseRoute(row.DirectionList)));
                    }

                    loadedFromFile = true;
                }
                catch (Exception)
                {
                }
            }

            if (loadedFromFile)
                return;

            // Each helper appends its group: in-cell routes first, then one group per neighbouring
            // direction. The built-in entries keep this order in AdjacentRoutes.
            AutoRouteInCellRoutes();
            AutoRouteNorthWestRoutes();
            AutoRouteNorthRoutes();
            AutoRouteNorthEastRoutes();
            AutoRouteEastRoutes();
            AutoRouteSouthEastRoutes();
            AutoRouteSouthRoutes();
            AutoRouteSouthWestRoutes();
            AutoRouteWestRoutes();
        }

        // Converts a string of U, D, L and R steps into a route; other characters are skipped
        private static RouteList ParseRoute(string path)
        {
            // Example: 'RUD' gives Right, Up, Down, and 'R-D' gives Right, Down because the dash
            // is skipped. Matching is case-sensitive, so lowercase letters are skipped too.
            RouteList route = new RouteList();

            // A null path returns an empty route rather than throwing.
            if (path == null)
                return route;

            foreach (char step in path)
            {
                switch (step)
                {
                    case 'U':
                        route.Add(Directions.Up);
                        break;
                    case 'D':
                        route.Add(Directions.Down);
                        break;
                    case 'L':
                        route.Add(Directions.Left);
                        break;
                    case 'R':
                        route.Add(Directions.Right);
                        break;
                }
            }

            return route;
        }

        // All built-in routes end at the top of the destination block
        private static void AddRoute(uint routeCode, Anchors startAnchor, AdjacentCellDirections destination, uint priority, string path)
        {
            // Every built-in entry ends at BlockTop, which CheckRoute requires to finish with a
            // Down step. In the helpers below, the hundreds digit of the route code groups routes
            // by destination.
            AdjacentRoutes.Add(new KeyValuePair<RouteDescriptor, RouteList>(
                new RouteDescriptor(routeCode, startAnchor, Anchors.BlockTop, destination, priority), ParseRoute(path)));
        }

        private static void AutoRouteInCellRoutes()
        {
            // Routes with destination None stay inside the source cell. Example: route 10 starts
            // at TopCenter and steps Down once.
            AddRoute(1, Anchors.TopLeft, AdjacentCellDirections.None, 0, "RD");
            AddRoute(10, Anchors.TopCenter, AdjacentCellDirections.None, 0, "D");
            AddRoute(20, Anchors.TopRight, AdjacentCellDirections.None, 0, "LD");
            AddRoute(30, Anchors.Right, AdjacentCellDirections.None, 0, "ULD");
            AddRoute(40, Anchors.BottomRight, AdjacentCellDirections.None, 0, "UULD");
            AddRoute(50, Anchors.BottomCenter, AdjacentCellDirections.None, 0, "RUULD");
            // Two candidates share this start anchor and destination; their priorities, 0 and 1,
            // order them when their descriptors compare equal.
            AddRoute(51, Anchors.BottomCenter, AdjacentCellDirections.None, 1, "LUURD");
            AddRoute(60, Anchors.BottomLeft, AdjacentCellDirections.None, 0, "UURD");
            AddRoute(70, Anchors.Left, AdjacentCellDirections.None, 0, "URD");
            AddRoute(80, Anchors.BlockRightBottomSide, AdjacentCellDirections.None, 0, "RUULD");
        }

        private static void AutoRouteNorthWestRoutes()
        {
            // Routes into the north-west cell. Among routes with the same start, lower priority
            // values sort first under RouteDescriptor.CompareTo, whatever the order of the calls
            // here.
            AddRoute(100, Anchors.BottomCenter, AdjacentCellDirections.NorthWest, 0, "RUUUUULLLLD");
            AddRoute(101, Anchors.BottomCenter, AdjacentCellDirections.NorthWest, 2, "LUUUUULLD");
            AddRoute(102, Anchors.BottomCenter, AdjacentCellDirections.NorthWest, 3, "LLUUUUULD");
            AddRoute(103, Anchors.BottomCenter, AdjacentCellDirections.NorthWest, 5, "LUULUUULD");
            AddRoute(104, Anchors.BottomCenter, AdjacentCellDirections.NorthWest, 4, "LUULLLUUURD");
            AddRoute(105, Anchors.BottomCenter, AdjacentCellDirections.NorthWest, 1, "LLUULLUUURD");
            AddRoute(110, Anchors.Right, AdjacentCellDirections.NorthWest, 0, "UUUULLLLD");
            AddRoute(111, Anchors.Right, AdjacentCellDirections.NorthWest, 1, "ULLUUULLD");
            AddRoute(112, Anchors.Right, AdjacentCellDirections.NorthWest, 2, "ULLLUUULD");
            AddRoute(115, Anchors.BlockRightSide, AdjacentCellDirections.NorthWest, 0, "RUUUULLLLD");
            AddRoute(116, Anchors.BlockRightSide, AdjacentCellDirections.NorthWest, 1, "RULLUUULLD");
            AddRoute(117, Anchors.BlockRightSide, AdjacentCellDirections.NorthWest, 2, "RULLLUUULD");
            AddRoute(120, Anchors.TopLeft, AdjacentCellDirections.NorthWest, 0, "UUULLD");
            AddRoute(121, Anchors.TopLeft, AdjacentCellDirections.NorthWest, 1, "LUUULD");
            AddRoute(130, Anchors.TopCenter, AdjacentCellDirections.NorthWest, 0, "LUUULLD");
            AddRoute(131, Anchors.TopCenter, AdjacentCellDirections.NorthWest, 1, "LLUUULD");
            AddRoute(140, Anchors.TopRight, AdjacentCellDirections.NorthWest, 0, "LLLUUULD");
            AddRoute(141, Anchors.TopRight, AdjacentCellDirections.NorthWest, 1, "ULLUULLD");
            AddRoute(150, Anchors.BottomRight, AdjacentCellDirections.NorthWest, 0, "UUUUULLLLD");
            AddRoute(151, Anchors.BottomRight, AdjacentCellDirections.NorthWest, 1, "LLUUUUULLD");
            AddRoute(152, Anchors.BottomRight, AdjacentCellDirections.NorthWest, 2, "LLLUUUUULD");
            AddRoute(160, Anchors.BottomLeft, AdjacentCellDirections.NorthWest, 0, "UUUUULLD");
            AddRoute(161, Anchors.BottomLeft, AdjacentCellDirections.NorthWest, 1, "LUUUUULD");
            AddRoute(170, Anchors.Left, AdjacentCellDirections.NorthWest, 0, "UUUULLD");
            AddRoute(171, Anchors.Left, AdjacentCellDirections.NorthWest, 1, "LUUUULD");
            AddRoute(180, Anchors.Center, AdjacentCellDirections.NorthWest, 0, "LUUUULLD");
            AddRoute(181, Anchors.Center, AdjacentCellDirections.NorthWest, 1, "LLUUUULD");
        }

        private static void AutoRouteNorthRoutes()
        {
            // Routes into the cell above; priorities 0 to 3 order the alternatives for each start
            // anchor.
            AddRoute(200, Anchors.BottomCenter, AdjacentCellDirections.North, 0, "RUUUUULD");
            AddRoute(201, Anchors.BottomCenter, AdjacentCellDirections.North, 1, "LUUUUURD");
            AddRoute(202, Anchors.BottomCenter, AdjacentCellDirections.North, 2, "LLUUUUURRD");
            AddRoute(203, Anchors.BottomCenter, AdjacentCellDirections.North, 3, "RRUUUUULLD");
            AddRoute(210, Anchors.Right, AdjacentCellDirections.North, 0, "UUUULD");
            AddRoute(211, Anchors.Right, AdjacentCellDirections.North, 1, "RUUUULLD");
            AddRoute(212, Anchors.Right, AdjacentCellDirections.North, 2, "ULLUUURD");
            AddRoute(213, Anchors.Right, AdjacentCellDirections.North, 3, "UULLUURD");
            AddRoute(215, Anchors.BlockRightSide, AdjacentCellDirections.North, 0, "RUUUULD");
            AddRoute(216, Anchors.BlockRightSide, AdjacentCellDirections.North, 1, "RRUUUULLD");
            AddRoute(217, Anchors.BlockRightSide, AdjacentCellDirections.North, 2, "RULLUUURD");
            AddRoute(218, Anchors.BlockRightSide, AdjacentCellDirections.North, 3, "RUULLUURD");
            AddRoute(220, Anchors.TopLeft, AdjacentCellDirections.North, 0, "UUURD");
            AddRoute(221, Anchors.TopLeft, AdjacentCellDirections.North, 1, "LUUURRD");
            AddRoute(230, Anchors.TopCenter, AdjacentCellDirections.North, 0, "RUUULD");
            AddRoute(231, Anchors.TopCenter, AdjacentCellDirections.North, 1, "RRUUULLD");
            AddRoute(240, Anchors.TopRight, AdjacentCellDirections.North, 0, "UUULD");
            AddRoute(241, Anchors.TopRight, AdjacentCellDirections.North, 1, "RUUULLD");
            AddRoute(250, Anchors.BottomRight, AdjacentCellDirections.North, 0, "UUUUULD");
            AddRoute(251, Anchors.BottomRight, AdjacentCellDirections.North, 1, "RUUUUULLD");
            AddRoute(260, Anchors.BottomLeft, AdjacentCellDirections.North, 0, "UUUUURD");
            AddRoute(261, Anchors.BottomLeft, AdjacentCellDirections.North, 1, "LUUUUURRD");
            AddRoute(262, Anchors.BottomLeft, AdjacentCellDirections.North, 2, "UUUUURD");
            AddRoute(270, Anchors.Left, AdjacentCellDirections.North, 0, "UUUURD");
            AddRoute(271, Anchors.Left, AdjacentCellDirections.North, 1, "LUUUURRD");
            AddRoute(280, Anchors.Center, AdjacentCellDirections.North, 0, "LUUUURD");
            AddRoute(281, Anchors.Center, AdjacentCellDirections.North, 1, "LLUUUURRD");
            AddRoute(282, Anchors.Center, AdjacentCellDirections.North, 1, "RUUUULD");
        }

        private static void AutoRouteNorthEastRoutes()
        {
            // Routes into the north-east cell. The longest, 302, has eleven steps and turns back
            // left just before the final Down.
            AddRoute(300, Anchors.BottomCenter, AdjacentCellDirections.NorthEast, 0, "RRUUUUURD");
            AddRoute(301, Anchors.BottomCenter, AdjacentCellDirections.NorthEast, 1, "RUUUUURRD");
            AddRoute(302, Anchors.BottomCenter, AdjacentCellDirections.NorthEast, 2, "RUUURRRUULD");
            AddRoute(310, Anchors.Right, AdjacentCellDirections.NorthEast, 0, "RUUUURD");
            AddRoute(311, Anchors.Right, AdjacentCellDirections.NorthEast, 1, "UUUURRD");
            AddRoute(312, Anchors.Right, AdjacentCellDirections.NorthEast, 2, "URRRUUULD");
            AddRoute(313, Anchors.Right, AdjacentCellDirections.NorthEast, 3, "UURRRUULD");
            AddRoute(315, Anchors.BlockRightSide, AdjacentCellDirections.NorthEast, 0, "RRUUUURD");
            AddRoute(316, Anchors.BlockRightSide, AdjacentCellDirections.NorthEast, 1, "RUUUURRD");
            AddRoute(317, Anchors.BlockRightSide, AdjacentCellDirections.NorthEast, 2, "RURRRUUULD");
            AddRoute(318, Anchors.BlockRightSide, AdjacentCellDirections.NorthEast, 3, "RUURRRUULD");
            AddRoute(320, Anchors.TopLeft, AdjacentCellDirections.NorthEast, 0, "RRUUURRD");
            AddRoute(321, Anchors.TopLeft, AdjacentCellDirections.NorthEast, 1, "RRRUUURD");
            AddRoute(330, Anchors.TopCenter, AdjacentCellDirections.NorthEast, 0, "RUUURRD");
            AddRoute(331, Anchors.TopCenter, AdjacentCellDirections.NorthEast, 1, "RRUUURD");
            AddRoute(340, Anchors.TopRight, AdjacentCellDirections.NorthEast, 0, "UUURRD");
            AddRoute(341, Anchors.TopRight, AdjacentCellDirections.NorthEast, 1, "RUUURD");
            AddRoute(350, Anchors.BottomRight, AdjacentCellDirections.NorthEast, 0, "UUUUURRD");
            AddRoute(351, Anchors.BottomRight, AdjacentCellDirections.NorthEast, 1, "RUUUUURD");
            AddRoute(360, Anchors.BottomLeft, AdjacentCellDirections.NorthEast, 0, "RRUUUUURRD");
            AddRoute(361, Anchors.BottomLeft, AdjacentCellDirections.NorthEast, 1, "UURRRUUURD");
            AddRoute(370, Anchors.Left, AdjacentCellDirections.NorthEast, 0, "RRRUUUURD");
            AddRoute(371, Anchors.Left, AdjacentCellDirections.NorthEast, 1, "RRUUUURRD");
            AddRoute(372, Anchors.Left, AdjacentCellDirections.NorthEast, 2, "UUUURRRRD");
            AddRoute(373, Anchors.Left, AdjacentCellDirections.NorthEast, 3, "URRRUUURD");
            AddRoute(374, Anchors.Left, AdjacentCellDirections.NorthEast, 4, "UURRUURRD");
            AddRoute(380, Anchors.Center, AdjacentCellDirections.NorthEast, 0, "RUUUURRD");
            AddRoute(381, Anchors.Center, AdjacentCellDirections.NorthEast, 1, "RRUUUURD");
        }

        private static void AutoRouteEastRoutes()
        {
            // Routes into the cell to the right. Some, such as 411, rise before crossing and end
            // with two Down steps.
            AddRoute(400, Anchors.BottomCenter, AdjacentCellDirections.East, 0, "RRUURD");
            AddRoute(401, Anchors.BottomCenter, AdjacentCellDirections.East, 1, "RUURRD");
            AddRoute(402, Anchors.BottomCenter, AdjacentCellDirections.East, 2, "LUURRRRD");
            AddRoute(403, Anchors.BottomCenter, AdjacentCellDirections.East, 3, "RUUURRDD");
            AddRoute(410, Anchors.Right, AdjacentCellDirections.East, 0, "URRD");
            AddRoute(411, Anchors.Right, AdjacentCellDirections.East, 1, "UURRDD");
            AddRoute(412, Anchors.Right, AdjacentCellDirections.East, 2, "DRRRUULD");
            AddRoute(413, Anchors.Right, AdjacentCellDirections.East, 3, "DDRRRUUULD");
            AddRoute(416, Anchors.BlockRightSide, AdjacentCellDirections.East, 0, "RURRD");
            AddRoute(417, Anchors.BlockRightSide, AdjacentCellDirections.East, 1, "RUURRDD");
            AddRoute(418, Anchors.BlockRightSide, AdjacentCellDirections.East, 2, "RDRRRUULD");
            AddRoute(419, Anchors.BlockRightSide, AdjacentCellDirections.East, 3, "RDDRRRUUULD");
            AddRoute(420, Anchors.TopLeft, AdjacentCellDirections.East, 0, "RRRRD");
            AddRoute(421, Anchors.TopLeft, AdjacentCellDirections.East, 1, "URRRRDD");
            AddRoute(430, Anchors.TopCenter, AdjacentCellDirections.East, 0, "RRRD");
            AddRoute(431, Anchors.TopCenter, AdjacentCellDirections.East, 1, "URRRDD");
            AddRoute(440, Anchors.TopRight, AdjacentCellDirections.East, 0, "RRD");
            AddRoute(441, Anchors.TopRight, AdjacentCellDirections.East, 1, "URRDD");
            AddRoute(450, Anchors.BottomRight, AdjacentCellDirections.East, 0, "UURRD");
            AddRoute(451, Anchors.BottomRight, AdjacentCellDirections.East, 1, "RUURD");
            AddRoute(460, Anchors.BottomLeft, AdjacentCellDirections.East, 0, "RRUURRD");
            AddRoute(461, Anchors.BottomLeft, AdjacentCellDirections.East, 1, "RRRUURD");
            AddRoute(462, Anchors.BottomLeft, AdjacentCellDirections.East, 2, "UURRRRD");
            AddRoute(470, Anchors.Left, AdjacentCellDirections.East, 0, "RRRURD");
            AddRoute(471, Anchors.Left, AdjacentCellDirections.East, 1, "URRRRD");
            AddRoute(472, Anchors.Left, AdjacentCellDirections.East, 2, "DRRRUURD");
            AddRoute(480, Anchors.Center, AdjacentCellDirections.East, 0, "RRURD");
            AddRoute(481, Anchors.Center, AdjacentCellDirections.East, 1, "RURRD");
        }

        private static void AutoRouteSouthEastRoutes()
        {
            // Routes into the south-east cell; the shortest, 550 and 551 from BottomRight, have
            // four steps.
            AddRoute(500, Anchors.BottomCenter, AdjacentCellDirections.SouthEast, 0, "RRRDD");
            AddRoute(501, Anchors.BottomCenter, AdjacentCellDirections.SouthEast, 1, "DRRRD");
            AddRoute(510, Anchors.Right, AdjacentCellDirections.SouthEast, 0, "RRDDD");
            AddRoute(511, Anchors.Right, AdjacentCellDirections.SouthEast, 1, "DDRRD");
            AddRoute(512, Anchors.Right, AdjacentCellDirections.SouthEast, 2, "RDDRD");
            AddRoute(515, Anchors.BlockRightSide, AdjacentCellDirections.SouthEast, 0, "RRRDDD");
            AddRoute(516, Anchors.BlockRightSide, AdjacentCellDirections.SouthEast, 1, "RDDRRD");
            AddRoute(517, Anchors.BlockRightSide, AdjacentCellDirections.SouthEast, 2, "RRDDRD");
            AddRoute(520, Anchors.TopLeft, AdjacentCellDirections.SouthEast, 0, "RRDDDRRD");
            AddRoute(521, Anchors.TopLeft, AdjacentCellDirections.SouthEast, 1, "RRRDDDRD");
            AddRoute(530, Anchors.TopCenter, AdjacentCellDirections.SouthEast, 0, "RDDDRRD");
            AddRoute(531, Anchors.TopCenter, AdjacentCellDirections.SouthEast, 1, "RRDDDRD");
            AddRoute(532, Anchors.TopCenter, AdjacentCellDirections.SouthEast, 2, "LDDRRRRDD");
            AddRoute(533, Anchors.TopCenter, AdjacentCellDirections.SouthEast, 3, "LDDDRRRRD");
            AddRoute(540, Anchors.TopRight, AdjacentCellDirections.SouthEast, 0, "DDDRRD");
            AddRoute(541, Anchors.TopRight, AdjacentCellDirections.SouthEast, 1, "RDDDRD");
            AddRoute(550, Anchors.BottomRight, AdjacentCellDirections.SouthEast, 0, "DRRD");
            AddRoute(551, Anchors.BottomRight, AdjacentCellDirections.SouthEast, 1, "RDRD");
            AddRoute(560, Anchors.BottomLeft, AdjacentCellDirections.SouthEast, 0, "RRRRDD");
            AddRoute(561, Anchors.BottomLeft, AdjacentCellDirections.SouthEast, 1, "DRRRRD");
            AddRoute(570, Anchors.Left, AdjacentCellDirections.SouthEast, 0, "RRRRDDD");
            AddRoute(571, Anchors.Left, AdjacentCellDirections.SouthEast, 1, "DRRRRDD");
            AddRoute(580, Anchors.Center, AdjacentCellDirections.SouthEast, 0, "RRRDDD");
            AddRoute(581, Anchors.Center, AdjacentCellDirections.SouthEast, 1, "DRRRDD");
        }

        private static void AutoRouteSouthRoutes()
        {
            // Routes into the cell below. Route 600 has exactly two steps, which
            // AdjacentCellRoute.CompareTo sorts ahead of longer candidates whatever their
            // priority.
            AddRoute(600, Anchors.BottomCenter, AdjacentCellDirections.South, 0, "DD");
            AddRoute(601, Anchors.BottomCenter, AdjacentCellDirections.South, 1, "RDLD");
            AddRoute(602, Anchors.BottomCenter, AdjacentCellDirections.South, 2, "LDRD");
            AddRoute(610, Anchors.Right, AdjacentCellDirections.South, 0, "DDLD");
            AddRoute(611, Anchors.Right, AdjacentCellDirections.South, 1, "DLDD");
            AddRoute(612, Anchors.Right, AdjacentCellDirections.South, 2, "RDDLLD");
            AddRoute(613, Anchors.Right, AdjacentCellDirections.South, 3, "ULLDDDRD");
            AddRoute(615, Anchors.BlockRightSide, AdjacentCellDirections.South, 0, "RDDLD");
            AddRoute(616, Anchors.BlockRightSide, AdjacentCellDirections.South, 1, "RDLDD");
            AddRoute(617, Anchors.BlockRightSide, AdjacentCellDirections.South, 2, "RRDDLLD");
            AddRoute(618, Anchors.BlockRightSide, AdjacentCellDirections.South, 3, "RULLDDDRD");
            AddRoute(620, Anchors.TopLeft, AdjacentCellDirections.South, 0, "DDRDD");
            AddRoute(621, Anchors.TopLeft, AdjacentCellDirections.South, 1, "RDDDD");
            AddRoute(630, Anchors.TopCenter, AdjacentCellDirections.South, 0, "DDDD");
            AddRoute(631, Anchors.TopCenter, AdjacentCellDirections.South, 1, "RDDDLD");
            AddRoute(632, Anchors.TopCenter, AdjacentCellDirections.South, 2, "LDDDRD");
            AddRoute(640, Anchors.TopRight, AdjacentCellDirections.South, 0, "DDDLD");
            AddRoute(641, Anchors.TopRight, AdjacentCellDirections.South, 1, "LDDDD");
            AddRoute(642, Anchors.TopRight, AdjacentCellDirections.South, 2, "LLDDDRD");
            AddRoute(650, Anchors.BottomRight, AdjacentCellDirections.South, 0, "LDD");
            AddRoute(651, Anchors.BottomRight, AdjacentCellDirections.South, 1, "DLD");
            AddRoute(660, Anchors.BottomLeft, AdjacentCellDirections.South, 0, "RDD");
            AddRoute(661, Anchors.BottomLeft, AdjacentCellDirections.South, 1, "DRD");
            AddRoute(670, Anchors.Left, AdjacentCellDirections.South, 0, "RDDD");
            AddRoute(671, Anchors.Left, AdjacentCellDirections.South, 1, "DRDD");
            AddRoute(672, Anchors.Left, AdjacentCellDirections.South, 2, "DDRD");
            AddRoute(680, Anchors.Center, AdjacentCellDirections.South, 0, "RDDLD");
        }

        private static void AutoRouteSouthWestRoutes()
        {
            // Routes into the south-west cell; the shortest, 760 and 761 from BottomLeft, have
            // four steps.
            AddRoute(700, Anchors.BottomCenter, AdjacentCellDirections.SouthWest, 0, "LLLDD");
            AddRoute(701, Anchors.BottomCenter, AdjacentCellDirections.SouthWest, 1, "DLLLD");
            AddRoute(702, Anchors.BottomCenter, AdjacentCellDirections.SouthWest, 2, "LDLLD");
            AddRoute(703, Anchors.BottomCenter, AdjacentCellDirections.SouthWest, 3, "LLDLD");
            AddRoute(710, Anchors.Right, AdjacentCellDirections.SouthWest, 0, "DDLLLLD");
            AddRoute(711, Anchors.Right, AdjacentCellDirections.SouthWest, 1, "DLLLLDD");
            AddRoute(712, Anchors.Right, AdjacentCellDirections.SouthWest, 2, "ULLLLLDDDRD");
            AddRoute(715, Anchors.BlockRightSide, AdjacentCellDirections.SouthWest, 0, "RDDLLLLD");
            AddRoute(716, Anchors.BlockRightSide, AdjacentCellDirections.SouthWest, 1, "RDLLLLDD");
            AddRoute(717, Anchors.BlockRightSide, AdjacentCellDirections.SouthWest, 2, "RULLLLLDDDRD");
            AddRoute(720, Anchors.TopLeft, AdjacentCellDirections.SouthWest, 0, "DDDLLD");
            AddRoute(721, Anchors.TopLeft, AdjacentCellDirections.SouthWest, 1, "LDDDLD");
            AddRoute(730, Anchors.TopCenter, AdjacentCellDirections.SouthWest, 0, "LDDDLLD");
            AddRoute(731, Anchors.TopCenter, AdjacentCellDirections.SouthWest, 1, "LLDDDLD");
            AddRoute(740, Anchors.TopRight, AdjacentCellDirections.SouthWest, 0, "DDDLLLLD");
            AddRoute(741, Anchors.TopRight, AdjacentCellDirections.SouthWest, 1, "LDDLLLDD");
            AddRoute(742, Anchors.TopRight, AdjacentCellDirections.SouthWest, 2, "LLLLDDDD");
            AddRoute(750, Anchors.BottomRight, AdjacentCellDirections.SouthWest, 0, "LLLLDD");
            AddRoute(751, Anchors.BottomRight, AdjacentCellDirections.SouthWest, 1, "DLLLLD");
            AddRoute(760, Anchors.BottomLeft, AdjacentCellDirections.SouthWest, 0, "LLDD");
            AddRoute(761, Anchors.BottomLeft, AdjacentCellDirections.SouthWest, 1, "DLLD");
            AddRoute(770, Anchors.Left, AdjacentCellDirections.SouthWest, 0, "LLDDD");
            AddRoute(771, Anchors.Left, AdjacentCellDirections.SouthWest, 1, "DDLLD");
            AddRoute(780, Anchors.Center, AdjacentCellDirections.SouthWest, 0, "LLLDDD");
            AddRoute(781, Anchors.Center, AdjacentCellDirections.SouthWest, 1, "DLLLDD");
        }

        private static void AutoRouteWestRoutes()
        {
            // Routes into the cell to the left. Route 820 from TopLeft needs only two Left steps
            // and a Down, three steps in all.
            AddRoute(800, Anchors.BottomCenter, AdjacentCellDirections.West, 0, "RUULLLLD");
            AddRoute(801, Anchors.BottomCenter, AdjacentCellDirections.West, 1, "LUULLD");
            AddRoute(802, Anchors.BottomCenter, AdjacentCellDirections.West, 2, "LLUULD");
            AddRoute(810, Anchors.Right, AdjacentCellDirections.West, 0, "ULLLLD");
            AddRoute(811, Anchors.Right, AdjacentCellDirections.West, 1, "UULLLLDD");
            AddRoute(815, Anchors.BlockRightSide, AdjacentCellDirections.West, 0, "RULLLLD");
            AddRoute(816, Anchors.BlockRightSide, AdjacentCellDirections.West, 1, "RUULLLLDD");
            AddRoute(820, Anchors.TopLeft, AdjacentCellDirections.West, 0, "LLD");
            AddRoute(821, Anchors.TopLeft, AdjacentCellDirections.West, 1, "ULLDD");
            AddRoute(830, Anchors.TopCenter, AdjacentCellDirections.West, 0, "LLLD");
            AddRoute(831, Anchors.TopCenter, AdjacentCellDirections.West, 1, "ULLLDD");
            AddRoute(840, Anchors.TopRight, AdjacentCellDirections.West, 0, "LLLLD");
            AddRoute(841, Anchors.TopRight, AdjacentCellDirections.West, 1, "ULLLLDD");
            AddRoute(850, Anchors.BottomRight, AdjacentCellDirections.West, 0, "UULLLLD");
            AddRoute(851, Anchors.BottomRight, AdjacentCellDirections.West, 1, "LUULLLD");
            AddRoute(852, Anchors.BottomRight, AdjacentCellDirections.West, 2, "LLUULLD");
            AddRoute(853, Anchors.BottomRight, AdjacentCellDirections.West, 3, "LLLUULD");
            AddRoute(860, Anchors.BottomLeft, AdjacentCellDirections.West, 0, "UULLD");
            AddRoute(861, Anchors.BottomLeft, AdjacentCellDirections.West, 1, "LUULD");
            AddRoute(870, Anchors.Left, AdjacentCellDirections.West, 0, "ULLD");
            AddRoute(871, Anchors.Left, AdjacentCellDirections.West, 1, "LULD");
            AddRoute(880, Anchors.Center, AdjacentCellDirections.West, 0, "LLULD");
            AddRoute(881, Anchors.Center, AdjacentCellDirections.West, 1, "LULLD");
        }

        // Writes the current route table to c:\autoroutes.xml
        public static void DumpRoutes()
        {
            // One builder collects the path letters and is reused for each route, reset by setting
            // Length to 0.
            StringBuilder path = new StringBuilder(256);
            AdjacentCellAutoroutes routesDS = new AdjacentCellAutoroutes();

            foreach (KeyValuePair<RouteDescriptor, RouteList> route in AdjacentRoutes)
            {
                path.Length = 0;
                AdjacentCellAutoroutes.RouteDescriptorRow row = routesDS.RouteDescriptor.NewRouteDescriptorRow();
                // Descriptor fields are narrowed to the column types: anchors and direction to
                // short, code and priority to ushort. A code or priority above 65535 would be
                // truncated.
                row.DestCellDirection = (short)route.Key.DestinationDirection;
                row.RouteCode = (ushort)route.Key.RouteCode;
                row.RoutePriority = (ushort)route.Key.RoutePriority;
                row.StartAnchor = (short)route.Key.StartAnchor;
                row.EndAnchor = (short)route.Key.EndAnchor;

                // Writes the first letter of each direction's enum name. For Up, Down, Left and
                // Right these are the U, D, L and R that ParseRoute reads back, so a dumped file
                // can be loaded by AutoRouteGenerateRoutes.
                foreach (Directions direction in route.Value)
                    path.Append(direction.ToString().Substring(0, 1));

                row.DirectionList = path.ToString();
                routesDS.RouteDescriptor.Rows.Add(row);
            }

            // WriteXml overwrites the file that AutoRouteGenerateRoutes prefers at startup. A dump
            // therefore replaces the built-in table on the next run, as long as it reads back
            // without error.
            routesDS.WriteXml(@"c:\autoroutes.xml");
        }

        // Checks every route in the table; returns the number of errors found
        public static int ValidateRoutes(bool reportErrors)
        {
            Debug.WriteLine("  Validating Adjacent Cell Routing database.");
            int errorCount = 0;

            foreach (KeyValuePair<RouteDescriptor, RouteList> route in AdjacentRoutes)
            {
                // Each route is checked at least once. A Retry answer sets checkAgain so the same
                // route is checked again, which allows its data to be changed in the debugger
                // before the recheck.
                bool checkAgain = true;
                while (checkAgain)
                {
                    checkAgain = false;

                    string error = CheckRoute(route.Key, route.Value);
                    // continue jumps to the while test, and since checkAgain is false the loop
                    // ends and the next route is checked.
                    if (error.Length == 0)
                        continue;

                    // A route rechecked after Retry is counted again if it still fails, so the
                    // total can exceed the number of bad routes.
                    errorCount++;
                    Debug.WriteLine("    " + error);

                    // With reporting off, errors only go to debug output and into the count.
                    if (!reportErrors)
                        continue;

                    DialogResult result = MessageBox.Show(string.Format("Problem with route {0}.\n\n'{1}'\n\nPress Retry to break for debugging or cancel to continue.", route.Key.RouteCode, error),
                        "Autoroute Validate", MessageBoxButtons.RetryCancel);

                    // Retry stops at a debug assertion and then rechecks the route. Cancel turns
                    // reporting off for all remaining routes, not just this one.
                    if (result == DialogResult.Retry)
                    {
                        Debug.Assert(false, "Debug Trap - Error in Routing Database!");
                        checkAgain = true;
                    }
                    else
                        reportErrors = false;
                }
            }

            Debug.WriteLine(errorCount > 0 ? string.Format("  {0} route(s) had errors!", errorCount) : "  All routes validated!.");
            return errorCount;
        }

        private static string CheckRoute(RouteDescriptor descriptor, RouteList path)
        {
            // Returns an empty string when the route passes, otherwise one message for the first
            // problem found. The anchor checks return at once, while the walk and the end position
            // share this variable.
            string error = string.Empty;
            Anchors start = descriptor.StartAnchor;

            // The accepted start anchors are the eight edge and corner points, Center and
            // BlockRightSide; None, BlockTop, BlockBottom, BlockRightBottomSide, BlockLeftSide and
            // NullConnectorAnchor are rejected.
            if (start != Anchors.TopCenter && start != Anchors.TopLeft && start != Anchors.Left && start != Anchors.BottomLeft &&
                start != Anchors.BottomCenter && start != Anchors.BottomRight && start != Anchors.Right && start != Anchors.TopRight &&
                start != Anchors.Center && start != Anchors.BlockRightSide)
                return string.Format("Route # {0,4}: Bad start anchor ({1}).", descriptor.RouteCode, start);

            // Only BlockTop and BlockLeftSide are valid ends.
            if (descriptor.EndAnchor != Anchors.BlockTop && descriptor.EndAnchor != Anchors.BlockLeftSide)
                return string.Format("Route # {0,4}: Bad end anchor ({1}).", descriptor.RouteCode, descriptor.EndAnchor);

            // A route starting at BlockRightSide must begin with a Right step.
            if (start == Anchors.BlockRightSide && path[0] != Directions.Right)
                return string.Format("Route # {0,4}: BlockRightSide origin route starts '{1}' rather than 'Right'.", descriptor.RouteCode, path[0]);

            // The last step must enter the end anchor from the matching side: Down into BlockTop,
            // Right into BlockLeftSide.
            Directions lastStep = path[path.Count - 1];
            if (descriptor.EndAnchor == Anchors.BlockTop && lastStep != Directions.Down)
                return string.Format("Route # {0,4}: Destination is BlockTop but last direction is '{1}' rather than 'Bottom'.", descriptor.RouteCode, lastStep);
            if (descriptor.EndAnchor == Anchors.BlockLeftSide && lastStep != Directions.Right)
                return string.Format("Route # {0,4}: Destination is BlockLeftSide but last direction is '{1}' rather than 'Right'.", descriptor.RouteCode, lastStep);

            // Walk the route on a 9 x 9 grid of sub cells, the source cell being the middle one
            int subRow = 3 + AnchorRowOffsets[(int)start];
            // The grid is 9 x 9 sub cells, three per cell in each direction. The source cell
            // covers sub rows and columns 3 to 5, so the start position is 3 plus the anchor's
            // offset. Example: an anchor with row offset 2 and column offset 1 starts at (5, 4),
            // and the path DD moves it to (7, 4).
            int subCol = 3 + AnchorColOffsets[(int)start];

            // Each step moves one sub cell. The walk stops at the first step that leaves rows or
            // columns 0 to 8, keeping that position and its message.
            foreach (Directions step in path)
            {
                switch (step)
                {
                    case Directions.Up:
                        subRow--;
                        break;
                    case Directions.Down:
                        subRow++;
                        break;
                    case Directions.Left:
                        subCol--;
                        break;
                    case Directions.Right:
                        subCol++;
                        break;
                    case Directions.None:
                    case Directions.Loop:
                        // None and Loop are not movement steps; debug builds stop here, and
                        // release builds leave the position unchanged.
                        Debug.Assert(false, "Bad direction.");
                        break;
                }

                if (subRow < 0)
                    error = string.Format("Route # {0,4}: Small subRow ({1}).", descriptor.RouteCode, subRow);
                else if (subRow > 8)
                    error = string.Format("Route # {0,4}: Large subRow ({1}).", descriptor.RouteCode, subRow);
                else if (subCol < 0)
                    error = string.Format("Route # {0,4}: Small subCol ({1}).", descriptor.RouteCode, subCol);
                else if (subCol > 8)
                    error = string.Format("Route # {0,4}: Large subCol ({1}).", descriptor.RouteCode, subCol);

                if (error.Length != 0)
                    break;
            }

            // The end must be the middle sub cell of the destination cell. Continuing the example,
            // (7, 4) gives cell (7 / 3, 4 / 3) = (2, 1) and sub position (7 % 3, 4 % 3) = (1, 1).
            // That passes for the destination whose DestinationRows and DestinationCols entries
            // are 2 and 1. These checks also run after the walk stopped early, and any message
            // they set replaces the bounds message.
            int destination = (int)descriptor.DestinationDirection;
            if (subRow / 3 != DestinationRows[destination])
                error = string.Format("Route # {0,4}: Ending ending row is ({1}) rather than {2}.", descriptor.RouteCode, subRow / 3, DestinationRows[destination]);
            else if (subRow % 3 != 1)
                error = string.Format("Route # {0,4}: Ending subRow is {1} rather than 1.", descriptor.RouteCode, subRow % 3);
            else if (subCol / 3 != DestinationCols[destination])
                error = string.Format("Route # {0,4}: Ending ending col is ({1}) rather than {2}.", descriptor.RouteCode, subCol / 3, DestinationCols[destination]);
            else if (subCol % 3 != 1)
                error = string.Format("Route # {0,4}: Ending subCol is {1} rather than 1.", descriptor.RouteCode, subCol % 3);

            return error;
        }

        /// <summary>
        /// Identifies a kind of connection by start anchor, end anchor and destination cell.
        /// RouteCode and RoutePriority are carried along but left out of equality, so all candidate
        /// routes for the same connection compare equal.
        /// </summary>
        public struct RouteDescriptor : IComparable
        {
            public AdjacentCellDirections DestinationDirection;
            public uint RouteCode;
            public uint RoutePriority;
            public Anchors StartAnchor;
            public Anchors EndAnchor;

            /// <summary>
            /// Argument order is code, start, end, destination, priority; AddRoute and
            /// AutoRouteGenerateRoutes both follow it.
            /// </summary>
            public RouteDescriptor(uint number, Anchors start, Anchors end, AdjacentCellDirections adjacentcell, uint priority)
            {
                this.RouteCode = number;
                this.StartAnchor = start;
                this.EndAnchor = end;
                this.DestinationDirection = adjacentcell;
                this.RoutePriority = priority;
            }

            public override bool Equals(object obj)
            {
                // The GetType check rejects null and boxed values of other types before the
                // unboxing cast.
                if ((obj == null) || (this.GetType() != obj.GetType()))
                    return false;

                RouteDescriptor rd = (RouteDescriptor)obj;
                return ((StartAnchor == rd.StartAnchor) && (EndAnchor == rd.EndAnchor) && (DestinationDirection == rd.DestinationDirection));
            }

            public static bool operator ==(RouteDescriptor c1, RouteDescriptor c2)
            {
                // Compares the same three fields as Equals, so a change to one must be made to the
                // other.
                return ((c1.StartAnchor == c2.StartAnchor) && (c1.EndAnchor == c2.EndAnchor) && (c1.DestinationDirection == c2.DestinationDirection));
            }

            public static bool operator !=(RouteDescriptor c1, RouteDescriptor c2)
            {
                return !(c1 == c2);
            }

            #region IComparable Members

            public int CompareTo(object obj)
            {
                // Descriptors for the same connection are ordered by RoutePriority, smaller first,
                // so priority 0 comes before 1. Descriptors for different connections return 0 and
                // are treated as equal by a sort.
                if (obj is App.RouteDescriptor)
                {
                    App.RouteDescriptor rd = (App.RouteDescriptor)obj;
                    if (this == rd)
                        return this.RoutePriority.CompareTo(rd.RoutePriority);
                    return 0;
                }
                else
                    throw new ArgumentException("obj must be an RouteDescriptor");
            }

            #endregion

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override string ToString()
            {
                // Both anchors are looked up in DbgAnchorNames. Example: route 10 from the in-cell
                // table prints '#10 From TC to None BlkT'.
                return string.Format("#{0} From {1} to {2} {3}", this.RouteCode, DbgAnchorNames[this.StartAnchor], this.DestinationDirection, App.DbgAnchorNames[this.EndAnchor]);
            }
        }

        /// <summary>
        /// A list of single sub cell steps, as produced by ParseRoute and walked by CheckRoute.
        /// </summary>
        public class RouteList : List<Directions>
        {
            public RouteList(params Directions[] path)
                : base()
            {
                // Copies the params array in order, so new RouteList(Directions.Right,
                // Directions.Down) holds Right then Down. With no arguments the array is empty,
                // and so is the list.
                for (int i = 0; i < path.Length; i++)
                    this.Add(path[i]);
            }
            public RouteList() { }
        }

        /// <summary>
        /// Pairs a descriptor with its steps so that alternatives can be sorted; CompareTo also
        /// consults the shared StartBias.
        /// </summary>
        public struct AdjacentCellRoute : IComparable
        {
            /// <summary>
            /// Static, so one preferred first step applies to every comparison in the process. Set
            /// it before sorting and leave it unchanged during the sort; None turns the bias off.
            /// </summary>
            public static Directions StartBias;
            public RouteDescriptor Descriptor;
            public RouteList DirectionList;

            public AdjacentCellRoute(RouteDescriptor routeDescriptor, RouteList routeList)
            {
                this.Descriptor = routeDescriptor;
                this.DirectionList = routeList;
            }

            #region IComparable Members

            public int CompareTo(object obj)
            {
                if (obj is App.AdjacentCellRoute)
                {
                    App.AdjacentCellRoute other = (App.AdjacentCellRoute)obj;
                    // Routes for the same connection with the same priority compare equal at once,
                    // before length and bias are considered.
                    if ((this.Descriptor == other.Descriptor) && (this.Descriptor.RoutePriority == other.Descriptor.RoutePriority))
                        return 0;
                    // A route with exactly two steps is treated as smaller than any route of
                    // another length, whatever its priority.
                    if ((this.DirectionList.Count == 2) && (other.DirectionList.Count != 2))
                        return -1;
                    if ((other.DirectionList.Count == 2) && (this.DirectionList.Count != 2))
                        return 1;
                    // When both routes start the same way, or no bias is set, the descriptor
                    // decides, and it orders by priority only within one connection.
                    if ((this.DirectionList[0] == other.DirectionList[0]) || (AdjacentCellRoute.StartBias == Directions.None))
                        return this.Descriptor.CompareTo(other.Descriptor);
                    // Otherwise the route whose first step matches the bias goes first. Example:
                    // with StartBias set to Right, a six-step route starting with R sorts ahead of
                    // a five-step route starting with L, even if its priority is higher.
                    if (this.DirectionList[0] == AdjacentCellRoute.StartBias)
                        return -1;
                    if (other.DirectionList[0] == AdjacentCellRoute.StartBias)
                        return 1;
                    // Neither first step matches the bias, so the descriptor comparison decides as
                    // above.
                    return this.Descriptor.CompareTo(other.Descriptor);
                }
                else
                    throw new ArgumentException("obj must be an AdjacentCellRoute");
            }

            #endregion

            public override string ToString()
            {
                // Shows only the first direction of the path, for example 'Route#=600,
                // Direction=Down, Priority=0]'.
                return string.Format("Route#={0}, Direction={1}, Priority={2}]",
                    this.Descriptor.RouteCode, this.DirectionList[0], this.Descriptor.RoutePriority);
            }
        }
    }
}
