namespace TELRITRO.Brarara
{
    /// <summary>
    /// The main toolbar buttons FrmMain passes on to the active MDI child.
    /// </summary>
    internal interface IToolBarButtonHandler
    {
        void ToolBar_Cut();
        void ToolBar_Copy();
        void ToolBar_Paste();
        void ToolBar_UnDo();
        void ToolBar_ReDo();
        void ToolBar_ZoomIn();
        void ToolBar_ZoomOut();
        void ToolBar_Zoom();
    }
}
