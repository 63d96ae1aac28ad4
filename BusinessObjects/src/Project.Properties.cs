using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using AppUtilities;
using DataAccessLayer;

namespace BusinessObjects
{
    /// <summary>
    /// Project Class: construction, the public properties over the backing fields and the
    /// project data set, data item lookups, binary schema constants and the import resolution
    /// tables.
    /// </summary>
    /// <remarks>
    /// The project is shown in a PropertyGrid (DlgProjectProperties), labelled by
    /// ProjectPropertyDescriptor. Properties that are not part of that grid are marked
    /// Browsable(false).
    /// </remarks>
    public sealed partial class Project : ProjectPropertyType, IDisposable
    {
        #region Binary Schema Constants

        /// <summary>
        /// Schemas with the short project header (12-character names, flowchart count at byte 32).
        /// A controller that reports a schema range of 0/0 supports DefaultBinarySchema only.
        /// </summary>
        public const byte DefaultBinarySchema = 2;
        public const byte EnhancedInterfaceBinarySchema = 3;

        /// <summary>
        /// Schemas with the long project header (30-character names, no flowchart count).
        /// </summary>
        public const byte NativeHandleBinarySchema = 10;
        public const byte NativeHandleCmbtrBinarySchema = 11;
        public const byte NativeHandleNoDisplayBinarySchema = 12;
        public const byte NativeHandleIndModelBinarySchema = 13;

        /// <summary>
        /// Name field of the project header for the short schemas.
        /// </summary>
        public static class DefaultController
        {
            public const int ProjectNameSize = 12;
        }

        /// <summary>
        /// Name field of the project header for the NativeHandle schemas.
        /// </summary>
        public static class DualCoreController
        {
            public const int ProjectNameSize = 30;
        }

        static Project()
        {
            // BinarySchema was added to the file with project schema 3 (see Load).
            LatestProjectSchema = 3;
            MinBinarySchema = 1;
            MaxBinarySchema = NativeHandleIndModelBinarySchema;
            LatestBinarySchema = MaxBinarySchema;
        }

        /// <summary>
        /// True for the binary schemas this software compiles and uploads: 1 to 3 and 10 to 13.
        /// </summary>
        public static bool IsBinarySchemaValid(ushort schema)
        {
            return (schema >= MinBinarySchema && schema <= EnhancedInterfaceBinarySchema) ||
                   (schema >= NativeHandleBinarySchema && schema <= MaxBinarySchema);
        }

        #endregion Binary Schema Constants

        #region FIELDS

        private NanoSimulator _Simulator;

        /// <summary>
        /// Subscribers of RegisterDICallBackSubscriber, RegisterHSCCallBackSubscriber and
        /// RegisterHardwareConfigurationCallBackSubscriber.
        /// </summary>
        private List<DataItemDescriptorCallBack> _DataItemDescriptor;
        private List<HighSpeedCounterChanged> _HighSpeedCounterChanged;
        private List<HardwareConfigurationChanged> _HardwareConfigurationChanged;

        /// <summary>
        /// What the user chose for an entry of the import resolution tables (ImportDIAction,
        /// ImportDISeqAction). Before that an entry holds -1 (conflict, to be resolved) or -2
        /// (no conflict). The values are the results of the resolve dialogs.
        /// </summary>
        private enum ImportDI_Action
        {
            /// <summary>Keep the destination's items as they are.</summary>
            KeepCurrent = 1,
            /// <summary>Write the source items over the destination items of the same index.</summary>
            CreateNew = 2,
            /// <summary>Write the source items into the destination items chosen in ActNum.</summary>
            UseExisting = 3
        }

        #endregion FIELDS

        #region Constructor

        /// <summary>
        /// Creates an empty project; New, Load or UnCompile fills it.
        /// </summary>
        /// <param name="mode">How the project came to be (new, loaded, uploaded...).</param>
        public Project(Modes mode)
        {
            _Mode = mode;
            _FilePath = string.Empty;
            _ErrorList = new ErrorList();

            // One connection manager per project: Open returns the existing XML handle, so a
            // shared manager would give two live projects (import, backup) one data set.
            // The DAL fills this same data set on Load.
            _DAL = new DALConnectionManager();
            _XML = _DAL.Open(DALTypes.XML);
            _ProjectDS = _DAL[_XML].ProjectDS;

            _FlowCharts = new List<FlowChart>();
            _ObjectCharts = new List<FlowChart>();
            _Messages = new List<Message>();
            _EzTracBlockMapList = new SortedList<int, EasyTracBlockMap>();
            _ExecutionTreeRoot = new ChartExecutionTreeNode();
            _CompileBuffer = new CompileBuffer();
            _UploadBuffer = new CompileBuffer();
            _CompileMsgTable = new CompileMessageTable();
            _XRef = new XRef(this);
            _DebugDS = CreateDebugDS();
            _FlowChartPasteBuffer = new FlowChartPasteBuffer();
            _DataItemOffsets = new DataItemOffsetObject();

            _DataItemDescriptor = new List<DataItemDescriptorCallBack>();
            _HighSpeedCounterChanged = new List<HighSpeedCounterChanged>();
            _HardwareConfigurationChanged = new List<HardwareConfigurationChanged>();

            // The controller links; the serial one is selected until SelectedDeviceType says
            // otherwise.
            _Simulator = new NanoSimulator(this);
            _ControllerComSerial = new ControllerComSerial(this, DeviceType.nanoLC);
            _ControllerComSimulator = new ControllerComSimulator(this, DeviceType.nanoSimulator);
            _MemoryModuleDevice = new ControllerComSerial(this, DeviceType.nanoMM);
            _ControllerCom = _ControllerComSerial;
        }

