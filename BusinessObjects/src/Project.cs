/*
 * Builds the binary upload image for a project, section by section, in the shared
 * `_CompileBuffer`: project header, initial register data, retentive masks, presets, flowcharts
 * and task charts, messages, and a module-configuration trailer. `CompileAll` fixes the order.
 * Each section records its start with `SetSectionStart`, is filled by a helper or loop, and for
 * the first four sections is closed with a CRC from that start. Success is carried in
 * `CompileBuffer.CompileOK`, which later steps only AND into or set false, so one failure fails
 * the compile while the remaining steps still run and report to the message table. `Cmplr.Schema`
 * selects layout details; schemas 10 to 13 add two-byte count or length prefixes that are written
 * as zeros and back-patched once the value is known. Progress text reaches listeners through a
 * static event, and timings come from a static stopwatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using AppUtilities;
using DataAccessLayer;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BusinessObjects
{
    /// <summary>
    /// This is the project object.  When a user loads an app project,
    /// one of these objects is instantiated.  The project is then stored
    /// for the duration of the app in a static member of the BusinessObjects.Project
    /// class.
    /// </summary>
    /// <remarks>Use 'BusinessObjects.Project.Load' to load the project
    /// into the object, or instantiate a new project.
    /// </remarks>
    public sealed partial class Project : ProjectPropertyType, IDisposable
    {
        /// <summary>
        /// Shared by every Project instance; CompileAll resets and restarts it, and
        /// GetCompileMessage measures each step against its ElapsedMilliseconds.
        /// </summary>
        private static readonly Stopwatch SwCompile = new Stopwatch();
        public delegate void CompileProgressEventHandler(string msg);
        /// <summary>
        /// Static, so one subscriber receives progress text from whichever project is compiling;
        /// ProcessCompileProgressEvent raises it.
        /// </summary>
        public static event CompileProgressEventHandler CompileProgressEvent;
        public bool SaveInProcess;
        public static readonly ushort LatestProjectSchema;
        public static readonly ushort LatestBinarySchema;

        /// <summary>
        /// Minimum upload schema version supported by this software
        /// </summary>
        public static readonly byte MinBinarySchema;
        public static readonly byte MaxBinarySchema;
        private DataAccessLayer.ProjectDataSet _ProjectDS;
        private long _ProjectID;
        private System.Guid _ProjectGUID;
        private DeviceConfig _Configuration;
        private string _FilePath;
        private int _XML;
        private DataAccessLayer.DALConnectionManager _DAL;

        /// <summary>
        /// This array holds an array of references to views on data tables,
        /// indexed by Data Item type.
        /// 
        /// For instance, IO_DataItem_Type_DataView = DataItemTypeViews[IOTypes.IO]
        /// </summary>
        private System.Collections.Generic.SortedList<AppUtilities.DITypes, System.Data.DataView> _DataItemViews;

        /// <summary>
        /// The "first system" variables define the demarcation point between user-defined
        /// variables (like 'Flag_5') and system variables (like 'SM_FW_REV').
        /// </summary>
        private int _FirstSystemFlagIndex;
        /// <summary>
        /// Counterpart of _FirstSystemFlagIndex for registers; CompileInitialValues and
        /// CompileRetentiveMasks walk registers sorted by Logical_ID and stop at the first one
        /// whose LogicalIndex reaches this value, so only user registers are emitted.
        /// </summary>
        private int _FirstSystemRegisterIndex;
        private AppUtilities.ErrorList _ErrorList;

        /// <summary>
        /// A project object maintains a list of flowchart objects (of type BusinessObjects.Flowchart)
        /// The count of 'em is hence stored in '_FlowChartCount'
        /// </summary>
        private int _FlowChartCount;
        /// <summary>
        /// Charts compiled in the Flowcharts section; its count also offsets the execution order
        /// given to task charts, which are numbered after these.
        /// </summary>
        private List<FlowChart> _FlowCharts;
        /// <summary>
        /// Object charts are only verified by CompileAll, on temporary copies; their
        /// DoneThisCompile flags are cleared at the start of every compile and set as each one is
        /// verified.
        /// </summary>
        private List<FlowChart> _ObjectCharts;
        /// <summary>
        /// Cleared at every compile; CompileAll adds one node per flowchart and later looks up task
        /// nodes beneath it with FindNodeRecursive, asserting that each one is found.
        /// </summary>
        private ChartExecutionTreeNode _ExecutionTreeRoot;

        /// <summary>
        /// EasyTrac custom block mapping structure and local _BlockCount are used for
        /// flowcharts with modifiers (since they alter and count actual block usage).
        /// </summary>
        private System.Collections.Generic.SortedList<int, EasyTracBlockMap> _EzTracBlockMapList;
        private int _BlockCount;
        private List<Message> _Messages;
        private bool _ChangesMade;
        private bool _ConfigChangesMade;
        private bool _DescriptorChanged;
        private bool _IgnoreColumnChangeEvent;
        private bool _DataItemColumEventsEnable;
        private AppUtilities.Modes _Mode;

        /// <summary>
        /// Receives every byte of the compiled image, plus section starts, the CompileOK flag, the
        /// block total and the hash.
        /// </summary>
        private CompileBuffer _CompileBuffer;
        private CompileBuffer _UploadBuffer;
        /// <summary>
        /// CompileAll adds a row before each step and rewrites it afterwards with timing, so rows
        /// that a step adds in between sit indented beneath it.
        /// </summary>
        private CompileMessageTable _CompileMsgTable;
        /// <summary>
        /// Passed to DeviceConfig.ToByteBuf when the configuration block is built in
        /// CompileProjectHeader.
        /// </summary>
        private XRef _XRef;
        private System.Data.DataSet _DebugDS;

        private DataAccessLayer.ConfigurationDataSet _ConfigDS;
        private ControllerComBase _ControllerCom;
        private ControllerComSerial _ControllerComSerial;
        private ControllerComSimulator _ControllerComSimulator;
        private ControllerComSerial _MemoryModuleDevice;

        private FlowChartPasteBuffer _FlowChartPasteBuffer;
        private DataItemOffsetObject _DataItemOffsets;
        private int _ImportDISeqCountAll;
        private int[] _ImportDIAction;
        private int[] _ImportDIActNum;
        private int[] _ImportDISeqAction;
        private int[] _ImportDISeqActNum;

        /// <summary>
        /// ProcessCompileProgressEvent calls back the GUI to notify it of compiling
        /// progress.
        /// </summary>
        /// <param name="msg">
        /// This is the message passed to the GUI.
        /// </param>
        private void ProcessCompileProgressEvent(String msg)
        {
   
            // With no subscribers the event is null, and invoking it would throw
            // NullReferenceException.
            if (CompileProgressEvent != null)
            {
                CompileProgressEvent(msg);
            }
        }

        /// <summary>
        /// Use this function to format compiler metric messages, giving compile timings.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="compilerMetricsEnabled">True if the option for this info has been selected</param>
        /// <param name="startTime">Elapsed compile time at start of the step, in milliseconds</param>
        /// <returns>formatted string</returns>
        private static String GetCompileMessage(string msg, bool compilerMetricsEnabled, long startTime)
        {
            // When metrics are off the message is returned unchanged and the stopwatch is not
            // read.
            if (compilerMetricsEnabled)
            {
                // Elapsed time for the step is the stopwatch reading minus startTime, divided by
                // 1000. For example, a reading of 2750 with startTime 1500 gives 1.25, which
                // formats as "msg [ 1.250 ms.]" (width 6, three decimals).
                double timeTaken = ((double)(SwCompile.ElapsedMilliseconds - startTime)) / 1000.0;
                return string.Format("{0} [{1,6:F3} ms.]", msg, timeTaken);
            }
            return msg;
        }

        /// <summary>
        /// Use this function to compile a project in its entirety, including
        /// all the flowcharts.
        /// </summary>
        /// <param name="verifyObjectCharts">
        /// True to verify the object charts before compiling the flowcharts.
        /// </param>
        /// <returns>True if successful compile, else false.</returns>
        public bool CompileAll(bool verifyObjectCharts)
        {
            // Forwards to the overload below, using this project's BinarySchema as the upload
            // schema.
            return this.CompileAll(this.BinarySchema, verifyObjectCharts);
        }

        /// <summary>
        /// Use this function to compile a project in its entirety, including
        /// all the flowcharts.
        /// </summary>
        /// <param name="binarySchema">
        /// Use one of the binary schema constants to determine what upload
        /// schema to apply to the project when compiling.
        /// </param>
        /// <param name="verifyObjectCharts">
        /// True to verify the object charts before compiling the flowcharts.
        /// </param>
        /// <returns>True if successful compile, else false.</returns>
        public bool CompileAll(byte binarySchema, bool verifyObjectCharts)
        {
            // benchmarkTime starts at 0, so the first section's timing counts from the stopwatch
            // start; after each section it is reset to the current reading.
            bool compilerMetricsEnabled = false;
            long benchmarkTime = 0;

            // Reset before Start makes every timing relative to this compile, not to an earlier
            // one.
            SwCompile.Reset();
            SwCompile.Start();
            // Cmplr.Schema is global state that CompileProjectHeader, CompileInitialValues,
            // CompileRetentiveMasks and the loops below all read, so it must be set before any
            // section is written.
            Cmplr.Schema = binarySchema;
            Cmplr.SetCompilerLimits(_Configuration);
            // Clearing, then BeginCompile and Indent, makes every section message nest one level
            // under this compile's header row.
            _CompileMsgTable.Clear();
            _CompileMsgTable.IndentSize = 4;
            _CompileMsgTable.BeginCompile(this);
            _CompileMsgTable.Indent();
            _CompileBuffer.Clear();
            _CompileBuffer.CompileSchema = binarySchema;

            // Write section header
            _CompileBuffer.SetSectionStart(
                _CompileBuffer.Count,
                CompileBuffer.Sections.ProjectInfo);
            // CompileOK is seeded here; every later step only ANDs into it or sets it false, so it
            // can never go back to true during this compile.
            _CompileBuffer.CompileOK = CheckSchemaCompatibility();

            CompileProjectHeader();
            // Appends a CRC computed from the ProjectInfo section's recorded start, closing the
            // header section.
            _CompileBuffer.AddCRC(_CompileBuffer.GetSectionStart(CompileBuffer.Sections.ProjectInfo));

            // The section message is added after the work, so its time covers
            // CompileProjectHeader. The progress event then fires with the section's name once
            // that section is finished.
            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg,
            GetCompileMessage(Project_Resources.CompilerMsg_ProjectSection, compilerMetricsEnabled, benchmarkTime));

            benchmarkTime = SwCompile.ElapsedMilliseconds;
            ProcessCompileProgressEvent("Compiling Project Information");

            // Write section header
            _CompileBuffer.SetSectionStart(_CompileBuffer.Count, CompileBuffer.Sections.InitialData);

            CompileInitialValues();

            _CompileBuffer.AddCRC(_CompileBuffer.GetSectionStart(CompileBuffer.Sections.InitialData));

            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg,
            GetCompileMessage(Project_Resources.CompilerMsg_InitialValuesSection, compilerMetricsEnabled, benchmarkTime));

            benchmarkTime = SwCompile.ElapsedMilliseconds;
            ProcessCompileProgressEvent("Compiling Initial Data");

            // Write section header
            _CompileBuffer.SetSectionStart(_CompileBuffer.Count, CompileBuffer.Sections.RetentiveMasks);

            // Scan data items for retentive values.
            CompileRetentiveMasks();

            _CompileBuffer.AddCRC(_CompileBuffer.GetSectionStart(CompileBuffer.Sections.RetentiveMasks));

            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg,
                GetCompileMessage(Project_Resources.CompilerMsg_RetentiveSection, compilerMetricsEnabled, benchmarkTime));

            benchmarkTime = SwCompile.ElapsedMilliseconds;
            ProcessCompileProgressEvent("Compiling Retentive Masks");

            // Write presets section header
            _CompileBuffer.SetSectionStart(_CompileBuffer.Count, CompileBuffer.Sections.DataItemPresets);

            // Write presets
            CompilePresets();

            _CompileBuffer.AddCRC(_CompileBuffer.GetSectionStart(CompileBuffer.Sections.DataItemPresets));

            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg, GetCompileMessage(Project_Resources.CompilerMsg_PresetsSection, compilerMetricsEnabled, benchmarkTime));

            benchmarkTime = SwCompile.ElapsedMilliseconds;
            ProcessCompileProgressEvent("Compiling Data Item Presets");

            // Clear the block map array
            _EzTracBlockMapList.Clear();
            // Nodes from an earlier compile are discarded here; the flowchart loop adds new ones.
            _ExecutionTreeRoot.Clear();

            // Per-chart timer, separate from benchmarkTime, which times whole sections; each chart
            // row shows the time since the previous chart finished.
            long resetBenchmarkTime = SwCompile.ElapsedMilliseconds;
            int localIndex1;

            // Flags are cleared even when verification is skipped, so no chart keeps a
            // DoneThisCompile value from an earlier compile.
            foreach (FlowChart cobject in _ObjectCharts)
            {
                cobject.DoneThisCompile = false;
            }

            #region Verify Flowcharts, Task Objects and M-Code objects

            if (verifyObjectCharts)
            {
                localIndex1 = _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg,
                    string.Format(Project_Resources.CompilerMsg_ObjectChartsSection));

                _CompileMsgTable.Indent();

                // Object charts need schema 12 or higher. Below that the compile is failed, but
                // each chart is still verified so that all its messages are reported.
                if (_ObjectCharts.Count > 0 && binarySchema < 12)
                {
                    _CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.ProjectMsg,
                        CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_ObjectsNotSupported, this);
                    _CompileBuffer.CompileOK = false;
                }

                foreach (FlowChart cobject in _ObjectCharts)
                {
                    cobject.DoneThisCompile = true;
                    // Verification runs on a temporary copy, so the renumbering of action and test
                    // objects below does not alter the user's chart.
                    FlowChart chartCopy = cobject.MakeTempCopy();

                    if (cobject.Type == ChartTypes.ActionObject || cobject.Type == ChartTypes.TestObject)
                    {
                        chartCopy.Renumber_Action_Test();
                    }

                    // For chart types other than the three handled here, nameMessage stays empty
                    // and the chart's row text is empty.
                    string nameMessage = string.Empty;

                    switch (cobject.Type)
                    {
                        case ChartTypes.ActionObject:
                            nameMessage = Project_Resources.CompilerMsg_ActionObject;
                            break;

                        case ChartTypes.TestObject:
                            nameMessage = Project_Resources.CompilerMsg_TestObject;
                            break;

                        case ChartTypes.Task:
                            nameMessage = Project_Resources.CompilerMsg_TaskChart;
                            break;
                    }

                    // The row is created before verifying so that VerifyObjectChart's messages
                    // appear indented under it; it is rewritten with timing afterwards.
                    int chartMsgRow = _CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg,
                            CompileMessageTable.MsgLevels.Information,
                            string.Format(nameMessage, cobject.Name, cobject.BlockCount), cobject);

                    _CompileMsgTable.Indent();
                    // The &= lets one failing chart fail the compile while the rest are still
                    // verified.
                    _CompileBuffer.CompileOK &= chartCopy.VerifyObjectChart();
                    _CompileMsgTable.Unindent();

                    _CompileMsgTable.ModifyTextAtSpecifiedRow(chartMsgRow,
                    GetCompileMessage(string.Format(nameMessage, cobject.Name, cobject.BlockCount), compilerMetricsEnabled, resetBenchmarkTime));

                    resetBenchmarkTime = SwCompile.ElapsedMilliseconds;
                    ProcessCompileProgressEvent(string.Format("Verify '{0}' Object Chart", cobject.Name));
                }

                _CompileMsgTable.Unindent();

                _CompileMsgTable.ModifyTextAtSpecifiedRow(localIndex1, GetCompileMessage(Project_Resources.CompilerMsg_ObjectChartsSection, compilerMetricsEnabled, benchmarkTime));

                benchmarkTime = SwCompile.ElapsedMilliseconds;
                ProcessCompileProgressEvent("Done verifying Object Charts");
            }

            #endregion

            // Clear global TaskChart ExecutionID assignment and TaskInfo list
            Cmplr.NextTaskID = 0;
            // The task-chart loop below compiles whatever TaskInfoList holds once the flowchart
            // loop has run, so both lists are reset before any flowchart is compiled.
            Cmplr.TaskInfoList.Clear();

            #region Compile Flowcharts and Task Objects

            // Write to project file section header
            _CompileBuffer.SetSectionStart(_CompileBuffer.Count, CompileBuffer.Sections.Flowcharts);
            // Block totals from flowcharts and task charts are summed into this count.
            _CompileBuffer.BlockCount = 0;

            localIndex1 = _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg, Project_Resources.CompilerMsg_FlowchartSection);
            _CompileMsgTable.Indent();

            // Reserve space to write the number of charts in the project
            int indexOffset1 = _CompileBuffer.Count;

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                _CompileBuffer.Add(0);
                _CompileBuffer.Add(0);
            }

            for (int localIndex2 = 0; localIndex2 < FlowCharts.Count; localIndex2++)
            {
                // ref only method
                FlowChart flowchart = FlowchartRefForExecutionOrder(localIndex2);

                Debug.Assert(flowchart != null, "flowchart != null");

                string nameMessage = (flowchart.Type == ChartTypes.Ladder) ?
                    Project_Resources.CompilerMsg_LadderChart : Project_Resources.CompilerMsg_Flowchart;

                int chartMsgRow = _CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg,
                        CompileMessageTable.MsgLevels.Information,
                        string.Format(nameMessage, flowchart.Name, flowchart.BlockCount), flowchart);

                _CompileMsgTable.Indent();
                // Each chart compiles from a temporary copy; its bytes are appended in loop order
                // and its block count is added to the buffer total.
                FlowChart chartCopy = flowchart.MakeTempCopy();
                ChartExecutionTreeNode execCopy = new ChartExecutionTreeNode(flowchart, localIndex2);
                _ExecutionTreeRoot.Add(execCopy);
                _CompileBuffer.CompileOK &= chartCopy.Compile(true, execCopy);
                _CompileBuffer.AddRange(chartCopy.CompiledOutput);
                _CompileBuffer.BlockCount += chartCopy.BlockCount;
                _CompileMsgTable.Unindent();

                _CompileMsgTable.ModifyTextAtSpecifiedRow(chartMsgRow, GetCompileMessage(string.Format(nameMessage, flowchart.Name, flowchart.BlockCount), compilerMetricsEnabled, resetBenchmarkTime));

                resetBenchmarkTime = SwCompile.ElapsedMilliseconds;
                ProcessCompileProgressEvent(string.Format("Compiling '{0}' Flowchart", flowchart.Name));
            }

            _CompileMsgTable.Unindent();

            _CompileMsgTable.ModifyTextAtSpecifiedRow(localIndex1, GetCompileMessage(Project_Resources.CompilerMsg_FlowchartSection, compilerMetricsEnabled, benchmarkTime));

            benchmarkTime = SwCompile.ElapsedMilliseconds;
            ProcessCompileProgressEvent("Done compiling Flowchart and Tasks");

            // Compile TaskCharts separately, rename sequence numbers to reflect
            // sequence inside the main project.
            localIndex1 = _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg, Project_Resources.CompilerMsg_TaskChartSection);
            _CompileMsgTable.Indent();

            int taskIndex;
            for (taskIndex = 0; taskIndex < Cmplr.TaskInfoList.Count; taskIndex++)
            {
                FlowChart realChart
                    = FlowchartRefForExecutionID(Cmplr.TaskInfoList[taskIndex].TaskChartExecutionID, ChartTypes.Task);

                int realMsgRow = _CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg,
                        CompileMessageTable.MsgLevels.Information,
                    string.Format(Project_Resources.CompilerMsg_TaskChart,
                        realChart.Name, realChart.BlockCount), realChart);

                _CompileMsgTable.Indent();
                FlowChart chartCopy = realChart.MakeTempCopy();
                chartCopy.ExecutionOrder = FlowCharts.Count + taskIndex;
                ChartExecutionTreeNode execCopy = _ExecutionTreeRoot.FindNodeRecursive(ChartTypes.Task, _FlowCharts.Count + taskIndex);
                Debug.Assert(execCopy != null, "executionTreeNode != null");
                // Each TaskInfoList entry gets its own compiled copy, with data items remapped
                // through that entry's ParamMap before compiling.
                chartCopy.ReMapDataItems(Cmplr.TaskInfoList[taskIndex].ParamMap);

                _CompileBuffer.CompileOK &= chartCopy.Compile(true, execCopy);
                _CompileBuffer.AddRange(chartCopy.CompiledOutput);
                _CompileBuffer.BlockCount += chartCopy.BlockCount;
                _CompileMsgTable.Unindent();
                _CompileMsgTable.ModifyTextAtSpecifiedRow(realMsgRow, GetCompileMessage(string.Format(Project_Resources.CompilerMsg_TaskChart, realChart.Name, realChart.BlockCount), compilerMetricsEnabled, resetBenchmarkTime));

                resetBenchmarkTime = SwCompile.ElapsedMilliseconds;
                ProcessCompileProgressEvent(string.Format("Compiling '{0}' Task Object", realChart.Name));
            }

            // After the loop, taskIndex equals TaskInfoList.Count, so with 5 flowcharts and 2 task
            // entries val is 7.
            short val = (short)(_FlowCharts.Count + taskIndex);

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                // Back-patches the reserved slot low byte first; a total of 7 becomes 0x07, 0x00.
                _CompileBuffer[indexOffset1] = App.lsb(val);
                _CompileBuffer[indexOffset1 + 1] = App.msb(val);
            }

            _CompileMsgTable.Unindent();

            // Finish up flowchart compile

            if (FlowCharts.Count == 0)
            {
                CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.ProjectMsg, CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_NoFlowcharts, null);
                _CompileBuffer.CompileOK = false;
            }
            else if (FlowCharts.Count > App.Product.MaxNumberFlowcharts)
            {
                CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.ProjectMsg,
                    CompileMessageTable.MsgLevels.Error,
                    string.Format(FlowChart_Resources.CompileError_TooManyFlowcharts, App.Product.MaxNumberFlowcharts), null);
                _CompileBuffer.CompileOK = false;
            }
            _CompileMsgTable.ModifyTextAtSpecifiedRow(localIndex1, GetCompileMessage(Project_Resources.CompilerMsg_TaskChartSection, compilerMetricsEnabled, benchmarkTime));

            ProcessCompileProgressEvent("Done compiling Flowchart and Tasks");
            #endregion

            _CompileBuffer.SetSectionStart(_CompileBuffer.Count, CompileBuffer.Sections.Messages);
            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg, string.Format(Project_Resources.CompilerMsg_MessageSection));

            ProcessCompileProgressEvent("Compiling Messages");
            _CompileMsgTable.Indent();

            #region Compile Messages
            int nonBlankMessages = 0;

            // For schemas 10 to 13 the section begins with a two-byte message count, low byte
            // first; blank messages are counted too.
            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                _CompileBuffer.Add(App.byte0((uint)Messages.Count));
                _CompileBuffer.Add(App.byte1((uint)Messages.Count));
            }

            foreach (Message msg in Messages)
            {
                // Each message writes its own bytes directly into _CompileBuffer; a failure clears
                // CompileOK without stopping the loop.
                _CompileBuffer.CompileOK &= msg.Compile(this, _CompileBuffer);

                if (!msg.IsBlank())
                {
                    nonBlankMessages++;
                }

            }

            // Only schemas 1 to 3 close the Messages section with a CRC.
            if (Cmplr.Schema >= 1 && Cmplr.Schema <= 3)
            {
                _CompileBuffer.AddCRC(_CompileBuffer.GetSectionStart(CompileBuffer.Sections.Messages));
            }

            _CompileMsgTable.Unindent();

            // The byte size shown is the buffer length minus the section start, so it includes the
            // count prefix when that prefix is written.
            _CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.MessageMsg,
            CompileMessageTable.MsgLevels.Information,
            string.Format(Project_Resources.CompilerMsg_MessageInformation,
            nonBlankMessages, _CompileBuffer.MsgFieldCount, _CompileBuffer.Count - _CompileBuffer.GetSectionStart(CompileBuffer.Sections.Messages)), null);
            #endregion

            // Finish compiling configuration data block
            _CompileBuffer.SetSectionStart(_CompileBuffer.Count, CompileBuffer.Sections.ModuleConfigData);

            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg,
                string.Format(Project_Resources.CompilerMsg_ModuleConfigSection));

            ProcessCompileProgressEvent("Compiling Module Configuration Data");
            // The module-configuration section holds a single zero byte here; the configuration
            // block itself was written in the header section.
            _CompileBuffer.Add(0);

            ProcessCompileProgressEvent("Compile Done!");

            // Size runs from the start of the Flowcharts section to the start of ModuleConfigData,
            // plus 2. For example, starts at 400 and 9400 give 9002.
            int compileSize = _CompileBuffer.GetSectionStart(CompileBuffer.Sections.ModuleConfigData) - _CompileBuffer.GetSectionStart(CompileBuffer.Sections.Flowcharts) + 2;

            // Check upload size
            if (compileSize > Cmplr.MaxProjectCompileSize)
            {
                _CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.ProjectMsg,
                CompileMessageTable.MsgLevels.Error, string.Format(Project_Resources.CompilerMsg_ProjectSizeError, Cmplr.MaxProjectCompileSize, compileSize), null);
                _CompileBuffer.CompileOK = false;
                _CompileMsgTable.ProjectSizeError = true;
            }

            _CompileMsgTable.Unindent();

            // Remaining space is clamped at zero when the image is oversized. The percentage uses
            // integer division: 9002 of 20000 shows 45.
            int remainingSpace = Math.Max(0, Cmplr.MaxProjectCompileSize - compileSize);

            _CompileMsgTable.AddInfoMessage(CompileMessageTable.MsgTypes.ProjectMsg,
            string.Format(Project_Resources.CompilerMsg_ProjectSize,
                    (compileSize * 100) / Cmplr.MaxProjectCompileSize, compileSize, remainingSpace)
            );

            _CompileMsgTable.EndCompile();

            #region Finalize Compile Buffer

            // Both hashes are computed before the digest is appended, so for schemas 11 and 12 the
            // trailing 16 MD5 bytes are not covered by the hashes.
            _CompileBuffer.CalculateCRC32();
            _CompileBuffer.CalculateMD5();

            if (binarySchema == 11 || binarySchema == 12)
            {
                // Add MD5 checksum
                for (int i = 0; i < 16; i++)
                    _CompileBuffer.Add(_CompileBuffer.Hash.Digest[i]);
            }

            #endregion

            // The log name replaces the project file's extension; "Plant.prj" gives
            // "Plant.Compile.Bin". A path with no '.' makes LastIndexOf return -1, and Substring
            // then throws ArgumentOutOfRangeException.
            if (App.Config_CompileLogsEnabled && _FilePath.Length != 0)
            {
                string strLogFilePath = _FilePath.Substring(0, _FilePath.LastIndexOf('.'));
                _CompileBuffer.WriteToLogFile(strLogFilePath + ".Compile.Bin");
            }

            // The flowchart dump is written only after a successful compile, next to the project
            // file.
            if (_CompileBuffer.CompileOK && App.Config_DumpFlowcharts && _FilePath.Length != 0)
            {
                string sSFD = _FilePath.Substring(0, _FilePath.LastIndexOf('.'));

                DumpFlowcharts(this.CompileBuffer, sSFD + ".compile.fcdump.txt");
            }

            return _CompileBuffer.CompileOK;
        }

        /// <summary>
        /// This check ensures it is OK to compile the project with this
        /// revision of software.
        /// </summary>
        /// <returns></returns>
        private static bool CheckSchemaCompatibility()
        {
            // Always returns true, so CompileOK starts true on every compile.
            return true;
        }

        /// <summary>
        /// Writes product, firmware, and device identification info.
        /// Also writes the project GUID.
        /// </summary>
        private void CompileProjectHeader()
        {
            // Filled by DeviceConfig.ToByteBuf and copied into the header after an optional length
            // prefix.
            List<byte> _ConfigBuffer = new List<byte>();

            // Write compile schema.
            _CompileBuffer.Add(App.lsb((short)Cmplr.Schema));

            // The GUID's 16 bytes are written in the order Guid.ToByteArray returns them.
            byte[] projectID = _ProjectGUID.ToByteArray();

            foreach (byte item in projectID)
            {
                _CompileBuffer.Add(item);
            }

            // ASCIIEncoding replaces characters outside 7-bit ASCII with '?', so the name always
            // maps to one byte per character.
            ASCIIEncoding encoder = new ASCIIEncoding();
            byte[] projBytes = encoder.GetBytes(this.Name);

            // The name field has a fixed width: shorter names are padded with spaces and longer
            // ones truncated. With a width of 8, "Pump" becomes "Pump" followed by four spaces.
            for (int i = 0; i < Cmplr.ProjectNameLength; i++)
            {
                if (i < projBytes.Length)
                    _CompileBuffer.Add(projBytes[i]);
                else
                    _CompileBuffer.Add((byte)' ');
            }

            ushort checkSum = 0;
            // MinorVersion must be a decimal integer from 0 to 65535, or ushort.Parse throws.
            // Minor takes two bytes, low first, and only the low byte of the major version is
            // written.
            checkSum = ushort.Parse(MinorVersion, NumberFormatInfo.InvariantInfo);
            _CompileBuffer.Add(App.lsb(checkSum));
            _CompileBuffer.Add(App.msb(checkSum));
            checkSum = 0;
            checkSum = ushort.Parse(MajorVersion, NumberFormatInfo.InvariantInfo);
            _CompileBuffer.Add(App.lsb(checkSum));

            // Retrieves the configuration data block in _ConfigBuffer
            _Configuration.ToByteBuf(Cmplr.Schema, _XRef, _ConfigBuffer);
            // Schemas 10 to 13 prefix the configuration block with its byte length, low byte
            // first; 37 bytes gives 0x25, 0x00.
            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                _CompileBuffer.Add(App.byte0((uint)_ConfigBuffer.Count));
                _CompileBuffer.Add(App.byte1((uint)_ConfigBuffer.Count));
            }

            _CompileBuffer.AddRange(_ConfigBuffer);
        }

        /// <summary>
        /// Compiles the initial values of all data items
        /// </summary>
        private void CompileInitialValues()
        {
            int subtotalIndex;
            // Remembers where the section's length prefix goes, so it can be patched once all
            // bytes are written.
            int indexOffset1 = _CompileBuffer.Count;

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                _CompileBuffer.Add(0);
                _CompileBuffer.Add(0);
            }

            // Write out all data item metadata.
            System.Data.DataView diData = new System.Data.DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((long)DITypes.DIREGISTER), "Logical_ID", System.Data.DataViewRowState.CurrentRows);
            DataItem di;

            // First pass writes one SubType_ID byte per user register, in Logical_ID order.
            foreach (System.Data.DataRowView diRow in diData)
            {
                di = new DataItem(diRow);

                if (di.LogicalIndex >= _FirstSystemRegisterIndex)
                {
                    break;
                }
                _CompileBuffer.Add((byte)Convert.ToInt64(diRow["SubType_ID"]));
            }

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                // Second pass walks the same registers in the same order and writes each value as
                // four bytes, low byte first; 0x12345678 becomes 78 56 34 12, and -1 becomes FF FF
                // FF FF.
                foreach (System.Data.DataRowView diRow in diData)
                {
                    di = new DataItem(diRow);

                    if (di.LogicalIndex >= _FirstSystemRegisterIndex)
                    {
                        break;
                    }
                    subtotalIndex = di.ConvertDataItemValueStringToInt32();
                    _CompileBuffer.Add((byte)(subtotalIndex & 0xff));
                    _CompileBuffer.Add((byte)((subtotalIndex >> 8) & 0xff));
                    _CompileBuffer.Add((byte)((subtotalIndex >>16) & 0xff));
                    _CompileBuffer.Add((byte)((subtotalIndex >>24) & 0xff));
                }
            }

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                // The length counts from the prefix itself. With 10 user registers it is 2 + 10 +
                // 40 = 52.
                ushort val = (ushort)(_CompileBuffer.Count - indexOffset1);

                _CompileBuffer[indexOffset1] = App.lsb(val);
                _CompileBuffer[indexOffset1 + 1] = App.msb(val);
            }


        }

        /// <summary>
        /// Compiles the retentive mask
        /// </summary>
        private void CompileRetentiveMasks()
        {
            // Bits are set per data-item type and logical index in this buffer.
            BitBuffer bitBuf = new BitBuffer(BitBuffer.Mode.RetentiveFlags);
            int indexOffset1 = _CompileBuffer.Count;

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                _CompileBuffer.Add(0);
                _CompileBuffer.Add(0);
            }

            // Dump the retentive values into the retentive bit mask.
            System.Data.DataView diData;

            // Outputs, timer/counters and analog outputs have every item scanned; flags and
            // registers stop at the first system index, relying on the Logical_ID sort. A DBNull
            // in Retentive makes Convert.ToBoolean throw InvalidCastException.
            diData = new System.Data.DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((long)DITypes.DIOUTPUT), "Logical_ID", System.Data.DataViewRowState.CurrentRows);

            foreach (System.Data.DataRowView diRow in diData)
            {
                if (Convert.ToBoolean(diRow["Retentive"]))
                    bitBuf.SetBit(DITypes.DIOUTPUT, DataItem.GetLogicalIndex(diRow));
            }

            diData = new System.Data.DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((long)DITypes.DITMRCNTR), "Logical_ID", System.Data.DataViewRowState.CurrentRows);

            foreach (System.Data.DataRowView diRow in diData)
            {
                if (Convert.ToBoolean(diRow["Retentive"]))
                    bitBuf.SetBit(DITypes.DITMRCNTR, DataItem.GetLogicalIndex(diRow));
            }

            diData = new System.Data.DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((long)DITypes.DIFLAG), "Logical_ID", System.Data.DataViewRowState.CurrentRows);

            foreach (System.Data.DataRowView diRow in diData)
            {
                DataItem diBit = new DataItem(diRow);

                if (diBit.LogicalIndex >= _FirstSystemFlagIndex)
                {
                    break;
                }

                if (Convert.ToBoolean(diRow["Retentive"]))
                {
                    bitBuf.SetBit(DITypes.DIFLAG, DataItem.GetLogicalIndex(diRow));
                }
            }

            diData = new System.Data.DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((long)DITypes.DIAOUT), "Logical_ID", System.Data.DataViewRowState.CurrentRows);

            foreach (System.Data.DataRowView diRow in diData)
            {
                if (Convert.ToBoolean(diRow["Retentive"]))
                {
                    bitBuf.SetBit(DITypes.DIAOUT, DataItem.GetLogicalIndex(diRow));
                }
            }

            diData = new System.Data.DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((long)DITypes.DIREGISTER), "Logical_ID", System.Data.DataViewRowState.CurrentRows);

            foreach (System.Data.DataRowView diRow in diData)
            {
                DataItem diRegister = new DataItem(diRow);

                if (diRegister.LogicalIndex >= _FirstSystemRegisterIndex)
                {
                    break;
                }

                if (Convert.ToBoolean(diRow["Retentive"]))
                {
                    bitBuf.SetBit(DITypes.DIREGISTER, DataItem.GetLogicalIndex(diRow));
                }
            }

            if (Cmplr.Schema >= 10 && Cmplr.Schema <= 13)
            {
                // The length is measured from the prefix position, matching the convention used in
                // CompileInitialValues.
                ushort val = (ushort)(_CompileBuffer.Count - indexOffset1);

                _CompileBuffer[indexOffset1] = App.lsb(val);
                _CompileBuffer[indexOffset1 + 1] = App.msb(val);
            }
        }
    } // class Project
}
