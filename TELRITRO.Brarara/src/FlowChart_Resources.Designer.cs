namespace TELRITRO.Brarara {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class FlowChart_Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FlowChart_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRITRO.Brarara.FlowChart_Resources", typeof(FlowChart_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AutoRoute_UnableToRoute1a {
            get {
                return ResourceManager.GetString("AutoRoute_UnableToRoute1a", resourceCulture);
            }
        }
        
        internal static string AutoRoute_UnableToRoute1b {
            get {
                return ResourceManager.GetString("AutoRoute_UnableToRoute1b", resourceCulture);
            }
        }
        
        internal static string Block_ContextMenu_Copy {
            get {
                return ResourceManager.GetString("Block_ContextMenu_Copy", resourceCulture);
            }
        }
        
        internal static string Block_ContextMenu_Cut {
            get {
                return ResourceManager.GetString("Block_ContextMenu_Cut", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Compare {
            get {
                return ResourceManager.GetString("BlockAdd_Compare", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Control {
            get {
                return ResourceManager.GetString("BlockAdd_Control", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Decision {
            get {
                return ResourceManager.GetString("BlockAdd_Decision", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Display {
            get {
                return ResourceManager.GetString("BlockAdd_Display", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Move {
            get {
                return ResourceManager.GetString("BlockAdd_Move", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Note {
            get {
                return ResourceManager.GetString("BlockAdd_Note", resourceCulture);
            }
        }
        
        internal static string BlockAdd_Wait {
            get {
                return ResourceManager.GetString("BlockAdd_Wait", resourceCulture);
            }
        }
        
        internal static string BlockConnector_WaitOneScan_Indicator {
            get {
                return ResourceManager.GetString("BlockConnector_WaitOneScan_Indicator", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_Comments {
            get {
                return ResourceManager.GetString("BlockContextMenu_Comments", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_CompareDoToDecision {
            get {
                return ResourceManager.GetString("BlockContextMenu_CompareDoToDecision", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_Configuration {
            get {
                return ResourceManager.GetString("BlockContextMenu_Configuration", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_Copy {
            get {
                return ResourceManager.GetString("BlockContextMenu_Copy", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_Cut {
            get {
                return ResourceManager.GetString("BlockContextMenu_Cut", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_DebugInfo {
            get {
                return ResourceManager.GetString("BlockContextMenu_DebugInfo", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_DecisionDoToCompare {
            get {
                return ResourceManager.GetString("BlockContextMenu_DecisionDoToCompare", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_Expression {
            get {
                return ResourceManager.GetString("BlockContextMenu_Expression", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_OpenSubchart {
            get {
                return ResourceManager.GetString("BlockContextMenu_OpenSubchart", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_Properties {
            get {
                return ResourceManager.GetString("BlockContextMenu_Properties", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_SwapExRestart {
            get {
                return ResourceManager.GetString("BlockContextMenu_SwapExRestart", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_SwapExStart {
            get {
                return ResourceManager.GetString("BlockContextMenu_SwapExStart", resourceCulture);
            }
        }
        
        internal static string BlockContextMenu_SwapYesNo {
            get {
                return ResourceManager.GetString("BlockContextMenu_SwapYesNo", resourceCulture);
            }
        }
        
        internal static string BlockDlgLabel_Destination {
            get {
                return ResourceManager.GetString("BlockDlgLabel_Destination", resourceCulture);
            }
        }
        
        internal static string BlockDlgLabel_No {
            get {
                return ResourceManager.GetString("BlockDlgLabel_No", resourceCulture);
            }
        }
        
        internal static string BlockDlgLabel_Yes {
            get {
                return ResourceManager.GetString("BlockDlgLabel_Yes", resourceCulture);
            }
        }
        
        internal static string BlockDlgName_DecisionBlock {
            get {
                return ResourceManager.GetString("BlockDlgName_DecisionBlock", resourceCulture);
            }
        }
        
        internal static string BlockDlgName_EnableBlock {
            get {
                return ResourceManager.GetString("BlockDlgName_EnableBlock", resourceCulture);
            }
        }
        
        internal static string BlockDlgName_FreezeBlock {
            get {
                return ResourceManager.GetString("BlockDlgName_FreezeBlock", resourceCulture);
            }
        }
        
        internal static string BlockEdit_ChangeSubType {
            get {
                return ResourceManager.GetString("BlockEdit_ChangeSubType", resourceCulture);
            }
        }
        
        internal static string BlockEdit_ConfirmDeleteBottomConnection {
            get {
                return ResourceManager.GetString("BlockEdit_ConfirmDeleteBottomConnection", resourceCulture);
            }
        }
        
        internal static string BlockEdit_ConfirmDeleteRightConnection {
            get {
                return ResourceManager.GetString("BlockEdit_ConfirmDeleteRightConnection", resourceCulture);
            }
        }
        
        internal static string BlockEdit_NoDateFieldSelected {
            get {
                return ResourceManager.GetString("BlockEdit_NoDateFieldSelected", resourceCulture);
            }
        }
        
        internal static string BlockEdit_NoReturnTypeMessage {
            get {
                return ResourceManager.GetString("BlockEdit_NoReturnTypeMessage", resourceCulture);
            }
        }
        
        internal static string BlockEdit_NoTimeFieldSelected {
            get {
                return ResourceManager.GetString("BlockEdit_NoTimeFieldSelected", resourceCulture);
            }
        }
        
        internal static string BlockEdit_UnconfiguredMessage {
            get {
                return ResourceManager.GetString("BlockEdit_UnconfiguredMessage", resourceCulture);
            }
        }
        
        internal static string BlockName_Begin {
            get {
                return ResourceManager.GetString("BlockName_Begin", resourceCulture);
            }
        }
        
        internal static string BlockName_Calculation {
            get {
                return ResourceManager.GetString("BlockName_Calculation", resourceCulture);
            }
        }
        
        internal static string BlockName_Call {
            get {
                return ResourceManager.GetString("BlockName_Call", resourceCulture);
            }
        }
        
        internal static string BlockName_Coil {
            get {
                return ResourceManager.GetString("BlockName_Coil", resourceCulture);
            }
        }
        
        internal static string BlockName_Comment {
            get {
                return ResourceManager.GetString("BlockName_Comment", resourceCulture);
            }
        }
        
        internal static string BlockName_Communication {
            get {
                return ResourceManager.GetString("BlockName_Communication", resourceCulture);
            }
        }
        
        internal static string BlockName_Compare {
            get {
                return ResourceManager.GetString("BlockName_Compare", resourceCulture);
            }
        }
        
        internal static string BlockName_Contact {
            get {
                return ResourceManager.GetString("BlockName_Contact", resourceCulture);
            }
        }
        
        internal static string BlockName_Control {
            get {
                return ResourceManager.GetString("BlockName_Control", resourceCulture);
            }
        }
        
        internal static string BlockName_Decision {
            get {
                return ResourceManager.GetString("BlockName_Decision", resourceCulture);
            }
        }
        
        internal static string BlockName_DoLoop {
            get {
                return ResourceManager.GetString("BlockName_DoLoop", resourceCulture);
            }
        }
        
        internal static string BlockName_EFB {
            get {
                return ResourceManager.GetString("BlockName_EFB", resourceCulture);
            }
        }
        
        internal static string BlockName_Enable {
            get {
                return ResourceManager.GetString("BlockName_Enable", resourceCulture);
            }
        }
        
        internal static string BlockName_ExAbort {
            get {
                return ResourceManager.GetString("BlockName_ExAbort", resourceCulture);
            }
        }
        
        internal static string BlockName_ExAction {
            get {
                return ResourceManager.GetString("BlockName_ExAction", resourceCulture);
            }
        }
        
        internal static string BlockName_ExRestart {
            get {
                return ResourceManager.GetString("BlockName_ExRestart", resourceCulture);
            }
        }
        
        internal static string BlockName_ExStart {
            get {
                return ResourceManager.GetString("BlockName_ExStart", resourceCulture);
            }
        }
        
        internal static string BlockName_ExStop {
            get {
                return ResourceManager.GetString("BlockName_ExStop", resourceCulture);
            }
        }
        
        internal static string BlockName_ExTest {
            get {
                return ResourceManager.GetString("BlockName_ExTest", resourceCulture);
            }
        }
        
        internal static string BlockName_Freeze {
            get {
                return ResourceManager.GetString("BlockName_Freeze", resourceCulture);
            }
        }
        
        internal static string BlockName_Horiz {
            get {
                return ResourceManager.GetString("BlockName_Horiz", resourceCulture);
            }
        }
        
        internal static string BlockName_Math {
            get {
                return ResourceManager.GetString("BlockName_Math", resourceCulture);
            }
        }
        
        internal static string BlockName_Message {
            get {
                return ResourceManager.GetString("BlockName_Message", resourceCulture);
            }
        }
        
        internal static string BlockName_Motion {
            get {
                return ResourceManager.GetString("BlockName_Motion", resourceCulture);
            }
        }
        
        internal static string BlockName_Move {
            get {
                return ResourceManager.GetString("BlockName_Move", resourceCulture);
            }
        }
        
        internal static string BlockName_NoOp {
            get {
                return ResourceManager.GetString("BlockName_NoOp", resourceCulture);
            }
        }
        
        internal static string BlockName_PID {
            get {
                return ResourceManager.GetString("BlockName_PID", resourceCulture);
            }
        }
        
        internal static string BlockName_Return {
            get {
                return ResourceManager.GetString("BlockName_Return", resourceCulture);
            }
        }
        
        internal static string BlockName_RungEnd {
            get {
                return ResourceManager.GetString("BlockName_RungEnd", resourceCulture);
            }
        }
        
        internal static string BlockName_RunPgm {
            get {
                return ResourceManager.GetString("BlockName_RunPgm", resourceCulture);
            }
        }
        
        internal static string BlockName_SQL {
            get {
                return ResourceManager.GetString("BlockName_SQL", resourceCulture);
            }
        }
        
        internal static string BlockName_Wait {
            get {
                return ResourceManager.GetString("BlockName_Wait", resourceCulture);
            }
        }
        
        internal static string BlockNoComment {
            get {
                return ResourceManager.GetString("BlockNoComment", resourceCulture);
            }
        }
        
        internal static string BlockNumberFormat_Nano {
            get {
                return ResourceManager.GetString("BlockNumberFormat_Nano", resourceCulture);
            }
        }
        
        internal static string BlockNumberFormat_TnD {
            get {
                return ResourceManager.GetString("BlockNumberFormat_TnD", resourceCulture);
            }
        }
        
        internal static string BlockRightSide {
            get {
                return ResourceManager.GetString("BlockRightSide", resourceCulture);
            }
        }
        
        internal static string BlockText_DataItem {
            get {
                return ResourceManager.GetString("BlockText_DataItem", resourceCulture);
            }
        }
        
        internal static string BlockText_DataItem_lsb {
            get {
                return ResourceManager.GetString("BlockText_DataItem_lsb", resourceCulture);
            }
        }
        
        internal static string BlockText_DataItem_msb {
            get {
                return ResourceManager.GetString("BlockText_DataItem_msb", resourceCulture);
            }
        }
        
        internal static string BlockText_DataItem_Thru {
            get {
                return ResourceManager.GetString("BlockText_DataItem_Thru", resourceCulture);
            }
        }
        
        internal static string BlockText_More {
            get {
                return ResourceManager.GetString("BlockText_More", resourceCulture);
            }
        }
        
        internal static string BlockTitle {
            get {
                return ResourceManager.GetString("BlockTitle", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Begin {
            get {
                return ResourceManager.GetString("BlockTitle_Begin", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Calculation {
            get {
                return ResourceManager.GetString("BlockTitle_Calculation", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Call {
            get {
                return ResourceManager.GetString("BlockTitle_Call", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Comment {
            get {
                return ResourceManager.GetString("BlockTitle_Comment", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Communication {
            get {
                return ResourceManager.GetString("BlockTitle_Communication", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Compare {
            get {
                return ResourceManager.GetString("BlockTitle_Compare", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Control {
            get {
                return ResourceManager.GetString("BlockTitle_Control", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Decision {
            get {
                return ResourceManager.GetString("BlockTitle_Decision", resourceCulture);
            }
        }
        
        internal static string BlockTitle_DoLoop {
            get {
                return ResourceManager.GetString("BlockTitle_DoLoop", resourceCulture);
            }
        }
        
        internal static string BlockTitle_EFB {
            get {
                return ResourceManager.GetString("BlockTitle_EFB", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Enable {
            get {
                return ResourceManager.GetString("BlockTitle_Enable", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Freeze {
            get {
                return ResourceManager.GetString("BlockTitle_Freeze", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Math {
            get {
                return ResourceManager.GetString("BlockTitle_Math", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Message {
            get {
                return ResourceManager.GetString("BlockTitle_Message", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Motion {
            get {
                return ResourceManager.GetString("BlockTitle_Motion", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Move {
            get {
                return ResourceManager.GetString("BlockTitle_Move", resourceCulture);
            }
        }
        
        internal static string BlockTitle_NoOp {
            get {
                return ResourceManager.GetString("BlockTitle_NoOp", resourceCulture);
            }
        }
        
        internal static string BlockTitle_PID {
            get {
                return ResourceManager.GetString("BlockTitle_PID", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Return {
            get {
                return ResourceManager.GetString("BlockTitle_Return", resourceCulture);
            }
        }
        
        internal static string BlockTitle_RungEnd {
            get {
                return ResourceManager.GetString("BlockTitle_RungEnd", resourceCulture);
            }
        }
        
        internal static string BlockTitle_RunPgm {
            get {
                return ResourceManager.GetString("BlockTitle_RunPgm", resourceCulture);
            }
        }
        
        internal static string BlockTitle_SQL {
            get {
                return ResourceManager.GetString("BlockTitle_SQL", resourceCulture);
            }
        }
        
        internal static string BlockTitle_Wait {
            get {
                return ResourceManager.GetString("BlockTitle_Wait", resourceCulture);
            }
        }
        
        internal static string BlockTop {
            get {
                return ResourceManager.GetString("BlockTop", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason1 {
            get {
                return ResourceManager.GetString("CCP_CantDropReason1", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason2 {
            get {
                return ResourceManager.GetString("CCP_CantDropReason2", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason3 {
            get {
                return ResourceManager.GetString("CCP_CantDropReason3", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason4 {
            get {
                return ResourceManager.GetString("CCP_CantDropReason4", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason5_Move {
            get {
                return ResourceManager.GetString("CCP_CantDropReason5_Move", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason5_Paste {
            get {
                return ResourceManager.GetString("CCP_CantDropReason5_Paste", resourceCulture);
            }
        }
        
        internal static string CCP_CantDropReason6 {
            get {
                return ResourceManager.GetString("CCP_CantDropReason6", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveHeader {
            get {
                return ResourceManager.GetString("CCP_CantMoveHeader", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveReason {
            get {
                return ResourceManager.GetString("CCP_CantMoveReason", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveReason1 {
            get {
                return ResourceManager.GetString("CCP_CantMoveReason1", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveReason2 {
            get {
                return ResourceManager.GetString("CCP_CantMoveReason2", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveReason3 {
            get {
                return ResourceManager.GetString("CCP_CantMoveReason3", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveReason4 {
            get {
                return ResourceManager.GetString("CCP_CantMoveReason4", resourceCulture);
            }
        }
        
        internal static string CCP_CantMoveReason5 {
            get {
                return ResourceManager.GetString("CCP_CantMoveReason5", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteHeader {
            get {
                return ResourceManager.GetString("CCP_CantPasteHeader", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteReason {
            get {
                return ResourceManager.GetString("CCP_CantPasteReason", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteReason1 {
            get {
                return ResourceManager.GetString("CCP_CantPasteReason1", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteReason2 {
            get {
                return ResourceManager.GetString("CCP_CantPasteReason2", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteReason3 {
            get {
                return ResourceManager.GetString("CCP_CantPasteReason3", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteReason4 {
            get {
                return ResourceManager.GetString("CCP_CantPasteReason4", resourceCulture);
            }
        }
        
        internal static string CCP_CantPasteReason5 {
            get {
                return ResourceManager.GetString("CCP_CantPasteReason5", resourceCulture);
            }
        }
        
        internal static string CCP_MoveCrossesDoLoops {
            get {
                return ResourceManager.GetString("CCP_MoveCrossesDoLoops", resourceCulture);
            }
        }
        
        internal static string CCP_MoveCrossesDoLoops2 {
            get {
                return ResourceManager.GetString("CCP_MoveCrossesDoLoops2", resourceCulture);
            }
        }
        
        internal static string CCP_PasteCrossesDoLoops {
            get {
                return ResourceManager.GetString("CCP_PasteCrossesDoLoops", resourceCulture);
            }
        }
        
        internal static string CCP_PasteCrossesDoLoops2 {
            get {
                return ResourceManager.GetString("CCP_PasteCrossesDoLoops2", resourceCulture);
            }
        }
        
        internal static string CellContextMenu_ConnectMode {
            get {
                return ResourceManager.GetString("CellContextMenu_ConnectMode", resourceCulture);
            }
        }
        
        internal static string CellContextMenu_Paste_Mode {
            get {
                return ResourceManager.GetString("CellContextMenu_Paste_Mode", resourceCulture);
            }
        }
        
        internal static string CellContextMenu_Paste_Mode_Offset {
            get {
                return ResourceManager.GetString("CellContextMenu_Paste_Mode_Offset", resourceCulture);
            }
        }
        
        internal static string ChangesMade {
            get {
                return ResourceManager.GetString("ChangesMade", resourceCulture);
            }
        }
        
        internal static string CloseAll_CompleteOperation {
            get {
                return ResourceManager.GetString("CloseAll_CompleteOperation", resourceCulture);
            }
        }
        
        internal static string ColorPicker_MoreColors {
            get {
                return ResourceManager.GetString("ColorPicker_MoreColors", resourceCulture);
            }
        }
        
        internal static string ColSelectorContextMenu_Delete {
            get {
                return ResourceManager.GetString("ColSelectorContextMenu_Delete", resourceCulture);
            }
        }
        
        internal static string ColSelectorContextMenu_InsertLeft {
            get {
                return ResourceManager.GetString("ColSelectorContextMenu_InsertLeft", resourceCulture);
            }
        }
        
        internal static string ColSelectorContextMenu_InsertRight {
            get {
                return ResourceManager.GetString("ColSelectorContextMenu_InsertRight", resourceCulture);
            }
        }
        
        internal static string Compare_Decision_Done {
            get {
                return ResourceManager.GetString("Compare_Decision_Done", resourceCulture);
            }
        }
        
        internal static string Compare_Decision_IS {
            get {
                return ResourceManager.GetString("Compare_Decision_IS", resourceCulture);
            }
        }
        
        internal static string Compare_Decision_Question {
            get {
                return ResourceManager.GetString("Compare_Decision_Question", resourceCulture);
            }
        }
        
        internal static string Connector {
            get {
                return ResourceManager.GetString("Connector", resourceCulture);
            }
        }
        
        internal static string Connector_PopUpMenu_AutoComplete {
            get {
                return ResourceManager.GetString("Connector_PopUpMenu_AutoComplete", resourceCulture);
            }
        }
        
        internal static string Connector_PopUpMenu_Delete {
            get {
                return ResourceManager.GetString("Connector_PopUpMenu_Delete", resourceCulture);
            }
        }
        
        internal static string Connector_PopUpMenu_Destination {
            get {
                return ResourceManager.GetString("Connector_PopUpMenu_Destination", resourceCulture);
            }
        }
        
        internal static string Connector_PopUpMenu_Edit {
            get {
                return ResourceManager.GetString("Connector_PopUpMenu_Edit", resourceCulture);
            }
        }
        
        internal static string Connector_PopUpMenu_Origin {
            get {
                return ResourceManager.GetString("Connector_PopUpMenu_Origin", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_Count {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_Count", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_Date {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_Date", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_DOW {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_DOW", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_HMS {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_HMS", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_Integer {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_Integer", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_MaxInteger {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_MaxInteger", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_MSec {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_MSec", resourceCulture);
            }
        }
        
        internal static string ConstantEntryLabel_Time {
            get {
                return ResourceManager.GetString("ConstantEntryLabel_Time", resourceCulture);
            }
        }
        
        internal static string ConstantEntryTitle_Current {
            get {
                return ResourceManager.GetString("ConstantEntryTitle_Current", resourceCulture);
            }
        }
        
        internal static string ConstantEntryTitle_Default {
            get {
                return ResourceManager.GetString("ConstantEntryTitle_Default", resourceCulture);
            }
        }
        
        internal static string ConstantEntryTitle_Done {
            get {
                return ResourceManager.GetString("ConstantEntryTitle_Done", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap CopyHS {
            get {
                object obj = ResourceManager.GetObject("CopyHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap CutHS {
            get {
                object obj = ResourceManager.GetObject("CutHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DeleteHS {
            get {
                object obj = ResourceManager.GetObject("DeleteHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DialogClose_OKToClose {
            get {
                return ResourceManager.GetString("DialogClose_OKToClose", resourceCulture);
            }
        }
        
        internal static string DlgSelectSubTypeMessage {
            get {
                return ResourceManager.GetString("DlgSelectSubTypeMessage", resourceCulture);
            }
        }
        
        internal static string EasyTrac_Disabled {
            get {
                return ResourceManager.GetString("EasyTrac_Disabled", resourceCulture);
            }
        }
        
        internal static string EasyTrac_Done {
            get {
                return ResourceManager.GetString("EasyTrac_Done", resourceCulture);
            }
        }
        
        internal static string EasyTrac_Enabled {
            get {
                return ResourceManager.GetString("EasyTrac_Enabled", resourceCulture);
            }
        }
        
        internal static string EasyTrac_Stopped {
            get {
                return ResourceManager.GetString("EasyTrac_Stopped", resourceCulture);
            }
        }
        
        internal static string EasyTrac_Waiting {
            get {
                return ResourceManager.GetString("EasyTrac_Waiting", resourceCulture);
            }
        }
        
        internal static string EditExpressionMenu {
            get {
                return ResourceManager.GetString("EditExpressionMenu", resourceCulture);
            }
        }
        
        internal static string EditPasteOffsetMenu {
            get {
                return ResourceManager.GetString("EditPasteOffsetMenu", resourceCulture);
            }
        }
        
        internal static string EditPropertiesMenu {
            get {
                return ResourceManager.GetString("EditPropertiesMenu", resourceCulture);
            }
        }
        
        internal static string Error_BlockConnectionErrorSection {
            get {
                return ResourceManager.GetString("Error_BlockConnectionErrorSection", resourceCulture);
            }
        }
        
        internal static string Error_BlockCountExceeded_Flowchart {
            get {
                return ResourceManager.GetString("Error_BlockCountExceeded_Flowchart", resourceCulture);
            }
        }
        
        internal static string Error_BlockCountExceeded_Project {
            get {
                return ResourceManager.GetString("Error_BlockCountExceeded_Project", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_BlockDoesNotExist {
            get {
                return ResourceManager.GetString("Error_BlockEdit_BlockDoesNotExist", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_EnableAsDestination {
            get {
                return ResourceManager.GetString("Error_BlockEdit_EnableAsDestination", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_ImproperType {
            get {
                return ResourceManager.GetString("Error_BlockEdit_ImproperType", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_InvalidDataItem {
            get {
                return ResourceManager.GetString("Error_BlockEdit_InvalidDataItem", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_InvalidHSC {
            get {
                return ResourceManager.GetString("Error_BlockEdit_InvalidHSC", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_InvalidIndex {
            get {
                return ResourceManager.GetString("Error_BlockEdit_InvalidIndex", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_InvalidNanoBlockAddress {
            get {
                return ResourceManager.GetString("Error_BlockEdit_InvalidNanoBlockAddress", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_InvalidRegisterSubType {
            get {
                return ResourceManager.GetString("Error_BlockEdit_InvalidRegisterSubType", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_InvalidTnDBlockNumber {
            get {
                return ResourceManager.GetString("Error_BlockEdit_InvalidTnDBlockNumber", resourceCulture);
            }
        }
        
        internal static string Error_BlockEdit_ReadOnly {
            get {
                return ResourceManager.GetString("Error_BlockEdit_ReadOnly", resourceCulture);
            }
        }
        
        internal static string Error_BlockNumberInvalid {
            get {
                return ResourceManager.GetString("Error_BlockNumberInvalid", resourceCulture);
            }
        }
        
        internal static string Error_CellAddressInvalid {
            get {
                return ResourceManager.GetString("Error_CellAddressInvalid", resourceCulture);
            }
        }
        
        internal static string Error_CellOccupiedDoLoop {
            get {
                return ResourceManager.GetString("Error_CellOccupiedDoLoop", resourceCulture);
            }
        }
        
        internal static string Error_CellOccupiedExTask {
            get {
                return ResourceManager.GetString("Error_CellOccupiedExTask", resourceCulture);
            }
        }
        
        internal static string Error_CellOccupiedWithBlock {
            get {
                return ResourceManager.GetString("Error_CellOccupiedWithBlock", resourceCulture);
            }
        }
        
        internal static string Error_CellOccupiedWithConnector {
            get {
                return ResourceManager.GetString("Error_CellOccupiedWithConnector", resourceCulture);
            }
        }
        
        internal static string Error_CellOccupiedWithIPL {
            get {
                return ResourceManager.GetString("Error_CellOccupiedWithIPL", resourceCulture);
            }
        }
        
        internal static string Error_ColAddressInvalid {
            get {
                return ResourceManager.GetString("Error_ColAddressInvalid", resourceCulture);
            }
        }
        
        internal static string Error_Copy_SelectionHasPermanentBlock {
            get {
                return ResourceManager.GetString("Error_Copy_SelectionHasPermanentBlock", resourceCulture);
            }
        }
        
        internal static string Error_Cut_SelectionHasPermanentBlock {
            get {
                return ResourceManager.GetString("Error_Cut_SelectionHasPermanentBlock", resourceCulture);
            }
        }
        
        internal static string Error_DAL_FlowChart_Load {
            get {
                return ResourceManager.GetString("Error_DAL_FlowChart_Load", resourceCulture);
            }
        }
        
        internal static string Error_Delete_MulitHighBlock {
            get {
                return ResourceManager.GetString("Error_Delete_MulitHighBlock", resourceCulture);
            }
        }
        
        internal static string Error_Delete_RowHasPermanentBlock {
            get {
                return ResourceManager.GetString("Error_Delete_RowHasPermanentBlock", resourceCulture);
            }
        }
        
        internal static string Error_Delete_SelectionHasPermanentBlock {
            get {
                return ResourceManager.GetString("Error_Delete_SelectionHasPermanentBlock", resourceCulture);
            }
        }
        
        internal static string Error_DoLoopConnectorCannotBeDeleted {
            get {
                return ResourceManager.GetString("Error_DoLoopConnectorCannotBeDeleted", resourceCulture);
            }
        }
        
        internal static string Error_DoLoopInvalidBoundaryDrop {
            get {
                return ResourceManager.GetString("Error_DoLoopInvalidBoundaryDrop", resourceCulture);
            }
        }
        
        internal static string Error_EnableBlockDelete {
            get {
                return ResourceManager.GetString("Error_EnableBlockDelete", resourceCulture);
            }
        }
        
        internal static string Error_FCEConnectorErrorDetails {
            get {
                return ResourceManager.GetString("Error_FCEConnectorErrorDetails", resourceCulture);
            }
        }
        
        internal static string Error_FCEConnectorErrorSection {
            get {
                return ResourceManager.GetString("Error_FCEConnectorErrorSection", resourceCulture);
            }
        }
        
        internal static string Error_FCEOpenRecoverableErrors {
            get {
                return ResourceManager.GetString("Error_FCEOpenRecoverableErrors", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_CompareFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_CompareFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_CompareNoFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_CompareNoFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_CompareYesFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_CompareYesFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_DecisionFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_DecisionFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_DecisionNoFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_DecisionNoFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_DecisionYesFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_DecisionYesFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_InsideDoLoop {
            get {
                return ResourceManager.GetString("Error_InProcessLine_InsideDoLoop", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_MultiCellBlockConnect {
            get {
                return ResourceManager.GetString("Error_InProcessLine_MultiCellBlockConnect", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_NoConnection {
            get {
                return ResourceManager.GetString("Error_InProcessLine_NoConnection", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_NoDestinationBlockOutboundFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_NoDestinationBlockOutboundFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_NotRootBlock {
            get {
                return ResourceManager.GetString("Error_InProcessLine_NotRootBlock", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_OutboundConnectionExists {
            get {
                return ResourceManager.GetString("Error_InProcessLine_OutboundConnectionExists", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_OutsideofDoLoop {
            get {
                return ResourceManager.GetString("Error_InProcessLine_OutsideofDoLoop", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_ToBlockGeneric {
            get {
                return ResourceManager.GetString("Error_InProcessLine_ToBlockGeneric", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_ToCompareNo {
            get {
                return ResourceManager.GetString("Error_InProcessLine_ToCompareNo", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_ToCompareNo_Tnd {
            get {
                return ResourceManager.GetString("Error_InProcessLine_ToCompareNo_Tnd", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_ToDecisionNo {
            get {
                return ResourceManager.GetString("Error_InProcessLine_ToDecisionNo", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_ToDecisionNo_Tnd {
            get {
                return ResourceManager.GetString("Error_InProcessLine_ToDecisionNo_Tnd", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_ToDoLoop {
            get {
                return ResourceManager.GetString("Error_InProcessLine_ToDoLoop", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_TwoDestFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_TwoDestFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_TwoDestNoFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_TwoDestNoFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLine_TwoDestYesFull {
            get {
                return ResourceManager.GetString("Error_InProcessLine_TwoDestYesFull", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLineOverlay {
            get {
                return ResourceManager.GetString("Error_InProcessLineOverlay", resourceCulture);
            }
        }
        
        internal static string Error_InProcessLineToOutgoingConnection {
            get {
                return ResourceManager.GetString("Error_InProcessLineToOutgoingConnection", resourceCulture);
            }
        }
        
        internal static string Error_Insert_MulitHighBlock {
            get {
                return ResourceManager.GetString("Error_Insert_MulitHighBlock", resourceCulture);
            }
        }
        
        internal static string Error_Insert_TooManyCols {
            get {
                return ResourceManager.GetString("Error_Insert_TooManyCols", resourceCulture);
            }
        }
        
        internal static string Error_Insert_TooManyRows {
            get {
                return ResourceManager.GetString("Error_Insert_TooManyRows", resourceCulture);
            }
        }
        
        internal static string Error_InvalidBlockNumber {
            get {
                return ResourceManager.GetString("Error_InvalidBlockNumber", resourceCulture);
            }
        }
        
        internal static string Error_InvalidPositiveNumericEntry {
            get {
                return ResourceManager.GetString("Error_InvalidPositiveNumericEntry", resourceCulture);
            }
        }
        
        internal static string Error_LineOverlay {
            get {
                return ResourceManager.GetString("Error_LineOverlay", resourceCulture);
            }
        }
        
        internal static string Error_NoBlocks_Goto {
            get {
                return ResourceManager.GetString("Error_NoBlocks_Goto", resourceCulture);
            }
        }
        
        internal static string Error_NoConnectionLeftSide {
            get {
                return ResourceManager.GetString("Error_NoConnectionLeftSide", resourceCulture);
            }
        }
        
        internal static string Error_NoConnectionRightSide {
            get {
                return ResourceManager.GetString("Error_NoConnectionRightSide", resourceCulture);
            }
        }
        
        internal static string Error_NoConnectionRightSide_Tnd {
            get {
                return ResourceManager.GetString("Error_NoConnectionRightSide_Tnd", resourceCulture);
            }
        }
        
        internal static string Error_NoDefaultPrinter {
            get {
                return ResourceManager.GetString("Error_NoDefaultPrinter", resourceCulture);
            }
        }
        
        internal static string Error_NoDefaultPrinter_T {
            get {
                return ResourceManager.GetString("Error_NoDefaultPrinter_T", resourceCulture);
            }
        }
        
        internal static string Error_NoRoomToInsertLeft {
            get {
                return ResourceManager.GetString("Error_NoRoomToInsertLeft", resourceCulture);
            }
        }
        
        internal static string Error_NoRoomToInsertRight {
            get {
                return ResourceManager.GetString("Error_NoRoomToInsertRight", resourceCulture);
            }
        }
        
        internal static string Error_RowAddressInvalid {
            get {
                return ResourceManager.GetString("Error_RowAddressInvalid", resourceCulture);
            }
        }
        
        internal static string Error_SpoolerError {
            get {
                return ResourceManager.GetString("Error_SpoolerError", resourceCulture);
            }
        }
        
        internal static string Error_ZoomInvalid {
            get {
                return ResourceManager.GetString("Error_ZoomInvalid", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Expression {
            get {
                object obj = ResourceManager.GetObject("Expression", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FindDIDialog_LIDColHeader {
            get {
                return ResourceManager.GetString("FindDIDialog_LIDColHeader", resourceCulture);
            }
        }
        
        internal static string FindDIDIalog_OutputFormat_HMS {
            get {
                return ResourceManager.GetString("FindDIDIalog_OutputFormat_HMS", resourceCulture);
            }
        }
        
        internal static string FindDIDIalog_OutputFormat_MSec {
            get {
                return ResourceManager.GetString("FindDIDIalog_OutputFormat_MSec", resourceCulture);
            }
        }
        
        internal static string FindDIDIalog_SubTypeColHeader {
            get {
                return ResourceManager.GetString("FindDIDIalog_SubTypeColHeader", resourceCulture);
            }
        }
        
        internal static string FindDIDIalog_SubTypeColHeader_Output {
            get {
                return ResourceManager.GetString("FindDIDIalog_SubTypeColHeader_Output", resourceCulture);
            }
        }
        
        internal static string FindDIDialog_TagNameColHeader {
            get {
                return ResourceManager.GetString("FindDIDialog_TagNameColHeader", resourceCulture);
            }
        }
        
        internal static string ImportErrorMessage {
            get {
                return ResourceManager.GetString("ImportErrorMessage", resourceCulture);
            }
        }
        
        internal static string InternalCompilerErrorBlockId {
            get {
                return ResourceManager.GetString("InternalCompilerErrorBlockId", resourceCulture);
            }
        }
        
        internal static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }
        
        internal static string ItemsSelected {
            get {
                return ResourceManager.GetString("ItemsSelected", resourceCulture);
            }
        }
        
        internal static string Label_Day {
            get {
                return ResourceManager.GetString("Label_Day", resourceCulture);
            }
        }
        
        internal static string Label_Hour {
            get {
                return ResourceManager.GetString("Label_Hour", resourceCulture);
            }
        }
        
        internal static string Label_Minute {
            get {
                return ResourceManager.GetString("Label_Minute", resourceCulture);
            }
        }
        
        internal static string Label_Month {
            get {
                return ResourceManager.GetString("Label_Month", resourceCulture);
            }
        }
        
        internal static string Label_No {
            get {
                return ResourceManager.GetString("Label_No", resourceCulture);
            }
        }
        
        internal static string Label_Second {
            get {
                return ResourceManager.GetString("Label_Second", resourceCulture);
            }
        }
        
        internal static string Label_Year {
            get {
                return ResourceManager.GetString("Label_Year", resourceCulture);
            }
        }
        
        internal static string Label_Yes {
            get {
                return ResourceManager.GetString("Label_Yes", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FCE_FileClose {
            get {
                return ResourceManager.GetString("MenuFileText_FCE_FileClose", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FCE_FilePrint {
            get {
                return ResourceManager.GetString("MenuFileText_FCE_FilePrint", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FCE_FileSave {
            get {
                return ResourceManager.GetString("MenuFileText_FCE_FileSave", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FCE_FileSaveAs {
            get {
                return ResourceManager.GetString("MenuFileText_FCE_FileSaveAs", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FileClose {
            get {
                return ResourceManager.GetString("MenuFileText_FileClose", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FilePrint {
            get {
                return ResourceManager.GetString("MenuFileText_FilePrint", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FileSave {
            get {
                return ResourceManager.GetString("MenuFileText_FileSave", resourceCulture);
            }
        }
        
        internal static string MenuFileText_FileSaveAs {
            get {
                return ResourceManager.GetString("MenuFileText_FileSaveAs", resourceCulture);
            }
        }
        
        internal static string MenuFileText_LDE_FileClose {
            get {
                return ResourceManager.GetString("MenuFileText_LDE_FileClose", resourceCulture);
            }
        }
        
        internal static string MenuFileText_LDE_FilePrint {
            get {
                return ResourceManager.GetString("MenuFileText_LDE_FilePrint", resourceCulture);
            }
        }
        
        internal static string MenuFileText_LDE_FileSave {
            get {
                return ResourceManager.GetString("MenuFileText_LDE_FileSave", resourceCulture);
            }
        }
        
        internal static string MenuFileText_LDE_FileSaveAs {
            get {
                return ResourceManager.GetString("MenuFileText_LDE_FileSaveAs", resourceCulture);
            }
        }
        
        internal static string MenuFileView_Notes {
            get {
                return ResourceManager.GetString("MenuFileView_Notes", resourceCulture);
            }
        }
        
        internal static string MenuItemShortCut_Print {
            get {
                return ResourceManager.GetString("MenuItemShortCut_Print", resourceCulture);
            }
        }
        
        internal static string MenuItemShortcut_Save {
            get {
                return ResourceManager.GetString("MenuItemShortcut_Save", resourceCulture);
            }
        }
        
        internal static string MenuViewText_FCE_ViewNotes {
            get {
                return ResourceManager.GetString("MenuViewText_FCE_ViewNotes", resourceCulture);
            }
        }
        
        internal static string MenuViewText_LDE_ViewNotes {
            get {
                return ResourceManager.GetString("MenuViewText_LDE_ViewNotes", resourceCulture);
            }
        }
        
        internal static string Milliseconds {
            get {
                return ResourceManager.GetString("Milliseconds", resourceCulture);
            }
        }
        
        internal static string MsgBox_ActionIncomplete {
            get {
                return ResourceManager.GetString("MsgBox_ActionIncomplete", resourceCulture);
            }
        }
        
        internal static string MsgBox_ChangesMade {
            get {
                return ResourceManager.GetString("MsgBox_ChangesMade", resourceCulture);
            }
        }
        
        internal static string MsgBox_ConfirmDelete {
            get {
                return ResourceManager.GetString("MsgBox_ConfirmDelete", resourceCulture);
            }
        }
        
        internal static string MsgBox_ConnectionSettings {
            get {
                return ResourceManager.GetString("MsgBox_ConnectionSettings", resourceCulture);
            }
        }
        
        internal static string MsgBox_DestinationProperty {
            get {
                return ResourceManager.GetString("MsgBox_DestinationProperty", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditBegin {
            get {
                return ResourceManager.GetString("MsgBox_EditBegin", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditCalc {
            get {
                return ResourceManager.GetString("MsgBox_EditCalc", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditCompare {
            get {
                return ResourceManager.GetString("MsgBox_EditCompare", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditControl {
            get {
                return ResourceManager.GetString("MsgBox_EditControl", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditDecision {
            get {
                return ResourceManager.GetString("MsgBox_EditDecision", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditEnable {
            get {
                return ResourceManager.GetString("MsgBox_EditEnable", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditExObject {
            get {
                return ResourceManager.GetString("MsgBox_EditExObject", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditMessage {
            get {
                return ResourceManager.GetString("MsgBox_EditMessage", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditMove {
            get {
                return ResourceManager.GetString("MsgBox_EditMove", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditNote {
            get {
                return ResourceManager.GetString("MsgBox_EditNote", resourceCulture);
            }
        }
        
        internal static string MsgBox_EditWait {
            get {
                return ResourceManager.GetString("MsgBox_EditWait", resourceCulture);
            }
        }
        
        internal static string MsgBox_EnterConstantValue {
            get {
                return ResourceManager.GetString("MsgBox_EnterConstantValue", resourceCulture);
            }
        }
        
        internal static string MsgBox_EnterDataItem {
            get {
                return ResourceManager.GetString("MsgBox_EnterDataItem", resourceCulture);
            }
        }
        
        internal static string MsgBox_FCE_GoToCell {
            get {
                return ResourceManager.GetString("MsgBox_FCE_GoToCell", resourceCulture);
            }
        }
        
        internal static string MsgBox_FlowView {
            get {
                return ResourceManager.GetString("MsgBox_FlowView", resourceCulture);
            }
        }
        
        internal static string MsgBox_Import {
            get {
                return ResourceManager.GetString("MsgBox_Import", resourceCulture);
            }
        }
        
        internal static string Msgbox_ValidationError {
            get {
                return ResourceManager.GetString("Msgbox_ValidationError", resourceCulture);
            }
        }
        
        internal static string N {
            get {
                return ResourceManager.GetString("N", resourceCulture);
            }
        }
        
        internal static string NewFlowchartHelpNote {
            get {
                return ResourceManager.GetString("NewFlowchartHelpNote", resourceCulture);
            }
        }
        
        internal static string Note {
            get {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        internal static string Note_ConfirmDelete {
            get {
                return ResourceManager.GetString("Note_ConfirmDelete", resourceCulture);
            }
        }
        
        internal static string Note_FontBold {
            get {
                return ResourceManager.GetString("Note_FontBold", resourceCulture);
            }
        }
        
        internal static string Note_FontItalic {
            get {
                return ResourceManager.GetString("Note_FontItalic", resourceCulture);
            }
        }
        
        internal static string Note_FontPoint {
            get {
                return ResourceManager.GetString("Note_FontPoint", resourceCulture);
            }
        }
        
        internal static string Note_FontStrikeThrough {
            get {
                return ResourceManager.GetString("Note_FontStrikeThrough", resourceCulture);
            }
        }
        
        internal static string Note_FontUnderLine {
            get {
                return ResourceManager.GetString("Note_FontUnderLine", resourceCulture);
            }
        }
        
        internal static string Note_NoNote {
            get {
                return ResourceManager.GetString("Note_NoNote", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap PasteHS {
            get {
                object obj = ResourceManager.GetObject("PasteHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PerCentSign {
            get {
                return ResourceManager.GetString("PerCentSign", resourceCulture);
            }
        }
        
        internal static string Preferences_XML_Error_New {
            get {
                return ResourceManager.GetString("Preferences_XML_Error_New", resourceCulture);
            }
        }
        
        internal static string Preferences_XML_Error_Open {
            get {
                return ResourceManager.GetString("Preferences_XML_Error_Open", resourceCulture);
            }
        }
        
        internal static string Print_Suffix {
            get {
                return ResourceManager.GetString("Print_Suffix", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterInvalid {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterInvalid", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Idle {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Idle", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Offline {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Offline", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Other {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Other", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Printing {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Printing", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Stopped {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Stopped", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Unknown {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Unknown", resourceCulture);
            }
        }
        
        internal static string PrintDialog_PrinterStatus_Warmup {
            get {
                return ResourceManager.GetString("PrintDialog_PrinterStatus_Warmup", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap PrintHS {
            get {
                object obj = ResourceManager.GetObject("PrintHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Properties {
            get {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Properties_DecreaseColumnsCaption {
            get {
                return ResourceManager.GetString("Properties_DecreaseColumnsCaption", resourceCulture);
            }
        }
        
        internal static string Properties_DecreaseColumnsWarning_Multiple {
            get {
                return ResourceManager.GetString("Properties_DecreaseColumnsWarning_Multiple", resourceCulture);
            }
        }
        
        internal static string Properties_DecreaseColumnsWarning_Single {
            get {
                return ResourceManager.GetString("Properties_DecreaseColumnsWarning_Single", resourceCulture);
            }
        }
        
        internal static string Recorded_Action_CreateDoLoop {
            get {
                return ResourceManager.GetString("Recorded_Action_CreateDoLoop", resourceCulture);
            }
        }
        
        internal static string RecordedAction_RouteAroundBlock {
            get {
                return ResourceManager.GetString("RecordedAction_RouteAroundBlock", resourceCulture);
            }
        }
        
        internal static string ReDo_Menu {
            get {
                return ResourceManager.GetString("ReDo_Menu", resourceCulture);
            }
        }
        
        internal static string ReDo_Menu_NothingToRedo {
            get {
                return ResourceManager.GetString("ReDo_Menu_NothingToRedo", resourceCulture);
            }
        }
        
        internal static string ReDo_Suffix {
            get {
                return ResourceManager.GetString("ReDo_Suffix", resourceCulture);
            }
        }
        
        internal static string RowSelectorContextMenu_DeleteRow {
            get {
                return ResourceManager.GetString("RowSelectorContextMenu_DeleteRow", resourceCulture);
            }
        }
        
        internal static string RowSelectorContextMenu_DeleteRowContents {
            get {
                return ResourceManager.GetString("RowSelectorContextMenu_DeleteRowContents", resourceCulture);
            }
        }
        
        internal static string RowSelectorContextMenu_InsertAfter {
            get {
                return ResourceManager.GetString("RowSelectorContextMenu_InsertAfter", resourceCulture);
            }
        }
        
        internal static string RowSelectorContextMenu_InsertBefore {
            get {
                return ResourceManager.GetString("RowSelectorContextMenu_InsertBefore", resourceCulture);
            }
        }
        
        internal static string save_Suffix {
            get {
                return ResourceManager.GetString("save_Suffix", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap saveHS {
            get {
                object obj = ResourceManager.GetObject("saveHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Status_BlockDropped {
            get {
                return ResourceManager.GetString("Status_BlockDropped", resourceCulture);
            }
        }
        
        internal static string Status_CalculateBlockDrop {
            get {
                return ResourceManager.GetString("Status_CalculateBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_CallBlockDrop {
            get {
                return ResourceManager.GetString("Status_CallBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_CommBlockDrop {
            get {
                return ResourceManager.GetString("Status_CommBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_CompareBlockDrop {
            get {
                return ResourceManager.GetString("Status_CompareBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_Connection {
            get {
                return ResourceManager.GetString("Status_Connection", resourceCulture);
            }
        }
        
        internal static string Status_ControlBlockDrop {
            get {
                return ResourceManager.GetString("Status_ControlBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_DecisionBlockDrop {
            get {
                return ResourceManager.GetString("Status_DecisionBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_DoLoopBlockDrop {
            get {
                return ResourceManager.GetString("Status_DoLoopBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_ExActionBlockDrop {
            get {
                return ResourceManager.GetString("Status_ExActionBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_ExTestBlockDrop {
            get {
                return ResourceManager.GetString("Status_ExTestBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_InProcessLineCancel {
            get {
                return ResourceManager.GetString("Status_InProcessLineCancel", resourceCulture);
            }
        }
        
        internal static string Status_InProcessLineStart {
            get {
                return ResourceManager.GetString("Status_InProcessLineStart", resourceCulture);
            }
        }
        
        internal static string Status_LoadingPrintDialog {
            get {
                return ResourceManager.GetString("Status_LoadingPrintDialog", resourceCulture);
            }
        }
        
        internal static string Status_MathBlockDrop {
            get {
                return ResourceManager.GetString("Status_MathBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_MessageBlockDrop {
            get {
                return ResourceManager.GetString("Status_MessageBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_MotionBlockDrop {
            get {
                return ResourceManager.GetString("Status_MotionBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_MoveBlockDrop {
            get {
                return ResourceManager.GetString("Status_MoveBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_Note_Deleted {
            get {
                return ResourceManager.GetString("Status_Note_Deleted", resourceCulture);
            }
        }
        
        internal static string Status_NoteBlockDrop {
            get {
                return ResourceManager.GetString("Status_NoteBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_PasteComplete {
            get {
                return ResourceManager.GetString("Status_PasteComplete", resourceCulture);
            }
        }
        
        internal static string Status_PIDBlockDrop {
            get {
                return ResourceManager.GetString("Status_PIDBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_Ready {
            get {
                return ResourceManager.GetString("Status_Ready", resourceCulture);
            }
        }
        
        internal static string Status_RunPgmBlockDrop {
            get {
                return ResourceManager.GetString("Status_RunPgmBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_Selection {
            get {
                return ResourceManager.GetString("Status_Selection", resourceCulture);
            }
        }
        
        internal static string Status_SelectionDeleted {
            get {
                return ResourceManager.GetString("Status_SelectionDeleted", resourceCulture);
            }
        }
        
        internal static string Status_SQLBlockDrop {
            get {
                return ResourceManager.GetString("Status_SQLBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_TaskAbortBlockDrop {
            get {
                return ResourceManager.GetString("Status_TaskAbortBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_TaskStartBlockDrop {
            get {
                return ResourceManager.GetString("Status_TaskStartBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_TaskStartTestDrop {
            get {
                return ResourceManager.GetString("Status_TaskStartTestDrop", resourceCulture);
            }
        }
        
        internal static string Status_TaskStopBlockDrop {
            get {
                return ResourceManager.GetString("Status_TaskStopBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_TaskTestBlockDrop {
            get {
                return ResourceManager.GetString("Status_TaskTestBlockDrop", resourceCulture);
            }
        }
        
        internal static string Status_WaitBlockDrop {
            get {
                return ResourceManager.GetString("Status_WaitBlockDrop", resourceCulture);
            }
        }
        
        internal static string Title_EasyTrac {
            get {
                return ResourceManager.GetString("Title_EasyTrac", resourceCulture);
            }
        }
        
        internal static string Title_Open {
            get {
                return ResourceManager.GetString("Title_Open", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Block {
            get {
                return ResourceManager.GetString("UnDo_Item_Block", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Blocks {
            get {
                return ResourceManager.GetString("UnDo_Item_Blocks", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_BlockType {
            get {
                return ResourceManager.GetString("UnDo_Item_BlockType", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Column {
            get {
                return ResourceManager.GetString("UnDo_Item_Column", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Columns {
            get {
                return ResourceManager.GetString("UnDo_Item_Columns", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Connector {
            get {
                return ResourceManager.GetString("UnDo_Item_Connector", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Connectors {
            get {
                return ResourceManager.GetString("UnDo_Item_Connectors", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Note {
            get {
                return ResourceManager.GetString("UnDo_Item_Note", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Notes {
            get {
                return ResourceManager.GetString("UnDo_Item_Notes", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Row {
            get {
                return ResourceManager.GetString("UnDo_Item_Row", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Rows {
            get {
                return ResourceManager.GetString("UnDo_Item_Rows", resourceCulture);
            }
        }
        
        internal static string UnDo_Item_Selection {
            get {
                return ResourceManager.GetString("UnDo_Item_Selection", resourceCulture);
            }
        }
        
        internal static string UnDo_Menu {
            get {
                return ResourceManager.GetString("UnDo_Menu", resourceCulture);
            }
        }
        
        internal static string UnDo_Menu_NothingToUndo {
            get {
                return ResourceManager.GetString("UnDo_Menu_NothingToUndo", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Create {
            get {
                return ResourceManager.GetString("UnDo_Operation_Create", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Cut {
            get {
                return ResourceManager.GetString("UnDo_Operation_Cut", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Delete {
            get {
                return ResourceManager.GetString("UnDo_Operation_Delete", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_DeleteElement {
            get {
                return ResourceManager.GetString("UnDo_Operation_DeleteElement", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_DeleteRung {
            get {
                return ResourceManager.GetString("UnDo_Operation_DeleteRung", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_DropElement {
            get {
                return ResourceManager.GetString("UnDo_Operation_DropElement", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_DropRung {
            get {
                return ResourceManager.GetString("UnDo_Operation_DropRung", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Edit {
            get {
                return ResourceManager.GetString("UnDo_Operation_Edit", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Insert {
            get {
                return ResourceManager.GetString("UnDo_Operation_Insert", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Move {
            get {
                return ResourceManager.GetString("UnDo_Operation_Move", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Paste {
            get {
                return ResourceManager.GetString("UnDo_Operation_Paste", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_ReplaceElement {
            get {
                return ResourceManager.GetString("UnDo_Operation_ReplaceElement", resourceCulture);
            }
        }
        
        internal static string UnDo_Operation_Resize {
            get {
                return ResourceManager.GetString("UnDo_Operation_Resize", resourceCulture);
            }
        }
        
        internal static string UnDo_StepAction_Change {
            get {
                return ResourceManager.GetString("UnDo_StepAction_Change", resourceCulture);
            }
        }
        
        internal static string UnDo_StepAction_Create {
            get {
                return ResourceManager.GetString("UnDo_StepAction_Create", resourceCulture);
            }
        }
        
        internal static string UnDo_StepAction_Delete {
            get {
                return ResourceManager.GetString("UnDo_StepAction_Delete", resourceCulture);
            }
        }
        
        internal static string UnDo_Suffix {
            get {
                return ResourceManager.GetString("UnDo_Suffix", resourceCulture);
            }
        }
        
        internal static string ValidationError {
            get {
                return ResourceManager.GetString("ValidationError", resourceCulture);
            }
        }
        
        internal static string Y {
            get {
                return ResourceManager.GetString("Y", resourceCulture);
            }
        }
    }
}