        /// <summary>
        /// Builds the monitor's data set: one table per debug window tab (FlowChart, Block,
        /// Forces, SystemFlags, SystemRegisters), columns in DebugTableColumns order, keyed by
        /// Logical_ID.
        /// </summary>
        private static DataSet CreateDebugDS()
        {
            DataSet debugDS = new DataSet("DebugDS");
            foreach (string tab in new string[] { "FlowChart", "Block", "Forces", "SystemFlags", "SystemRegisters" })
            {
                DataTable table = debugDS.Tables.Add(tab);
                DataColumn logicalID = table.Columns.Add("Logical_ID", typeof(string));
                table.Columns.Add("Tag_Name", typeof(string));
                table.Columns.Add("Type", typeof(string));
                table.Columns.Add("DIType", typeof(DITypes));
                table.Columns.Add("SubType", typeof(string));
                table.Columns.Add("DISubType", typeof(DISubTypes));
                table.Columns.Add("Value", typeof(string));
                table.Columns.Add("Preset", typeof(string));
                table.PrimaryKey = new DataColumn[] { logicalID };
            }
            return debugDS;
        }

        /// <summary>
        /// Releases the project; the same clean-up as IDisposable.Dispose.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        #endregion Constructor

        #region Project Properties (property grid)

        /// <summary>
        /// The single row of the Project table (present after New, Load or an upload).
        /// </summary>
        private DataRow ProjectDataRow
        {
            get { return _ProjectDS.Project.Rows[0]; }
        }

        public string Name
        {
            get { return Convert.ToString(ProjectDataRow["Name"]); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException(Project_Resources.ProjectNameNull);
                ProjectDataRow["Name"] = value;
                _ChangesMade = true;
            }
        }

        public string Description
        {
            get { return Convert.ToString(ProjectDataRow["Description"]); }
            set
            {
                ProjectDataRow["Description"] = value;
                _ChangesMade = true;
            }
        }

        public string GUID
        {
            get { return _ProjectGUID.ToString(); }
        }

        public DateTime CreateDate
        {
            get { return Convert.ToDateTime(ProjectDataRow["Create_Date"]); }
        }

        public string CreatedBy
        {
            get { return Convert.ToString(ProjectDataRow["Created_By"]); }
            set { ProjectDataRow["Created_By"] = value; }
        }

        public DateTime EditDate
        {
            get { return Convert.ToDateTime(ProjectDataRow["Last_Edit_Date"]); }
            set { ProjectDataRow["Last_Edit_Date"] = value; }
        }

        public string EditedBy
        {
            get { return Convert.ToString(ProjectDataRow["Edited_By"]); }
            set { ProjectDataRow["Edited_By"] = value; }
        }

        /// <summary>
        /// The part of the Version column before the delimiter ("1" of "1.0").
        /// </summary>
        public string MajorVersion
        {
            get
            {
                string version = Convert.ToString(ProjectDataRow["Version"]);
                int delimiter = version.IndexOf(Project_Resources.Version_Delimiter, StringComparison.Ordinal);
                return delimiter < 0 ? version : version.Substring(0, delimiter);
            }
            set { SetVersion(value, MinorVersion); }
        }

        /// <summary>
        /// The part of the Version column after the delimiter ("0" of "1.0").
        /// </summary>
        public string MinorVersion
        {
            get
            {
                string version = Convert.ToString(ProjectDataRow["Version"]);
                int delimiter = version.IndexOf(Project_Resources.Version_Delimiter, StringComparison.Ordinal);
                return delimiter < 0 ? Project_Resources.Zero : version.Substring(delimiter + Project_Resources.Version_Delimiter.Length);
            }
            set { SetVersion(MajorVersion, value); }
        }

        private void SetVersion(string major, string minor)
        {
            // Both parts share one column, so neither may hold the delimiter.
            if (major.Contains(Project_Resources.Version_Delimiter) || minor.Contains(Project_Resources.Version_Delimiter))
                throw new ArgumentException(Project_Resources.Project_VersionCannotContainDelimiter);
            ProjectDataRow["Version"] = major + Project_Resources.Version_Delimiter + minor;
        }

