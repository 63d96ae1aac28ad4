namespace BusinessObjects {
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Project_Resources {
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal Project_Resources() {
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BusinessObjects.Project_Resources", typeof(Project_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static string Audit_Category {
			get { return ResourceManager.GetString("Audit_Category", resourceCulture); }
		}

		internal static string CompileError_NoBaseSelected {
			get { return ResourceManager.GetString("CompileError_NoBaseSelected", resourceCulture); }
		}

		internal static string CompilerMsg_ActionObject {
			get { return ResourceManager.GetString("CompilerMsg_ActionObject", resourceCulture); }
		}

		internal static string CompilerMsg_Finished {
			get { return ResourceManager.GetString("CompilerMsg_Finished", resourceCulture); }
		}

		internal static string CompilerMsg_Flowchart {
			get { return ResourceManager.GetString("CompilerMsg_Flowchart", resourceCulture); }
		}

		internal static string CompilerMsg_FlowchartInformation {
			get { return ResourceManager.GetString("CompilerMsg_FlowchartInformation", resourceCulture); }
		}

		internal static string CompilerMsg_FlowchartSection {
			get { return ResourceManager.GetString("CompilerMsg_FlowchartSection", resourceCulture); }
		}

		internal static string CompilerMsg_InitialValuesSection {
			get { return ResourceManager.GetString("CompilerMsg_InitialValuesSection", resourceCulture); }
		}

		internal static string CompilerMsg_LadderChart {
			get { return ResourceManager.GetString("CompilerMsg_LadderChart", resourceCulture); }
		}

		internal static string CompilerMsg_MergeComplete {
			get { return ResourceManager.GetString("CompilerMsg_MergeComplete", resourceCulture); }
		}

		internal static string CompilerMsg_MergeConfiguration {
			get { return ResourceManager.GetString("CompilerMsg_MergeConfiguration", resourceCulture); }
		}

		internal static string CompilerMsg_MergeFlowchartAdd {
			get { return ResourceManager.GetString("CompilerMsg_MergeFlowchartAdd", resourceCulture); }
		}

		internal static string CompilerMsg_MergeFLowchartNoChange {
			get { return ResourceManager.GetString("CompilerMsg_MergeFLowchartNoChange", resourceCulture); }
		}

		internal static string CompilerMsg_MergeFlowchartReplace {
			get { return ResourceManager.GetString("CompilerMsg_MergeFlowchartReplace", resourceCulture); }
		}

		internal static string CompilerMsg_MergeFlowcharts {
			get { return ResourceManager.GetString("CompilerMsg_MergeFlowcharts", resourceCulture); }
		}

		internal static string CompilerMsg_MergeMessages {
			get { return ResourceManager.GetString("CompilerMsg_MergeMessages", resourceCulture); }
		}

		internal static string CompilerMsg_MergePresetsValues {
			get { return ResourceManager.GetString("CompilerMsg_MergePresetsValues", resourceCulture); }
		}

		internal static string CompilerMsg_MergeRetentiveMasks {
			get { return ResourceManager.GetString("CompilerMsg_MergeRetentiveMasks", resourceCulture); }
		}

		internal static string CompilerMsg_MessageInformation {
			get { return ResourceManager.GetString("CompilerMsg_MessageInformation", resourceCulture); }
		}

		internal static string CompilerMsg_MessageSection {
			get { return ResourceManager.GetString("CompilerMsg_MessageSection", resourceCulture); }
		}

		internal static string CompilerMsg_ModuleConfigSection {
			get { return ResourceManager.GetString("CompilerMsg_ModuleConfigSection", resourceCulture); }
		}

		internal static string CompilerMsg_ObjectChartsSection {
			get { return ResourceManager.GetString("CompilerMsg_ObjectChartsSection", resourceCulture); }
		}

		internal static string CompilerMsg_PresetsSection {
			get { return ResourceManager.GetString("CompilerMsg_PresetsSection", resourceCulture); }
		}

		internal static string CompilerMsg_ProjectSection {
			get { return ResourceManager.GetString("CompilerMsg_ProjectSection", resourceCulture); }
		}

		internal static string CompilerMsg_ProjectSize {
			get { return ResourceManager.GetString("CompilerMsg_ProjectSize", resourceCulture); }
		}

		internal static string CompilerMsg_ProjectSizeError {
			get { return ResourceManager.GetString("CompilerMsg_ProjectSizeError", resourceCulture); }
		}

		internal static string CompilerMsg_RetentiveSection {
			get { return ResourceManager.GetString("CompilerMsg_RetentiveSection", resourceCulture); }
		}

		internal static string CompilerMsg_Start {
			get { return ResourceManager.GetString("CompilerMsg_Start", resourceCulture); }
		}

		internal static string CompilerMsg_StartMerge {
			get { return ResourceManager.GetString("CompilerMsg_StartMerge", resourceCulture); }
		}

		internal static string CompilerMsg_TaskChart {
			get { return ResourceManager.GetString("CompilerMsg_TaskChart", resourceCulture); }
		}

		internal static string CompilerMsg_TaskChartSection {
			get { return ResourceManager.GetString("CompilerMsg_TaskChartSection", resourceCulture); }
		}

		internal static string CompilerMsg_TestObject {
			get { return ResourceManager.GetString("CompilerMsg_TestObject", resourceCulture); }
		}

		internal static string ConfigFile_LoadError {
			get { return ResourceManager.GetString("ConfigFile_LoadError", resourceCulture); }
		}

		internal static string Configuration {
			get { return ResourceManager.GetString("Configuration", resourceCulture); }
		}

		internal static string Configuration_Description {
			get { return ResourceManager.GetString("Configuration_Description", resourceCulture); }
		}

		internal static string Create_Date {
			get { return ResourceManager.GetString("Create_Date", resourceCulture); }
		}

		internal static string Create_Date_Description {
			get { return ResourceManager.GetString("Create_Date_Description", resourceCulture); }
		}

		internal static string Created_By {
			get { return ResourceManager.GetString("Created_By", resourceCulture); }
		}

		internal static string Created_By_Description {
			get { return ResourceManager.GetString("Created_By_Description", resourceCulture); }
		}

		internal static string CurrentDate {
			get { return ResourceManager.GetString("CurrentDate", resourceCulture); }
		}

		internal static string CurrentTime {
			get { return ResourceManager.GetString("CurrentTime", resourceCulture); }
		}

		internal static string DataItem_AssignedtoHSC1 {
			get { return ResourceManager.GetString("DataItem_AssignedtoHSC1", resourceCulture); }
		}

		internal static string DataItem_AssignedtoHSC2 {
			get { return ResourceManager.GetString("DataItem_AssignedtoHSC2", resourceCulture); }
		}

		internal static string DataItem_BitText_OFF {
			get { return ResourceManager.GetString("DataItem_BitText_OFF", resourceCulture); }
		}

		internal static string DataItem_BitText_ON {
			get { return ResourceManager.GetString("DataItem_BitText_ON", resourceCulture); }
		}

		internal static string DataItem_Counter_InitialValue_NotNumeric {
			get { return ResourceManager.GetString("DataItem_Counter_InitialValue_NotNumeric", resourceCulture); }
		}

		internal static string DataItem_Counter_InitialValue_TooLarge {
			get { return ResourceManager.GetString("DataItem_Counter_InitialValue_TooLarge", resourceCulture); }
		}

		internal static string DataItem_Counter_LessThanZero {
			get { return ResourceManager.GetString("DataItem_Counter_LessThanZero", resourceCulture); }
		}

		internal static string DataItem_Date_FormatError {
			get { return ResourceManager.GetString("DataItem_Date_FormatError", resourceCulture); }
		}

		internal static string DataItem_DayOfWeek_Invalid {
			get { return ResourceManager.GetString("DataItem_DayOfWeek_Invalid", resourceCulture); }
		}

		internal static string DataItem_HMS_CouldNotParse {
			get { return ResourceManager.GetString("DataItem_HMS_CouldNotParse", resourceCulture); }
		}

		internal static string DataItem_HMS_Hours {
			get { return ResourceManager.GetString("DataItem_HMS_Hours", resourceCulture); }
		}

		internal static string DataItem_HMS_HoursLimit_HMS {
			get { return ResourceManager.GetString("DataItem_HMS_HoursLimit_HMS", resourceCulture); }
		}

		internal static string DataItem_HMS_Minutes {
			get { return ResourceManager.GetString("DataItem_HMS_Minutes", resourceCulture); }
		}

		internal static string DataItem_HMS_MinutesLimit {
			get { return ResourceManager.GetString("DataItem_HMS_MinutesLimit", resourceCulture); }
		}

		internal static string DataItem_HMS_MinutesLimit_xMS {
			get { return ResourceManager.GetString("DataItem_HMS_MinutesLimit_xMS", resourceCulture); }
		}

		internal static string DataItem_HMS_MinutesSeconds {
			get { return ResourceManager.GetString("DataItem_HMS_MinutesSeconds", resourceCulture); }
		}

		internal static string DataItem_HMS_Seconds {
			get { return ResourceManager.GetString("DataItem_HMS_Seconds", resourceCulture); }
		}

		internal static string DataItem_HMS_SecondsLimit {
			get { return ResourceManager.GetString("DataItem_HMS_SecondsLimit", resourceCulture); }
		}

		internal static string DataItem_HMS_SecondsLimit_xxS {
			get { return ResourceManager.GetString("DataItem_HMS_SecondsLimit_xxS", resourceCulture); }
		}

		internal static string DataItem_HSC_NotEnabled {
			get { return ResourceManager.GetString("DataItem_HSC_NotEnabled", resourceCulture); }
		}

		internal static string DataItem_HSC_Preset_LessThanZero {
			get { return ResourceManager.GetString("DataItem_HSC_Preset_LessThanZero", resourceCulture); }
		}

		internal static string DataItem_HSC_Preset_NotNumeric {
			get { return ResourceManager.GetString("DataItem_HSC_Preset_NotNumeric", resourceCulture); }
		}

		internal static string DataItem_HSC_Preset_TooLarge {
			get { return ResourceManager.GetString("DataItem_HSC_Preset_TooLarge", resourceCulture); }
		}

		internal static string DataItem_HSC0_LogicalID {
			get { return ResourceManager.GetString("DataItem_HSC0_LogicalID", resourceCulture); }
		}

		internal static string DataItem_HSC1_LogicalID {
			get { return ResourceManager.GetString("DataItem_HSC1_LogicalID", resourceCulture); }
		}

		internal static string DataItem_Input0_LogicalID {
			get { return ResourceManager.GetString("DataItem_Input0_LogicalID", resourceCulture); }
		}

		internal static string DataItem_Input1_LogicalID {
			get { return ResourceManager.GetString("DataItem_Input1_LogicalID", resourceCulture); }
		}

		internal static string DataItem_Integer_InitialValue_NotNumeric {
			get { return ResourceManager.GetString("DataItem_Integer_InitialValue_NotNumeric", resourceCulture); }
		}

		internal static string DataItem_Integer_InitialValue_TooLarge {
			get { return ResourceManager.GetString("DataItem_Integer_InitialValue_TooLarge", resourceCulture); }
		}

		internal static string DataItem_Integer_LessThanZero {
			get { return ResourceManager.GetString("DataItem_Integer_LessThanZero", resourceCulture); }
		}

		internal static string DataItem_Logical_ID_Required {
			get { return ResourceManager.GetString("DataItem_Logical_ID_Required", resourceCulture); }
		}

		internal static string DataItem_LogicalID_Not_Unique {
			get { return ResourceManager.GetString("DataItem_LogicalID_Not_Unique", resourceCulture); }
		}

		internal static string DataItem_LongTime_FormatError {
			get { return ResourceManager.GetString("DataItem_LongTime_FormatError", resourceCulture); }
		}

		internal static string DataItem_MSec_InitialValue_LessThanZero {
			get { return ResourceManager.GetString("DataItem_MSec_InitialValue_LessThanZero", resourceCulture); }
		}

		internal static string DataItem_MSec_InitialValue_NotNumeric {
			get { return ResourceManager.GetString("DataItem_MSec_InitialValue_NotNumeric", resourceCulture); }
		}

		internal static string DataItem_MSec_InitialValue_TooLarge {
			get { return ResourceManager.GetString("DataItem_MSec_InitialValue_TooLarge", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyAt {
			get { return ResourceManager.GetString("DataItem_Nano_KeyAt", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyDown {
			get { return ResourceManager.GetString("DataItem_Nano_KeyDown", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyLeft {
			get { return ResourceManager.GetString("DataItem_Nano_KeyLeft", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyMIOK {
			get { return ResourceManager.GetString("DataItem_Nano_KeyMIOK", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyOK {
			get { return ResourceManager.GetString("DataItem_Nano_KeyOK", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyRight {
			get { return ResourceManager.GetString("DataItem_Nano_KeyRight", resourceCulture); }
		}

		internal static string DataItem_Nano_KeyUp {
			get { return ResourceManager.GetString("DataItem_Nano_KeyUp", resourceCulture); }
		}

		internal static string DataItem_Number_Format1 {
			get { return ResourceManager.GetString("DataItem_Number_Format1", resourceCulture); }
		}

		internal static string DataItem_Number_Format2 {
			get { return ResourceManager.GetString("DataItem_Number_Format2", resourceCulture); }
		}

		internal static string DataItem_Number_Format3 {
			get { return ResourceManager.GetString("DataItem_Number_Format3", resourceCulture); }
		}

		internal static string DataItem_Number_SubTypeNotConfigured {
			get { return ResourceManager.GetString("DataItem_Number_SubTypeNotConfigured", resourceCulture); }
		}

		internal static string DataItem_Output0_LogicalID {
			get { return ResourceManager.GetString("DataItem_Output0_LogicalID", resourceCulture); }
		}

		internal static string DataItem_Output1_LogicalID {
			get { return ResourceManager.GetString("DataItem_Output1_LogicalID", resourceCulture); }
		}

		internal static string DataItem_PulseValue_LessThanZero {
			get { return ResourceManager.GetString("DataItem_PulseValue_LessThanZero", resourceCulture); }
		}

		internal static string DataItem_PulseValue_TooLarge {
			get { return ResourceManager.GetString("DataItem_PulseValue_TooLarge", resourceCulture); }
		}

		internal static string DataItem_Seperator {
			get { return ResourceManager.GetString("DataItem_Seperator", resourceCulture); }
		}

		internal static string DataItem_SubTypeInUse {
			get { return ResourceManager.GetString("DataItem_SubTypeInUse", resourceCulture); }
		}

		internal static string DataItem_Tag_Name_Required {
			get { return ResourceManager.GetString("DataItem_Tag_Name_Required", resourceCulture); }
		}

		internal static string DataItem_Time_FormatError {
			get { return ResourceManager.GetString("DataItem_Time_FormatError", resourceCulture); }
		}

		internal static string DataItem_Timer_SubTypeNotConfigured {
			get { return ResourceManager.GetString("DataItem_Timer_SubTypeNotConfigured", resourceCulture); }
		}

		internal static string DataItem_TimerPreset_LessThanMinimum {
			get { return ResourceManager.GetString("DataItem_TimerPreset_LessThanMinimum", resourceCulture); }
		}

		internal static string DataItem_TimerPreset_NotNumeric {
			get { return ResourceManager.GetString("DataItem_TimerPreset_NotNumeric", resourceCulture); }
		}

		internal static string DataItem_TimerPreset_TooLarge {
			get { return ResourceManager.GetString("DataItem_TimerPreset_TooLarge", resourceCulture); }
		}

		internal static string DebugColIDs {
			get { return ResourceManager.GetString("DebugColIDs", resourceCulture); }
		}

		internal static string Description {
			get { return ResourceManager.GetString("Description", resourceCulture); }
		}

		internal static string Description_Description {
			get { return ResourceManager.GetString("Description_Description", resourceCulture); }
		}

		internal static string Device_Category {
			get { return ResourceManager.GetString("Device_Category", resourceCulture); }
		}

		internal static string Edit_Date {
			get { return ResourceManager.GetString("Edit_Date", resourceCulture); }
		}

		internal static string Edit_Date_Description {
			get { return ResourceManager.GetString("Edit_Date_Description", resourceCulture); }
		}

		internal static string Edited_By {
			get { return ResourceManager.GetString("Edited_By", resourceCulture); }
		}

		internal static string Edited_By_Description {
			get { return ResourceManager.GetString("Edited_By_Description", resourceCulture); }
		}

		internal static string FileName {
			get { return ResourceManager.GetString("FileName", resourceCulture); }
		}

		internal static string FileName_Description {
			get { return ResourceManager.GetString("FileName_Description", resourceCulture); }
		}

		internal static string GUID {
			get { return ResourceManager.GetString("GUID", resourceCulture); }
		}

		internal static string GUID_Description {
			get { return ResourceManager.GetString("GUID_Description", resourceCulture); }
		}

		internal static string HighSpeedCounter1 {
			get { return ResourceManager.GetString("HighSpeedCounter1", resourceCulture); }
		}

		internal static string HighSpeedCounter1_Description {
			get { return ResourceManager.GetString("HighSpeedCounter1_Description", resourceCulture); }
		}

		internal static string HighSpeedCounter2 {
			get { return ResourceManager.GetString("HighSpeedCounter2", resourceCulture); }
		}

		internal static string HighSpeedCounter2_Description {
			get { return ResourceManager.GetString("HighSpeedCounter2_Description", resourceCulture); }
		}

		internal static string IllegalCharsinName {
			get { return ResourceManager.GetString("IllegalCharsinName", resourceCulture); }
		}

		internal static string ImportDataItem_Conflict {
			get { return ResourceManager.GetString("ImportDataItem_Conflict", resourceCulture); }
		}

		internal static string Imported_Live_FlowChart_Name {
			get { return ResourceManager.GetString("Imported_Live_FlowChart_Name", resourceCulture); }
		}

		internal static string InvalidProjectSchema {
			get { return ResourceManager.GetString("InvalidProjectSchema", resourceCulture); }
		}

		internal static string MajorVersion {
			get { return ResourceManager.GetString("MajorVersion", resourceCulture); }
		}

		internal static string MajorVersion_Description {
			get { return ResourceManager.GetString("MajorVersion_Description", resourceCulture); }
		}

		internal static string MessageEditor_DD_AIN {
			get { return ResourceManager.GetString("MessageEditor_DD_AIN", resourceCulture); }
		}

		internal static string MessageEditor_DD_AOUT {
			get { return ResourceManager.GetString("MessageEditor_DD_AOUT", resourceCulture); }
		}

		internal static string MessageEditor_DD_Date {
			get { return ResourceManager.GetString("MessageEditor_DD_Date", resourceCulture); }
		}

		internal static string MessageEditor_DD_DOW {
			get { return ResourceManager.GetString("MessageEditor_DD_DOW", resourceCulture); }
		}

		internal static string MessageEditor_DD_Flag {
			get { return ResourceManager.GetString("MessageEditor_DD_Flag", resourceCulture); }
		}

		internal static string MessageEditor_DD_HSC {
			get { return ResourceManager.GetString("MessageEditor_DD_HSC", resourceCulture); }
		}

		internal static string MessageEditor_DD_Input {
			get { return ResourceManager.GetString("MessageEditor_DD_Input", resourceCulture); }
		}

		internal static string MessageEditor_DD_Output {
			get { return ResourceManager.GetString("MessageEditor_DD_Output", resourceCulture); }
		}

		internal static string MessageEditor_DD_Register {
			get { return ResourceManager.GetString("MessageEditor_DD_Register", resourceCulture); }
		}

		internal static string MessageEditor_DD_TC {
			get { return ResourceManager.GetString("MessageEditor_DD_TC", resourceCulture); }
		}

		internal static string MessageEditor_DD_Time {
			get { return ResourceManager.GetString("MessageEditor_DD_Time", resourceCulture); }
		}

		internal static string MessageEditor_DE_Date {
			get { return ResourceManager.GetString("MessageEditor_DE_Date", resourceCulture); }
		}

		internal static string MessageEditor_DE_DOW {
			get { return ResourceManager.GetString("MessageEditor_DE_DOW", resourceCulture); }
		}

		internal static string MessageEditor_DE_HMS {
			get { return ResourceManager.GetString("MessageEditor_DE_HMS", resourceCulture); }
		}

		internal static string MessageEditor_DE_Integer {
			get { return ResourceManager.GetString("MessageEditor_DE_Integer", resourceCulture); }
		}

		internal static string MessageEditor_DE_Seconds {
			get { return ResourceManager.GetString("MessageEditor_DE_Seconds", resourceCulture); }
		}

		internal static string MessageEditor_DE_Time {
			get { return ResourceManager.GetString("MessageEditor_DE_Time", resourceCulture); }
		}

		internal static string MessageUnit {
			get { return ResourceManager.GetString("MessageUnit", resourceCulture); }
		}

		internal static string MessageUnit_Description {
			get { return ResourceManager.GetString("MessageUnit_Description", resourceCulture); }
		}

		internal static string MillisecondFormat {
			get { return ResourceManager.GetString("MillisecondFormat", resourceCulture); }
		}

		internal static string MinorVersion {
			get { return ResourceManager.GetString("MinorVersion", resourceCulture); }
		}

		internal static string MinorVersion_Description {
			get { return ResourceManager.GetString("MinorVersion_Description", resourceCulture); }
		}

		internal static string Name {
			get { return ResourceManager.GetString("Name", resourceCulture); }
		}

		internal static string Name_Description {
			get { return ResourceManager.GetString("Name_Description", resourceCulture); }
		}

		internal static string Nano_Configuration_BaseName {
			get { return ResourceManager.GetString("Nano_Configuration_BaseName", resourceCulture); }
		}

		internal static string nanoLC_ComErrorDeviceDisconnected {
			get { return ResourceManager.GetString("nanoLC_ComErrorDeviceDisconnected", resourceCulture); }
		}

		internal static string nanoLC_ComErrorInvalidDateTimeFromNano {
			get { return ResourceManager.GetString("nanoLC_ComErrorInvalidDateTimeFromNano", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnClearProject {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnClearProject", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnDIForcing {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnDIForcing", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnDISetValue {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnDISetValue", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnDownload {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnDownload", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnDownloadToMemory {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnDownloadToMemory", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnMonitor {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnMonitor", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnSetDateTime {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnSetDateTime", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnSetMode {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnSetMode", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnSetPassword {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnSetPassword", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnSetProtection {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnSetProtection", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnUpload {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnUpload", resourceCulture); }
		}

		internal static string nanoLC_ComErrorOnUploadFromMemory {
			get { return ResourceManager.GetString("nanoLC_ComErrorOnUploadFromMemory", resourceCulture); }
		}

		internal static string nanoLC_CommError {
			get { return ResourceManager.GetString("nanoLC_CommError", resourceCulture); }
		}

		internal static string nanoLC_CommError_AccessDenied {
			get { return ResourceManager.GetString("nanoLC_CommError_AccessDenied", resourceCulture); }
		}

		internal static string nanoLC_CommError_BadCommand {
			get { return ResourceManager.GetString("nanoLC_CommError_BadCommand", resourceCulture); }
		}

		internal static string nanoLC_CommError_BadSchema {
			get { return ResourceManager.GetString("nanoLC_CommError_BadSchema", resourceCulture); }
		}

		internal static string nanoLC_CommError_CmdIgnored {
			get { return ResourceManager.GetString("nanoLC_CommError_CmdIgnored", resourceCulture); }
		}

		internal static string nanoLC_CommError_CRC {
			get { return ResourceManager.GetString("nanoLC_CommError_CRC", resourceCulture); }
		}

		internal static string nanoLC_CommError_DataSize {
			get { return ResourceManager.GetString("nanoLC_CommError_DataSize", resourceCulture); }
		}

		internal static string nanoLC_CommError_NAK {
			get { return ResourceManager.GetString("nanoLC_CommError_NAK", resourceCulture); }
		}

		internal static string nanoLC_CommError_RemoteCRC {
			get { return ResourceManager.GetString("nanoLC_CommError_RemoteCRC", resourceCulture); }
		}

		internal static string nanoLC_CommError_RemoteSequence {
			get { return ResourceManager.GetString("nanoLC_CommError_RemoteSequence", resourceCulture); }
		}

		internal static string nanoLC_CommError_Sequence {
			get { return ResourceManager.GetString("nanoLC_CommError_Sequence", resourceCulture); }
		}

		internal static string nanoLC_CommError_Timeout {
			get { return ResourceManager.GetString("nanoLC_CommError_Timeout", resourceCulture); }
		}

		internal static string nanoLC_CommError_Transmit {
			get { return ResourceManager.GetString("nanoLC_CommError_Transmit", resourceCulture); }
		}

		internal static string nanoLC_CommError_UnableToSwitch {
			get { return ResourceManager.GetString("nanoLC_CommError_UnableToSwitch", resourceCulture); }
		}

		internal static string nanoLC_CommError_Unknown {
			get { return ResourceManager.GetString("nanoLC_CommError_Unknown", resourceCulture); }
		}

		internal static string nanoLC_CommunicationError {
			get { return ResourceManager.GetString("nanoLC_CommunicationError", resourceCulture); }
		}

		internal static string nanoLC_ComPortAccessError {
			get { return ResourceManager.GetString("nanoLC_ComPortAccessError", resourceCulture); }
		}

		internal static string nanoLC_ComPortError_Parity {
			get { return ResourceManager.GetString("nanoLC_ComPortError_Parity", resourceCulture); }
		}

		internal static string nanoLC_ComPortError_PortError {
			get { return ResourceManager.GetString("nanoLC_ComPortError_PortError", resourceCulture); }
		}

		internal static string nanoLC_ComPortError_PortInvalid {
			get { return ResourceManager.GetString("nanoLC_ComPortError_PortInvalid", resourceCulture); }
		}

		internal static string nanoLC_ComPortError_PortOpen {
			get { return ResourceManager.GetString("nanoLC_ComPortError_PortOpen", resourceCulture); }
		}

		internal static string nanoLC_Config_MisMatchIOConfig {
			get { return ResourceManager.GetString("nanoLC_Config_MisMatchIOConfig", resourceCulture); }
		}

		internal static string nanoLC_Config_MisMatchIOCount {
			get { return ResourceManager.GetString("nanoLC_Config_MisMatchIOCount", resourceCulture); }
		}

		internal static string nanoLC_Config_Parity_Even {
			get { return ResourceManager.GetString("nanoLC_Config_Parity_Even", resourceCulture); }
		}

		internal static string nanoLC_Config_Parity_None {
			get { return ResourceManager.GetString("nanoLC_Config_Parity_None", resourceCulture); }
		}

		internal static string nanoLC_Config_Parity_Odd {
			get { return ResourceManager.GetString("nanoLC_Config_Parity_Odd", resourceCulture); }
		}

		internal static string nanoLC_Config_StopBits_One {
			get { return ResourceManager.GetString("nanoLC_Config_StopBits_One", resourceCulture); }
		}

		internal static string nanoLC_Config_StopBits_OnePointFive {
			get { return ResourceManager.GetString("nanoLC_Config_StopBits_OnePointFive", resourceCulture); }
		}

		internal static string nanoLC_Config_StopBits_Two {
			get { return ResourceManager.GetString("nanoLC_Config_StopBits_Two", resourceCulture); }
		}

		internal static string nanoLC_Config_WriteMode_ReadOnly {
			get { return ResourceManager.GetString("nanoLC_Config_WriteMode_ReadOnly", resourceCulture); }
		}

		internal static string nanoLC_Config_WriteMode_ReadWrite {
			get { return ResourceManager.GetString("nanoLC_Config_WriteMode_ReadWrite", resourceCulture); }
		}

		internal static string nanoLC_Config_WriteMode_RestrictedWrite {
			get { return ResourceManager.GetString("nanoLC_Config_WriteMode_RestrictedWrite", resourceCulture); }
		}

		internal static string nanoLC_ConnectMenu_Connect {
			get { return ResourceManager.GetString("nanoLC_ConnectMenu_Connect", resourceCulture); }
		}

		internal static string nanoLC_ConnectMenu_Disconnect {
			get { return ResourceManager.GetString("nanoLC_ConnectMenu_Disconnect", resourceCulture); }
		}

		internal static string nanoLC_HeartBeat_Error {
			get { return ResourceManager.GetString("nanoLC_HeartBeat_Error", resourceCulture); }
		}

		internal static string nanoLC_InvalidDate {
			get { return ResourceManager.GetString("nanoLC_InvalidDate", resourceCulture); }
		}

		internal static string nanoLC_InvalidDOW {
			get { return ResourceManager.GetString("nanoLC_InvalidDOW", resourceCulture); }
		}

		internal static string nanoLC_InvalidTime {
			get { return ResourceManager.GetString("nanoLC_InvalidTime", resourceCulture); }
		}

		internal static string nanoLC_NewerProject {
			get { return ResourceManager.GetString("nanoLC_NewerProject", resourceCulture); }
		}

		internal static string nanoLC_NoProgram {
			get { return ResourceManager.GetString("nanoLC_NoProgram", resourceCulture); }
		}

		internal static string nanoLC_OlderProject {
			get { return ResourceManager.GetString("nanoLC_OlderProject", resourceCulture); }
		}

		internal static string nanoLC_ProgramMismatch {
			get { return ResourceManager.GetString("nanoLC_ProgramMismatch", resourceCulture); }
		}

		internal static string nanoLC_ProjectErrorsCanNotDownload {
			get { return ResourceManager.GetString("nanoLC_ProjectErrorsCanNotDownload", resourceCulture); }
		}

		internal static string nanoLC_RunMenu_Run {
			get { return ResourceManager.GetString("nanoLC_RunMenu_Run", resourceCulture); }
		}

		internal static string nanoLC_RunMenu_Stop {
			get { return ResourceManager.GetString("nanoLC_RunMenu_Stop", resourceCulture); }
		}

		internal static string nanoLC_TooManyBitSets {
			get { return ResourceManager.GetString("nanoLC_TooManyBitSets", resourceCulture); }
		}

		internal static string nanoLC_TooManyForces {
			get { return ResourceManager.GetString("nanoLC_TooManyForces", resourceCulture); }
		}

		internal static string nanoLC_TooManyValueSets {
			get { return ResourceManager.GetString("nanoLC_TooManyValueSets", resourceCulture); }
		}

		internal static string nanoLC_UnableToConnect {
			get { return ResourceManager.GetString("nanoLC_UnableToConnect", resourceCulture); }
		}

		internal static string Negative_Sign {
			get { return ResourceManager.GetString("Negative_Sign", resourceCulture); }
		}

		internal static string ProductVersion {
			get { return ResourceManager.GetString("ProductVersion", resourceCulture); }
		}

		internal static string ProductVersion_Description {
			get { return ResourceManager.GetString("ProductVersion_Description", resourceCulture); }
		}

		internal static string Project_VersionCannotContainDelimiter {
			get { return ResourceManager.GetString("Project_VersionCannotContainDelimiter", resourceCulture); }
		}

		internal static string ProjectFile_ReadOnly_Open {
			get { return ResourceManager.GetString("ProjectFile_ReadOnly_Open", resourceCulture); }
		}

		internal static string ProjectFile_ReadOnly_Save {
			get { return ResourceManager.GetString("ProjectFile_ReadOnly_Save", resourceCulture); }
		}

		internal static string ProjectNameNull {
			get { return ResourceManager.GetString("ProjectNameNull", resourceCulture); }
		}

		internal static string Properties_Category {
			get { return ResourceManager.GetString("Properties_Category", resourceCulture); }
		}

		internal static string RuntimeVersion {
			get { return ResourceManager.GetString("RuntimeVersion", resourceCulture); }
		}

		internal static string RuntimeVersion_Description {
			get { return ResourceManager.GetString("RuntimeVersion_Description", resourceCulture); }
		}

		internal static string SystemFlag_Description {
			get { return ResourceManager.GetString("SystemFlag_Description", resourceCulture); }
		}

		internal static string SystemRegister_Description {
			get { return ResourceManager.GetString("SystemRegister_Description", resourceCulture); }
		}

		internal static string UploadError_CRCFlowchart {
			get { return ResourceManager.GetString("UploadError_CRCFlowchart", resourceCulture); }
		}

		internal static string UploadError_CRCHeader {
			get { return ResourceManager.GetString("UploadError_CRCHeader", resourceCulture); }
		}

		internal static string UploadError_CRCInitValues {
			get { return ResourceManager.GetString("UploadError_CRCInitValues", resourceCulture); }
		}

		internal static string UploadError_CRCMessages {
			get { return ResourceManager.GetString("UploadError_CRCMessages", resourceCulture); }
		}

		internal static string UploadError_CRCPresets {
			get { return ResourceManager.GetString("UploadError_CRCPresets", resourceCulture); }
		}

		internal static string UploadError_CRCRetentive {
			get { return ResourceManager.GetString("UploadError_CRCRetentive", resourceCulture); }
		}

		internal static string UploadError_Failure {
			get { return ResourceManager.GetString("UploadError_Failure", resourceCulture); }
		}

		internal static string UploadError_InvalidModule {
			get { return ResourceManager.GetString("UploadError_InvalidModule", resourceCulture); }
		}

		internal static string UploadError_InvalidSchema {
			get { return ResourceManager.GetString("UploadError_InvalidSchema", resourceCulture); }
		}

		internal static string ValidCharactersForName {
			get { return ResourceManager.GetString("ValidCharactersForName", resourceCulture); }
		}

		internal static string Version_Delimiter {
			get { return ResourceManager.GetString("Version_Delimiter", resourceCulture); }
		}

		internal static string XRef_MessageDisplay {
			get { return ResourceManager.GetString("XRef_MessageDisplay", resourceCulture); }
		}

		internal static string Zero {
			get { return ResourceManager.GetString("Zero", resourceCulture); }
		}
	}
}
