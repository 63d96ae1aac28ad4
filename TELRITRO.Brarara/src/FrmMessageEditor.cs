/*
 * Edits one stored message at a time as a grid of 80 cells, four rows of 20, where each CharPanel
 * holds a plain character, a symbol, or one cell of a multi-cell data entry or data display token.
 * Choosing a message copies it into _WorkingMessage and LoadMessagePanel draws it into the cells;
 * SaveMessagePanel rebuilds _WorkingMessage from the cells, and comparing it with the project's
 * copy decides whether to prompt before switching or closing. SaveWorkingToMiddleTier writes the
 * result back to the project. Keystrokes arrive through KeyPreview while a hidden text box holds
 * focus, and _FocusPnlInx and _Selection track the highlighted cell or token. Setup must run
 * before the form loads.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
  /// <summary>
  /// Summary description for FrmMessageEditor.
  /// </summary>
  internal sealed class FrmMessageEditor : System.Windows.Forms.Form, IDataItemValidation, IToolBarButtonHandler
  {
    #region Attributes
    /// <summary>
    /// Main window set by Setup; it receives edit menu state, status text, message-change and close
    /// notifications, and it raises the connection state event this form subscribes to in Load.
    /// </summary>
    private FrmMain _Host;
    /// <summary>
    /// Source of the messages, data item tables and hardware configuration; set by Setup and read
    /// from Load onward, so Setup has to come first.
    /// </summary>
    private Project _Project;
    /// <summary>
    /// True from the constructor until the very end of FrmMessageEditor_Load; while set,
    /// cboMessages_SelectedIndexChanged and cboDataDisplayType_SelectionChangeCommitted return at
    /// once, so the combo selection made during Load neither prompts nor reloads.
    /// </summary>
    private bool _SpinningUp;
    private bool _OkToResize;/// used to ignore resizing when in constructor, since datagrid not created yet.
    /// <summary>
    /// Set only around the combo reset after a Cancel, so that resetting SelectedIndex does not
    /// re-enter the change handler and prompt again.
    /// </summary>
    private bool _IgnoreMessageChange; // used to refresh cboMessages when invalid message is selected.
    /// <summary>
    /// Editable copy of the open message. It is refreshed from the cells by SaveMessagePanel and
    /// then compared with _Project.Messages[_PrevMessageIndex] to detect pending edits; after a
    /// save it is replaced by a new copy so the stored object is not edited further.
    /// </summary>
    private BusinessObjects.Message _WorkingMessage;
    /// <summary>
    /// Index passed to Setup; Load selects it in the combo and loads it into the cells.
    /// </summary>
    private int _InitialMessageIndex;
    /// <summary>
    /// Index into _Project.Messages of the open message. It is updated only after a switch has been
    /// accepted, so during the save prompt it still names the message being left.
    /// </summary>
    private int _PrevMessageIndex; // The message that we are currently looking at
    // This allows us to prompt a user when selecting a new message,
    // so they can save changes to the message before it is too late.
    #region Char Panel Attributes
    private Brarara.FrmMessageEditor.CharPanel[] _CharPanels;
    /// <summary>
    /// Index 0 to 79 of the cell under the cursor; its row is index / 20 and its column index % 20,
    /// so cell 47 is row 2, column 7. For a token it is normally the token's first cell.
    /// </summary>
    private int _FocusPnlInx;
    #endregion //Charpanel Attributes

    /// <summary>
    /// Contains the panel indexes for the current selection
    /// </summary>
    private List<int> _Selection;
    /// <summary>
    /// First cell of the message's data entry token, or -1 when there is none.
    /// btnInsertDataEntryField_Click uses it to keep a single data entry field per message, asking
    /// before replacing the existing one.
    /// </summary>
    private int _DataEntryIndex;
    /// <summary>
    /// Set at the end of Load so the first KeyPress is processed even before the hidden text box
    /// has focus; that keystroke clears it.
    /// </summary>
    private bool _JustLoaded;
    /// <summary>
    /// Decides what FormClosing does with pending edits: CloseWithSave saves, CloseNoSave discards,
    /// anything else prompts. btnClose_Click sets it after its own prompt so the user is not asked
    /// twice.
    /// </summary>
    private CloseOptions _CloseOption;
    /// <summary>
    /// The four clear-line check boxes ordered by row, so the array index equals the line number
    /// passed to GetLineClearFlag and SetLineClearFlag and the row used by Resize to place each
    /// box.
    /// </summary>
    private CheckBox[] _LineClearChkBoxes;
    /// <summary>
    /// Data entry token table with the ID, Name, Display, Length and Token columns read here;
    /// filled lazily by cboDataEntryType_DropDown, which LoadMessagePanel also calls before looking
    /// up a field's type.
    /// </summary>
    private DataTable _DataEntryTypeDT;
    /// <summary>
    /// Data display token table; the drop-down binds the project-specific table, while
    /// LoadMessagePanel assigns the invariant one before its lookup.
    /// </summary>
    private DataTable _DataDisplayTypeDT;
    /// <summary>
    /// True only while cboDataDisplayType is being rebound, so selection events raised by the
    /// binding are ignored by the commit handler.
    /// </summary>
    private bool _DataDisplayDataSourceChanging;
    /// <summary>
    /// Data item being chosen for a data display insert; Setup shares it with
    /// diEntryDataDisplayItem, the type combo sets its DiType, and it is cleared after each insert,
    /// clear or load.
    /// </summary>
    private ExpressionOperand _DisplayOperand;
    /// <summary>
    /// Font family read from user preferences by the resize code and used by CharPanel_Paint for
    /// every text cell.
    /// </summary>
    private string _MessageFontFamily;
    /// <summary>
    /// Point size computed by the resize code so a bold "W" fits inside one cell; paint uses it for
    /// all text cells.
    /// </summary>
    private float _MessageFontSize;
    /// <summary>
    /// Background brushes built by SetPreferences from user preference colours; CharPanel_Paint
    /// picks one by cell type, or the focus brush for selected cells.
    /// </summary>
    private Brush _EmptyBackColorBrush;
    private Brush _FocusBackColorBrush;
    private Brush _RegularBackColorBrush;
    private Brush _DataEntryBackColorBrush;
    private Brush _DisplayItemBackColorBrush;
    /// <summary>
    /// Foreground brushes for text: plain characters, data entry token cells and data display token
    /// cells.
    /// </summary>
    private Brush _RegularBrush;
    private Brush _DataEntryBrush;
    private Brush _DisplayItemBrush;
    /// <summary>
    /// Holds the five symbol button images; each button's ImageIndex is the list count minus one
    /// right after its image is added.
    /// </summary>
    private ImageList _SymbolImages;
    #endregion // Attributes

    #region Properties
    /// <summary>
    /// Reading this is not free of side effects: it first rebuilds _WorkingMessage from the cells,
    /// so the comparison also covers edits that exist only on screen.
    /// </summary>
    public bool HasPendingChange
    {
      get
      {
        SaveMessagePanel(_WorkingMessage);
        return _WorkingMessage != _Project.Messages[_PrevMessageIndex];
      }
    }

    /// <summary>
    /// Lets the host choose before closing whether FormClosing saves, discards or prompts; the
    /// constructor starts it at Normal.
    /// </summary>
    public CloseOptions CloseOption
    {
      get { return _CloseOption; }
      set { _CloseOption = value; }
    }

    /// <summary>
    /// Index in _Project.Messages of the message shown in the grid.
    /// </summary>
    public int OpenMessageIndex
    {
      get { return _PrevMessageIndex; }
    }
    #endregion // Properties

    // Used for messages that we don't open, we have to maintain a list to give
    // the user the error messages if they should spin the dial.
    private ErrorList _Errors = new ErrorList();

    #region Controls
    #region Designer Generated Controls
    private System.Windows.Forms.Button btnNextMessage;
    private System.Windows.Forms.Button btnPrevMessage;
    private System.Windows.Forms.GroupBox grpInsertSymbol;
    private System.Windows.Forms.Button btnInsertDownDiamond;
    private System.Windows.Forms.Button btnInsertUpDiamond;
    private System.Windows.Forms.Button btnInsertRightDiamond;
    private System.Windows.Forms.Button btnInsertLeftDiamond;
    private System.Windows.Forms.GroupBox grpInsertDataEntryField;
    private System.Windows.Forms.ComboBox cboDataEntryType;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button btnCopyTo;
    private System.Windows.Forms.GroupBox grpMessage;
    private System.Windows.Forms.GroupBox grpInsertDisplayDI;
    private System.Windows.Forms.ComboBox cboDataDisplayType;
    private System.Windows.Forms.Label lblDataDisplayType;
    private System.Windows.Forms.Button btnSave;
    private System.Windows.Forms.Button btnClear;
    private System.Windows.Forms.Button btnInsertDataDisplay;
    private System.Windows.Forms.Button btnInsertDataEntry;
    private System.Windows.Forms.Button btnInsertOK;
    private System.Windows.Forms.ComboBox cboMessages;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.GroupBox grpMessageEditor;
    private System.Windows.Forms.Button btnLastMessage;
    private System.Windows.Forms.Button btnFirstMessage;
    private System.Windows.Forms.Label lblClearLine;
    private System.Windows.Forms.CheckBox chkClearLine3;
    private System.Windows.Forms.CheckBox chkClearLine2;
    private System.Windows.Forms.CheckBox chkClearLine1;
    private System.Windows.Forms.CheckBox chkClearLine0;
    private System.Windows.Forms.TextBox txtHiddenCharPanelFocus;
    private System.Windows.Forms.GroupBox grpDestination;
    private System.Windows.Forms.CheckBox chkSerialModule;
    private System.Windows.Forms.CheckBox chkCommExpansion;
    private System.Windows.Forms.CheckBox chkLCDisplay;
    #endregion // Designer Generated Controls

    /// <summary>
    /// Data item entry control bound to _DisplayOperand by Setup; its validated Leave arrives
    /// through IDataItemValidation.ValidatedLeave_Callback.
    /// </summary>
    private DIEntryControl diEntryDataDisplayItem;

    #endregion // Controls

    /// <summary>
    /// Flags are set before InitializeComponent because the designer code raises size events; with
    /// _OkToResize false the resize code returns before _CharPanels exists.
    /// </summary>
    public FrmMessageEditor()
    {
      _CloseOption = CloseOptions.Normal;
      _SpinningUp = true;
      _OkToResize = false;
      _Selection = new List<int>();

      // Required for Windows Form Designer support.
      InitializeComponent();

      // Ensure that our hidden focus control is hidden.
      txtHiddenCharPanelFocus.Left = -100;

      // These fix display problems in designer.
      btnFirstMessage.Text = "|◄";
      // Arrow glyphs for the navigation buttons are assigned in code instead of in the designer
      // resources.
      btnPrevMessage.Text = "◄";
      btnNextMessage.Text = "►";
      btnLastMessage.Text = "►|";
    }

    /// <summary>
    /// Must be called after construction and before the form is shown, because Load reads _Project
    /// and _InitialMessageIndex. It disables the host's edit menu items, binds the display operand
    /// to the data item control, loads colours, and when App.OnLine is set disables every control
    /// that changes the message so only viewing and navigation remain.
    /// </summary>
    public void Setup(FrmMain Host, Project Project, int initialMessageIndex)
    {
      _Host = Host;
      _Host.EditItemEnable(false, EditMenuItems.All);
      _Project = Project;
      _InitialMessageIndex = initialMessageIndex;

      _DisplayOperand = new ExpressionOperand(_Project, _Errors);
      diEntryDataDisplayItem.Setup(Host, this, _DisplayOperand, true);
      SetPreferences();

      // The same enable rules are applied again by FrmMessageEditor_OnNanoConnectionStateChange
      // whenever the connection state changes.
      chkClearLine0.Enabled = !App.OnLine;
      chkClearLine1.Enabled = !App.OnLine;
      chkClearLine2.Enabled = !App.OnLine;
      chkClearLine3.Enabled = !App.OnLine;
      grpInsertDataEntryField.Enabled = !App.OnLine;
      grpInsertDisplayDI.Enabled = !App.OnLine;
      grpInsertSymbol.Enabled = !App.OnLine;
      btnClear.Enabled = !App.OnLine;
      btnCopyTo.Enabled = !App.OnLine;
      btnSave.Enabled = !App.OnLine;
      grpDestination.Enabled = !App.OnLine;
      // The destination group is shown only when the display module's HardwareID equals 2;
      // LoadMessagePanel and SaveDestination still read and write its check boxes when it is
      // hidden.
      grpDestination.Visible = (_Project.Configuration.ModuleConfigList[ModuleTypes.Display].HardwareID == 2);

    }

    /// <summary>
    /// Sets the preference prefix so the colour names are looked up under the message editor
    /// section, then creates one solid brush per colour for CharPanel_Paint.
    /// </summary>
    public void SetPreferences()
    {
      App.Preferences[pt.UserPrefs].Prefix = "Nano.MessageEditor";
      _EmptyBackColorBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("BackColorEmpty"));
      _FocusBackColorBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("BackColorSelected"));
      _RegularBackColorBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("BackColorRegular"));
      _DataEntryBackColorBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("BackColorDataEntry"));
      _DisplayItemBackColorBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("BackColorDisplayItem"));
      _RegularBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("ForeColorRegular"));
      _DataEntryBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("ForeColorDataEntry"));
      _DisplayItemBrush = new System.Drawing.SolidBrush(App.Preferences[pt.UserPrefs].Color("ForeColorDisplayItem"));
    }
    #region Public Methods
    /// <summary>
    /// Indexes below 0 or at or above GetMaxDICount(DITypes.Message) are ignored; with a count of
    /// 10, only 0 to 9 are accepted. Setting SelectedIndex raises cboMessages_SelectedIndexChanged,
    /// which does the save prompt and the loading.
    /// </summary>
    public void SelectMessage(int messageIndex)
    {
      if (messageIndex < 0 || messageIndex > (_Project.Configuration.GetMaxDICount(DITypes.Message)-1))
        return;
      cboMessages.SelectedIndex = messageIndex;
    }

    /// <summary>
    /// The IToolBarButtonHandler members below do nothing, so the host toolbar's cut, copy, paste,
    /// undo, redo and zoom commands have no effect on this form.
    /// </summary>
    public void ToolBar_Cut()
    {
      // not allowed while editing messages
    }

    public void ToolBar_Copy()
    {
      // not allowed while editing messages
    }

    public void ToolBar_Paste()
    {
      // not allowed while editing messages
    }

    public void ToolBar_UnDo()
    {
      // not allowed while editing messages
    }

    public void ToolBar_ReDo()
    {
      // not allowed while editing messages
    }

    public void ToolBar_ZoomIn()
    {
      // not allowed while editing messages
    }

    public void ToolBar_ZoomOut()
    {
      // not allowed while editing messages
    }

    public void ToolBar_Zoom()
    {
      // not allowed while editing messages
    }
    #endregion // Public Methods

    #region Event Procedures
    #region Form
    /// <summary>
    /// Order matters here. Combo entries come from the project's message view, then 80 cells are
    /// created and the clear-line boxes and symbol images set up. The initial combo selection is
    /// made while _SpinningUp is still true, so the change handler returns early and the initial
    /// message is instead loaded directly below. Resizing is enabled only after the cells exist,
    /// and the event subscriptions made at the end are removed in FormClosing.
    /// </summary>
    private void FrmMessageEditor_Load(object sender, EventArgs e)
    {
      _WorkingMessage = null; // To force the refresh
      _PrevMessageIndex = 0;

      //Load the messages into the combo box
      foreach (DataRowView dataRow in _Project.DataItemView(DITypes.Message))
        cboMessages.Items.Add(string.Format("{0},  {1}", dataRow["Logical_ID"], dataRow["Tag_Name"]));

      // Add a CharacterPanel for each character in the message
      _CharPanels = new CharPanel[80];
      // Each cell's Index equals its array position; all row and column arithmetic in the key
      // handlers, resize and token code depends on this.
      for (int cell = 0; cell < 80; cell++)
      {
        // Paint and click handlers come from the form, so each cell paints with the form's brushes
        // and current selection.
        CharPanel newPanel = new CharPanel(cell, this.grpMessage.BackColor, new PaintEventHandler(CharPanel_Paint), new EventHandler(CharPanel_Click));
        newPanel.BorderStyle = BorderStyle.None;
        grpMessage.Controls.Add(newPanel);
        _CharPanels[cell] = newPanel;
      }

      // set up list of check boxes to clear each line
      _LineClearChkBoxes = new CheckBox[4];
      _LineClearChkBoxes[0] = chkClearLine0;
      _LineClearChkBoxes[1] = chkClearLine1;
      _LineClearChkBoxes[2] = chkClearLine2;
      _LineClearChkBoxes[3] = chkClearLine3;

      // assign images to the symbol buttons
      _SymbolImages = new ImageList();
      _SymbolImages.ImageSize = new Size(16, 16);
      // Up diamond
      _SymbolImages.Images.Add(Nano_Resources_Invariant.Diamond_Up.ToBitmap());
      btnInsertUpDiamond.ImageList = _SymbolImages;
      // Count minus one is the image just added, so each button shows its own symbol.
      btnInsertUpDiamond.ImageIndex = _SymbolImages.Images.Count - 1;
      btnInsertUpDiamond.ImageAlign = ContentAlignment.MiddleCenter;
      // Down diamond
      _SymbolImages.Images.Add(Nano_Resources_Invariant.Diamond_Down.ToBitmap());
      btnInsertDownDiamond.ImageList = _SymbolImages;
      btnInsertDownDiamond.ImageIndex = _SymbolImages.Images.Count - 1;
      btnInsertDownDiamond.ImageAlign = ContentAlignment.MiddleCenter;
      // Left diamond
      _SymbolImages.Images.Add(Nano_Resources_Invariant.Diamond_Left.ToBitmap());
      btnInsertLeftDiamond.ImageList = _SymbolImages;
      btnInsertLeftDiamond.ImageIndex = _SymbolImages.Images.Count - 1;
      btnInsertLeftDiamond.ImageAlign = ContentAlignment.MiddleCenter;
      // Right diamond
      _SymbolImages.Images.Add(Nano_Resources_Invariant.Diamond_Right.ToBitmap());
      btnInsertRightDiamond.ImageList = _SymbolImages;
      btnInsertRightDiamond.ImageIndex = _SymbolImages.Images.Count - 1;
      btnInsertRightDiamond.ImageAlign = ContentAlignment.MiddleCenter;
      // OK
      _SymbolImages.Images.Add(Nano_Resources_Invariant.oK.ToBitmap());
      btnInsertOK.ImageList = _SymbolImages;
      btnInsertOK.ImageIndex = _SymbolImages.Images.Count - 1;
      btnInsertOK.ImageAlign = ContentAlignment.MiddleCenter;


      // Force the combo box code to run
      cboMessages.SelectedIndex = _InitialMessageIndex;

      // Force panel resizing code to run.
      _OkToResize = true;
      FrmMessageEditor_Resize(null, null);

      // Because the change handler returned early, the working copy and cell loading for the
      // initial message happen here, and _PrevMessageIndex is set before EnableSelectionTools
      // reads it.
      _WorkingMessage = new BusinessObjects.Message(_Project.Messages[_InitialMessageIndex]);
      LoadMessagePanel(_WorkingMessage);
      _PrevMessageIndex = _InitialMessageIndex;
      EnableSelectionTools();

      this.grpMessage.BackColor = Color.Gainsboro;
      // LoadMessagePanel left cell 0 selected; the old selection is repainted plain, then focus
      // moves to cell 0 or, if cell 0 is inside a token, to that token's first cell.
      LooseFocus(_FocusPnlInx);
      _FocusPnlInx = 0;
      if (_CharPanels[_FocusPnlInx].IsInsideToken)
        _FocusPnlInx = _CharPanels[_FocusPnlInx].FirstCellInToken;
      SetFocus();

      // A hardware configuration change reloads the open message from the project, replacing
      // whatever is in the cells with the stored copy.
      _Project.RegisterHardwareConfigurationCallBackSubscriber(new BusinessObjects.Project.HardwareConfigurationChanged(this.FrmMessageEditor_OnHardwareConfigurationChange));
      _Host.ConnectionStateChangeEvent += new EventHandler<FrmMain.NanoConnectEventArgs>(FrmMessageEditor_OnNanoConnectionStateChange);
      // Cleared only now, after every load step, so combo and type handlers start acting on user
      // changes from here on.
      _SpinningUp = false;
      _JustLoaded = true;
    }

    /// <summary>
    /// The early return skips the save check and the unsubscription for task manager, Windows
    /// shutdown and MDI parent closing, unless App.UnhandledExceptionExit is set. A user close
    /// passes the test; a shutdown close returns here when no unhandled exception exit is in
    /// progress.
    /// </summary>
    private void FrmMessageEditor_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (!((e.CloseReason != CloseReason.TaskManagerClosing
              && e.CloseReason != CloseReason.WindowsShutDown
              && e.CloseReason != CloseReason.MdiFormClosing)
              || App.UnhandledExceptionExit))
        return;
      // Check if we have to save changes
      SaveMessagePanel(_WorkingMessage);
      // CloseNoSave skips saving, CloseWithSave saves without asking (btnClose_Click already
      // asked), and any other option prompts; Cancel sets e.Cancel so the form stays open.
      if (_WorkingMessage != _Project.Messages[_PrevMessageIndex] && (_CloseOption != CloseOptions.CloseNoSave))
      {
        if (_CloseOption == CloseOptions.CloseWithSave)
        {
          SaveWorkingToMiddleTier(_PrevMessageIndex);
        }
        else
        {
          switch (MessageBox.Show(string.Format(Nano_Resources.MesasgeEditor_ChangesMade, _PrevMessageIndex), Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
          {
            case DialogResult.Yes:
              SaveWorkingToMiddleTier(_PrevMessageIndex);
              break;
            case DialogResult.No:
              break;
            case DialogResult.Cancel:
              e.Cancel = true;
              break;
          }
        }
      }
      // A new delegate built from the same instance and method compares equal to the subscribed
      // one, which is what lets event removal with -= find it.
      _Project.RemoveHardwareConfigurationCallBackSubscriber(new BusinessObjects.Project.HardwareConfigurationChanged(this.FrmMessageEditor_OnHardwareConfigurationChange));
      _Host.ConnectionStateChangeEvent -= new EventHandler<FrmMain.NanoConnectEventArgs>(FrmMessageEditor_OnNanoConnectionStateChange);
    }

    /// <summary>
    /// Releases the symbol image list and several brushes created by Load and SetPreferences, then
    /// tells the host the editor has closed.
    /// </summary>
    private void FrmMessageEditor_FormClosed(object sender, FormClosedEventArgs e)
    {
      _SymbolImages.Dispose();

      _FocusBackColorBrush.Dispose();
      _RegularBackColorBrush.Dispose();
      _RegularBrush.Dispose();
      _DataEntryBrush.Dispose();
      _DisplayItemBrush.Dispose();
      _Host.MessageEditorClosed();
    }

    /// <summary>
    /// Called by the project when the hardware configuration changes; the open message is reloaded
    /// from the project.
    /// </summary>
    private void FrmMessageEditor_OnHardwareConfigurationChange()
    {
      ReLoadOpenMessage();
    }

    /// <summary>
    /// Re-applies the online enable rules from Setup; the destination group's visibility is not
    /// recomputed here.
    /// </summary>
    private void FrmMessageEditor_OnNanoConnectionStateChange(object obj, FrmMain.NanoConnectEventArgs e)
    {
      chkClearLine0.Enabled = !App.OnLine;
      chkClearLine1.Enabled = !App.OnLine;
      chkClearLine2.Enabled = !App.OnLine;
      chkClearLine3.Enabled = !App.OnLine;
      grpInsertDataEntryField.Enabled = !App.OnLine;
      grpInsertDisplayDI.Enabled = !App.OnLine;
      grpInsertSymbol.Enabled = !App.OnLine;
      btnClear.Enabled = !App.OnLine;
      btnCopyTo.Enabled = !App.OnLine;
      btnSave.Enabled = !App.OnLine;
      grpDestination.Enabled = !App.OnLine;
    }
    #endregion // Form

    #region Editor
    private void FrmMessageEditor_KeyDown(object sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// KeyPreview is set in InitializeComponent, so this sees characters before the focused
    /// control. Online, every character is swallowed. Characters are processed only while the
    /// hidden text box has focus or just after load. Enter and Backspace return unhandled and are
    /// left to KeyUp. On a token cell the help text is shown instead of typing; on other cells a
    /// printable character from 32 to 126 replaces the cell and the cursor advances.
    /// </summary>
    private void FrmMessageEditor_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (App.OnLine)
      {
        e.Handled = true;
        return;
      }
      if (!(txtHiddenCharPanelFocus.Focused || _JustLoaded))
        return;

      _JustLoaded = false;
      int keyCode = (int)e.KeyChar;
      // 13 is Enter and 8 is Backspace; both are processed in FrmMessageEditor_KeyUp.
      if (keyCode == 13 || keyCode == 8) return;


      StringBuilder sb = new StringBuilder();

      switch (_CharPanels[_FocusPnlInx].Type)
      {
        case CharTypes.DataEntryItem:
          sb.Append(Nano_Resources.MessageEditor_DeleteHelp_DataEntry);
          sb.Append(System.Environment.NewLine);
          sb.Append(System.Environment.NewLine);
          sb.Append(Nano_Resources.MessageEditor_DeleteHelp_HowToDeleteDataEntry);
          break;
        case CharTypes.DataDisplayItem:
          sb.Append(Nano_Resources.MessageEditor_DeleteHelp_DataDisplay);
          sb.Append(System.Environment.NewLine);
          sb.Append(System.Environment.NewLine);
          sb.Append(Nano_Resources.MessageEditor_DeleteHelp_HowToDeleteDataDisplay);
          break;
        case CharTypes.Empty:
        case CharTypes.Regular:
        case CharTypes.Symbol:
          e.Handled = true;
          // Characters outside 32 to 126 are marked handled without changing the cell, so the help
          // box below is not shown for them.
          if ((keyCode >= 32) && (keyCode <= 126))
          {
            // Typing '&' makes the Value setter mark the cell as a symbol; the next line turns it
            // back to Regular, and SaveMessagePanel later writes it as "&amp;".
            _CharPanels[_FocusPnlInx].Value = Convert.ToString(e.KeyChar);
            _CharPanels[_FocusPnlInx].Type = CharTypes.Regular;
            LooseFocus(_FocusPnlInx);
            // The cursor moves on through the rows, from column 19 of one row to column 0 of the
            // next, and from cell 79 back to 0.
            _FocusPnlInx = (_FocusPnlInx == 79) ? 0 : _FocusPnlInx + 1;
            SetFocus();
          }
          break;
      }
      // Only the token cases leave e.Handled false, so the help text built above is shown just for
      // data entry and data display cells.
      if (e.Handled == false)
      {
        MessageBox.Show(sb.ToString(), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Information);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Deletion and cursor moves run on key up while the hidden text box has focus. Plain cells are
    /// cleared one at a time; tokens are cleared as a whole. Navigation wraps: Up and Down wrap
    /// between the top and bottom rows, Left and Right wrap within the current row, and Return
    /// moves to the start of the next row. Every handled key ends with SetFocus, which selects the
    /// whole token if the new cell is inside one.
    /// </summary>
    private void FrmMessageEditor_KeyUp(object sender, KeyEventArgs e)
    {
      if (App.OnLine)
      {
        e.Handled = true;
        return;
      }
      if (!txtHiddenCharPanelFocus.Focused)
        return;
      int thisInx;
      int lastInx;
      switch (e.KeyCode)
      {
        case Keys.Delete:
          // Delete clears the cursor cell and moves right; on a token it clears the whole token
          // and leaves the cursor where it was.
          switch (_CharPanels[_FocusPnlInx].Type)
          {
            case CharTypes.Empty:
            case CharTypes.Regular:
            case CharTypes.Symbol:
              e.Handled = true;
              _CharPanels[_FocusPnlInx].Clear();
              LooseFocus(_FocusPnlInx);
              _FocusPnlInx = (_FocusPnlInx == 79) ? 0 : _FocusPnlInx + 1;
              SetFocus();
              return;
            case CharTypes.DataEntryItem:
              // Rows in the cross-reference with this message's ID and a return record block type
              // mean the data entry field is in use, so it may not be removed.
              DataRow[] rows =
                   _Project.XRef.DataItemDT.Select(string.Format("DataItem_ID={0} And Block_Type={1}"
                                                                , _WorkingMessage.MessageID
                                                                , (int)DITypes.Block_ReturnRecord)
                                                , string.Empty
                                                , DataViewRowState.CurrentRows);
              if (rows.Length != 0)
              {
                e.Handled = true;
                MessageBox.Show(App.RichTextFormat(Nano_Resources.MessageEditor_Error_DataEntryUsed), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                break;
              }
              _DataEntryIndex = -1;
              // After resetting the data entry index, the data entry case shares the token
              // clearing code with data display items.
              goto case CharTypes.DataDisplayItem;
            case CharTypes.DataDisplayItem:
              e.Handled = true;
              // Token bounds are read before clearing, because Clear resets FirstCellInToken to -1
              // and the range could no longer be found afterwards.
              thisInx = TokenStart(_FocusPnlInx);
              lastInx = TokenEnd(_FocusPnlInx);
              for (int cell = thisInx; cell <= lastInx; cell++)
              {
                _CharPanels[cell].Clear();
                // Each cleared cell is painted at once through a Graphics for its own window
                // rather than waiting for a later repaint.
                using (Graphics graphics = Graphics.FromHwnd(_CharPanels[cell].Handle))
                {
                  CharPanel_Paint(_CharPanels[cell], new PaintEventArgs(graphics, _CharPanels[cell].ClientRectangle));
                }
              }
              if (_CharPanels[_FocusPnlInx].Type == CharTypes.DataEntryItem)
                _DataEntryIndex = -1;
              LooseFocus(_FocusPnlInx);
              break;
          }
          break;
        case Keys.Back:
          e.Handled = true;
          // Backspace at cell 0 does nothing; elsewhere it moves one cell left and clears that
          // cell.
          if (_FocusPnlInx == 0)
            return;
          LooseFocus(_FocusPnlInx);
          _FocusPnlInx--;
          switch (_CharPanels[_FocusPnlInx].Type)
          {
            case CharTypes.Empty:
            case CharTypes.Regular:
            case CharTypes.Symbol:
              _CharPanels[_FocusPnlInx].Clear();
              SetFocus();
              break;
            case CharTypes.DataEntryItem:
              DataRow[] rows =
                   _Project.XRef.DataItemDT.Select(string.Format("DataItem_ID={0} And Block_Type={1}"
                                                                , _WorkingMessage.MessageID
                                                                , (int)DITypes.Block_ReturnRecord)
                                                , string.Empty
                                                , DataViewRowState.CurrentRows);
              if (rows.Length != 0)
              {
                e.Handled = true;
                MessageBox.Show(App.RichTextFormat(Nano_Resources.MessageEditor_Error_DataEntryUsed), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                break;
              }
              _DataEntryIndex = -1;
              goto case CharTypes.DataDisplayItem;
            case CharTypes.DataDisplayItem:
              // If the cell left of the cursor is part of a token, the whole token is cleared and
              // the cursor goes to its first cell. With a token in cells 20 to 24 and the cursor
              // at 25, Backspace clears 20 to 24 and leaves the cursor at 20.
              thisInx = TokenStart(_FocusPnlInx);
              lastInx = TokenEnd(_FocusPnlInx);
              for (int cell = thisInx; cell <= lastInx; cell++)
              {
                _CharPanels[cell].Clear();
                using (Graphics graphics = Graphics.FromHwnd(_CharPanels[cell].Handle))
                {
                  CharPanel_Paint(_CharPanels[cell], new PaintEventArgs(graphics, _CharPanels[cell].ClientRectangle));
                }
              }
              if (_CharPanels[_FocusPnlInx].Type == CharTypes.DataEntryItem)
                _DataEntryIndex = -1;

              _FocusPnlInx = thisInx;
              LooseFocus(_FocusPnlInx);
              break;
          }
          break;
        case Keys.Home:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Moves to column 0 of the current row: cell 47 has column 7, so it goes to 40.
          _FocusPnlInx -= _FocusPnlInx % 20;
          break;
        case Keys.End:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Moves to column 19 of the current row: from 47, 19 - 7 = 12 is added, giving 59.
          _FocusPnlInx += 19 - _FocusPnlInx % 20;
          break;
        case Keys.Return:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Moves to column 0 of the next row, 47 to 60; from the last row, 79 becomes 80 and
          // wraps to 0.
          _FocusPnlInx += 20 - _FocusPnlInx % 20;
          if (_FocusPnlInx > 79)
            _FocusPnlInx = 0;
          break;
        case Keys.Up:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Moves up one row; from the top row it wraps to the bottom, so 5 becomes -15 and then
          // 65.
          _FocusPnlInx -= 20;
          if (_FocusPnlInx < 0)
            _FocusPnlInx += 80;
          break;
        case Keys.Down:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Moves down one row; from the bottom row it wraps to the top, so 65 becomes 85 and then
          // 5.
          _FocusPnlInx += 20;
          if (_FocusPnlInx > 79)
            _FocusPnlInx -= 80;
          break;
        case Keys.Left:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Inside a token the cursor skips to the cell before the token's first cell. Stepping
          // left from column 0 wraps to column 19 of the same row: 40 becomes 39, which has column
          // 19, and 20 is added to give 59; from 0 the result -1 becomes 19.
          if (IsInsideToken(_FocusPnlInx))
            _FocusPnlInx = TokenStart(_FocusPnlInx) - 1;
          else
            _FocusPnlInx--;
          if (_FocusPnlInx == -1)
            _FocusPnlInx = 19;
          else if (_FocusPnlInx % 20 == 19)
            _FocusPnlInx += 20;
          break;
        case Keys.Right:
          e.Handled = true;
          LooseFocus(_FocusPnlInx);
          // Inside a token the cursor skips to the cell after the token's last cell. Stepping
          // right from column 19 wraps to column 0 of the same row: 59 becomes 60, column 0, and
          // 20 is subtracted to give 40.
          if (IsInsideToken(_FocusPnlInx))
            _FocusPnlInx = TokenEnd(_FocusPnlInx) + 1;
          else
            _FocusPnlInx++;
          if (_FocusPnlInx % 20 == 0)
            _FocusPnlInx -= 20;
          break;
        case Keys.Select:
          break;
        case Keys.Print:
          break;
        case Keys.Execute:
          break;
        case Keys.Snapshot:
          break;
        case Keys.Insert:
          break;
      }
      if (e.Handled == true)
        SetFocus();
    }

    /// <summary>
    /// Runs from Load, SizeChanged and ResizeEnd. The cell size is the smaller of the width-based
    /// and height-based sizes, capped at 45 pixels. With a client width of 1000, lblClearLine 60
    /// wide, client height 600 and grpMessageEditor 300 high, the width gives (990 - 90) / 20 = 45
    /// and the height (290 - 50) / 4 = 60, so cells get 45 pixels and grpMessage is 20 * 45 + 90 =
    /// 990 wide. The editor group is then placed below the grid.
    /// </summary>
    public void FrmMessageEditor_Resize(object sender, EventArgs e)
    {
      if (_OkToResize == false) return;

      // The grid is hidden while its 80 cells are moved and shown again once the font size has
      // been found.
      this.grpMessage.Visible = false;

      // Total number of pixels on the dialog window minus the borders on the 
      // left and right of the dialog, minus the space for the "clear panel indicator",
      // the space between the clear panel indicator and the edge of the group box,
      // then divide by 20 because there are 20 panels
      // in each row. This will determine the maximum size for each panel.
      int rightSide = this.ClientRectangle.Width - 10;
      int rowPanelwidth = ((rightSide - 10 - 10 - lblClearLine.Width - 10) / 20);
      int dialogBottom = this.ClientRectangle.Height - grpMessageEditor.Height - 10;
      int height = ((dialogBottom - 30 - 20) / 4);
      int size = Math.Min(rowPanelwidth, height);
      size = Math.Min(size, 45);
      int rowHeight = size;

      grpMessage.Width = (20 * size + 10 + 10 + lblClearLine.Width + 10);
      grpMessage.Height = 4 * rowHeight + 30 + 20;
      grpMessage.Left = (this.ClientRectangle.Width - grpMessage.Width) / 2;
      grpMessageEditor.Top = grpMessage.Bottom + 10;
      grpMessageEditor.Left = (this.ClientRectangle.Width - grpMessageEditor.Width) / 2;

      // Cells are placed size pixels apart but drawn size - 2 wide, leaving a 2-pixel gap between
      // neighbours.
      int charSize = size - 2;
      Size charSqr = new Size(charSize, charSize);

      // Move the character panels
      int cell = 0;
      for (int row = 0; row < 4; row++)
      {
        // Rows start 30 pixels below the group's top and columns 10 pixels in from its left edge.
        int pixTop = 30 + (row * rowHeight);
        for (int col = 0; col < 20; col++)
        {
          int pixLeft = 10 + (col * size);
          Brarara.FrmMessageEditor.CharPanel currentPanel = _CharPanels[cell];
          currentPanel.Size = new Size(charSqr.Width, charSqr.Height);
          currentPanel.Location = new Point(pixLeft, pixTop);
          if (!currentPanel.Visible)
          {
            currentPanel.Visible = true;
            currentPanel.Enabled = true;
          }
          cell++;
        }
        // Move the clear-line check box
        CheckBox currentChk = _LineClearChkBoxes[row];
        // Each row's clear-line check box sits one gap to the right of column 19 and is centred
        // vertically on that row's cells.
        int pixLeftChk = 10 + (20 * size) + 10;
        int pixTopChk = pixTop + ((charSqr.Height - currentChk.Height) / 2);
        currentChk.Location = new Point(pixLeftChk, pixTopChk);
        currentChk.Visible = true;
        currentChk.Enabled = !App.OnLine;
      }
      lblClearLine.Left = 10 + (20 * size) + 10;

      App.Preferences[pt.UserPrefs].Prefix = "Nano.MessageEditor";
      _MessageFontFamily = App.Preferences[pt.UserPrefs].Item("Font");

      // Minus 1 for the border and minus another 1 for the margin of error.
      charSize = charSize - 2;
      // Zero marks "not found yet" for the loop below. Starting at 6 points, sizes grow by one
      // until a bold "W" is taller and wider than the cell minus 4 pixels, and the size before
      // that is kept. For 45-pixel cells the limit is 41 pixels.
      _MessageFontSize = 0;
      using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(this.Handle))
      {
        float testsize = 6;
        do
        {
          using (Font thisOne = new Font(_MessageFontFamily, testsize, FontStyle.Bold))
          {
            SizeF result = graphics.MeasureString("W", thisOne);
            if (((int)result.Height > charSize) && ((int)result.Width > charSize))
              _MessageFontSize = (testsize - 1);

            testsize++;
          }
        } while (_MessageFontSize == 0);
      }
      this.grpMessage.Visible = true;
    }

    private void FrmMessageEditor_SizeChanged(object sender, EventArgs e)
    {
      FrmMessageEditor_Resize(sender, e);
    }

    /// <summary>
    /// Called by Windows and also directly with a Graphics for the cell's window whenever a cell
    /// must be shown at once. A selected cell always gets the focus background whatever its type;
    /// otherwise the background depends on the type. Symbols draw their image scaled to the cell;
    /// text draws at 2,2, plain text in regular style and both token kinds in bold.
    /// </summary>
    private void CharPanel_Paint(object sender, PaintEventArgs e)
    {
      CharPanel thisPanel = (CharPanel)sender;
      if (_Selection.Contains(thisPanel.Index))
      {
        e.Graphics.FillRectangle(_FocusBackColorBrush, thisPanel.ClientRectangle);
      }
      else
      {
        switch (thisPanel.Type)
        {
          case CharTypes.Empty:
            e.Graphics.FillRectangle(_EmptyBackColorBrush,  thisPanel.ClientRectangle);
            // An unselected empty cell needs nothing beyond its background; a selected empty cell
            // returns at the type check below.
            return;
          case CharTypes.Regular:
          case CharTypes.Symbol:
            e.Graphics.FillRectangle(_RegularBackColorBrush, thisPanel.ClientRectangle);
            break;
          case CharTypes.DataEntryItem:
            e.Graphics.FillRectangle(_DataEntryBackColorBrush, thisPanel.ClientRectangle);
            break;
          case CharTypes.DataDisplayItem:
            e.Graphics.FillRectangle(_DisplayItemBackColorBrush, thisPanel.ClientRectangle);
            break;
        }
      }

      if (thisPanel.Type == CharTypes.Empty)
        return;
      else if (thisPanel.Type == CharTypes.Symbol)
      {
        Bitmap bitMap = null;
        switch (thisPanel.Image)
        {
          // Arrow and blob values are drawn with the diamond and OK images, so only five pictures
          // exist for the ten symbols.
          case MessageSymbols.UpDiamond:
          case MessageSymbols.UpArrow:
            bitMap =
            Nano_Resources_Invariant.Diamond_Up.ToBitmap();
            break;
          case MessageSymbols.DownDiamond:
          case MessageSymbols.DownArrow:
            bitMap =
            Nano_Resources_Invariant.Diamond_Down.ToBitmap();
            break;
          case MessageSymbols.RightDiamond:
          case MessageSymbols.RightArrow:
            bitMap =
            Nano_Resources_Invariant.Diamond_Right.ToBitmap();
            break;
          case MessageSymbols.LeftDiamond:
          case MessageSymbols.LeftArrow:
            bitMap =
            Nano_Resources_Invariant.Diamond_Left.ToBitmap();
            break;
          case MessageSymbols.OK:
          case MessageSymbols.Blob:
            bitMap = Nano_Resources_Invariant.oK.ToBitmap();
            break;
        }
        e.Graphics.DrawImage(bitMap, thisPanel.ClientRectangle);
        // The bitmap is created anew on each paint and released right after drawing.
        bitMap.Dispose();
      }
      else
      {
        Font messageFont = null;
        Brush theBrush = null;
        switch (thisPanel.Type)
        {
          case CharTypes.Regular:
            messageFont = new Font(_MessageFontFamily, _MessageFontSize, FontStyle.Regular);
            theBrush = _RegularBrush;
            break;
          case CharTypes.DataEntryItem:
            messageFont = new Font(_MessageFontFamily, _MessageFontSize, FontStyle.Bold);
            theBrush = _DataEntryBrush;
            break;
          case CharTypes.DataDisplayItem:
            messageFont = new Font(_MessageFontFamily, _MessageFontSize, FontStyle.Bold);
            theBrush = _DisplayItemBrush;
            break;
        }
        e.Graphics.DrawString(thisPanel.Value, messageFont, theBrush, new PointF(2, 2));
        // The font is also created per paint; the brushes are shared fields and are not disposed
        // here.
        messageFont.Dispose();
      }
    }
    /// <summary>
    /// Clicking a cell marks the grid active with a grey background and moves the cursor to the
    /// cell, or to the first cell of the token it belongs to.
    /// </summary>
    private void CharPanel_Click(object sender, EventArgs e)
    {
      this.grpMessage.BackColor = Color.Gainsboro;
      LooseFocus(_FocusPnlInx);
      CharPanel clickThis = (CharPanel)sender;

      // This is giving us the panel index
      _FocusPnlInx = ((CharPanel)sender).Index;

      if (clickThis.IsInsideToken)
        _FocusPnlInx = clickThis.FirstCellInToken;
      SetFocus();
    }
    /// <summary>
    /// Builds the selection from the cursor: a single cell outside any token, or every cell from
    /// the token's first cell onward that shares its FirstCellInToken, stopping at the first
    /// different cell or at 80. With a token in 20 to 24 and the cursor at 22, cells 20 to 24 are
    /// selected. Focus then goes to the hidden text box so keystrokes keep arriving.
    /// </summary>
    private void SetFocus()
    {
      _Selection = new List<int>();
      if (_CharPanels[_FocusPnlInx].FirstCellInToken == -1)
      {
        _Selection.Add(_FocusPnlInx);
      }
      else
      {
        for (int cell = _CharPanels[_FocusPnlInx].FirstCellInToken; cell < 80; cell++)
        {
          if (_CharPanels[cell].FirstCellInToken == _CharPanels[_FocusPnlInx].FirstCellInToken)
            _Selection.Add(cell);
          else
          {
            break;
          }
        }
      }
      RedrawSelection();
      txtHiddenCharPanelFocus.Focus();
    }
    /// <summary>
    /// The selection is copied and emptied before repainting, because CharPanel_Paint reads
    /// _Selection and would otherwise paint those cells highlighted again.
    /// </summary>
    private void LooseFocus(int PanelInx)
    {
      int[] selected = new int[_Selection.Count];
      _Selection.CopyTo(selected);
      _Selection = new List<int>();
      foreach (int cell in selected)
      {
        CharPanel charPanel = _CharPanels[cell];
        using (Graphics graphics = Graphics.FromHwnd(charPanel.Handle))
        {
          CharPanel_Paint(charPanel, new PaintEventArgs(graphics, charPanel.ClientRectangle));
        }
      }
      txtHiddenCharPanelFocus.Focus();
    }
    /// <summary>
    /// Repaints the current selection as unselected, like LooseFocus, but does not move keyboard
    /// focus.
    /// </summary>
    private void ShiftFocus(int panelIndex)
    {
      int[] selected = new int[_Selection.Count];
      _Selection.CopyTo(selected);
      _Selection = new List<int>();
      foreach (int cell in selected)
      {
        CharPanel charPanel = _CharPanels[cell];
        using (Graphics graphics = Graphics.FromHwnd(charPanel.Handle))
        {
          CharPanel_Paint(charPanel, new PaintEventArgs(graphics, charPanel.ClientRectangle));
        }
      }
    }
    #endregion // Editor

    #region Controls
    /// <summary>
    /// The single path for switching messages, reached from the combo itself, the navigation
    /// buttons and SelectMessage. Pending edits prompt: Yes saves to the old index, No drops them,
    /// Cancel puts the combo back under _IgnoreMessageChange so this handler does not run again.
    /// The new message is then loaded into the cells and copied, and _PrevMessageIndex changes last
    /// because the earlier steps still refer to the message being left.
    /// </summary>
    private void cboMessages_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_SpinningUp || _IgnoreMessageChange || cboMessages.SelectedItem == null) return;

      // Check if we have to save changes - used to just save changes, now we prompt them.
      // This is being done because we are nervous that they might not realize they are loosing
      // their changes.
      SaveMessagePanel(_WorkingMessage);
      if (_WorkingMessage != _Project.Messages[_PrevMessageIndex])
      {
        switch (MessageBox.Show(string.Format(Nano_Resources.MesasgeEditor_ChangesMade, _PrevMessageIndex), Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
        {
          case DialogResult.Yes:
            SaveWorkingToMiddleTier(_PrevMessageIndex);
            break;
          case DialogResult.No:
            break;
          case DialogResult.Cancel:
            _IgnoreMessageChange = true;
            cboMessages.SelectedIndex = _PrevMessageIndex;
            _IgnoreMessageChange = false;
            return;
        }

      }
      LooseFocus(_FocusPnlInx);
      _FocusPnlInx = 0;
      SetFocus();
      // The panel is reloaded unless both the old and the new stored messages are blank and the
      // panel holds no discarded edits.
      if (!_Project.Messages[_PrevMessageIndex].IsBlank() || !_Project.Messages[cboMessages.SelectedIndex].IsBlank() || _WorkingMessage != _Project.Messages[_PrevMessageIndex])
        LoadMessagePanel(_Project.Messages[cboMessages.SelectedIndex]);

      // A fresh copy keeps later edits from changing the stored message until they are saved.
      _WorkingMessage = new BusinessObjects.Message(_Project.Messages[cboMessages.SelectedIndex]);
      _PrevMessageIndex = cboMessages.SelectedIndex;

      EnableSelectionTools();
    }

    /// <summary>
    /// Sets up the selection tools for the message at _PrevMessageIndex.
    /// </summary>
    private void EnableSelectionTools()
    {
      // First and Previous are disabled at index 0, Next and Last at
      // GetMaxDICount(DITypes.Message) - 1.
      btnFirstMessage.Enabled = (_PrevMessageIndex != 0);
      btnPrevMessage.Enabled = (_PrevMessageIndex != 0);
      btnNextMessage.Enabled = (_PrevMessageIndex != _Project.Configuration.GetMaxDICount(DITypes.Message)-1);
      btnLastMessage.Enabled = (_PrevMessageIndex != _Project.Configuration.GetMaxDICount(DITypes.Message)-1);
    }

    /// <summary>
    /// Binds the token table only when DataSource is null. LoadMessagePanel and btnClear_Click
    /// unbind the combo and add a single prompt entry, so the next drop-down rebinds it and enables
    /// the insert button unless online. LoadMessagePanel also calls this with null arguments just
    /// to have _DataEntryTypeDT filled.
    /// </summary>
    private void cboDataEntryType_DropDown(object sender, EventArgs e)
    {
      if (cboDataEntryType.DataSource == null)
      {
        cboDataEntryType.Items.Clear();
        _DataEntryTypeDT = MessageField.DataEntryTokensDT;
        cboDataEntryType.DisplayMember = "Name";
        cboDataEntryType.ValueMember = "ID";
        cboDataEntryType.DataSource = _DataEntryTypeDT;
        btnInsertDataEntry.Enabled = !App.OnLine;
      }
    }

    /// <summary>
    /// GetDataDisplayTokenDT is called with the project before DataDisplayTokensDT is read, and the
    /// flag stays set during rebinding so the commit handler ignores selections raised by the
    /// binding.
    /// </summary>
    private void cboDataDisplayType_DropDown(object sender, EventArgs e)
    {
      if (cboDataDisplayType.DataSource == null)
      {
        _DataDisplayDataSourceChanging = true;
        cboDataDisplayType.Items.Clear();
        MessageField.GetDataDisplayTokenDT(_Project);
        _DataDisplayTypeDT = MessageField.DataDisplayTokensDT;
        cboDataDisplayType.DisplayMember = "Name";
        cboDataDisplayType.ValueMember = "ID";
        cboDataDisplayType.DataSource = _DataDisplayTypeDT;
        _DataDisplayDataSourceChanging = false;
      }
    }

    /// <summary>
    /// When a different type is committed, the operand takes it, its logical index is reset to -1
    /// and the entry text is cleared, so an item chosen for the old type cannot carry over to the
    /// insert.
    /// </summary>
    private void cboDataDisplayType_SelectionChangeCommitted(object sender, EventArgs e)
    {
      if (_SpinningUp || _DataDisplayDataSourceChanging || cboDataDisplayType.DataSource == null)
        return;

      if (cboDataDisplayType.DataSource == null)
        cboDataDisplayType_DropDown(sender, e);
      DataRowView dataRow = (DataRowView)cboDataDisplayType.SelectedItem;
      DITypes type = (DITypes)Convert.ToInt32(dataRow["ID"]);
      if (dataRow == null)
        throw new Exception("FrmMessageEditor.btnInsertDataEntry_Click: Internal error - Type in combo mismatch.");

      if (_DisplayOperand.DiType != type)
      {
        _DisplayOperand.DiType = type;
        _DisplayOperand.LogicalIndex = -1;
        diEntryDataDisplayItem.ResetText();
        diEntryDataDisplayItem.Enabled = (!App.OnLine);
      }
    }

    /// <summary>
    /// Leaving the entry with no subtype chosen yet opens the subtype dialog, and its Cancel result
    /// (Unspecified) keeps focus here. An HSC item 0 or 1 whose mode is None is refused. The insert button is enabled
    /// only once these checks pass.
    /// </summary>
    private void diEntryDataDisplayItem_Leave(object sender, EventArgs e)
    {
      // A Cancel in the subtype dialog returns focus to the entry and leaves the insert button as
      // it was.
      if (_DisplayOperand.DiSubType == DISubTypes.Undefined)
      {
        using (DlgSelectSubType newDlg = new DlgSelectSubType(_Host, _Project, _DisplayOperand, DlgSelectSubType.SubTypeOptions.All))
        {
          newDlg.ShowDialog();
          if (newDlg.SelectedSubType == DISubTypes.Unspecified)
          {
            newDlg.Dispose();
            diEntryDataDisplayItem.Focus();
            return;
          }
          else
            diEntryDataDisplayItem.ResetText();
        }
      }
      else if (_DisplayOperand.DiType == DITypes.HSC)
      {
        // Only HSC items 0 and 1 are checked against the configured modes.
        if ((_DisplayOperand.LogicalIndex == 0 && _Project.Configuration.HSC[0].Mode == BusinessObjects.DeviceConfig.HSCModes.None)
             || (_DisplayOperand.LogicalIndex == 1 && _Project.Configuration.HSC[1].Mode == BusinessObjects.DeviceConfig.HSCModes.None))
        {
          MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockEdit_InvalidHSC, _DisplayOperand.LogicalIndex));
          diEntryDataDisplayItem.Focus();
          return;
        }
      }
      btnInsertDataDisplay.Enabled = (!App.OnLine);
    }

    /// <summary>
    /// Grey marks the grid as the place where typing goes.
    /// </summary>
    private void txtHiddenCharPanelFocus_Enter(object sender, EventArgs e)
    {
      this.grpMessage.BackColor = Color.Gainsboro;
    }

    /// <summary>
    /// The grid turns transparent when focus leaves the hidden box, except when it moves to a
    /// navigation or symbol button, because those act on the grid and the grey should stay.
    /// </summary>
    private void txtHiddenCharPanelFocus_Leave(object sender, EventArgs e)
    {
      if (this.ActiveControl != btnFirstMessage
          && this.ActiveControl != btnPrevMessage
          && this.ActiveControl != btnNextMessage
          && this.ActiveControl != btnLastMessage
          && this.ActiveControl != btnInsertDownDiamond
          && this.ActiveControl != btnInsertLeftDiamond
          && this.ActiveControl != btnInsertRightDiamond
          && this.ActiveControl != btnInsertUpDiamond
          && this.ActiveControl != btnInsertOK)
        this.grpMessage.BackColor = Color.Transparent;
    }

    /// <summary>
    /// The navigation buttons only change the combo index; cboMessages_SelectedIndexChanged does
    /// the prompt, loading and button state.
    /// </summary>
    private void btnFirstMessage_Click(object sender, EventArgs e)
    {
      cboMessages.SelectedIndex = 0;
    }

    private void btnPrevMessage_Click(object sender, EventArgs e)
    {
      if (cboMessages.SelectedIndex > 0)
        cboMessages.SelectedIndex--;
    }

    private void btnNextMessage_Click(object sender, EventArgs e)
    {
      if (cboMessages.SelectedIndex < (_Project.Configuration.GetMaxDICount(DITypes.Message) - 1))
        cboMessages.SelectedIndex++;
    }

    private void btnLastMessage_Click(object sender, EventArgs e)
    {
      cboMessages.SelectedIndex = (_Project.Configuration.GetMaxDICount(DITypes.Message) - 1);
    }

    /// <summary>
    /// Copies the message in the cells to another index chosen in a dialog, asking first when the
    /// destination already has fields. The cells are saved into _WorkingMessage, which takes the
    /// destination's MessageID and LogicalID and is stored there. Afterwards _WorkingMessage is
    /// recopied from the open message's stored version, so the cells keep their content and still
    /// count as pending edits for the open message.
    /// </summary>
    private void btnCopyTo_Click(object sender, EventArgs e)
    {
      int toInx;
      int fromInx = cboMessages.SelectedIndex;

      using (DlgMessageCopyTo copyToDlg = new DlgMessageCopyTo())
      {
        copyToDlg.Setup(_Host, _Project, cboMessages.SelectedIndex);
        copyToDlg.ShowDialog();
        if (copyToDlg.Result != DialogResult.OK)
          return;

        // The destination is read before the using block disposes the dialog.
        toInx = copyToDlg.DestinationMessageNumber;
      }
      if (_Project.Messages[toInx].MessageFields.Count != 0)
      {
        string messageStr = string.Format(Nano_Resources.MessageEditor_Warning_OverwriteMessage, toInx, cboMessages.SelectedIndex);
        switch (MessageBox.Show(messageStr, Nano_Resources.MsgBox_ConfirmAction, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
        {
          case DialogResult.Yes:
            break;
          case DialogResult.No:
            return;
        }
      }

      SaveMessagePanel(_WorkingMessage);
      _WorkingMessage.MessageID = _Project.Messages[toInx].MessageID;
      _WorkingMessage.LogicalID = _Project.Messages[toInx].LogicalID;
      // SaveWorkingToMiddleTier sets ChangesMade back to true on the stored message.
      _WorkingMessage.ChangesMade = false;
      SaveWorkingToMiddleTier(toInx);
      _WorkingMessage = new BusinessObjects.Message(_Project.Messages[_PrevMessageIndex]);
    }

    /// <summary>
    /// Prompting happens here and the answer is kept in _CloseOption, so FormClosing saves or
    /// discards without asking a second time; Cancel returns before Close.
    /// </summary>
    private void btnClose_Click(object sender, EventArgs e)
    {
      //Check if we have to save changes
      SaveMessagePanel(_WorkingMessage);
      if ((_WorkingMessage != _Project.Messages[_PrevMessageIndex]) && (_CloseOption != CloseOptions.CloseNoSave))
      {
        string messageStr = string.Format(Nano_Resources.MesasgeEditor_ChangesMade, _PrevMessageIndex);
        string msgTitle = Nano_Resources.MsgBox_ChangesMade;
        switch (MessageBox.Show(messageStr, msgTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
        {
          case DialogResult.Yes:
            _CloseOption = CloseOptions.CloseWithSave;
            break;
          case DialogResult.No:
            _CloseOption = CloseOptions.CloseNoSave;
            break;
          case DialogResult.Cancel:
            return;
        }
      }
      this.Close();
    }
    /// <summary>
    /// The project is written only when the cells differ from the stored message; the status line
    /// reports the save either way.
    /// </summary>
    private void btnSave_Click(object sender, EventArgs e)
    {
      SaveMessagePanel(_WorkingMessage);
      if (_WorkingMessage != _Project.Messages[_PrevMessageIndex])
        SaveWorkingToMiddleTier(_PrevMessageIndex);
      _Host.Status = string.Format(Nano_Resources.MessageEditor_Status_Saved, cboMessages.SelectedIndex);
    }

    /// <summary>
    /// Refused when the message's data entry field is used by a return record block, as in the key
    /// handlers. After confirmation the working message and the cells are cleared and both insert
    /// groups are reset; the project's stored message stays unchanged until the clear is saved.
    /// </summary>
    private void btnClear_Click(object sender, EventArgs e)
    {
      //Prevent them from removing a data entry field that is used by data items.
      DataRow[] rows =
           _Project.XRef.DataItemDT.Select(string.Format("DataItem_ID={0} And Block_Type={1}"
                                                        , _WorkingMessage.MessageID
                                                        , (int)DITypes.Block_ReturnRecord)
                                        , string.Empty
                                        , DataViewRowState.CurrentRows);
      if (rows.Length != 0)
      {
        MessageBox.Show(App.RichTextFormat(Nano_Resources.MessageEditor_Error_DataEntryUsed), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // Prompt them - are they sure?
      string messageStr = string.Format(Nano_Resources.MessageEditor_Warning_Clear, cboMessages.SelectedIndex);
      string msgTitle = Nano_Resources.MsgBox_ConfirmAction;
      switch (MessageBox.Show(messageStr, msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
      {
        case DialogResult.Yes:
          break;
        case DialogResult.No:
          return;
      }

      _WorkingMessage.Clear();
      ClearMessagePanel();

      // Reset the data entry field controls
      cboDataEntryType.DataSource = null;
      cboDataEntryType.Items.Add(Nano_Resources.MessageEditor_SelectDataEntryType);
      cboDataEntryType.SelectedIndex = 0;
      btnInsertDataEntry.Enabled = false;

      // Reset the data display controls
      cboDataDisplayType.DataSource = null;
      cboDataDisplayType.Items.Add(Nano_Resources.MessageEditor_SelectDataEntryType);
      cboDataDisplayType.SelectedIndex = 0;
      _DisplayOperand.Clear();
      diEntryDataDisplayItem.ResetText();
      diEntryDataDisplayItem.Enabled = false;
      btnInsertDataDisplay.Enabled = false;
      txtHiddenCharPanelFocus.Focus();
    }

    /// <summary>
    /// Shared Click handler of the five symbol buttons, which picks the symbol by the button's Name
    /// and raises an exception for any other name. Token cells are not overwritten; the matching
    /// help text is shown instead. Otherwise the cursor cell gets the symbol and the cursor
    /// advances, wrapping from 79 to 0.
    /// </summary>
    private void btnInsertSymbol_Click(object sender, EventArgs e)
    {
      CharPanel currentPanel = _CharPanels[_FocusPnlInx];

      // If the panel contains one of these characters, then 
      if (currentPanel.Type == CharTypes.DataEntryItem)
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(Nano_Resources.MessageEditor_DeleteHelp_DataEntry);
        sb.Append(System.Environment.NewLine);
        sb.Append(System.Environment.NewLine);
        sb.Append(Nano_Resources.MessageEditor_DeleteHelp_HowToDeleteDataEntry);
        MessageBox.Show(sb.ToString(), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else if (currentPanel.Type == CharTypes.DataDisplayItem)
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(Nano_Resources.MessageEditor_DeleteHelp_DataDisplay);
        sb.Append(System.Environment.NewLine);
        sb.Append(System.Environment.NewLine);
        sb.Append(Nano_Resources.MessageEditor_DeleteHelp_HowToDeleteDataDisplay);
        MessageBox.Show(sb.ToString(), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else
      {
        switch (((Button)sender).Name)
        {
          case "btnInsertUpDiamond":
            // The Value setter already chooses an image from the symbol text; the Image assignment
            // then sets the image the cell is drawn with.
            currentPanel.Value = "&UpD;";
            currentPanel.Image = MessageSymbols.UpDiamond;
            break;
          case "btnInsertDownDiamond":
            currentPanel.Value = "&DnD;";
            currentPanel.Image = MessageSymbols.DownDiamond;
            break;
          case "btnInsertLeftDiamond":
            currentPanel.Value = "&LfD;";
            currentPanel.Image = MessageSymbols.LeftDiamond;
            break;
          case "btnInsertRightDiamond":
            currentPanel.Value = "&RtD;";
            currentPanel.Image = MessageSymbols.RightDiamond;
            break;
          case "btnInsertOK":
            currentPanel.Value = "&ok;";
            currentPanel.Image = MessageSymbols.OK;
            break;
          case "btnInsertUpArrow":
            currentPanel.Value = "&UpA;";
            currentPanel.Image = MessageSymbols.UpDiamond;
            break;
          case "btnInsertDownArrow":
            currentPanel.Value = "&DnA;";
            currentPanel.Image = MessageSymbols.DownDiamond;
            break;
          case "btnInsertLeftArrow":
            currentPanel.Value = "&LfA;";
            currentPanel.Image = MessageSymbols.LeftDiamond;
            break;
          case "btnInsertRightArrow":
            currentPanel.Value = "&RtA;";
            currentPanel.Image = MessageSymbols.RightDiamond;
            break;
          case "btnInsertBlob":
            currentPanel.Value = "&blb;";
            currentPanel.Image = MessageSymbols.OK;
            break;
          default:
            throw new Exception("FrmMessageEditor.btnSymbol_Click: Invalid button");
        }
        // The Type setter resets FirstCellInToken only when the type changes; a cell reaching this
        // point is not part of a token.
        currentPanel.Type = CharTypes.Symbol;
        LooseFocus(currentPanel.Index);
        _FocusPnlInx = currentPanel.Index + 1;
        if (_FocusPnlInx > 79)
          _FocusPnlInx = 0;
        SetFocus();
      }
    }

    /// <summary>
    /// Only one data entry field is kept per message; if one exists the user is asked whether to
    /// remove it, and the message gives its row as _DataEntryIndex / 20 + 1, so a field starting at
    /// cell 45 is reported on row 3. The new token must fit in the rest of the cursor row and may
    /// overwrite plain text or symbols only after confirmation, never another token.
    /// </summary>
    private void btnInsertDataEntryField_Click(object sender, EventArgs e)
    {
      if (_DataEntryIndex != -1)
      {
        string messageStr = string.Format(Nano_Resources.MessageEditor_Second_DataEntryField, (_DataEntryIndex / 20) + 1);
        string msgTitle = Nano_Resources.MsgBox_MessageEditor;
        switch (MessageBox.Show(messageStr, msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
        {
          case DialogResult.Yes:
            // The end is found before clearing, since clearing resets FirstCellInToken to -1.
            int end = TokenEnd(_DataEntryIndex);
            _Selection = new List<int>();
            for (int cell = _DataEntryIndex; cell <= end; cell++)
            {
              _CharPanels[cell].Clear();
              using (Graphics graphics = Graphics.FromHwnd(_CharPanels[cell].Handle))
              {
                CharPanel_Paint(_CharPanels[cell], new PaintEventArgs(graphics, _CharPanels[cell].ClientRectangle));
              }
            }
            _DataEntryIndex = -1;
            break;
          case DialogResult.No:
            return;
        }
      }
      // A null DataSource means no type has been picked since the combo was last reset.
      if (cboDataEntryType.DataSource == null)
      {
        MessageBox.Show(Nano_Resources.MessageEditor_Error_InsertDataEntry_NoType, Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      DataRowView dataRow = (DataRowView)cboDataEntryType.SelectedItem;
      DISubTypes subType = (DISubTypes)Convert.ToInt32(dataRow["ID"]);
      if (dataRow == null)
        throw new Exception("FrmMessageEditor.btnInsertDataEntry_Click: Internal error - Type in combo mismatch.");

      // Cells left in the row counting the cursor cell: at cell 37, column 17, only 3 remain, so a
      // token of length 5 is refused.
      int rowChars = 20 - (_FocusPnlInx % 20);
      int tokLength = Convert.ToInt32(dataRow["Length"]);
      if (tokLength > rowChars)
      {
        MessageBox.Show(String.Format(Nano_Resources.MessageEditor_Error_InsertDataEntry_NoRoom, tokLength, rowChars), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // If there are conflicts notify user that they will be overwritten.
      switch (CheckCellsForEmpty(_FocusPnlInx, tokLength))
      {
        case CharTypes.Empty:
          break;
        case CharTypes.Regular:
        case CharTypes.Symbol:
          if (DialogResult.No == MessageBox.Show(string.Format(Nano_Resources.MessageEditor_Error_InsertDataEntry_OKToOverwrite), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            return;
          break;
        case CharTypes.DataEntryItem:
        case CharTypes.DataDisplayItem:
          MessageBox.Show(string.Format(Nano_Resources.MessageEditor_Error_InsertDataEntry_InterferingItem), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Question);
          return;
      }

      _DataEntryIndex = _FocusPnlInx;
      string display = Convert.ToString(dataRow["Display"]);
      _Selection = new List<int>();
      for (int cell = 0; cell < tokLength; cell++)
      {
        CharPanel currentPanel = _CharPanels[_FocusPnlInx + cell];
        // Type must be set before FirstCellInToken, because changing the type resets
        // FirstCellInToken to -1.
        currentPanel.Type = CharTypes.DataEntryItem;
        currentPanel.FirstCellInToken = _FocusPnlInx;
        currentPanel.DataEntryType = subType;
        // Cells beyond the display text are padded with "_"; a display text of 3 characters in a
        // token of 5 cells fills the last two with "_".
        if (cell < display.Length)
          currentPanel.Value = display.Substring(cell, 1);
        else
          currentPanel.Value = "_";
        _Selection.Add(currentPanel.Index);
      }

      RedrawSelection();
      txtHiddenCharPanelFocus.Focus();
    }

    /// <summary>
    /// Same room and overlap checks as the data entry insert, with no limit on how many display
    /// items a message holds. The display text is the type's Display pattern formatted with the
    /// data item's LogicalIndex, so a pattern such as "C{0}" with index 3 gives "C3", padded with
    /// "_". The display controls are then reset so the next insert starts from choosing a type.
    /// </summary>
    private void btnInsertDataDisplayItem_Click(object sender, EventArgs e)
    {
      if (_DisplayOperand.DiType  == DITypes.None)
      {
        MessageBox.Show(Nano_Resources.MessageEditor_Error_InsertDataDisplay_NoType, Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      DataRowView dataRow = (DataRowView)cboDataDisplayType.SelectedItem;
      DITypes type = (DITypes)Convert.ToInt32(dataRow["ID"]);
      if (dataRow == null)
        throw new Exception("FrmMessageEditor.btnInsertDataEntry_Click: Internal error - Type in combo mismatch.");

      int rowChars = 20 - (_FocusPnlInx % 20);
      int tokLength = Convert.ToInt32(dataRow["Length"]);
      if (tokLength > rowChars)
      {
        MessageBox.Show(String.Format(Nano_Resources.MessageEditor_Error_InsertDataEntry_NoRoom, tokLength, rowChars), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // If there are conflicts notify user that they will be overwritten.
      switch (CheckCellsForEmpty(_FocusPnlInx, tokLength))
      {
        case CharTypes.Empty:
          break;
        case CharTypes.Regular:
        case CharTypes.Symbol:
          if (DialogResult.No == MessageBox.Show(string.Format(Nano_Resources.MessageEditor_Error_InsertDataEntry_OKToOverwrite), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            return;
          break;
        case CharTypes.DataEntryItem:
        case CharTypes.DataDisplayItem:
          MessageBox.Show(string.Format(Nano_Resources.MessageEditor_Error_InsertDataEntry_InterferingItem), Nano_Resources.MsgBox_MessageEditor, MessageBoxButtons.OK, MessageBoxIcon.Question);
          return;
      }

      DataItem thisDI = new DataItem(_Project, _DisplayOperand.LogicalID);
      string display = string.Format(Convert.ToString(dataRow["Display"]), thisDI.LogicalIndex);
      _Selection = new List<int>();
      for (int cell = 0; cell < tokLength; cell++)
      {
        CharPanel currentPanel = _CharPanels[_FocusPnlInx + cell];
        // As with data entry cells, Type is set before FirstCellInToken so the setter does not
        // reset it afterwards.
        currentPanel.Type = CharTypes.DataDisplayItem;
        currentPanel.FirstCellInToken = _FocusPnlInx;
        currentPanel.DataDisplayLID = _DisplayOperand.LogicalID;
        if (cell < display.Length)
        {
          currentPanel.Value = display.Substring(cell, 1);
        }
        else
        {
          currentPanel.Value = "_";
        }
        _Selection.Add(currentPanel.Index);
      }

      RedrawSelection();

      // Reset the data display field controls
      cboDataDisplayType.DataSource = null;
      cboDataDisplayType.Items.Add(Nano_Resources.MessageEditor_SelectDataEntryType);
      cboDataDisplayType.SelectedIndex = 0;
      _DisplayOperand.Clear();
      diEntryDataDisplayItem.ResetText();
      diEntryDataDisplayItem.Enabled = false;
      btnInsertDataDisplay.Enabled = false;

      txtHiddenCharPanelFocus.Focus();

    }
    #endregion // Controls
    #endregion // Event Procedures

    #region General Methods
    /// <summary>
    /// Returns the type of the first non-empty cell in the span starting at startCell, or Empty
    /// when all are empty; callers have already checked that the span stays inside one row, so it
    /// never passes cell 79.
    /// </summary>
    private CharTypes CheckCellsForEmpty(int startCell, int cellCount)
    {
      for (int i = 0; i < cellCount; i++)
      {
        if (_CharPanels[startCell + i].Type != CharTypes.Empty)
          return _CharPanels[startCell + i].Type;
      }
      return CharTypes.Empty;
    }

    /// <summary>
    /// Lets the host save the open message; ChangesMade is set on the stored message even when
    /// nothing differed.
    /// </summary>
    public void SaveOpenMessage()
    {
      SaveMessagePanel(_WorkingMessage);
      if (_WorkingMessage != _Project.Messages[_PrevMessageIndex])
        SaveWorkingToMiddleTier(_PrevMessageIndex);
      _Project.Messages[_PrevMessageIndex].ChangesMade = true;
    }

    /// <summary>
    /// Replaces the working copy and the cells with the stored message, dropping edits that were
    /// only on screen.
    /// </summary>
    public void ReLoadOpenMessage()
    {
      _WorkingMessage = new BusinessObjects.Message(_Project.Messages[_PrevMessageIndex]);
      LoadMessagePanel(_WorkingMessage);
    }
    #endregion // General Methods

    #region Private Methods
    #region Setup Methods
    /// <summary>
    /// Shows a message in the cells. The cells, clear-line boxes and destination are reset and both
    /// insert groups unbound, then flags, destination bits and fields are applied; each field is
    /// placed from its StartCell. Finally the selection is set to cell 0 and all 80 cells are
    /// repainted.
    /// </summary>
    private void LoadMessagePanel(BusinessObjects.Message message)
    {
      ClearMessagePanel();

      // Reset the data entry field controls
      cboDataEntryType.DataSource = null;
      cboDataEntryType.Items.Add(Nano_Resources.MessageEditor_SelectDataEntryType);
      cboDataEntryType.SelectedIndex = 0;
      btnInsertDataEntry.Enabled = false;

      // Reset the data display controls
      cboDataDisplayType.DataSource = null;
      cboDataDisplayType.Items.Add(Nano_Resources.MessageEditor_SelectDataEntryType);
      cboDataDisplayType.SelectedIndex = 0;
      btnInsertDataDisplay.Enabled = false;
      _DisplayOperand.Clear();
      diEntryDataDisplayItem.ResetText();

      //Load the clear check boxes
      for (int inx = 0; inx < 4; inx++)
        _LineClearChkBoxes[inx].Checked = message.GetLineClearFlag(inx);

      // Load the Destination check boxes
      if ((message.GetDestination() & MsgDestination.LC_Display) == MsgDestination.LC_Display)
        chkLCDisplay.Checked = true;
      else
        chkLCDisplay.Checked = false;
      if ((message.GetDestination() & MsgDestination.Comm_Expansion) == MsgDestination.Comm_Expansion)
        chkCommExpansion.Checked = true;
      else
        chkCommExpansion.Checked = false;
      if ((message.GetDestination() & MsgDestination.Serial_Module) == MsgDestination.Serial_Module)
        chkSerialModule.Checked = true;
      else
        chkSerialModule.Checked = false;


      // Load the message fields
      foreach (MessageField msgField in message.MessageFields)
      {
        switch (msgField.Type)
        {
          case MessageField.Types.StaticText:
            int textPos = 0;
            int cell = msgField.StartCell;
            while (textPos < msgField.Text.Length)
            {
              if (msgField.Text[textPos] == '&')
              {
                // A symbol runs from '&' to the next ';' and fills one cell. For "A&UpD;B" at
                // textPos 1, IndexOf gives 5, so symLength is 5 - 1 + 1 = 5 and the cell gets
                // "&UpD;". Without a ';' the symbol runs to the end of the text.
                int symEnd = msgField.Text.IndexOf(';', textPos);
                int symLength = (symEnd < 0 ? msgField.Text.Length - 1 : symEnd) - textPos + 1;
                _CharPanels[cell].Value = msgField.Text.Substring(textPos, symLength);
                _CharPanels[cell].Type = CharTypes.Symbol;
                if (_CharPanels[cell].Value == "&amp;") // Special case, since "&" is used to start a symbol.
                {
                  _CharPanels[cell].Value = "&";
                  _CharPanels[cell].Type = CharTypes.Regular;
                }
                cell++;
                textPos += symLength;
              }
              else
              {
                _CharPanels[cell].Value = msgField.Text.Substring(textPos, 1);
                _CharPanels[cell].Type = CharTypes.Regular;
                cell++;
                textPos++;
              }
            }
            break;
          case MessageField.Types.DataEntry:
            cboDataEntryType_DropDown(null, null);
            // Rows.Find looks a row up by the table's primary key, here the data entry type's ID.
            DataRow current = _DataEntryTypeDT.Rows.Find((int)msgField.DataEntryType);
            if (current == null)
              throw new Exception("FrmMessageEditor.LoadMessagePanel: Invalid Data Entry type found in message field.");
            // The combo is set to the field's type by its display name.
            cboDataEntryType.SelectedIndex = cboDataEntryType.FindStringExact(Convert.ToString(current["Name"]));
            _DataEntryIndex = msgField.StartCell;
            string charSeq = Convert.ToString(current["Display"]);
            int tokLength = Convert.ToInt32(current["Length"]);
            for (int i = 0; i < tokLength; i++)
            {
              CharPanel currentPanel = _CharPanels[msgField.StartCell + i];
              // Type is assigned before FirstCellInToken here as well, so the token link is not
              // reset.
              currentPanel.Type = CharTypes.DataEntryItem;
              currentPanel.FirstCellInToken = msgField.StartCell;
              currentPanel.DataEntryType = msgField.DataEntryType;
              if (i < charSeq.Length)
                currentPanel.Value = charSeq.Substring(i, 1);
              else
                currentPanel.Value = "_";
            }
            break;
          case MessageField.Types.DataDisplay:
            DITypes displayType = msgField.GetDDType();
            // The invariant token table is used, the same one SaveMessagePanel looks types up in.
            _DataDisplayTypeDT = MessageField.DataDisplayTokensDT_Invariant;
            DataRow currentDisp = _DataDisplayTypeDT.Rows.Find((int)displayType);
            string display;
            int clength;
            if (msgField.IsDeleted())
            {
              // A field whose data item is deleted is shown as a run of "!" over 4 cells for
              // DIINPUT and Constant types and over 8 cells for all others.
              display = "!!!!!!!!";
              if (displayType == DITypes.DIINPUT || displayType == DITypes.Constant)
                clength = 4;
              else
                clength = 8;
            }
            else
            {
              DataItem thisDI =
                         new DataItem(_Project, msgField.DataDisplayLID);
              display = string.Format(Convert.ToString(currentDisp["Display"]), thisDI.LogicalIndex);
              clength = Convert.ToInt32(currentDisp["Length"]);
            }
            for (int i = 0; i < clength; i++)
            {
              CharPanel currentPanel = _CharPanels[msgField.StartCell + i];
              currentPanel.Type = CharTypes.DataDisplayItem;
              currentPanel.FirstCellInToken = msgField.StartCell;
              currentPanel.DataDisplayLID = msgField.DataDisplayLID;
              if (i < display.Length)
                currentPanel.Value = display.Substring(i, 1);
              else
                currentPanel.Value = "_";
            }
            break;
        }
      }

      // Cell 0 is put into the selection before the repaint loop, so it is drawn highlighted.
      _FocusPnlInx = 0;
      _Selection = new List<int>();
      _Selection.Add(_FocusPnlInx);
      for (int cell = 0; cell < 80; cell++)
      {
        using (Graphics graphics = Graphics.FromHwnd(_CharPanels[cell].Handle))
        {
          CharPanel_Paint(_CharPanels[cell], new PaintEventArgs(graphics, _CharPanels[cell].ClientRectangle));
        }
      }
    }

    #endregion Setup Methods

    #region Save Methods
    /// <summary>
    /// Rebuilds workingMessage in place from the cells: it is cleared, line flags and destination
    /// are written, then the 80 cells are scanned left to right. Plain text and symbols are grouped
    /// into text fields, and each token becomes one field at its first cell. Callers compare the
    /// result with the stored message afterwards to detect edits.
    /// </summary>
    private void SaveMessagePanel(BusinessObjects.Message workingMessage)
    {
      //Create a backup of the working message in case an error condition occurs
      BusinessObjects.Message backup = new BusinessObjects.Message(workingMessage);

      // Clear the working message
      workingMessage.Clear();

      // Save the Clear Line flags
      for (int inx = 0; inx < _LineClearChkBoxes.Length; inx++)
        workingMessage.SetLineClearFlag(inx, _LineClearChkBoxes[inx].Checked);
      // Save Destination
      SaveDestination(workingMessage);

      int thisInx;
      int msgCellInx = 0;
      StringBuilder sb = new StringBuilder(255);
      while (msgCellInx < 80)
      {
        // Consecutive Regular and Symbol cells become one text field that starts at its first
        // cell, and an Empty cell or a token ends it. With "HI" in cells 0-1, cell 2 empty and '&'
        // in cell 3, the fields are (0, "HI") and (3, "&amp;").
        thisInx = msgCellInx;
        switch (_CharPanels[msgCellInx].Type)
        {
          case CharTypes.Empty:
            msgCellInx++;
            break;
          case CharTypes.Regular:
          case CharTypes.Symbol:
            sb.Length = 0;
            while ((msgCellInx < 80 && (_CharPanels[msgCellInx].Type == CharTypes.Regular || _CharPanels[msgCellInx].Type == CharTypes.Symbol)))
            {
              // A literal '&' is written as "&amp;" because '&' opens a symbol such as "&UpD;".
              // LoadMessagePanel turns "&amp;" back into a single Regular '&' cell.
              if (_CharPanels[msgCellInx].Value == "&")
                sb.Append("&amp;");
              else
                sb.Append(_CharPanels[msgCellInx].Value);
              msgCellInx++;
            }
            // Validity already assessed by the MessageField class
            workingMessage.AddMessageField(thisInx, sb.ToString());
            break;
          case CharTypes.DataEntryItem:
            // The data entry field stores the token string of its subtype; the cells' display
            // characters are not saved.
            DISubTypes subType = _CharPanels[msgCellInx].DataEntryType;
            DataRow dataRow = MessageField.DataEntryTokensDT.Rows.Find((int)subType);
            if (dataRow == null)
              throw new Exception("FrmMessageEditor.SaveMessagePanel: Internal error - Can't find Data Entry DISubType.");
            workingMessage.AddMessageField(msgCellInx, Convert.ToString(dataRow["Token"]));
            //Skip past the token - we don't want to check it as a data display field.
            while (msgCellInx < 80 && _CharPanels[msgCellInx].FirstCellInToken == _CharPanels[thisInx].FirstCellInToken)
            {
              msgCellInx++;
            }
            // Validity already assessed by the MessageField class
            break;

          case CharTypes.DataDisplayItem:
            // The data display field stores the type's token followed by the item's LogicalID and
            // a closing ";".
            DITypes type = BusinessObjects.DataItem.GetType(_CharPanels[msgCellInx].DataDisplayLID);
            DataRow dataRow1 = BusinessObjects.MessageField.DataDisplayTokensDT_Invariant.Rows.Find((int)type);
            if (dataRow1 == null)
              throw new Exception("FrmMessageEditor.SaveMessagePanel: Internal error - Can't find Data Display DiType.");
            workingMessage.AddMessageField(msgCellInx, Convert.ToString(dataRow1["Token"]) + _CharPanels[msgCellInx].DataDisplayLID + ";");

            //Skip past the token - we don't want to check it as a data display field.
            while (msgCellInx < 80 && _CharPanels[msgCellInx].FirstCellInToken == _CharPanels[thisInx].FirstCellInToken)
            {
              msgCellInx++;
            }
            // Validity already assessed by the MessageField class
            break;
        }
      }
    }

    /// <summary>
    /// Builds the destination flags from zero, one bit per checked box; with the LC display and
    /// serial module boxes checked the result is LC_Display | Serial_Module.
    /// </summary>
    private void SaveDestination(BusinessObjects.Message workingMessage)
    {
      MsgDestination dest = 0;
      if (chkLCDisplay.Checked)
        dest = dest | MsgDestination.LC_Display;
      else
        dest = dest & ~MsgDestination.LC_Display;
      if (chkCommExpansion.Checked)
        dest = dest | MsgDestination.Comm_Expansion;
      else
        dest = dest & ~MsgDestination.Comm_Expansion;
      if (chkSerialModule.Checked)
        dest = dest | MsgDestination.Serial_Module;
      else
        dest = dest & ~MsgDestination.Serial_Module;
      workingMessage.SetDestination(dest);
    }

    #endregion Save Methods

    #region Clear Methods

    /// <summary>
    /// Resets the cells to empty and repaints them, unchecks the clear-line boxes, sets the
    /// destination to the LC display only, forgets the data entry field and puts the cursor at cell
    /// 0. _WorkingMessage is not changed here.
    /// </summary>
    private void ClearMessagePanel()
    {
      for (int i = 0; i < 80; i++)
      {
        _CharPanels[i].Clear();
        using (Graphics graphics = Graphics.FromHwnd(_CharPanels[i].Handle))
        {
          CharPanel_Paint(_CharPanels[i], new PaintEventArgs(graphics, _CharPanels[i].ClientRectangle));
        }
      }
      // Reset the Clear Line flags
      for (int inx = 0; inx < 4; inx++)
        _LineClearChkBoxes[inx].Checked = false;

      // Set Destination to LC Display
      chkLCDisplay.Checked = true;
      chkCommExpansion.Checked = false;
      chkSerialModule.Checked = false;

      _DataEntryIndex = -1;
      LooseFocus(_FocusPnlInx);
      _FocusPnlInx = 0;
      SetFocus();
    }
    #endregion // Clear Methods

    #region Data Methods
    /// <summary>
    /// Stores the _WorkingMessage object itself at msgIndex, updates the cross-reference, copies
    /// its data entry type into the SubType_ID column of its row in DataItemDT and marks it
    /// changed. A fresh copy then becomes _WorkingMessage so later edits do not reach the stored
    /// object, and the host is told which message changed.
    /// </summary>
    private void SaveWorkingToMiddleTier(int msgIndex)
    {
      _Project.Messages[msgIndex] = _WorkingMessage;
      _Project.Messages[msgIndex].UpdateXRef();
      DataRow dataRow = _Project.DataItemDT.Rows.Find(_WorkingMessage.MessageID);
      // Debug.Assert only checks in debug builds; the next line needs the row to exist.
      Debug.Assert((dataRow != null), "row != null");
      dataRow["SubType_ID"] = (int)_WorkingMessage.DataEntryType;
      _Project.Messages[msgIndex].ChangesMade = true;
      _WorkingMessage = new BusinessObjects.Message(_Project.Messages[msgIndex]);
      _Host.MessageChanged(_WorkingMessage.MessageID);
    }
    #endregion // Data Methods

    #region LookupCombo Methods
    /// <summary>
    /// Selects the combo row whose ID matches SubType; _DataEntryTypeDT must already be filled by
    /// the drop-down handler.
    /// </summary>
    private void SetReturnTypeCombo(DISubTypes SubType)
    {
      foreach (DataRowView dataRow in _DataEntryTypeDT.DefaultView)
      {
        if (Convert.ToInt32(dataRow["ID"]) == Convert.ToInt32(SubType))
        {
          cboDataEntryType.SelectedItem = dataRow;
          return;
        }
      }
    }
    #endregion // LookupCombo Methods

    /// <summary>
    /// Repaints just the selected cells through their own windows, so the highlight appears at
    /// once.
    /// </summary>
    private void RedrawSelection()
    {
      if (_Selection.Count == 0)
        return;
      foreach (int cell in _Selection)
      {
        CharPanel charPanel = _CharPanels[cell];
        using (Graphics graphics = Graphics.FromHwnd(charPanel.Handle))
        {
          CharPanel_Paint(charPanel, new PaintEventArgs(graphics, charPanel.ClientRectangle));
        }
      }
    }

    /// <summary>
    /// True when the cell belongs to a data entry or data display token.
    /// </summary>
    private bool IsInsideToken(int cell)
    {
      return _CharPanels[cell].IsInsideToken;
    }
    /// <summary>
    /// Returns the first cell of the token, or -1 for a cell outside any token.
    /// </summary>
    private int TokenStart(int cell)
    {
      return _CharPanels[cell].FirstCellInToken;
    }
    /// <summary>
    /// Scans right while cells share the token's first cell and returns the last matching one: for
    /// a token in 20 to 24, starting at 22 the scan stops at 25 and returns 24. A token ending at
    /// the grid's end returns 79, and a cell outside a token returns -1.
    /// </summary>
    private int TokenEnd(int cell)
    {
      if (_CharPanels[cell].IsInsideToken == false) return -1;
      for (int end = cell; end < 80; end++)
      {
        if ((_CharPanels[end].FirstCellInToken) != (_CharPanels[cell].FirstCellInToken))
          return end - 1;
      }
      return 79;
    }
    #endregion // Private Methods

    #region Interface
    /// <summary>
    /// Leaving the data item entry without validation is allowed only when focus moves to the
    /// display type combo, so the type can still be changed before an item is chosen.
    /// </summary>
    bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
    {
      if (sender == diEntryDataDisplayItem)
        return (this.ActiveControl == this.cboDataDisplayType);
      return false;
    }
    void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
    {
      // nothing to do
    }
    /// <summary>
    /// A validated leave of the data item entry runs the same checks as
    /// diEntryDataDisplayItem_Leave.
    /// </summary>
    void IDataItemValidation.ValidatedLeave_Callback(object sender)
    {
      diEntryDataDisplayItem_Leave(sender, null);
    }
    #endregion // Interface


    /// <summary>
    /// Opens the message editor topic of the application help file.
    /// </summary>
    private void FrmMessageEditor_HelpButtonClicked(object sender, CancelEventArgs e)
    {
      Help.ShowHelp((Control)_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Form_MessageEditor]);
    }

    /// <summary>
    /// A message must go somewhere: when all three destination boxes are unchecked, a warning is
    /// shown and focus returns to the destination group.
    /// </summary>
    private void grpDestination_Leave(object sender, EventArgs e)
    {
      if (!chkLCDisplay.Checked && !chkSerialModule.Checked
              && !chkCommExpansion.Checked)
      {
        MessageBox.Show(Nano_Resources.MessageEditor_Error_NoDestination, Nano_Resources.MsgBox_MessageEditor);
        grpDestination.Focus();
      }
    }

    #region Dispose
    /// <summary>
    /// Releases the designer's component container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion // Dispose

    #region ComponentDesigner

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Designer layout; it also wires the form events, sets KeyPreview so the form's key handlers
    /// see keys first, and hooks both SizeChanged and ResizeEnd to the resize code.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMessageEditor));
      this.grpMessage = new System.Windows.Forms.GroupBox();
      this.txtHiddenCharPanelFocus = new System.Windows.Forms.TextBox();
      this.lblClearLine = new System.Windows.Forms.Label();
      this.chkClearLine3 = new System.Windows.Forms.CheckBox();
      this.chkClearLine0 = new System.Windows.Forms.CheckBox();
      this.chkClearLine2 = new System.Windows.Forms.CheckBox();
      this.chkClearLine1 = new System.Windows.Forms.CheckBox();
      this.grpInsertDisplayDI = new System.Windows.Forms.GroupBox();
      this.diEntryDataDisplayItem = new TELRITRO.Brarara.DIEntryControl();
      this.btnInsertDataDisplay = new System.Windows.Forms.Button();
      this.cboDataDisplayType = new System.Windows.Forms.ComboBox();
      this.lblDataDisplayType = new System.Windows.Forms.Label();
      this.grpInsertDataEntryField = new System.Windows.Forms.GroupBox();
      this.btnInsertDataEntry = new System.Windows.Forms.Button();
      this.cboDataEntryType = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.grpInsertSymbol = new System.Windows.Forms.GroupBox();
      this.btnInsertOK = new System.Windows.Forms.Button();
      this.btnInsertDownDiamond = new System.Windows.Forms.Button();
      this.btnInsertUpDiamond = new System.Windows.Forms.Button();
      this.btnInsertRightDiamond = new System.Windows.Forms.Button();
      this.btnInsertLeftDiamond = new System.Windows.Forms.Button();
      this.btnClear = new System.Windows.Forms.Button();
      this.btnCopyTo = new System.Windows.Forms.Button();
      this.btnSave = new System.Windows.Forms.Button();
      this.btnNextMessage = new System.Windows.Forms.Button();
      this.btnPrevMessage = new System.Windows.Forms.Button();
      this.cboMessages = new System.Windows.Forms.ComboBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.btnLastMessage = new System.Windows.Forms.Button();
      this.btnFirstMessage = new System.Windows.Forms.Button();
      this.btnClose = new System.Windows.Forms.Button();
      this.grpMessageEditor = new System.Windows.Forms.GroupBox();
      this.grpDestination = new System.Windows.Forms.GroupBox();
      this.chkSerialModule = new System.Windows.Forms.CheckBox();
      this.chkCommExpansion = new System.Windows.Forms.CheckBox();
      this.chkLCDisplay = new System.Windows.Forms.CheckBox();
      this.grpMessage.SuspendLayout();
      this.grpInsertDisplayDI.SuspendLayout();
      this.grpInsertDataEntryField.SuspendLayout();
      this.grpInsertSymbol.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.grpMessageEditor.SuspendLayout();
      this.grpDestination.SuspendLayout();
      this.SuspendLayout();
      // 
      // grpMessage
      // 
      this.grpMessage.Controls.Add(this.txtHiddenCharPanelFocus);
      this.grpMessage.Controls.Add(this.lblClearLine);
      this.grpMessage.Controls.Add(this.chkClearLine3);
      this.grpMessage.Controls.Add(this.chkClearLine0);
      this.grpMessage.Controls.Add(this.chkClearLine2);
      this.grpMessage.Controls.Add(this.chkClearLine1);
      this.grpMessage.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
      resources.ApplyResources(this.grpMessage, "grpMessage");
      this.grpMessage.Name = "grpMessage";
      this.grpMessage.TabStop = false;
      // 
      // txtHiddenCharPanelFocus
      // 
      this.txtHiddenCharPanelFocus.AcceptsReturn = true;
      resources.ApplyResources(this.txtHiddenCharPanelFocus, "txtHiddenCharPanelFocus");
      this.txtHiddenCharPanelFocus.Name = "txtHiddenCharPanelFocus";
      this.txtHiddenCharPanelFocus.Leave += new System.EventHandler(this.txtHiddenCharPanelFocus_Leave);
      this.txtHiddenCharPanelFocus.Enter += new System.EventHandler(this.txtHiddenCharPanelFocus_Enter);
      // 
      // lblClearLine
      // 
      resources.ApplyResources(this.lblClearLine, "lblClearLine");
      this.lblClearLine.Name = "lblClearLine";
      // 
      // chkClearLine3
      // 
      resources.ApplyResources(this.chkClearLine3, "chkClearLine3");
      this.chkClearLine3.Name = "chkClearLine3";
      this.chkClearLine3.UseVisualStyleBackColor = true;
      // 
      // chkClearLine0
      // 
      resources.ApplyResources(this.chkClearLine0, "chkClearLine0");
      this.chkClearLine0.Name = "chkClearLine0";
      this.chkClearLine0.UseVisualStyleBackColor = true;
      // 
      // chkClearLine2
      // 
      resources.ApplyResources(this.chkClearLine2, "chkClearLine2");
      this.chkClearLine2.Name = "chkClearLine2";
      this.chkClearLine2.UseVisualStyleBackColor = true;
      // 
      // chkClearLine1
      // 
      resources.ApplyResources(this.chkClearLine1, "chkClearLine1");
      this.chkClearLine1.Name = "chkClearLine1";
      this.chkClearLine1.UseVisualStyleBackColor = true;
      // 
      // grpInsertDisplayDI
      // 
      this.grpInsertDisplayDI.Controls.Add(this.diEntryDataDisplayItem);
      this.grpInsertDisplayDI.Controls.Add(this.btnInsertDataDisplay);
      this.grpInsertDisplayDI.Controls.Add(this.cboDataDisplayType);
      this.grpInsertDisplayDI.Controls.Add(this.lblDataDisplayType);
      resources.ApplyResources(this.grpInsertDisplayDI, "grpInsertDisplayDI");
      this.grpInsertDisplayDI.Name = "grpInsertDisplayDI";
      this.grpInsertDisplayDI.TabStop = false;
      // 
      // diEntryDataDisplayItem
      // 
      this.diEntryDataDisplayItem.DIEOperand = null;
      this.diEntryDataDisplayItem.IgnoreSubType = false;
      this.diEntryDataDisplayItem.IncludeSubtypeNone = true;
      this.diEntryDataDisplayItem.IncludeSubtypeUnconfigured = true;
      this.diEntryDataDisplayItem.LabelText = "lblDataItem";
      resources.ApplyResources(this.diEntryDataDisplayItem, "diEntryDataDisplayItem");
      this.diEntryDataDisplayItem.Name = "diEntryDataDisplayItem";
      this.diEntryDataDisplayItem.ShowReadOnly = true;
      this.diEntryDataDisplayItem.ShowSubTypeInFind = false;
      this.diEntryDataDisplayItem.ShowSubTypeLabel = false;
      this.diEntryDataDisplayItem.SubTypeList = null;
      // 
      // btnInsertDataDisplay
      // 
      resources.ApplyResources(this.btnInsertDataDisplay, "btnInsertDataDisplay");
      this.btnInsertDataDisplay.Name = "btnInsertDataDisplay";
      this.btnInsertDataDisplay.UseVisualStyleBackColor = true;
      this.btnInsertDataDisplay.Click += new System.EventHandler(this.btnInsertDataDisplayItem_Click);
      // 
      // cboDataDisplayType
      // 
      this.cboDataDisplayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboDataDisplayType.FormattingEnabled = true;
      resources.ApplyResources(this.cboDataDisplayType, "cboDataDisplayType");
      this.cboDataDisplayType.Name = "cboDataDisplayType";
      this.cboDataDisplayType.SelectionChangeCommitted += new System.EventHandler(this.cboDataDisplayType_SelectionChangeCommitted);
      this.cboDataDisplayType.DropDown += new System.EventHandler(this.cboDataDisplayType_DropDown);
      // 
      // lblDataDisplayType
      // 
      resources.ApplyResources(this.lblDataDisplayType, "lblDataDisplayType");
      this.lblDataDisplayType.Name = "lblDataDisplayType";
      // 
      // grpInsertDataEntryField
      // 
      this.grpInsertDataEntryField.Controls.Add(this.btnInsertDataEntry);
      this.grpInsertDataEntryField.Controls.Add(this.cboDataEntryType);
      this.grpInsertDataEntryField.Controls.Add(this.label1); ;
      resources.ApplyResources(this.grpInsertDataEntryField, "grpInsertDataEntryField");
      this.grpInsertDataEntryField.Name = "grpInsertDataEntryField";
      this.grpInsertDataEntryField.TabStop = false;
      // 
      // btnInsertDataEntry
      // 
      resources.ApplyResources(this.btnInsertDataEntry, "btnInsertDataEntry");
      this.btnInsertDataEntry.Name = "btnInsertDataEntry";
      this.btnInsertDataEntry.UseVisualStyleBackColor = true;
      this.btnInsertDataEntry.Click += new System.EventHandler(this.btnInsertDataEntryField_Click);
      // 
      // cboDataEntryType
      // 
      this.cboDataEntryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboDataEntryType.FormattingEnabled = true;
      resources.ApplyResources(this.cboDataEntryType, "cboDataEntryType");
      this.cboDataEntryType.Name = "cboDataEntryType";
      this.cboDataEntryType.DropDown += new System.EventHandler(this.cboDataEntryType_DropDown);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // grpInsertSymbol
      // 
      this.grpInsertSymbol.Controls.Add(this.btnInsertOK);
      this.grpInsertSymbol.Controls.Add(this.btnInsertDownDiamond);
      this.grpInsertSymbol.Controls.Add(this.btnInsertUpDiamond);
      this.grpInsertSymbol.Controls.Add(this.btnInsertRightDiamond);
      this.grpInsertSymbol.Controls.Add(this.btnInsertLeftDiamond);
      resources.ApplyResources(this.grpInsertSymbol, "grpInsertSymbol");
      this.grpInsertSymbol.Name = "grpInsertSymbol";
      this.grpInsertSymbol.TabStop = false;
      // 
      // btnInsertOK
      // 
      resources.ApplyResources(this.btnInsertOK, "btnInsertOK");
      this.btnInsertOK.Name = "btnInsertOK";
      this.btnInsertOK.UseVisualStyleBackColor = true;
      this.btnInsertOK.Click += new System.EventHandler(this.btnInsertSymbol_Click);
      // 
      // btnInsertDownDiamond
      // 
      resources.ApplyResources(this.btnInsertDownDiamond, "btnInsertDownDiamond");
      this.btnInsertDownDiamond.Name = "btnInsertDownDiamond";
      this.btnInsertDownDiamond.UseVisualStyleBackColor = true;
      this.btnInsertDownDiamond.Click += new System.EventHandler(this.btnInsertSymbol_Click);
      // 
      // btnInsertUpDiamond
      // 
      resources.ApplyResources(this.btnInsertUpDiamond, "btnInsertUpDiamond");
      this.btnInsertUpDiamond.Name = "btnInsertUpDiamond";
      this.btnInsertUpDiamond.UseVisualStyleBackColor = true;
      this.btnInsertUpDiamond.Click += new System.EventHandler(this.btnInsertSymbol_Click);
      // 
      // btnInsertRightDiamond
      // 
      resources.ApplyResources(this.btnInsertRightDiamond, "btnInsertRightDiamond");
      this.btnInsertRightDiamond.Name = "btnInsertRightDiamond";
      this.btnInsertRightDiamond.UseVisualStyleBackColor = true;
      this.btnInsertRightDiamond.Click += new System.EventHandler(this.btnInsertSymbol_Click);
      // 
      // btnInsertLeftDiamond
      // 
      resources.ApplyResources(this.btnInsertLeftDiamond, "btnInsertLeftDiamond");
      this.btnInsertLeftDiamond.Name = "btnInsertLeftDiamond";
      this.btnInsertLeftDiamond.UseVisualStyleBackColor = true;
      this.btnInsertLeftDiamond.Click += new System.EventHandler(this.btnInsertSymbol_Click);
      // 
      // btnClear
      // 
      resources.ApplyResources(this.btnClear, "btnClear");
      this.btnClear.Name = "btnClear";
      this.btnClear.UseVisualStyleBackColor = true;
      this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
      // 
      // btnCopyTo
      // 
      resources.ApplyResources(this.btnCopyTo, "btnCopyTo");
      this.btnCopyTo.Name = "btnCopyTo";
      this.btnCopyTo.UseVisualStyleBackColor = true;
      this.btnCopyTo.Click += new System.EventHandler(this.btnCopyTo_Click);
      // 
      // btnSave
      // 
      resources.ApplyResources(this.btnSave, "btnSave");
      this.btnSave.Name = "btnSave";
      this.btnSave.UseVisualStyleBackColor = true;
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      // 
      // btnNextMessage
      // 
      resources.ApplyResources(this.btnNextMessage, "btnNextMessage");
      this.btnNextMessage.Name = "btnNextMessage";
      this.btnNextMessage.UseVisualStyleBackColor = true;
      this.btnNextMessage.Click += new System.EventHandler(this.btnNextMessage_Click);
      // 
      // btnPrevMessage
      // 
      resources.ApplyResources(this.btnPrevMessage, "btnPrevMessage");
      this.btnPrevMessage.Name = "btnPrevMessage";
      this.btnPrevMessage.UseVisualStyleBackColor = true;
      this.btnPrevMessage.Click += new System.EventHandler(this.btnPrevMessage_Click);
      // 
      // cboMessages
      // 
      this.cboMessages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.cboMessages, "cboMessages");
      this.cboMessages.FormattingEnabled = true;
      this.cboMessages.Name = "cboMessages";
      this.cboMessages.SelectedIndexChanged += new System.EventHandler(this.cboMessages_SelectedIndexChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.btnLastMessage);
      this.groupBox1.Controls.Add(this.btnFirstMessage);
      this.groupBox1.Controls.Add(this.btnNextMessage);
      this.groupBox1.Controls.Add(this.cboMessages);
      this.groupBox1.Controls.Add(this.btnPrevMessage);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // btnLastMessage
      // 
      resources.ApplyResources(this.btnLastMessage, "btnLastMessage");
      this.btnLastMessage.Name = "btnLastMessage";
      this.btnLastMessage.UseVisualStyleBackColor = true;
      this.btnLastMessage.Click += new System.EventHandler(this.btnLastMessage_Click);
      // 
      // btnFirstMessage
      // 
      resources.ApplyResources(this.btnFirstMessage, "btnFirstMessage");
      this.btnFirstMessage.Name = "btnFirstMessage";
      this.btnFirstMessage.UseVisualStyleBackColor = true;
      this.btnFirstMessage.Click += new System.EventHandler(this.btnFirstMessage_Click);
      // 
      // btnClose
      // 
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.Name = "btnClose";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // grpMessageEditor
      // 
      this.grpMessageEditor.Controls.Add(this.grpInsertSymbol);
      this.grpMessageEditor.Controls.Add(this.grpDestination);
      this.grpMessageEditor.Controls.Add(this.grpInsertDataEntryField);
      this.grpMessageEditor.Controls.Add(this.btnClose);
      this.grpMessageEditor.Controls.Add(this.grpInsertDisplayDI);
      this.grpMessageEditor.Controls.Add(this.groupBox1);
      this.grpMessageEditor.Controls.Add(this.btnCopyTo);
      this.grpMessageEditor.Controls.Add(this.btnClear);
      this.grpMessageEditor.Controls.Add(this.btnSave);
      resources.ApplyResources(this.grpMessageEditor, "grpMessageEditor");
      this.grpMessageEditor.Name = "grpMessageEditor";
      this.grpMessageEditor.TabStop = false;
      // 
      // grpDestination
      // 
      this.grpDestination.Controls.Add(this.chkSerialModule);
      this.grpDestination.Controls.Add(this.chkCommExpansion);
      this.grpDestination.Controls.Add(this.chkLCDisplay);
      resources.ApplyResources(this.grpDestination, "grpDestination");
      this.grpDestination.Name = "grpDestination";
      this.grpDestination.TabStop = false;
      this.grpDestination.Leave += new System.EventHandler(this.grpDestination_Leave);
      // 
      // chkSerialModule
      // 
      resources.ApplyResources(this.chkSerialModule, "chkSerialModule");
      this.chkSerialModule.Name = "chkSerialModule";
      this.chkSerialModule.UseVisualStyleBackColor = true;
      // 
      // chkCommExpansion
      // 
      resources.ApplyResources(this.chkCommExpansion, "chkCommExpansion");
      this.chkCommExpansion.Name = "chkCommExpansion";
      this.chkCommExpansion.UseVisualStyleBackColor = true;
      // 
      // chkLCDisplay
      // 
      resources.ApplyResources(this.chkLCDisplay, "chkLCDisplay");
      this.chkLCDisplay.Name = "chkLCDisplay";
      this.chkLCDisplay.UseVisualStyleBackColor = true;
      // 
      // FrmMessageEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grpMessageEditor);
      this.Controls.Add(this.grpMessage);
      this.KeyPreview = true;
      this.Name = "FrmMessageEditor";
      this.Load += new System.EventHandler(this.FrmMessageEditor_Load);
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.FrmMessageEditor_HelpButtonClicked);
      this.SizeChanged += new System.EventHandler(this.FrmMessageEditor_SizeChanged);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMessageEditor_FormClosed);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmMessageEditor_KeyPress);
      this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FrmMessageEditor_KeyUp);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMessageEditor_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMessageEditor_KeyDown);
      this.ResizeEnd += new System.EventHandler(this.FrmMessageEditor_Resize);
      this.grpMessage.ResumeLayout(false);
      this.grpMessage.PerformLayout();
      this.grpInsertDisplayDI.ResumeLayout(false);
      this.grpInsertDisplayDI.PerformLayout();
      this.grpInsertDataEntryField.ResumeLayout(false);
      this.grpInsertDataEntryField.PerformLayout();
      this.grpInsertSymbol.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.grpMessageEditor.ResumeLayout(false);
      this.grpDestination.ResumeLayout(false);
      this.grpDestination.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion // ComponentDesigner

    #region Other internal Classes
    #region CharPanel Class
    /// <summary>
    /// A CharPanel is a panel for containing one message
    /// character for display in the message editor grid.
    /// </summary>
    private class CharPanel : Panel
    {
      /// <summary>
      /// Position in the grid, fixed at construction and equal to the array index.
      /// </summary>
      int _Index;
      CharTypes _Type;
      string _Value;
      MessageSymbols _Image;
      /// <summary>
      /// Index of the token's first cell for every cell of a data entry or data display token, or
      /// -1 outside any token.
      /// </summary>
      int _FirstCellInToken;
      DISubTypes _DataEntryType;
      /// <summary>
      /// Logical ID of the data item shown by a data display cell; saved as part of the field's
      /// token text.
      /// </summary>
      string _DataDisplayLID;

      /// <summary>
      /// Starts empty through Clear; the border chosen here is replaced by Load, and the click and
      /// paint handlers are the form's.
      /// </summary>
      public CharPanel(int Index, Color Backcolor, PaintEventHandler PaintHandler, EventHandler ClickHandler)
      {
        _Index = Index;
        Clear();

        this.BorderStyle = BorderStyle.Fixed3D;
        base.BackColor = this.BackColor;
        base.Name = "MessageCharacterPanel";
        base.Click += ClickHandler;
        base.Paint += PaintHandler;
      }
      /// <summary>
      /// Returns the cell to the empty state, including leaving any token.
      /// </summary>
      public void Clear()
      {
        _Type = CharTypes.Empty;
        _Value = string.Empty;
        _Image = MessageSymbols.None;
        _FirstCellInToken = -1;
        _DataEntryType = DISubTypes.Unconfigured;
        _DataDisplayLID = string.Empty;
      }

      #region Properties
      public int Index
      {
        get { return _Index; }
      }
      /// <summary>
      /// An empty value makes the cell Empty. A value starting with '&amp;' makes it a Symbol and
      /// picks its image from the symbol text; a value not listed leaves the image as it was. Any
      /// other value clears the image but keeps the current type, so callers set Type themselves; a
      /// lone "&amp;" becomes a Symbol until the caller sets it back to Regular.
      /// </summary>
      public string Value
      {
        get { return _Value; }
        set
        {
          if (value == string.Empty)
          {
            _Value = string.Empty;
            _Image = MessageSymbols.None;
            _Type = CharTypes.Empty;
          }
          else
          {
            _Value = value;
            if (_Value[0] != '&')
            {
              _Image = MessageSymbols.None;
            }
            else
            {
              _Type = CharTypes.Symbol;
              switch (_Value)
              {
                case "&UpD;":
                  _Image = MessageSymbols.UpDiamond;
                  break;
                case "&DnD;":
                  _Image = MessageSymbols.DownDiamond;
                  break;
                case "&LfD;":
                  _Image = MessageSymbols.LeftDiamond;
                  break;
                case "&RtD;":
                  _Image = MessageSymbols.RightDiamond;
                  break;
                case "&ok;":
                  _Image = MessageSymbols.OK;
                  break;
                case "&UpA;":
                  _Image = MessageSymbols.UpArrow;
                  break;
                case "&DnA;":
                  _Image = MessageSymbols.DownArrow;
                  break;
                case "&LfA;":
                  _Image = MessageSymbols.LeftArrow;
                  break;
                case "&RtA;":
                  _Image = MessageSymbols.RightArrow;
                  break;
                case "&blb;":
                  _Image = MessageSymbols.Blob;
                  break;
              }
            }
          }
        }
      }
      /// <summary>
      /// Setting an image writes _Type directly, bypassing the Type setter, so FirstCellInToken is
      /// not reset.
      /// </summary>
      public MessageSymbols Image
      {
        get { return _Image; }
        set
        {
          _Image = value;
          _Type = CharTypes.Symbol;
        }
      }
      /// <summary>
      /// A change of type resets FirstCellInToken to -1, so a token's first cell must be assigned
      /// after its type; setting the same type again keeps it.
      /// </summary>
      public CharTypes Type
      {
        get { return _Type; }
        set
        {
          if (_Type != value)
          {
            _Type = value;
            _FirstCellInToken = -1;
          }
        }
      }
      public int FirstCellInToken
      {
        get { return _FirstCellInToken; }
        set { _FirstCellInToken = value; }
      }
      public DISubTypes DataEntryType
      {
        get { return _DataEntryType; }
        set { _DataEntryType = value; }
      }

      public string DataDisplayLID
      {
        get { return _DataDisplayLID; }
        set { _DataDisplayLID = value; }
      }


      /// <summary>
      /// Derived solely from FirstCellInToken.
      /// </summary>
      public bool IsInsideToken
      {
        get { return _FirstCellInToken != -1; }
      }
      #endregion //Properties

    }
    #endregion // CharPanel Class
    #endregion // Other internal classes

    #region enums
    /// <summary>
    /// Kind of content in a cell; Empty is the state after Clear and decides painting, saving and
    /// what typing may overwrite.
    /// </summary>
    private enum CharTypes
    {
      Empty,
      Regular,
      Symbol,
      DataEntryItem,
      DataDisplayItem
    }
    /// <summary>
    /// Image chosen for a symbol cell; None for cells without a symbol. The four arrows and Blob
    /// are drawn with the diamond and OK images.
    /// </summary>
    private enum MessageSymbols
    {
      None,
      UpDiamond,
      DownDiamond,
      LeftDiamond,
      RightDiamond,
      OK,
      UpArrow,
      DownArrow,
      LeftArrow,
      RightArrow,
      Blob
    }
    #endregion // enums
  }
}
