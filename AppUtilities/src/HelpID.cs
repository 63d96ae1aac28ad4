/*
 * Lists an identifier for the help topic of each dialog and editor form.
 */
#region


#endregion

namespace AppUtilities {
    /// <summary>
    /// No member sets a value, so each takes the next number from 0 in the order written.
    /// Dialog_BeginBlock is 0, Dialog_CompareBlock is 1, and DLG_UPDATE_NI_FW is 41. Inserting,
    /// removing or reordering a member changes the number of every member after it.
    /// </summary>
    public enum HelpID {
        Dialog_BeginBlock,
        Dialog_CompareBlock,
        Dialog_ControlBlock,
        Dialog_DecisionBlock,
        Dialog_EnableBlock,
        Dialog_ExActionBlock,
        Dialog_ExTestBlock,
        Dialog_MathBlock,
        Dialog_MessageBlock,
        Dialog_MoveBlock,
        Dialog_NoteBlock,
        Dialog_WaitBlock,
        Dialog_CompareContact,
        Dialog_ControlCoil,
        Dialog_DecisionContact,
        Dialog_EnableContact,
        Dialog_MessageCoil,
        Dialog_MoveCoil,
        Dialog_ConfigureNano,
        Dialog_ConfigureBase,
        Dialog_ConfigureSerialPort,
        Dialog_ConfigureRealTimeClock,
        Dialog_ConfigureFaults,
        Dialog_ConfigureENet,
        Dialog_Configure_AI4SF,
        Dialog_ConnectionManager,
        Dialog_ConnectionSettings,
        Dialog_FlowchartManager,
        Dialog_StartUp,
        Dialog_Preferences,
        Dialog_PreferencesSave,
        Form_MessageEditor,
        Form_FlowchartEditor,
        Form_DataItemsEditor,
        Dialog_Protection,
        Dialog_Merge,
        Dialog_SetDateTime,
        Dialog_FlashManager,
        Dialog_OffsetDataItems,
        Dialog_ImportFlowcharts,
        Form_LadderDiagramEditor,
        DLG_UPDATE_NI_FW
    }
}