        /// <summary>
        /// Full path of the project file, extension included.
        /// </summary>
        public string FileName
        {
            get { return _FilePath; }
            set { _FilePath = value; }
        }

        #endregion Project Properties (property grid)

        #region Project State

        [Browsable(false)]
        public Modes Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        /// <summary>
        /// Changes when the project, its configuration, a chart or a message differs from what
        /// was last saved or loaded; PreferencesOnly when only the project preferences differ.
        /// Setting None forgets the project's own changes (the charts and messages keep theirs).
        /// </summary>
        [Browsable(false)]
        public ChangeTypes ChangesMade
        {
            get
            {
                if (_ChangesMade || _ConfigChangesMade)
                    return ChangeTypes.Changes;
                foreach (FlowChart chart in _FlowCharts)
                    if (chart.ChangesMade) return ChangeTypes.Changes;
                foreach (FlowChart chart in _ObjectCharts)
                    if (chart.ChangesMade) return ChangeTypes.Changes;
                foreach (Message message in _Messages)
                    if (message.ChangesMade) return ChangeTypes.Changes;
                // Data item edits (data item editor, offsets) live only in the data set until saved.
                if (_ProjectDS.DataItem.GetChanges() != null)
                    return ChangeTypes.Changes;

                // Save and Load accept the data set's changes, so the original version of the
                // Preferences column is what is in the file.
                if (_ProjectDS.Project.Rows.Count > 0 && ProjectDataRow.HasVersion(DataRowVersion.Original) &&
                    !Equals(ProjectDataRow["Preferences", DataRowVersion.Original], ProjectDataRow["Preferences"]))
                    return ChangeTypes.PreferencesOnly;

                return ChangeTypes.None;
            }
            set
            {
                _ChangesMade = (value == ChangeTypes.Changes);
                if (value == ChangeTypes.None)
                {
                    _ConfigChangesMade = false;
                    _ProjectDS.Project.AcceptChanges();
                    _ProjectDS.DataItem.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// The project preferences (XML text), kept in the project file.
        /// </summary>
        [Browsable(false)]
        public string Preferences
        {
            get { return Convert.ToString(ProjectDataRow["Preferences"]); }
            set { ProjectDataRow["Preferences"] = value; }
        }

        /// <summary>
        /// Upload schema of the project (0 until a base unit chooses its default).
        /// </summary>
        [Browsable(false)]
        public byte BinarySchema
        {
            get { return (byte)Convert.ToInt32(ProjectDataRow["BinarySchema"]); }
            set { ProjectDataRow["BinarySchema"] = (int)value; }
        }

        [Browsable(false)]
        public Guid ProjectGUID
        {
            get { return _ProjectGUID; }
        }

        [Browsable(false)]
        public bool Errors
        {
            get { return _ErrorList.HasErrors; }
        }

        [Browsable(false)]
        public ErrorList ErrorList
        {
            get { return _ErrorList; }
        }

        #endregion Project State

        #region Project Contents

        [Browsable(false)]
        public ProjectDataSet ProjectDS
        {
            get { return _ProjectDS; }
        }

        [Browsable(false)]
        public ConfigurationDataSet ConfigurationDS
        {
            get { return _ConfigDS; }
        }

        [Browsable(false)]
        public ProjectDataSet.DataItemDataTable DataItemDT
        {
            get { return _ProjectDS.DataItem; }
        }

        [Browsable(false)]
        public ProjectDataSet.SubTypeDataTable SubTypeDT
        {
            get { return _ProjectDS.SubType; }
        }

        [Browsable(false)]
        public ProjectDataSet.DataTypeDataTable DataTypeDT
        {
            get { return _ProjectDS.DataType; }
        }

        /// <summary>
        /// The monitor's tables, one per debug window tab.
        /// </summary>
        [Browsable(false)]
        public DataSet DebugDS
        {
            get { return _DebugDS; }
        }

        [Browsable(false)]
        public DeviceConfig Configuration
        {
            get { return _Configuration; }
        }

        [Browsable(false)]
        public List<FlowChart> FlowCharts
        {
            get { return _FlowCharts; }
        }

        [Browsable(false)]
        public List<FlowChart> ObjectCharts
        {
            get { return _ObjectCharts; }
        }

        [Browsable(false)]
        public List<Message> Messages
        {
            get { return _Messages; }
        }

        /// <summary>
        /// Number of logic charts (an upload adds them without AddFlowChart, and Load counts the
        /// object charts' rows too, so the list is counted).
        /// </summary>
        [Browsable(false)]
        public int FlowChartCount
        {
            get { return _FlowCharts.Count; }
        }

        /// <summary>
        /// Blocks in all charts of the project, logic and object charts.
        /// </summary>
        [Browsable(false)]
        public int BlockCount
        {
            get
            {
                int count = 0;
                foreach (FlowChart chart in _FlowCharts)
                    count += chart.BlockCount;
                foreach (FlowChart chart in _ObjectCharts)
                    count += chart.BlockCount;
                return count;
            }
        }

        /// <summary>
        /// Blocks in the last compiled image, where a task chart counts once per start.
        /// </summary>
        [Browsable(false)]
        public int BlockCount2
        {
            get { return _CompileBuffer.BlockCount; }
        }

        [Browsable(false)]
        public int FirstSystemFlagIndex
        {
            get { return _FirstSystemFlagIndex; }
        }

        [Browsable(false)]
        public int FirstSystemRegisterIndex
        {
            get { return _FirstSystemRegisterIndex; }
        }

        [Browsable(false)]
        public XRef XRef
        {
            get { return _XRef; }
        }

        [Browsable(false)]
        public FlowChartPasteBuffer PasteBuffer
        {
            get { return _FlowChartPasteBuffer; }
        }

        [Browsable(false)]
        public DataItemOffsetObject DataItemOffsets
        {
            get { return _DataItemOffsets; }
        }

        #endregion Project Contents

        #region Compile and Controller

        [Browsable(false)]
        public CompileBuffer CompileBuffer
        {
            get { return _CompileBuffer; }
        }

        [Browsable(false)]
        public CompileBuffer UploadBuffer
        {
            get { return _UploadBuffer; }
        }

        [Browsable(false)]
        public CompileMessageTable CompileMsgTable
        {
            get { return _CompileMsgTable; }
        }

        /// <summary>
        /// Charts called by the last compile, from the logic charts down.
        /// </summary>
        [Browsable(false)]
        public ChartExecutionTreeNode ExecutionTreeRoot
        {
            get { return _ExecutionTreeRoot; }
        }

        /// <summary>
        /// Block maps of the last compile, by chart execution order.
        /// </summary>
        [Browsable(false)]
        public SortedList<int, EasyTracBlockMap> EzTracBlockMapList
        {
            get { return _EzTracBlockMapList; }
        }

        /// <summary>
        /// The selected controller link: the serial controller or the simulator.
        /// </summary>
        [Browsable(false)]
        public ControllerComBase ControllerCom
        {
            get { return _ControllerCom; }
        }

        [Browsable(false)]
        public ControllerComSerial MemoryModuleDevice
        {
            get { return _MemoryModuleDevice; }
        }

        [Browsable(false)]
        public NanoSimulator Simulator
        {
            get { return _Simulator; }
        }

        /// <summary>
        /// Selecting the simulator routes ControllerCom to the simulator; any other device
        /// type routes it to the serial controller. Reads give the selected link's type.
        /// </summary>
        [Browsable(false)]
        public DeviceType SelectedDeviceType
        {
            get { return _ControllerCom.DeviceType; }
            set
            {
                if (value == DeviceType.nanoSimulator)
                    _ControllerCom = _ControllerComSimulator;
                else
                    _ControllerCom = _ControllerComSerial;
            }
        }

        /// <summary>
        /// Writes the flowchart section of a compiled image as text (App.Config_DumpFlowcharts).
        /// </summary>
        private static void DumpFlowcharts(CompileBuffer compileBuffer, string dumpFile)
        {
            compileBuffer.DumpFlowcharts(dumpFile);
        }

        /// <summary>
        /// Unpacks the presets section; the reverse of CompilePresets.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="uploadBuffer">The upload buffer, read from the section start.</param>
        /// <returns></returns>
        private bool UnCompilePresets(Project project, CompileBuffer uploadBuffer)
        {
            DataView diView;

            // 2 Bytes = per section size
            switch (Cmplr.Schema)
            {
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    uploadBuffer.GetByte();
                    uploadBuffer.GetByte();
                    break;
            }

            switch (Cmplr.Schema)
            {
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID: // fall through
                case Cmplr.MRC2GUID:
                    // Outputs: App.Max_Outputs records of three value bytes and a byte holding
                    // bits 24-27 of the value and the subtype flags.
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.DO), "Logical_ID", DataViewRowState.CurrentRows);
                    for (int i = 0; i < App.Max_Outputs; i++)
                    {
                        int value = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) + (uploadBuffer.GetByte() << 16);
                        byte bitfield = uploadBuffer.GetByte();
                        value += (bitfield & 0x0F) << 24;

                        // Records past the configured outputs are padding.
                        if (i >= diView.Count) continue;

                        SetUploadedOutputSubType(diView[i], bitfield >> 6);
                        SetUploadedInitialValue(diView[i], value);
                    }

                    // Tmrs: one record per timer/counter, subtype in the top two bits.
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.Tmr_Cntr), "Logical_ID", DataViewRowState.CurrentRows);
                    foreach (DataRowView dvr in diView)
                    {
                        int value = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) + (uploadBuffer.GetByte() << 16);
                        byte bitfield = uploadBuffer.GetByte();
                        value += (bitfield & 0x0F) << 24;

