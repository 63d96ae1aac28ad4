using System;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// The choice made in DlgStartup; None when it was closed through the title bar.
    /// </summary>
    internal enum StartupActions
    {
        None,
        OpenLastProject,
        OpenExistingProject,
        CreateProject,
        ConnectToNano,
        ExitApplication,
        Playback
    }

    /// <summary>
    /// The choice made in DlgPreferencesSave.
    /// </summary>
    internal enum PreferencesSaveActions
    {
        ChangeNothing,
        UpdateProject,
        UpdateProjectAndDefault,
        ResetProject,
        ResetProjectTemplate
    }

    /// <summary>
    /// Warnings the user asked not to see again (FrmMain.DoNotShowAgain), one bit each.
    /// </summary>
    [Flags]
    internal enum DoNotShowDialog
    {
        DeleteRowWarning = 0x01,
        InsertRowWarning = 0x02
    }

    /// <summary>
    /// Tab pages of FrmMonitor, in the order of tabControlMain; the value is the tab index.
    /// </summary>
    internal enum DebugWindowTabs
    {
        FlowChart = 0,
        Block = 1,
        Forces = 2,
        SystemFlags = 3,
        SystemRegisters = 4
    }
}