                        SetUploadedTmrCntrSubType(dvr, bitfield >> 6);
                        SetUploadedInitialValue(dvr, value);
                    }
                    break;

                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID: // fall through
                case Cmplr.UMC800_v3GUID:
                {
                    // Outputs: the packed subtype flags, then App.Max_Outputs values of 4 bytes.
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.DO), "Logical_ID", DataViewRowState.CurrentRows);
                    int[] flags = ReadPackedFlags(uploadBuffer, App.Max_Outputs);
                    for (int i = 0; i < App.Max_Outputs; i++)
                    {
                        int value = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) + (uploadBuffer.GetByte() << 16) + (uploadBuffer.GetByte() << 24);
                        if (i >= diView.Count) continue;

                        SetUploadedOutputSubType(diView[i], flags[i]);
                        SetUploadedInitialValue(diView[i], value);
                    }

                    // TmrCntrs: the packed subtype flags, then one value per timer/counter.
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.Tmr_Cntr), "Logical_ID", DataViewRowState.CurrentRows);
                    flags = ReadPackedFlags(uploadBuffer, App.Max_TmrCntrs);
                    for (int i = 0; i < diView.Count; i++)
                    {
                        int value = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) + (uploadBuffer.GetByte() << 16) + (uploadBuffer.GetByte() << 24);
                        if (i < flags.Length)
                            SetUploadedTmrCntrSubType(diView[i], flags[i]);
                        SetUploadedInitialValue(diView[i], value);
                    }
                    break;
                }
            }

            // Only the UMK38 supports high speed counters: App.Max_HSCs values of 4 bytes.
            if (Cmplr.Schema == Cmplr.UMK38GUID)
            {
                diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.HSC), "Logical_ID", DataViewRowState.CurrentRows);
                for (int i = 0; i < App.Max_HSCs; i++)
                {
                    int value = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) + (uploadBuffer.GetByte() << 16) + (uploadBuffer.GetByte() << 24);
                    if (i < diView.Count)
                        SetUploadedInitialValue(diView[i], value);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the 2-bit flags CompilePresets packs four to a byte, first item in the low bits.
        /// A trailing partial byte is not in the image and reads as 0.
        /// </summary>
        private static int[] ReadPackedFlags(CompileBuffer uploadBuffer, int count)
        {
            int[] flags = new int[count];
            int packed = 0;
            for (int i = 0; i < count; i++)
            {
                if (i % 4 == 0)
                    packed = (i + 3 < count) ? uploadBuffer.GetByte() : 0;
                flags[i] = (packed >> (2 * (i % 4))) & 0x03;
            }
            return flags;
        }

        /// <summary>
        /// Output flags: 01 auto reset, 10 TOFF access only; 00 leaves the subtype.
        /// </summary>
        private static void SetUploadedOutputSubType(DataRowView dvr, int flags)
        {
            if (flags == 1)
                dvr["SubType_ID"] = (long)DISubTypes.DO_AutoReset;
            else if (flags == 2)
                dvr["SubType_ID"] = (long)DISubTypes.DO_TOFF_AccessOnly;
        }

        /// <summary>
        /// Timer/counter flags: 01 timer, 10 counter, 11 master counter; 00 leaves the subtype.
        /// </summary>
        private static void SetUploadedTmrCntrSubType(DataRowView dvr, int flags)
        {
            switch (flags)
            {
                case 1:
                    dvr["SubType_ID"] = (long)DISubTypes.Timer;
                    break;
                case 2:
                    dvr["SubType_ID"] = (long)DISubTypes.Counter;
                    break;
                case 3:
                    dvr["SubType_ID"] = (long)DISubTypes.Master_Cntr;
                    break;
            }
        }

        private static void SetUploadedInitialValue(DataRowView dvr, int value)
        {
            DataItem di = new DataItem(dvr);
            // As in UnCompileInitialValues, a zero leaves the initial value as it is.
            if (value != 0)
                dvr["Initial_Value"] = DataItem.ConvertInt32ToDataItemValueString(di.Type, di.SubType, value, false, false);
        }

        #endregion Compile and Controller

        #region Data Items

        /// <summary>
        /// Turns the DataItem column events (validation, descriptor callbacks) on and off.
        /// </summary>
        [Browsable(false)]
        public bool DataItemColumnEventsEnable
        {
            get { return _DataItemColumEventsEnable; }
            set
            {
                if (value == _DataItemColumEventsEnable)
                    return;
                _DataItemColumEventsEnable = value;
                if (value)
                {
                    _ProjectDS.DataItem.ColumnChanging += ProjectDataItemColumnChanging;
                    _ProjectDS.DataItem.ColumnChanged += ProjectDataItemColumnChanged;
                }
                else
                {
                    _ProjectDS.DataItem.ColumnChanging -= ProjectDataItemColumnChanging;
                    _ProjectDS.DataItem.ColumnChanged -= ProjectDataItemColumnChanged;
                }
            }
        }

        /// <summary>
        /// The data items of one type, sorted by Logical_ID.
        /// </summary>
        public DataView DataItemView(DITypes type)
        {
            DataView view;
            return _DataItemViews.TryGetValue(type, out view) ? view
                : new DataView(_ProjectDS.DataItem, "DataType_ID=" + (int)type, "Logical_ID", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// A view on all data items with the given filter and sort.
        /// </summary>
        public DataView GetDataItemView(string filter, string sort)
        {
            return new DataView(_ProjectDS.DataItem, filter, sort, DataViewRowState.CurrentRows);
        }

        /// <summary>Get a DataItem by its logical ID.</summary>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(string logicalID)
        {
            DataRow[] rows = _ProjectDS.DataItem.Select(string.Format("Logical_ID='{0}'", (logicalID ?? string.Empty).Replace("'", "''")));
            return (rows.Length == 1) ? new DataItem(rows[0]) : null;
        }

        /// <summary>Get a DataItem by type and logical index.</summary>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(DITypes diType, int logicalIndex)
        {
            // A field of a timer/counter or HSC (an operand's token keeps the field's type) is
            // found on its timer/counter or HSC.
            switch (diType)
            {
                case DITypes.DITCENABLE:
                case DITypes.DITCDONE:
                case DITypes.DITCPRESET:
                case DITypes.DITCACCUMLATOR:
                    diType = DITypes.DITMRCNTR;
                    break;
                case DITypes.DIHSCENABLE:
                case DITypes.DIHSCDONE:
                case DITypes.DIHSCPRESET:
                case DITypes.DIHSCACCUMLATOR:
                    diType = DITypes.DIHSC;
                    break;
            }
            return GetDataItem(DataItem.MakeLogicalID(diType, logicalIndex));
        }

        /// <summary>Get a DataItem by type and tag name.</summary>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(DITypes diType, string tagName)
        {
            DataRow[] rows = _ProjectDS.DataItem.Select(string.Format("DataType_ID={0} AND Tag_Name='{1}'", (int)diType, (tagName ?? string.Empty).Replace("'", "''")));
            return (rows.Length > 0) ? new DataItem(rows[0]) : null;
        }

        /// <summary>Get a DataItem by its row ID.</summary>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(long id)
        {
            DataRow row = _ProjectDS.DataItem.FindByID(id);
            return (row != null) ? new DataItem(row) : null;
        }

        /// <summary>Get the DataItem an operand refers to.</summary>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(ExpressionOperand operand)
        {
            return GetDataItem(operand.DiType, operand.LogicalIndex);
        }

        /// <summary>
        /// The data items of a type whose display text (logical ID and tag name) contains
        /// matchString, ignoring case.
        /// </summary>
        public List<DataItem> GetDataItems(DITypes type, string matchString)
        {
            List<DataItem> items = new List<DataItem>();
            foreach (DataRowView row in DataItemView(type))
            {
                DataItem item = new DataItem(row);
                if (item.DisplayText.IndexOf(matchString, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Splits an hours:minutes:seconds, minutes:seconds or seconds value. An empty value is
        /// zero.
        /// </summary>
        private static bool TryParseHMS(string value, out int hours, out int minutes, out int seconds, out int fieldCount)
        {
            hours = minutes = seconds = 0;
            string[] fields = value.Trim().Length == 0 ? new string[0] : value.Split(':');
            fieldCount = fields.Length;
            if (fieldCount > 3)
                return false;

            // Filled from the right: one field is seconds, two are minutes and seconds.
            int[] numbers = new int[3];
            for (int i = 0; i < fields.Length; i++)
            {
                if (!int.TryParse(fields[i].Trim(), NumberStyles.None, NumberFormatInfo.InvariantInfo, out numbers[3 - fields.Length + i]))
                    return false;
            }
            hours = numbers[0];
            minutes = numbers[1];
            seconds = numbers[2];
            return true;
        }

        /// <summary>
        /// Checks an HourMinSec initial value.
        /// </summary>
        /// <returns>The error text, or an empty string when the value is valid.</returns>
        private static string ValidateHMS(string value)
        {
            int hours, minutes, seconds, fieldCount;
            if (!TryParseHMS(value, out hours, out minutes, out seconds, out fieldCount))
                return Project_Resources.DataItem_HMS_CouldNotParse;
            // The stored form is hh:mm:ss with two hour digits (DataItem reads fixed positions).
            if (hours > 99)
                return Project_Resources.DataItem_HMS_HoursLimit_HMS;
            if (minutes > 59)
                return (fieldCount == 3) ? Project_Resources.DataItem_HMS_MinutesLimit : Project_Resources.DataItem_HMS_MinutesLimit_xMS;
            if (seconds > 59)
                return (fieldCount == 1) ? Project_Resources.DataItem_HMS_SecondsLimit_xxS : Project_Resources.DataItem_HMS_SecondsLimit;
            return string.Empty;
        }

        /// <summary>
        /// Writes a valid HourMinSec value as hh:mm:ss ("5:30" gives "00:05:30").
        /// </summary>
        private static string FormatHMS(string value)
        {
            int hours, minutes, seconds, fieldCount;
            if (!TryParseHMS(value, out hours, out minutes, out seconds, out fieldCount))
                return value;
            return string.Format("{0:d2}:{1:d2}:{2:d2}", hours, minutes, seconds);
        }

        #endregion Data Items

        #region Import Resolution Tables

        /// <summary>
        /// Size of the resolution tables (set by SetForImport).
        /// </summary>
        private int MaxImportDI { get; set; }

        /// <summary>
        /// Logical IDs (in the source project) of the single data items to resolve, sorted.
        /// </summary>
        [Browsable(false)]
        public string[] ImportDItoResolve { get; private set; }

        [Browsable(false)]
        public int ImportDICount { get; private set; }

        [Browsable(false)]
        public int[] ImportDIAction
        {
            get { return _ImportDIAction; }
        }

        [Browsable(false)]
        public int[] ImportDIActNum
        {
            get { return _ImportDIActNum; }
        }

        /// <summary>
        /// First and last source data item of each sequence to import.
        /// </summary>
        [Browsable(false)]
        public DataItem[] ImportDISeqLo { get; private set; }

        [Browsable(false)]
        public DataItem[] ImportDISeqHi { get; private set; }

        /// <summary>
        /// Sequences to resolve. After SegregateDISeq these are the conflicting ones, followed
        /// (up to _ImportDISeqCountAll) by those without conflict.
        /// </summary>
        [Browsable(false)]
        public int ImportDISeqCount { get; private set; }

        [Browsable(false)]
        public int[] ImportDISeqAction
        {
            get { return _ImportDISeqAction; }
        }

        [Browsable(false)]
        public int[] ImportDISeqActNum
        {
            get { return _ImportDISeqActNum; }
        }

        /// <summary>
        /// Adds a source data item to the list to resolve, keeping the list sorted and without
        /// repeats.
        /// </summary>
        private void AddDItoImport(DataItem add)
        {
            if (GetDItoImport(add) >= 0)
                return;

            int index = ImportDICount;
            while (index > 0 && string.CompareOrdinal(ImportDItoResolve[index - 1], add.Logical_ID) > 0)
            {
                MoveDItoImport(index - 1, index);
                index--;
            }
            ImportDItoResolve[index] = add.Logical_ID;
            _ImportDIAction[index] = -1;
            _ImportDIActNum[index] = -1;
            ImportDICount++;
        }

        private void MoveDItoImport(int from, int to)
        {
            ImportDItoResolve[to] = ImportDItoResolve[from];
            _ImportDIAction[to] = _ImportDIAction[from];
            _ImportDIActNum[to] = _ImportDIActNum[from];
        }

        /// <returns>Index of the data item in the list to resolve, or -1.</returns>
        private int GetDItoImport(DataItem item)
        {
            for (int i = 0; i < ImportDICount; i++)
            {
                if (ImportDItoResolve[i] == item.Logical_ID)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Adds a source sequence; action is -1 when it conflicts with the destination, -2 when
        /// not. The ends are stored low to high.
        /// </summary>
        private void AddDISeqtoImport(DataItem first, DataItem last, int action)
        {
            bool reversed = first.LogicalIndex > last.LogicalIndex;
            ImportDISeqLo[ImportDISeqCount] = reversed ? last : first;
            ImportDISeqHi[ImportDISeqCount] = reversed ? first : last;
            _ImportDISeqAction[ImportDISeqCount] = action;
            _ImportDISeqActNum[ImportDISeqCount] = -1;
            ImportDISeqCount++;
        }

        private void MoveDISeqtoImport(int from, int to)
        {
            ImportDISeqLo[to] = ImportDISeqLo[from];
            ImportDISeqHi[to] = ImportDISeqHi[from];
            _ImportDISeqAction[to] = _ImportDISeqAction[from];
            _ImportDISeqActNum[to] = _ImportDISeqActNum[from];
        }

        /// <returns>Index of the sequence (among the first count) holding the item, or -1.</returns>
        private int FindDISeqtoImport(DataItem item, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (ImportDISeqLo[i].Type == item.Type &&
                    ImportDISeqLo[i].LogicalIndex <= item.LogicalIndex &&
                    item.LogicalIndex <= ImportDISeqHi[i].LogicalIndex)
                    return i;
            }
            return -1;
        }

        /// <returns>Index of the sequence to resolve that holds the item, or -1.</returns>
        private int GetDISeqtoImport(DataItem item)
        {
            return FindDISeqtoImport(item, ImportDISeqCount);
        }

        /// <returns>Index of any sequence that holds the item, or -1.</returns>
        private int GetDISeqtoImportAll(DataItem item)
        {
            return FindDISeqtoImport(item, _ImportDISeqCountAll);
        }

        /// <summary>
        /// Merges sequences of one type that overlap, so every source item is in one sequence at
        /// most. A merged sequence conflicts if one of its parts did.
        /// </summary>
        public void CombineDISeq()
        {
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = 0; i < ImportDISeqCount && !merged; i++)
                {
                    for (int j = i + 1; j < ImportDISeqCount && !merged; j++)
                    {
                        if (ImportDISeqLo[i].Type != ImportDISeqLo[j].Type ||
                            ImportDISeqHi[i].LogicalIndex < ImportDISeqLo[j].LogicalIndex ||
                            ImportDISeqHi[j].LogicalIndex < ImportDISeqLo[i].LogicalIndex)
                            continue;

                        if (ImportDISeqLo[j].LogicalIndex < ImportDISeqLo[i].LogicalIndex)
                            ImportDISeqLo[i] = ImportDISeqLo[j];
                        if (ImportDISeqHi[j].LogicalIndex > ImportDISeqHi[i].LogicalIndex)
                            ImportDISeqHi[i] = ImportDISeqHi[j];
                        // -1 (conflict) wins over -2.
                        _ImportDISeqAction[i] = Math.Max(_ImportDISeqAction[i], _ImportDISeqAction[j]);

                        for (int k = j + 1; k < ImportDISeqCount; k++)
                            MoveDISeqtoImport(k, k - 1);
                        ImportDISeqCount--;
                        merged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Separates the single data items from the sequences: a single item that lies in a
        /// sequence is resolved with that sequence and leaves the single list. Then the
        /// conflicting sequences are put first; only they are offered for resolution
        /// (ImportDISeqCount), the others follow up to _ImportDISeqCountAll.
        /// </summary>
        public void SegregateDISeq(Project sourceProject)
        {
            for (int i = ImportDICount - 1; i >= 0; i--)
            {
                if (GetDISeqtoImport(sourceProject.GetDataItem(ImportDItoResolve[i])) < 0)
                    continue;
                for (int k = i + 1; k < ImportDICount; k++)
                    MoveDItoImport(k, k - 1);
                ImportDICount--;
            }

            _ImportDISeqCountAll = ImportDISeqCount;
            List<int> order = new List<int>();
            for (int i = 0; i < _ImportDISeqCountAll; i++)
                if (_ImportDISeqAction[i] == -1) order.Add(i);
            int conflicts = order.Count;
            for (int i = 0; i < _ImportDISeqCountAll; i++)
                if (_ImportDISeqAction[i] != -1) order.Add(i);

            DataItem[] lo = (DataItem[])ImportDISeqLo.Clone();
            DataItem[] hi = (DataItem[])ImportDISeqHi.Clone();
            int[] action = (int[])_ImportDISeqAction.Clone();
            int[] actNum = (int[])_ImportDISeqActNum.Clone();
            for (int i = 0; i < order.Count; i++)
            {
                ImportDISeqLo[i] = lo[order[i]];
                ImportDISeqHi[i] = hi[order[i]];
                _ImportDISeqAction[i] = action[order[i]];
                _ImportDISeqActNum[i] = actNum[order[i]];
            }
            ImportDISeqCount = conflicts;
        }

        /// <summary>
        /// Writes the source sequences into the destination's data items as resolved: over the
        /// items of the same index (no conflict, or overwrite), into the items from ActNum on
        /// (assigned), or not at all (keep current). The blocks' operands follow in
        /// ImportDataItem/ImportDataItemSeq.
        /// </summary>
        public void AdjustDestDISeq(Project sourceProject)
        {
            DataItemColumnEventsEnable = false;
            for (int i = 0; i < _ImportDISeqCountAll; i++)
            {
                if (_ImportDISeqAction[i] == (int)ImportDI_Action.KeepCurrent)
                    continue;

                bool assigned = _ImportDISeqAction[i] == (int)ImportDI_Action.UseExisting;
                int first = ImportDISeqLo[i].LogicalIndex;
                int destFirst = assigned ? _ImportDISeqActNum[i] : first;
                for (int index = first; index <= ImportDISeqHi[i].LogicalIndex; index++)
                {
                    DataItem source = sourceProject.GetDataItem(ImportDISeqLo[i].Type, index);
                    DataItem dest = GetDataItem(source.Type, destFirst + index - first);

                    // A default source name would name the wrong index once moved.
                    if (!assigned || source.TagName != DataItem.MakeDefaultTagName(source.Type, source.LogicalIndex))
                        dest.TagName = source.TagName;
                    dest.SetSubType(source.SubType);
                    dest.InitialValue = source.InitialValue;
                    dest.InitialBoolValue = source.InitialBoolValue;
                    dest.Description = source.Description;
                }
            }
            DataItemColumnEventsEnable = true;
        }

        #endregion Import Resolution Tables
    }
}
