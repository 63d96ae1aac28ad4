/*
 * Edits one shared preferences object in a modal dialog. Load switches that object's Prefix from
 * section to section and fills check boxes, radio buttons, font preview boxes and three-column
 * colour grids from it. The control handlers then set ChangesMade as the user edits. Colour edits
 * go through the single OfficeColorPicker held in _OCP, whose change handlers write either a
 * picture box's BackColor or a grid row's swatch and Tag. On OK, a second dialog picks a save
 * action: UpdatePreferencesIMDB copies the controls back using the same sections and row indexes
 * Load used, and the project then receives either the serialized set or a copy of the default
 * file. Setup must run before the form is shown, and Result is read after it closes, while the
 * application set's User section separately keeps the toolbar options and the last tab shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Modal dialog that edits the project's in-memory preferences, App.Preferences[pt.IMDB], and a
    /// few application-level settings. Call Setup before showing it, and read Result afterwards.
    /// </summary>
    internal sealed class DlgPreferences : Form
    {
        /// <summary>
        /// Reported through Result. Setup starts it at Cancel, btnOK_Click sets OK or Cancel,
        /// btnCancel_Click sets Abort, and Load sets OK when read errors make it reset the project.
        /// </summary>
        DialogResult _Result;
        bool _CachedChangesMade;
        /// <summary>
        /// Used as the owner of the help window, and as the target of the status text after an
        /// UpdateProject save.
        /// </summary>
        FrmMain _Host;
        /// <summary>
        /// Receives the serialized set after a save, or the default file's content after a reset.
        /// Load and btnOK_Click both assign its Preferences.
        /// </summary>
        Project _Project;
        /// <summary>
        /// The same object as App.Preferences[pt.IMDB]. Its Prefix is shared state, so every Item,
        /// Color, Font and Update call resolves against the last Prefix assigned, whether it was
        /// assigned through this field or through App.Preferences.
        /// </summary>
        Preferences _Preferences;
        /// <summary>
        /// The picker currently open, or null before the first colour button is used. Each new
        /// picker disposes and replaces the previous one, and the ColorChanged handlers read the
        /// chosen colour from whatever this field holds.
        /// </summary>
        OfficeColorPicker _OCP;

        public DlgPreferences()
        {
            // Only builds the controls. No preference is read until Load, which depends on Setup
            // having filled the fields first.
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form loads. Load reads _Preferences and _Project, and the save paths
        /// use _Host. _Result starts as Cancel, so closing by the title bar reports Cancel.
        /// </summary>
        public void Setup(Project Project, FrmMain Host)
        {
            _Project = Project;
            // The object is looked up once here. Later code reaches it either through this field
            // or through App.Preferences[pt.IMDB], and both paths change the same Prefix.
            _Preferences = App.Preferences[pt.IMDB];
            _CachedChangesMade = _Preferences.ChangesMade;
            _Host = Host;
            _Result = DialogResult.Cancel;
        }

        /// <summary>
        /// OK after a save or reset, Cancel when nothing was saved, and Abort when the Cancel
        /// button was used.
        /// </summary>
        public DialogResult Result
        {
            get { return _Result; }
        }

        #region Event Handlers

        /// <summary>
        /// Runs once when the form is first shown. Its reads follow the same section switches and
        /// row order that UpdatePreferencesIMDB writes, so a key added here needs a matching write
        /// there, under the same Prefix and, for grid rows, at the same row index.
        /// </summary>
        private void DlgPreferences_Load(object sender, EventArgs e)
        {
            #region User Preferences
            // Application-level settings, namely the last tab and the toolbar options, live in the
            // "User" section of the application preferences. They are kept apart from the project
            // set edited elsewhere in this dialog.
            App.Preferences[pt.Application].Prefix = "User";
            // Restores the tab last shown, which FormClosing stores. Convert.ToInt32 throws
            // FormatException if the stored text is not numeric.
            MainTab.SelectedIndex = Convert.ToInt32(App.Preferences[pt.Application].Item("Prefs"));
            // Only the exact text "1" checks the box. Any other stored value leaves it unchecked.
            chkToolbarLabels.Checked = (App.Preferences[pt.Application].Item("ToolBarLabels") == "1");
            // "1" means large icons and "2" means small. Any other value leaves both radio buttons
            // as the designer set them.
            switch (App.Preferences[pt.Application].Item("ToolBarIcons"))
            {
                case "1":
                    rbToolbarIconsLarge.Checked = true;
                    rbToolbarIconsSmall.Checked = false;
                    break;
                case "2":
                    rbToolbarIconsLarge.Checked = false;
                    rbToolbarIconsSmall.Checked = true;
                    break;
            }
            // Errors are cleared before the reads so HasErrors below reports only failures from
            // this Load. This is the same object as _Preferences.
            App.Preferences[pt.IMDB].Errors.ResetErrors();
            #endregion

            #region General FlowChart Preferences
            
            // Prefix selects the section that every later Item, Color, Font and Update call
            // resolves against. Several key names, such as "BackColor", "GridFont",
            // "GridFontColor" and "GridHeaderFont", exist under more than one section. Each block
            // below depends on the Prefix set just before it, so moving a line across a Prefix
            // assignment reads or writes a different setting.
            _Preferences.Prefix = "Nano.FlowChartExplorer";
            // The two swatch picture boxes act as the edit buffer for these colours. The picker
            // handlers change their BackColor, and UpdatePreferencesIMDB saves BackColor back
            // under the same keys.
            pbxFlowChartTreeFontColor.BackColor = _Preferences.Color("TreeFontColor");
            pbxFlowChartTreeBackColor.BackColor = _Preferences.Color("BackColor");
            // The preview box is drawn in the stored font with the tree's text and back colours,
            // so it shows the combination as a whole.
            FontProperties(_Preferences.Font("TreeFont"), txtFlowChartTreeFont, pbxFlowChartTreeFontColor.BackColor, pbxFlowChartTreeBackColor.BackColor);

            _Preferences.Prefix = "Nano.MessageEditor";
            // Lists every font family installed on this machine. A stored name that is not among
            // them matches no item, and the combo box is then left without a selection.
            InstalledFontCollection oInstalledFontCollection = new InstalledFontCollection();
            foreach (FontFamily oFontFamily in oInstalledFontCollection.Families)
                this.cboMessageFont.Items.Add(oFontFamily.Name);
            cboMessageFont.Sorted = true;
            // The stored name is matched against the installed family names just added. Sorted is
            // switched on after filling, which sorts the items already present.
            cboMessageFont.SelectedItem = _Preferences.Item("Font");
            // Rows are created only by the code below, and the user can neither add nor delete
            // them. This keeps each colour at the row index that UpdatePreferencesIMDB reads.
            MessageColorsGrid.AllowUserToAddRows = false;
            MessageColorsGrid.AllowUserToDeleteRows = false;
            MessageColorsGrid.RowHeadersVisible = false;
            // Single-cell selection keeps one CurrentCell. The picker's colour-changed handler
            // uses it to find the row to update.
            MessageColorsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            MessageColorsGrid.MultiSelect = false;
            MessageColorsGrid.AllowUserToOrderColumns = false;
            // The name cells are read-only. A row's colour changes only through its Edit button
            // and the picker.
            DataGridViewTextBoxColumn NameColumn = new DataGridViewTextBoxColumn();
            NameColumn.ReadOnly = true;
            NameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            NameColumn.ToolTipText = "";
            DataGridViewImageColumn SampleColumn = new DataGridViewImageColumn();
            SampleColumn.ImageLayout = DataGridViewImageCellLayout.Stretch;
            // Fill gives the swatch column whatever width is left after the name and button
            // columns have sized themselves to their contents.
            SampleColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            SampleColumn.ToolTipText = "";
            DataGridViewButtonColumn EditColumn = new DataGridViewButtonColumn();
            // Every row added below also passes this caption as its third cell value.
            EditColumn.Text = Nano_Resources.Preferences_EditCaption;
            EditColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            EditColumn.ToolTipText = "";
            // Column positions are fixed: 0 is the name, 1 is the swatch with the Color in its
            // Tag, and 2 is the Edit button. The click handlers test ColumnIndex == 2 and read
            // Cells[1], so adding or reordering columns breaks them.
            MessageColorsGrid.Columns.AddRange(new DataGridViewColumn[] { NameColumn, SampleColumn, EditColumn });
            // Attached here because the columns only exist after AddRange. The handler reacts only
            // to clicks in the button column.
            MessageColorsGrid.CellContentClick += new DataGridViewCellEventHandler(MessageColorsGrid_CellContentClick);
            // Each row keeps the colour twice. A bitmap goes in the swatch cell's Value for
            // display, and the Color itself goes in that cell's Tag, which the picker starts from
            // and UpdatePreferencesIMDB saves.
            MessageColorsGrid.Rows.Add(new object[] {Nano_Resources.Preferences_MessageBackColorEmpty, GridImage(_Preferences.Color("BackColorEmpty")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[0].Cells[1].Tag = _Preferences.Color("BackColorEmpty");

            // Row order fixes each colour's index. For example, row 1 is BackColorRegular here,
            // and UpdatePreferencesIMDB reads Rows[1] for that same key.
            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MessageBackColorRegular, GridImage(_Preferences.Color("BackColorRegular")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[1].Cells[1].Tag = _Preferences.Color("BackColorRegular");

            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MessageBackColorSelected, GridImage(_Preferences.Color("BackColorSelected")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[2].Cells[1].Tag = _Preferences.Color("BackColorSelected");

            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MessageBackColorDataEntry, GridImage(_Preferences.Color("BackColorDataEntry")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[3].Cells[1].Tag = _Preferences.Color("BackColorDataEntry");

            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MessageBackColorDataDisplay, GridImage(_Preferences.Color("BackColorDisplayItem")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[4].Cells[1].Tag = _Preferences.Color("BackColorDisplayItem");

            // Rows 0 to 4 hold back colours and rows 5 to 7 hold character colours, all under
            // Nano.MessageEditor.
            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_Message_RegularCharacters, GridImage(_Preferences.Color("ForeColorRegular")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[5].Cells[1].Tag = _Preferences.Color("ForeColorRegular");

            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_Message_ReturnDICharacters, GridImage(_Preferences.Color("ForeColorDataEntry")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[6].Cells[1].Tag = _Preferences.Color("ForeColorDataEntry");

            MessageColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_Message_DisplayDICharacters, GridImage(_Preferences.Color("ForeColorDisplayItem")), Nano_Resources.Preferences_EditCaption});
            MessageColorsGrid.Rows[7].Cells[1].Tag = _Preferences.Color("ForeColorDisplayItem");

            // The flags in this section are stored as "1" or "0", and only "1" checks a box. These
            // three boxes are wired to CheckedChanged, so setting them here can mark a change that
            // is cleared at the end of Load.
            _Preferences.Prefix = "Nano.FlowChart";
            chkShowAnchors.Checked = (_Preferences.Item("ConnectorAnchors") == "1");
            chkAutoZoom.Checked = (_Preferences.Item("AutoZoom") == "1");
            chkGridLines.Checked = (_Preferences.Item("GridLines") == "1");
            // "0" is none, "1" is dive under and "2" is hop over. UpdatePreferencesIMDB writes the
            // same codes back. Any other value leaves all three options unchecked.
            switch (_Preferences.Item("CrossOver"))
            {
                case "0":
                    rbCrossingNone.Checked = true;
                    rbCrossingDiveUnder.Checked = false;
                    rbCrossingHopOver.Checked = false;
                    break;
                case "1":
                    rbCrossingNone.Checked = false;
                    rbCrossingDiveUnder.Checked = true;
                    rbCrossingHopOver.Checked = false;
                    break;
                case "2":
                    rbCrossingNone.Checked = false;
                    rbCrossingDiveUnder.Checked = false;
                    rbCrossingHopOver.Checked = true;
                    break;
            }
            // The ruler check box maps to the RowColSelectors key in the Nano.FlowChart section.
            // The ruler colours and font that follow use their own section.
            chkRulers.Checked = _Preferences.Item("RowColSelectors") == "1";

            // BackColor here belongs to the ruler section. It is a different setting from the
            // Nano.FlowChart BackColor that the designer grid reads later.
            _Preferences.Prefix = "Nano.FlowChart.Ruler";
            pbxRulerBackColor.BackColor = _Preferences.Color("BackColor");
            pbxRulerTextColor.BackColor = _Preferences.Color("FontColor");
            pbxRulerLines.BackColor = _Preferences.Color("BorderColor");
            // The ruler font preview is drawn with the ruler text colour on the ruler back colour.
            FontProperties(_Preferences.Font("Font"), txtRulerFont, pbxRulerTextColor.BackColor, pbxRulerBackColor.BackColor);

            // Setting chkRulers.Checked above raises CheckedChanged only when the value actually
            // changes from the designer default. An unchanged value raises nothing, so the
            // dependent controls are set explicitly here as well.
            lblRulerBackColor.Enabled = chkRulers.Checked;
            btnRulerBackColor.Enabled = chkRulers.Checked;
            lblRulerTextColor.Enabled = chkRulers.Checked;
            btnRulerTextColor.Enabled = chkRulers.Checked;
            lblRulerLines.Enabled = chkRulers.Checked;
            btnRulerLinesEdit.Enabled = chkRulers.Checked;
            lblRulerFont.Enabled = chkRulers.Checked;
            btnRulerFont.Enabled = chkRulers.Checked;
            
            // Set up like the message grid: three columns, fixed rows and single-cell selection,
            // so CurrentCell identifies the row whose colour the picker changes.
            DesignerColorsGrid.AllowUserToAddRows = false;
            DesignerColorsGrid.AllowUserToDeleteRows = false;
            DesignerColorsGrid.RowHeadersVisible = false;
            DesignerColorsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            DesignerColorsGrid.MultiSelect = false;
            DesignerColorsGrid.AllowUserToOrderColumns = false;
            DataGridViewTextBoxColumn ColumnName = new DataGridViewTextBoxColumn();
            ColumnName.ReadOnly = true;
            ColumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnName.ToolTipText = "";
            DataGridViewImageColumn ColumnSample = new DataGridViewImageColumn();
            ColumnSample.ImageLayout = DataGridViewImageCellLayout.Stretch;
            ColumnSample.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnSample.ToolTipText = "";
            DataGridViewButtonColumn ColumnEdit = new DataGridViewButtonColumn();
            ColumnEdit.Text = Nano_Resources.Preferences_EditCaption;
            ColumnEdit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnEdit.ToolTipText = "";
            // The same column layout as the message grid: name at 0, swatch with the Color in its
            // Tag at 1, and the Edit button at 2.
            DesignerColorsGrid.Columns.AddRange(new DataGridViewColumn[] { ColumnName, ColumnSample, ColumnEdit });
            DesignerColorsGrid.CellContentClick += new DataGridViewCellEventHandler(DesignerColorsGrid_CellContentClick);
            
            // The Prefix still names the ruler section at this point. Switching back is required,
            // because without it row 0 would read the ruler's BackColor instead of the designer
            // surface's.
            _Preferences.Prefix = "Nano.FlowChart";
            DesignerColorsGrid.Rows.Add(new object[] {Nano_Resources.Preferences_DesignerSurface, GridImage(_Preferences.Color("BackColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[0].Cells[1].Tag = _Preferences.Color("BackColor");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DesignerSurface_Selected, GridImage(_Preferences.Color("BackColorSelected")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[1].Cells[1].Tag = _Preferences.Color("BackColorSelected");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MouseHotSpotIn, GridImage(_Preferences.Color("HotSpotInColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[2].Cells[1].Tag = _Preferences.Color("HotSpotInColor");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MouseHotSpotOut, GridImage(_Preferences.Color("HotSpotOutColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[3].Cells[1].Tag = _Preferences.Color("HotSpotOutColor");

            // The grid lines colour is separate from the GridLines on/off flag read earlier in the
            // same section.
            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_GridLines, GridImage(_Preferences.Color("GridLinesColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[4].Cells[1].Tag = _Preferences.Color("GridLinesColor");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_SegmentAnchor, GridImage(_Preferences.Color("SegmentAnchorColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[5].Cells[1].Tag = _Preferences.Color("SegmentAnchorColor");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_Connector, GridImage(_Preferences.Color("ConnectingLinesColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[6].Cells[1].Tag = _Preferences.Color("ConnectingLinesColor");
            
            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_SelectedConnector, GridImage(_Preferences.Color("ConnectingLinesSelectedColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[7].Cells[1].Tag = _Preferences.Color("ConnectingLinesSelectedColor");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_InProcessLine, GridImage(_Preferences.Color("InProcessLineColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[8].Cells[1].Tag = _Preferences.Color("InProcessLineColor");

            DesignerColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_InProcessMouseLine, GridImage(_Preferences.Color("InProcessMouseLineColor")), Nano_Resources.Preferences_EditCaption});
            DesignerColorsGrid.Rows[9].Cells[1].Tag = _Preferences.Color("InProcessMouseLineColor");

            // Lets the grid size itself to its ten rows and three columns.
            DesignerColorsGrid.AutoSize = true;

            // Prefix is already Nano.FlowChart here. Setting it again keeps this block reading the
            // right section even if the grid code above is moved.
            _Preferences.Prefix = "Nano.FlowChart";
            chkFillBlocks.Checked = (_Preferences.Item("ColorBlocks") == "1");
            // Passing Color.Empty leaves the box colours as designed, so these block font boxes
            // preview only the font.
            FontProperties(_Preferences.Font("BlockTitleFont"), txtBlockTextFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("BlockInsideTextFont"), txtBlockInsideTextFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("BlockMessageFont"), txtMessageThumbnailFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("BlockOutsideTextFont"), txtBlockOutsideTextFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("BlockNumberFont"), txtBlockNumberFont, Color.Empty, Color.Empty);
            
            // Set up like the other colour grids. Its eleven rows come from two sections, split at
            // row 4.
            BlockColorsGrid.AllowUserToAddRows = false;
            BlockColorsGrid.AllowUserToDeleteRows = false;
            BlockColorsGrid.RowHeadersVisible = false;
            BlockColorsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            BlockColorsGrid.MultiSelect = false;
            BlockColorsGrid.AllowUserToOrderColumns = false;
            DataGridViewTextBoxColumn ColumnBlockName = new DataGridViewTextBoxColumn();
            ColumnBlockName.ReadOnly = true;
            ColumnBlockName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnBlockName.ToolTipText = "";
            DataGridViewImageColumn ColumnBlockSample = new DataGridViewImageColumn();
            ColumnBlockSample.ImageLayout = DataGridViewImageCellLayout.Stretch;
            ColumnBlockSample.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnBlockSample.ToolTipText = "";
            DataGridViewButtonColumn ColumnSampleEdit = new DataGridViewButtonColumn();
            ColumnSampleEdit.Text = Nano_Resources.Preferences_EditCaption;
            ColumnSampleEdit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnSampleEdit.ToolTipText = "";
            BlockColorsGrid.Columns.AddRange(new DataGridViewColumn[] { ColumnBlockName, ColumnBlockSample, ColumnSampleEdit });
            BlockColorsGrid.CellContentClick += new DataGridViewCellEventHandler(BlockColorsGrid_CellContentClick);
            
            BlockColorsGrid.Rows.Add(new object[] {Nano_Resources.Preferences_BlockBorder, GridImage(_Preferences.Color("BlockBorder")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[0].Cells[1].Tag = _Preferences.Color("BlockBorder");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_BlockText, GridImage(_Preferences.Color("BlockTextColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[1].Cells[1].Tag = _Preferences.Color("BlockTextColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_BlockSelected, GridImage(_Preferences.Color("BlockSelectedColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[2].Cells[1].Tag = _Preferences.Color("BlockSelectedColor");

            BlockColorsGrid.Rows.Add(new object[] {Nano_Resources.Preferences_BlockSelectedText, GridImage(_Preferences.Color("BlockSelectedTextColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[3].Cells[1].Tag = _Preferences.Color("BlockSelectedTextColor");

            // Rows 0–3 come from Nano.FlowChart and rows 4–10 from Nano.FlowChart.Blocks.
            // UpdatePreferencesIMDB switches section at the same row.
            _Preferences.Prefix = "Nano.FlowChart.Blocks";
            // Block fill colours use dotted key names, such as Enable.FillColor, within the Blocks
            // section.
            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_EnableBlock, GridImage(_Preferences.Color("Enable.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[4].Cells[1].Tag = _Preferences.Color("Enable.FillColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_CompareBlock, GridImage(_Preferences.Color("Compare.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[5].Cells[1].Tag = _Preferences.Color("Compare.FillColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DecisionBlock, GridImage(_Preferences.Color("Decision.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[6].Cells[1].Tag = _Preferences.Color("Decision.FillColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_ControlBlock, GridImage(_Preferences.Color("Control.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[7].Cells[1].Tag = _Preferences.Color("Control.FillColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MoveBlock, GridImage(_Preferences.Color("Move.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[8].Cells[1].Tag = _Preferences.Color("Move.FillColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_MessageBlock, GridImage(_Preferences.Color("Display.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[9].Cells[1].Tag = _Preferences.Color("Display.FillColor");

            BlockColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_WaitBlock, GridImage(_Preferences.Color("Wait.FillColor")), Nano_Resources.Preferences_EditCaption});
            BlockColorsGrid.Rows[10].Cells[1].Tag = _Preferences.Color("Wait.FillColor");

            // Lets the grid size itself to its eleven rows.
            BlockColorsGrid.AutoSize = true;
            
            // This section's GridFont and GridHeaderFont are separate settings from the keys with
            // the same names under Nano.DebugWindow, which are read later.
            _Preferences.Prefix = "Nano.DataItemEditor";
            // These font boxes preview only the font. The matching colours are rows in the grid
            // below, not the boxes' own colours.
            FontProperties(_Preferences.Font("HeaderFont"), txtDIHeaderFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("GridFont"), txtDIGridFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("GridHeaderFont"), txtDIGridHeaderFont, Color.Empty, Color.Empty);
            
            // Set up like the other colour grids, with six rows from Nano.DataItemEditor.
            DIColorsGrid.AllowUserToAddRows = false;
            DIColorsGrid.AllowUserToDeleteRows = false;
            DIColorsGrid.RowHeadersVisible = false;
            DIColorsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            DIColorsGrid.MultiSelect = false;
            DIColorsGrid.AllowUserToOrderColumns = false;
            DataGridViewTextBoxColumn ColumnDIName = new DataGridViewTextBoxColumn();
            ColumnDIName.ReadOnly = true;
            ColumnDIName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnDIName.ToolTipText = "";
            DataGridViewImageColumn ColumnDISample = new DataGridViewImageColumn();
            ColumnDISample.ImageLayout = DataGridViewImageCellLayout.Stretch;
            ColumnDISample.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnDISample.ToolTipText = "";
            DataGridViewButtonColumn ColumnDISampleEdit = new DataGridViewButtonColumn();
            ColumnDISampleEdit.Text = Nano_Resources.Preferences_EditCaption;
            ColumnDISampleEdit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnDISampleEdit.ToolTipText = "";
            DIColorsGrid.Columns.AddRange(new DataGridViewColumn[] { ColumnDIName, ColumnDISample, ColumnDISampleEdit });
            DIColorsGrid.CellContentClick += new DataGridViewCellEventHandler(DIColorsGrid_CellContentClick);
            
            // BackColor resolves under Nano.DataItemEditor here, so it is the data item editor's
            // own back colour.
            DIColorsGrid.Rows.Add(new object[] {Nano_Resources.Preferences_DIBackColor, GridImage(_Preferences.Color("BackColor")), Nano_Resources.Preferences_EditCaption});
            DIColorsGrid.Rows[0].Cells[1].Tag = _Preferences.Color("BackColor");

            DIColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIGridBackColor, GridImage(_Preferences.Color("GridBackColor")), Nano_Resources.Preferences_EditCaption});
            DIColorsGrid.Rows[1].Cells[1].Tag = _Preferences.Color("GridBackColor");

            DIColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIHeaderFontColor, GridImage(_Preferences.Color("HeaderFontColor")), Nano_Resources.Preferences_EditCaption});
            DIColorsGrid.Rows[2].Cells[1].Tag = _Preferences.Color("HeaderFontColor");

            DIColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIGridFontColor, GridImage(_Preferences.Color("GridFontColor")), Nano_Resources.Preferences_EditCaption});
            DIColorsGrid.Rows[3].Cells[1].Tag = _Preferences.Color("GridFontColor");

            DIColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIGridHeaderFontColor, GridImage(_Preferences.Color("GridHeaderFontColor")), Nano_Resources.Preferences_EditCaption});
            DIColorsGrid.Rows[4].Cells[1].Tag = _Preferences.Color("GridHeaderFontColor");

            DIColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIGridHeaderBackColor, GridImage(_Preferences.Color("GridHeaderBackColor")), Nano_Resources.Preferences_EditCaption});
            DIColorsGrid.Rows[5].Cells[1].Tag = _Preferences.Color("GridHeaderBackColor");

            // Lets the grid size itself to its six rows.
            DIColorsGrid.AutoSize = true;
            
            // The debug header font is stored under the key GridHeaderFont in this section.
            _Preferences.Prefix = "Nano.DebugWindow";
            FontProperties(_Preferences.Font("GridHeaderFont"), txtDbgHeaderFont, Color.Empty, Color.Empty);
            FontProperties(_Preferences.Font("GridFont"), txtDbgGridFont, Color.Empty, Color.Empty);
            DbgColorsGrid.AllowUserToAddRows = false;
            DbgColorsGrid.AllowUserToDeleteRows = false;
            DbgColorsGrid.RowHeadersVisible = false;
            DbgColorsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            DbgColorsGrid.MultiSelect = false;
            DbgColorsGrid.AllowUserToOrderColumns = false;
            DataGridViewTextBoxColumn ColumnDbgName = new DataGridViewTextBoxColumn();
            ColumnDbgName.ReadOnly = true;
            ColumnDbgName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnDbgName.ToolTipText = "";
            DataGridViewImageColumn ColumnDbgSample = new DataGridViewImageColumn();
            ColumnDbgSample.ImageLayout = DataGridViewImageCellLayout.Stretch;
            ColumnDbgSample.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnDbgSample.ToolTipText = "";
            DataGridViewButtonColumn ColumnDbgSampleEdit = new DataGridViewButtonColumn();
            ColumnDbgSampleEdit.Text = Nano_Resources.Preferences_EditCaption;
            ColumnDbgSampleEdit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnDbgSampleEdit.ToolTipText = "";
            DbgColorsGrid.Columns.AddRange(new DataGridViewColumn[] { ColumnDbgName, ColumnDbgSample, ColumnDbgSampleEdit });
            DbgColorsGrid.CellContentClick += new DataGridViewCellEventHandler(DbgColorsGrid_CellContentClick);
            
            // The debug rows reuse the data item editor's caption resources for their names. The
            // keys, however, come from Nano.DebugWindow and, from row 5 on, from other sections.
            DbgColorsGrid.Rows.Add(new object[] {Nano_Resources.Preferences_DIGridFontColor, GridImage(_Preferences.Color("GridFontColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[0].Cells[1].Tag = _Preferences.Color("GridFontColor");

            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIGridBackColor, GridImage(_Preferences.Color("GridBackColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[1].Cells[1].Tag = _Preferences.Color("GridBackColor");

            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIHeaderFontColor, GridImage(_Preferences.Color("GridHeaderFontColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[2].Cells[1].Tag = _Preferences.Color("GridHeaderFontColor");

            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_DIGridHeaderBackColor, GridImage(_Preferences.Color("GridHeaderBackColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[3].Cells[1].Tag = _Preferences.Color("GridHeaderBackColor");

            // ForcedColor is the last row read from Nano.DebugWindow.
            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_ForcedDataItem, GridImage(_Preferences.Color("ForcedColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[4].Cells[1].Tag = _Preferences.Color("ForcedColor");

            // Rows 5, 6 and 7 take AlwaysFillColor, SomeTimesFillColor and NeverFillColor from
            // this section, in the same order that UpdatePreferencesIMDB writes them.
            _Preferences.Prefix = "Nano.FlowChart.Blocks.EzTrac";
            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_BlockEzTracAlways, GridImage(_Preferences.Color("AlwaysFillColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[5].Cells[1].Tag = _Preferences.Color("AlwaysFillColor");

            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_BlockEzTracSomeTimes, GridImage(_Preferences.Color("SomeTimesFillColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[6].Cells[1].Tag = _Preferences.Color("SomeTimesFillColor");

            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_BlockEzTracNever, GridImage(_Preferences.Color("NeverFillColor")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[7].Cells[1].Tag = _Preferences.Color("NeverFillColor");

            // App.Preferences[pt.IMDB] is the same object Setup stored in _Preferences. This
            // switch therefore applies to the _Preferences reads that follow, and row 8 reads
            // BackColorEzTrac from the Nano.FlowChart section, not from EzTrac.
            App.Preferences[pt.IMDB].Prefix = "Nano.FlowChart";
            DbgColorsGrid.Rows.Add(new object[] { Nano_Resources.Preferences_BlockEzTracActiveBlock, GridImage(_Preferences.Color("BackColorEzTrac")), Nano_Resources.Preferences_EditCaption});
            DbgColorsGrid.Rows[8].Cells[1].Tag = _Preferences.Color("BackColorEzTrac");

            // Lets the grid size itself to its nine rows.
            DbgColorsGrid.AutoSize = true;
            #endregion

            // If any read above recorded an error, the warning lists the errors. The project is
            // then reset from the default file in PreferencesPath, and the dialog closes reporting
            // OK so the caller picks up the replaced preferences.
            if (_Preferences.Errors.HasErrors)
            {
                // The warning shows a fixed text, a blank line, and then the collected errors
                // formatted by App.ErrorListToMsgBox.
                MessageBox.Show(Nano_Resources.Preferences_Error + Environment.NewLine + Environment.NewLine + App.ErrorListToMsgBox(_Preferences.Errors), Nano_Resources.MsgBox_Preferences, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Project.Preferences = _Preferences.PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
                // Loading the project's new content makes _Preferences match what the project now
                // holds.
                _Preferences.Load(_Project.Preferences);
                _Result = DialogResult.OK;
                // No return follows, so the flag clearing and the App.OnLine check below still run
                // after this call.
                this.Close();
            }

            // Filling the controls above fires their CheckedChanged and SelectedIndexChanged
            // handlers, and each of those sets ChangesMade. Both flags are cleared here so they
            // reflect only edits the user makes after the dialog opens. If this ran before the
            // controls were filled, every opening would look like an edit and OK would always ask
            // how to save.
            _Preferences.ChangesMade = false;
            App.Preferences[pt.Application].ChangesMade = false;

            // this.Controls holds only btnCancel, btnOK and MainTab. After the tab control and
            // Cancel are re-enabled, only btnOK stays disabled. The pages can still be browsed,
            // but nothing reaches the save choices. Cancel is relabelled as Close.
            if (App.OnLine)
            {
                // Controls inside MainTab take their effective Enabled state from it. Once MainTab
                // is re-enabled below, the edit controls on its pages respond again.
                foreach (Control c in this.Controls)
                    c.Enabled = false;
                MainTab.Enabled = true;
                btnCancel.Enabled = true;
                // Only the caption changes. The button still reports Abort through
                // btnCancel_Click.
                btnCancel.Text = Nano_Resources.Close;
            }
        }

        /// <summary>
        /// This runs on every close, whatever caused it, so the tab index is recorded even after
        /// Cancel.
        /// </summary>
        private void DlgPreferences_FormClosing(object sender, FormClosingEventArgs e)
        {
            // UpdateDataElement writes to whichever section Prefix names, so User is selected
            // first.
            App.Preferences[pt.Application].Prefix = "User";
            // No Save call follows. Within this class, the application set is saved only by the
            // two update paths in btnOK_Click.
            App.Preferences[pt.Application].UpdateDataElement("Prefs", Convert.ToString(MainTab.SelectedIndex));
        }

        /// <summary>
        /// This is wired to Click, not CheckedChanged. Click fires only on user action, so the
        /// programmatic Checked set in Load raises no change flag here.
        /// </summary>
        private void chkToolbarLabels_Click(object sender, EventArgs e)
        {
            // Marking the project set is enough for btnOK_Click to ask how to save.
            // UpdatePreferencesIMDB writes the label state itself to the application set.
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Sets both buttons explicitly, then marks only the application set as changed. That flag
        /// alone is enough for btnOK_Click to offer the save choices.
        /// </summary>
        private void rbToolbarIconsLarge_Click(object sender, EventArgs e)
        {
            rbToolbarIconsLarge.Checked = true;
            rbToolbarIconsSmall.Checked = false;
            App.Preferences[pt.Application].ChangesMade = true;
        }

        /// <summary>
        /// Marks both the project set and the application set as changed.
        /// </summary>
        private void rbToolbarIconsSmall_Click(object sender, EventArgs e)
        {
            rbToolbarIconsSmall.Checked = true;
            rbToolbarIconsLarge.Checked = false;
            _Preferences.ChangesMade = true;
            App.Preferences[pt.Application].ChangesMade = true;
        }

        private void btnFlowChartTreeFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                // The dialog is seeded with the font the text box already shows. ShowDialog's
                // result is not checked. On cancel, Fnt.Font still holds this seed, so the box is
                // redrawn with the same font.
                Fnt.Font = txtFlowChartTreeFont.Font;
                // The font dialog does not offer colour. The tree text colour is edited with its
                // own colour button.
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                // The current swatch colours are passed so the preview keeps its text and back
                // colours.
                FontProperties(Fnt.Font, txtFlowChartTreeFont, pbxFlowChartTreeFontColor.BackColor, pbxFlowChartTreeBackColor.BackColor);
                // This also runs after the dialog is cancelled, so opening and closing the font
                // dialog counts as an edit when btnOK_Click checks ChangesMade.
                _Preferences.ChangesMade = true;
            }
        }

        private void btnFlowChartTreeFontColor_Click(object sender, EventArgs e)
        {
            // Only one picker exists at a time. The previous one is disposed before a new one is
            // made, so _OCP, which the ColorChanged handlers read, refers to the picker just
            // shown.
            if (_OCP != null)
                _OCP.Dispose();
            // The picker opens on the colour the swatch currently shows.
            _OCP = new OfficeColorPicker(pbxFlowChartTreeFontColor.BackColor);
            // Each colour button attaches its own handler, and that handler decides which swatch
            // receives the picked colour.
            _OCP.SelectedColorChanged += new EventHandler(OCP_FlowChartTreeFontColor_ColorChanged);
            // Location is relative to the immediate parent, so the group's offset is added. For
            // example, a button at (10, 20) inside a group at (5, 100) opens the picker at (15,
            // 120).
            _OCP.Show(this, new Point(btnFlowChartTreeFontColor.Location.X + grpFlowChartExplorer.Location.X, btnFlowChartTreeFontColor.Location.Y + grpFlowChartExplorer.Location.Y));
        }

        /// <summary>
        /// Runs each time the picker reports a colour. It stores the colour in the text swatch,
        /// then redraws the preview with the new text colour and the font the box already has.
        /// </summary>
        private void OCP_FlowChartTreeFontColor_ColorChanged(object sender, EventArgs e)
        {
            pbxFlowChartTreeFontColor.BackColor = _OCP.Color;
            FontProperties(txtFlowChartTreeFont.Font, txtFlowChartTreeFont, pbxFlowChartTreeFontColor.BackColor, pbxFlowChartTreeBackColor.BackColor);
            _Preferences.ChangesMade = true;
        }

        private void btnFlowChartTreeBackColor_Click(object sender, EventArgs e)
        {
            if (_OCP != null)
                _OCP.Dispose();
            _OCP = new OfficeColorPicker(pbxFlowChartTreeBackColor.BackColor);
            _OCP.SelectedColorChanged += new EventHandler(OCP_FlowChartTreeBackColor_ColorChanged);
            _OCP.Show(this, new Point(btnFlowChartTreeBackColor.Location.X + grpFlowChartExplorer.Location.X, btnFlowChartTreeFontColor.Location.Y + grpFlowChartExplorer.Location.Y));
        }

        /// <summary>
        /// Stores the picked back colour in its swatch and redraws the tree font preview on that
        /// background.
        /// </summary>
        private void OCP_FlowChartTreeBackColor_ColorChanged(object sender, EventArgs e)
        {
            pbxFlowChartTreeBackColor.BackColor = _OCP.Color;
            _Preferences.ChangesMade = true;
            FontProperties(txtFlowChartTreeFont.Font, txtFlowChartTreeFont, pbxFlowChartTreeFontColor.BackColor, pbxFlowChartTreeBackColor.BackColor);
        }

        /// <summary>
        /// The chosen family is read from SelectedItem only when saving. This handler only marks
        /// the change, and it also fires for the selection Load makes before the flag is cleared.
        /// </summary>
        private void cboMessageFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Clicks on the name or swatch cells are ignored. Only the Edit button column opens a
        /// picker.
        /// </summary>
        private void MessageColorsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                if (_OCP != null)
                    _OCP.Dispose();
                // The picker starts from the Color in the swatch cell's Tag, not from the bitmap.
                // Load puts a Color in every row's Tag, so the unboxing cast holds.
                _OCP = new OfficeColorPicker((System.Drawing.Color)MessageColorsGrid.Rows[e.RowIndex].Cells[1].Tag);
                _OCP.SelectedColorChanged += new EventHandler(OCP_MessageGrid_SelectedColorChanged);
                // The picker opens to the right of the name and swatch cells and below the clicked
                // row. X is the sum of their two content widths, and Y is the current cell's
                // content height times (row + 1). For example, a content height of 20 on row 2
                // gives Y = 60.
                _OCP.Show(this, new Point((MessageColorsGrid.Rows[e.RowIndex].Cells[0].ContentBounds.Width + MessageColorsGrid.Rows[e.RowIndex].Cells[1].ContentBounds.Width), MessageColorsGrid.CurrentCell.GetContentBounds(e.RowIndex).Height * (e.RowIndex + 1)));
            }
        }

        private void OCP_MessageGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            // The colour goes to whichever row is current when the picker fires. Value gets a
            // fresh swatch for display, and Tag gets the Color that UpdatePreferencesIMDB saves;
            // both must be set.
            MessageColorsGrid.CurrentCell.OwningRow.Cells[1].Value = GridImage(_OCP.Color);
            MessageColorsGrid.CurrentCell.OwningRow.Cells[1].Tag = _OCP.Color;
            _Preferences.ChangesMade = true;
        }

        private void chkAutoRenumber_CheckedChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// ResetCrossingOptions clears all three options first so exactly one ends up checked.
        /// </summary>
        private void rbCrossingNone_Click(object sender, EventArgs e)
        {
            ResetCrossingOptions();
            rbCrossingNone.Checked = true;
            _Preferences.ChangesMade = true;
        }

        private void rbCrossingHopOver_Click(object sender, EventArgs e)
        {
            ResetCrossingOptions();
            rbCrossingHopOver.Checked = true;
            _Preferences.ChangesMade = true;
        }

        private void rbCrossingDiveUnder_Click(object sender, EventArgs e)
        {
            ResetCrossingOptions();
            rbCrossingDiveUnder.Checked = true;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Unchecks every crossing option; the caller then checks the one that was clicked.
        /// </summary>
        private void ResetCrossingOptions()
        {
            rbCrossingNone.Checked = false;
            rbCrossingHopOver.Checked = false;
            rbCrossingDiveUnder.Checked = false;
        }

        private void btnRulerBackColor_Click(object sender, EventArgs e)
        {
            if (_OCP != null)
                _OCP.Dispose();
            // Seeded from the ruler back swatch, which Load filled from Nano.FlowChart.Ruler.
            _OCP = new OfficeColorPicker(pbxRulerBackColor.BackColor);
            _OCP.SelectedColorChanged += new EventHandler(OCP_RulerBackColor_ColorChanged);
            // The button sits in two nested groups, so both group offsets are added to its own
            // location.
            _OCP.Show(this, new Point(btnRulerBackColor.Location.X + grpRulerOptions.Location.X + grpRulers.Location.X, btnRulerBackColor.Location.Y + grpRulerOptions.Location.Y + grpRulers.Location.Y));
        }

        private void OCP_RulerBackColor_ColorChanged(object sender, EventArgs e)
        {
            // The ruler back colour becomes the background of the ruler font preview.
            pbxRulerBackColor.BackColor = _OCP.Color;
            _Preferences.ChangesMade = true;
            FontProperties(txtRulerFont.Font, txtRulerFont, pbxRulerTextColor.BackColor, pbxRulerBackColor.BackColor);
        }

        private void btnRulerTextColor_Click(object sender, EventArgs e)
        {
            if (_OCP != null)
                _OCP.Dispose();
            _OCP = new OfficeColorPicker(pbxRulerTextColor.BackColor);
            _OCP.SelectedColorChanged += new EventHandler(OCP_RulerTextColor_ColorChanged);
            _OCP.Show(this, new Point(btnRulerTextColor.Location.X + grpRulerOptions.Location.X + grpRulers.Location.X, btnRulerTextColor.Location.Y + grpRulerOptions.Location.Y + grpRulers.Location.Y));
        }

        private void OCP_RulerTextColor_ColorChanged(object sender, EventArgs e)
        {
            // The ruler text colour becomes the text colour of the ruler font preview.
            pbxRulerTextColor.BackColor = _OCP.Color;
            _Preferences.ChangesMade = true;
            FontProperties(txtRulerFont.Font, txtRulerFont, pbxRulerTextColor.BackColor, pbxRulerBackColor.BackColor);
        }

        private void btnRulerLinesEdit_Click(object sender, EventArgs e)
        {
            if (_OCP != null)
                _OCP.Dispose();
            // The ruler lines colour has no text preview, so its handler only stores the colour
            // and marks the change.
            _OCP = new OfficeColorPicker(pbxRulerLines.BackColor);
            _OCP.SelectedColorChanged += new EventHandler(OCP_RulerLines_ColorChanged);
            _OCP.Show(this, new Point(btnRulerLinesEdit.Location.X + grpRulerOptions.Location.X + grpRulers.Location.X, btnRulerLinesEdit.Location.Y + grpRulerOptions.Location.Y + grpRulers.Location.Y));
        }

        private void OCP_RulerLines_ColorChanged(object sender, EventArgs e)
        {
            pbxRulerLines.BackColor = _OCP.Color;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Follows the same steps as the tree font button, but previews with the ruler text and
        /// back colours.
        /// </summary>
        private void btnRulerFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtRulerFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtRulerFont, pbxRulerTextColor.BackColor, pbxRulerBackColor.BackColor);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The designer check boxes are wired to CheckedChanged, so they also fire when Load sets
        /// them. The flag set then is cleared at the end of Load.
        /// </summary>
        private void chkGridLines_CheckedChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        private void chkShowAnchors_CheckedChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        private void chkAutoZoom_CheckedChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        private void chkHotSpots_CheckedChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Applies the same enable rule as Load; toggling the rulers also counts as a change.
        /// </summary>
        private void chkRulers_CheckedChanged(object sender, EventArgs e)
        {
            lblRulerBackColor.Enabled = chkRulers.Checked;
            btnRulerBackColor.Enabled = chkRulers.Checked;
            lblRulerTextColor.Enabled = chkRulers.Checked;
            btnRulerTextColor.Enabled = chkRulers.Checked;
            lblRulerLines.Enabled = chkRulers.Checked;
            btnRulerLinesEdit.Enabled = chkRulers.Checked;
            lblRulerFont.Enabled = chkRulers.Checked;
            btnRulerFont.Enabled = chkRulers.Checked;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Works like the message grid: the Edit column opens a picker seeded from the row's Tag
        /// and placed beside the clicked row.
        /// </summary>
        private void DesignerColorsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                if (_OCP != null)
                    _OCP.Dispose();
                _OCP = new OfficeColorPicker((System.Drawing.Color)DesignerColorsGrid.Rows[e.RowIndex].Cells[1].Tag);
                _OCP.SelectedColorChanged += new EventHandler(OCP_DesignerGrid_SelectedColorChanged);
                _OCP.Show(this, new Point((DesignerColorsGrid.Rows[e.RowIndex].Cells[0].ContentBounds.Width + DesignerColorsGrid.Rows[e.RowIndex].Cells[1].ContentBounds.Width), DesignerColorsGrid.CurrentCell.GetContentBounds(e.RowIndex).Height * (e.RowIndex + 1)));
            }
        }

        /// <summary>
        /// With single-cell selection and MultiSelect off, CurrentCell is the last cell clicked,
        /// which is normally the Edit button that opened the picker.
        /// </summary>
        private void OCP_DesignerGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            DesignerColorsGrid.CurrentCell.OwningRow.Cells[1].Value = GridImage(_OCP.Color);
            DesignerColorsGrid.CurrentCell.OwningRow.Cells[1].Tag = _OCP.Color;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// The fill option is saved as ColorBlocks under Nano.FlowChart, as "1" or "0".
        /// </summary>
        private void chkFillBlocks_CheckedChanged(object sender, EventArgs e)
        {
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// The block title font. Its text box's Font is saved under the key BlockTitleFont, and
        /// Color.Empty keeps the box's colours unchanged.
        /// </summary>
        private void btnEditBlockText_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtBlockTextFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtBlockTextFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The font in this box is saved as BlockInsideTextFont under Nano.FlowChart.
        /// </summary>
        private void btnEditBlockInsideText_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtBlockInsideTextFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtBlockInsideTextFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The font in this box is saved under the key BlockMessageFont, the same key Load reads
        /// into it.
        /// </summary>
        private void btnEditMessageThumbnailFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtMessageThumbnailFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtMessageThumbnailFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The font in this box is saved as BlockOutsideTextFont under Nano.FlowChart.
        /// </summary>
        private void btnEditOutsideBlockText_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtBlockOutsideTextFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtBlockOutsideTextFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The font in this box is saved as BlockNumberFont under Nano.FlowChart.
        /// </summary>
        private void btnEditBlockNumber_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtBlockNumberFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtBlockNumberFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The rows span two sections, but the handler needs neither. It only changes a row's Tag,
        /// and the section is chosen when UpdatePreferencesIMDB saves.
        /// </summary>
        private void BlockColorsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                if (_OCP != null)
                    _OCP.Dispose();
                _OCP = new OfficeColorPicker((System.Drawing.Color)BlockColorsGrid.Rows[e.RowIndex].Cells[1].Tag);
                _OCP.SelectedColorChanged += new EventHandler(OCP_BlockColorsGrid_SelectedColorChanged);
                _OCP.Show(this, new Point((BlockColorsGrid.Rows[e.RowIndex].Cells[0].ContentBounds.Width + BlockColorsGrid.Rows[e.RowIndex].Cells[1].ContentBounds.Width), BlockColorsGrid.CurrentCell.GetContentBounds(e.RowIndex).Height * (e.RowIndex + 1)));
            }
        }

        /// <summary>
        /// Updates both the Value and the Tag of the swatch cell, so the display and the saved
        /// colour stay in step.
        /// </summary>
        private void OCP_BlockColorsGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            BlockColorsGrid.CurrentCell.OwningRow.Cells[1].Value = GridImage(_OCP.Color);
            BlockColorsGrid.CurrentCell.OwningRow.Cells[1].Tag = _OCP.Color;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// The font in this box is saved as HeaderFont under Nano.DataItemEditor.
        /// </summary>
        private void btnDIHeaderFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtDIHeaderFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtDIHeaderFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The font in this box is saved as GridFont under Nano.DataItemEditor, not under the debug
        /// window's key of the same name.
        /// </summary>
        private void btnDIGridFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtDIGridFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtDIGridFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The font in this box is saved as GridHeaderFont under Nano.DataItemEditor.
        /// </summary>
        private void btnDIGridHeaderFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtDIGridHeaderFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtDIGridHeaderFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// Follows the same steps as the other grids: only the Edit column opens a picker, seeded
        /// from the row's Tag.
        /// </summary>
        private void DIColorsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                if (_OCP != null)
                    _OCP.Dispose();
                _OCP = new OfficeColorPicker((System.Drawing.Color)DIColorsGrid.Rows[e.RowIndex].Cells[1].Tag);
                _OCP.SelectedColorChanged += new EventHandler(OCP_DIColorsGrid_SelectedColorChanged);
                _OCP.Show(this, new Point((DIColorsGrid.Rows[e.RowIndex].Cells[0].ContentBounds.Width + DIColorsGrid.Rows[e.RowIndex].Cells[1].ContentBounds.Width), DIColorsGrid.CurrentCell.GetContentBounds(e.RowIndex).Height * (e.RowIndex + 1)));
            }
        }

        /// <summary>
        /// Updates both the Value and the Tag of the current row's swatch cell.
        /// </summary>
        private void OCP_DIColorsGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            DIColorsGrid.CurrentCell.OwningRow.Cells[1].Value = GridImage(_OCP.Color);
            DIColorsGrid.CurrentCell.OwningRow.Cells[1].Tag = _OCP.Color;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// The debug header font is saved as GridHeaderFont under Nano.DebugWindow.
        /// </summary>
        private void btnDbgHeaderFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtDbgHeaderFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtDbgHeaderFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// The debug grid font is saved as GridFont under Nano.DebugWindow.
        /// </summary>
        private void btnDbgGridFont_Click(object sender, EventArgs e)
        {
            using (FontDialog Fnt = new FontDialog())
            {
                Fnt.Font = txtDbgGridFont.Font;
                Fnt.ShowColor = false;
                Fnt.ShowDialog();
                FontProperties(Fnt.Font, txtDbgGridFont, Color.Empty, Color.Empty);
                _Preferences.ChangesMade = true;
            }
        }

        /// <summary>
        /// Rows 5 to 8 hold block-related colours, but they are edited here exactly like the other
        /// rows.
        /// </summary>
        private void DbgColorsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                if (_OCP != null)
                    _OCP.Dispose();
                _OCP = new OfficeColorPicker((System.Drawing.Color)DbgColorsGrid.Rows[e.RowIndex].Cells[1].Tag);
                _OCP.SelectedColorChanged += new EventHandler(OCP_DbgColorsGrid_SelectedColorChanged);
                _OCP.Show(this, new Point((DbgColorsGrid.Rows[e.RowIndex].Cells[0].ContentBounds.Width + DbgColorsGrid.Rows[e.RowIndex].Cells[1].ContentBounds.Width), DbgColorsGrid.CurrentCell.GetContentBounds(e.RowIndex).Height * (e.RowIndex + 1)));
            }
        }

        /// <summary>
        /// Updates both the Value and the Tag of the current row's swatch cell.
        /// </summary>
        private void OCP_DbgColorsGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            DbgColorsGrid.CurrentCell.OwningRow.Cells[1].Value = GridImage(_OCP.Color);
            DbgColorsGrid.CurrentCell.OwningRow.Cells[1].Tag = _OCP.Color;
            _Preferences.ChangesMade = true;
        }

        /// <summary>
        /// Chooses between closing without saving, asking how to save, and carrying out the chosen
        /// save or reset. Every path that closes the form sets _Result first.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // When neither the project set nor the application set changed, the dialog closes with
            // Cancel without asking how to save.
            if (!_Preferences.ChangesMade && !App.Preferences[pt.Application].ChangesMade)
            {
                _Result = DialogResult.Cancel;
                this.Close();
            }
            else
            {
                // An initial value only. Both Cancel and ChangeNothing return before the switch,
                // so by then it holds another action from DPP.
                PreferencesSaveActions SaveAction = PreferencesSaveActions.ChangeNothing;
                // DlgPreferencesSave asks how to save. Its Cancel returns with this dialog still
                // open so editing can continue. ChangeNothing closes this dialog with Cancel.
                using (DlgPreferencesSave DPP = new DlgPreferencesSave())
                {
                    // Shown modally over this dialog, so the choice is made before the code below
                    // continues.
                    DPP.ShowDialog(this);
                    if (DPP.Result == DialogResult.Cancel)
                        return;

                    if (DPP.Action == PreferencesSaveActions.ChangeNothing)
                    {
                        _Result = DialogResult.Cancel;
                        this.Close();
                        return;
                    }
                    // The action is copied out so the save dialog can be disposed before the save
                    // work starts.
                    SaveAction = DPP.Action;
                }
                switch (SaveAction)
                {
                    // UpdateProject copies the controls into the in-memory set, then gives the
                    // project that set's content. The application-level User settings are saved at
                    // once.
                    case PreferencesSaveActions.UpdateProject:
                        // The controls are copied into the in-memory set before it is serialized.
                        // Without this step, the project would receive the values read at Load.
                        UpdatePreferencesIMDB();
                        _Project.Preferences = _Preferences.PreferencesContent();
                        // Saves the toolbar options that UpdatePreferencesIMDB wrote to the User
                        // section.
                        App.Preferences[pt.Application].Save();
                        // Cleared after the save, so the application set no longer reports pending
                        // edits.
                        App.Preferences[pt.Application].ChangesMade = false;
                        // Among the save paths, only this one sets a status message on the host.
                        _Host.Status = "Project Preferences Updated.";
                        break;
                    // Writes the edited set out as the default template, then gives the project
                    // the same content with its own window positions kept.
                    case PreferencesSaveActions.UpdateProjectAndDefault:
                        UpdatePreferencesIMDB();
                        // The project information window's size and place are read before they are
                        // zeroed.
                        _Preferences.Prefix = "Nano.ProjectInformation.Position";
                        // For example, a stored Width of "640" and Height of "480" give pniSize
                        // 640×480, and these are written back as "640" and "480" after SaveAs.
                        Size pniSize = new Size(Convert.ToInt32(_Preferences.Item("Width")), Convert.ToInt32(_Preferences.Item("Height")));
                        Point pniPoint = new Point(Convert.ToInt32(_Preferences.Item("Left")), Convert.ToInt32(_Preferences.Item("Top")));
                        // The two window positions are zeroed before SaveAs so the default
                        // template does not carry this project's window sizes and places. The
                        // values read just above are written back after the save, so the open
                        // project keeps them. Convert.ToInt32 throws FormatException on
                        // non-numeric text.
                        _Preferences.UpdateDataElement("Width", "0");
                        _Preferences.UpdateDataElement("Height", "0");
                        _Preferences.UpdateDataElement("Top", "0");
                        _Preferences.UpdateDataElement("Left", "0");
                        // The same read, zero and restore steps are applied to the debug window's
                        // position.
                        _Preferences.Prefix = "Nano.DebugWindow.Position";
                        Size dwSize = new Size(Convert.ToInt32(_Preferences.Item("Width")), Convert.ToInt32(_Preferences.Item("Height")));
                        Point dwPoint = new Point(Convert.ToInt32(_Preferences.Item("Left")), Convert.ToInt32(_Preferences.Item("Top")));
                        _Preferences.UpdateDataElement("Width", "0");
                        _Preferences.UpdateDataElement("Height", "0");
                        _Preferences.UpdateDataElement("Top", "0");
                        _Preferences.UpdateDataElement("Left", "0");
                        // SaveAs writes the whole in-memory set, including the zeroed positions,
                        // to the default file in PreferencesPath.
                        _Preferences.SaveAs(App.PreferencesPath + "\\" + App.DefaultProjectPreferencesFile);
                        // The saved window positions are restored in memory only. The file written
                        // above keeps the zeros.
                        _Preferences.Prefix = "Nano.ProjectInformation.Position";
                        _Preferences.UpdateDataElement("Width", Convert.ToString(pniSize.Width));
                        _Preferences.UpdateDataElement("Height", Convert.ToString(pniSize.Height));
                        _Preferences.UpdateDataElement("Left", Convert.ToString(pniPoint.X));
                        _Preferences.UpdateDataElement("Top", Convert.ToString(pniPoint.Y));
                        _Preferences.Prefix = "Nano.DebugWindow.Position";
                        _Preferences.UpdateDataElement("Width", Convert.ToString(dwSize.Width));
                        _Preferences.UpdateDataElement("Height", Convert.ToString(dwSize.Height));
                        _Preferences.UpdateDataElement("Left", Convert.ToString(dwPoint.X));
                        _Preferences.UpdateDataElement("Top", Convert.ToString(dwPoint.Y));
                        // The project receives the set after the restore, so its window positions
                        // are included.
                        _Project.Preferences = _Preferences.PreferencesContent();
                        App.Preferences[pt.Application].Save();
                        App.Preferences[pt.Application].ChangesMade = false;
                        break;
                    case PreferencesSaveActions.ChangeNothing:
                        break;
                    case PreferencesSaveActions.ResetProject:
                        // ResetProject discards the edits made here. The project takes the content
                        // of the default file in PreferencesPath, and the in-memory set reloads
                        // from it.
                        _Project.Preferences = _Preferences.PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
                        _Preferences.Load(_Project.Preferences);
                        break;
                    case PreferencesSaveActions.ResetProjectTemplate:
                        // The file shipped in AppPath is copied over the user's default in
                        // PreferencesPath, and the project is then reloaded from it. Afterwards
                        // both the template and the project hold the shipped values, and the edits
                        // made in this dialog are dropped.
                        try
                        {
                            // The shipped template is copied as text: it is read in full, then
                            // written in full.
                            string xml = string.Empty;
                            // A missing or unreadable source file makes the reader's constructor
                            // throw, and the catch below handles it.
                            using (System.IO.StreamReader srXml = new System.IO.StreamReader(App.AppPath + "\\" + App.DefaultProjectPreferencesFile))
                            {
                                xml = srXml.ReadToEnd();
                                srXml.Close();
                            }
                            // Passing false overwrites the existing default file instead of
                            // appending to it.
                            using (System.IO.StreamWriter srXml = new System.IO.StreamWriter(App.PreferencesPath + "\\" + App.DefaultProjectPreferencesFile, false))
                            {
                                srXml.Write(xml);
                                srXml.Flush();
                                srXml.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any read or write failure names both paths. The return skips the
                            // reload, _Result and Close, so the dialog stays open and the
                            // project's preferences are unchanged.
                            MessageBox.Show(String.Format(Nano_Resources.Preferences_ResetPreferencesCopyError, App.AppPath + "\\" + App.DefaultProjectPreferencesFile, App.PreferencesPath + "\\" + App.DefaultProjectPreferencesFile, ex.Message), Nano_Resources.MsgBox_Preferences, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // The project reloads from the refreshed default file only after the copy
                        // has succeeded.
                        _Project.Preferences = _Preferences.PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
                        _Preferences.Load(_Project.Preferences);
                        break;
                }
                // Every save or reset path that reaches here reports OK. The failed template copy
                // returned earlier.
                _Result = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Copies every control's state into the in-memory project preferences, and the toolbar
        /// options into the application set. Callers then serialize or save as the chosen action
        /// requires. Each block follows a Prefix switch, and grid colours are read by the row
        /// indexes Load gave them.
        /// </summary>
        private void UpdatePreferencesIMDB()
        {
            // The toolbar options are written to the application set's User section, the same
            // place Load reads them from.
            App.Preferences[pt.Application].Prefix = "User";
            App.Preferences[pt.Application].UpdateDataElement("ToolBarLabels", chkToolbarLabels.Checked ? "1" : "0");
            // Any state other than large is saved as "2".
            App.Preferences[pt.Application].UpdateDataElement("ToolBarIcons", rbToolbarIconsLarge.Checked ? "1" : "2");

            // Reused later: it holds the crossing code first, then the ColorBlocks flag.
            string s = string.Empty;
         
            // The writes follow Load's reads section by section, so each key returns to the
            // section it came from.
            _Preferences.Prefix = "Nano.FlowChartExplorer";
            // The saved font is the text box's Font, which FontProperties set either at Load or
            // after a font dialog.
            _Preferences.UpdateFontElement("TreeFont", txtFlowChartTreeFont.Font);
            // The colours come from the swatch boxes' BackColor, which the picker handlers keep up
            // to date.
            _Preferences.UpdateColorElement("TreeFontColor", pbxFlowChartTreeFontColor.BackColor);
            _Preferences.UpdateColorElement("BackColor", pbxFlowChartTreeBackColor.BackColor);

            _Preferences.Prefix = "Nano.MessageEditor";
            // The selected family name is stored as the combo box holds it.
            _Preferences.UpdateDataElement("Font", (string)cboMessageFont.SelectedItem);
            // Each grid colour comes from the swatch cell's Tag. Load gives every row's Tag a
            // Color, and the picker handlers replace it with another Color.
            _Preferences.UpdateColorElement("BackColorEmpty", (Color)MessageColorsGrid.Rows[0].Cells[1].Tag);
            _Preferences.UpdateColorElement("BackColorRegular", (Color)MessageColorsGrid.Rows[1].Cells[1].Tag);
            _Preferences.UpdateColorElement("BackColorSelected", (Color)MessageColorsGrid.Rows[2].Cells[1].Tag);
            _Preferences.UpdateColorElement("BackColorDataEntry", (Color)MessageColorsGrid.Rows[3].Cells[1].Tag);
            _Preferences.UpdateColorElement("BackColorDisplayItem", (Color)MessageColorsGrid.Rows[4].Cells[1].Tag);
            _Preferences.UpdateColorElement("ForeColorRegular", (Color)MessageColorsGrid.Rows[5].Cells[1].Tag);
            _Preferences.UpdateColorElement("ForeColorDataEntry", (Color)MessageColorsGrid.Rows[6].Cells[1].Tag);
            _Preferences.UpdateColorElement("ForeColorDisplayItem", (Color)MessageColorsGrid.Rows[7].Cells[1].Tag);

            
            // The flags are written as "1" or "0", the same codes Load compares against.
            _Preferences.Prefix = "Nano.FlowChart";
            _Preferences.UpdateDataElement("ConnectorAnchors", chkShowAnchors.Checked ? "1" : "0");
            _Preferences.UpdateDataElement("AutoZoom", chkAutoZoom.Checked ? "1" : "0");
            _Preferences.UpdateDataElement("GridLines", chkGridLines.Checked ? "1" : "0");

            // The checks run in this order, so a later checked option overrides an earlier one.
            // With none checked, s keeps its initial value.
            if (rbCrossingNone.Checked)
                s = "0";
            if (rbCrossingDiveUnder.Checked)
                s = "1";
            if (rbCrossingHopOver.Checked)
                s = "2";
            // For example, if HopOver is checked, s is "2" whatever the other two buttons show.
            _Preferences.UpdateDataElement("CrossOver", s);
            // The ruler check box is stored under RowColSelectors, as Load reads it.
            _Preferences.UpdateDataElement("RowColSelectors", chkRulers.Checked ? "1" : "0");

            // The ruler colours and font go back to the Ruler section, where Load read them.
            _Preferences.Prefix = "Nano.FlowChart.Ruler";
            _Preferences.UpdateColorElement("BackColor", pbxRulerBackColor.BackColor);
            _Preferences.UpdateColorElement("FontColor", pbxRulerTextColor.BackColor);
            _Preferences.UpdateColorElement("BorderColor", pbxRulerLines.BackColor);
            _Preferences.UpdateFontElement("Font", txtRulerFont.Font);

            // The switch back to Nano.FlowChart must come before the designer colours. Without it,
            // the designer BackColor would overwrite the ruler's BackColor.
            _Preferences.Prefix = "Nano.FlowChart";
            _Preferences.UpdateColorElement("BackColor", (Color)DesignerColorsGrid.Rows[0].Cells[1].Tag);
            _Preferences.UpdateColorElement("BackColorSelected", (Color)DesignerColorsGrid.Rows[1].Cells[1].Tag);
            _Preferences.UpdateColorElement("HotSpotInColor", (Color)DesignerColorsGrid.Rows[2].Cells[1].Tag);
            _Preferences.UpdateColorElement("HotSpotOutColor", (Color)DesignerColorsGrid.Rows[3].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridLinesColor", (Color)DesignerColorsGrid.Rows[4].Cells[1].Tag);
            _Preferences.UpdateColorElement("SegmentAnchorColor", (Color)DesignerColorsGrid.Rows[5].Cells[1].Tag);
            _Preferences.UpdateColorElement("ConnectingLinesColor", (Color)DesignerColorsGrid.Rows[6].Cells[1].Tag);
            _Preferences.UpdateColorElement("ConnectingLinesSelectedColor", (Color)DesignerColorsGrid.Rows[7].Cells[1].Tag);
            _Preferences.UpdateColorElement("InProcessLineColor", (Color)DesignerColorsGrid.Rows[8].Cells[1].Tag);
            _Preferences.UpdateColorElement("InProcessMouseLineColor", (Color)DesignerColorsGrid.Rows[9].Cells[1].Tag);

            // The crossing code is already written, so s is free to hold the fill flag.
            s = chkFillBlocks.Checked ? "1" : "0";
            _Preferences.UpdateDataElement("ColorBlocks", s);
            // The text boxes map to keys as in Load: txtBlockTextFont goes to BlockTitleFont and
            // txtMessageThumbnailFont goes to BlockMessageFont.
            _Preferences.UpdateFontElement("BlockTitleFont", txtBlockTextFont.Font);
            _Preferences.UpdateFontElement("BlockInsideTextFont", txtBlockInsideTextFont.Font);
            _Preferences.UpdateFontElement("BlockMessageFont", txtMessageThumbnailFont.Font);
            _Preferences.UpdateFontElement("BlockOutsideTextFont", txtBlockOutsideTextFont.Font);
            _Preferences.UpdateFontElement("BlockNumberFont", txtBlockNumberFont.Font);
            // Rows 0 to 3 are still written under Nano.FlowChart. The switch to the Blocks section
            // comes after them.
            _Preferences.UpdateColorElement("BlockBorder", (Color)BlockColorsGrid.Rows[0].Cells[1].Tag);
            _Preferences.UpdateColorElement("BlockTextColor", (Color)BlockColorsGrid.Rows[1].Cells[1].Tag);
            _Preferences.UpdateColorElement("BlockSelectedColor", (Color)BlockColorsGrid.Rows[2].Cells[1].Tag);
            _Preferences.UpdateColorElement("BlockSelectedTextColor", (Color)BlockColorsGrid.Rows[3].Cells[1].Tag);

            _Preferences.Prefix = "Nano.FlowChart.Blocks";
            // Rows 4 to 10 go to the Blocks section, one fill colour per block type.
            _Preferences.UpdateColorElement("Enable.FillColor", (Color)BlockColorsGrid.Rows[4].Cells[1].Tag);
            _Preferences.UpdateColorElement("Compare.FillColor", (Color)BlockColorsGrid.Rows[5].Cells[1].Tag);
            _Preferences.UpdateColorElement("Decision.FillColor", (Color)BlockColorsGrid.Rows[6].Cells[1].Tag);
            _Preferences.UpdateColorElement("Control.FillColor", (Color)BlockColorsGrid.Rows[7].Cells[1].Tag);
            _Preferences.UpdateColorElement("Move.FillColor", (Color)BlockColorsGrid.Rows[8].Cells[1].Tag);
            _Preferences.UpdateColorElement("Display.FillColor", (Color)BlockColorsGrid.Rows[9].Cells[1].Tag);
            _Preferences.UpdateColorElement("Wait.FillColor", (Color)BlockColorsGrid.Rows[10].Cells[1].Tag);

            // The data item editor fonts and colours return to their own section, separate from
            // the debug window keys of the same names.
            _Preferences.Prefix = "Nano.DataItemEditor";
            _Preferences.UpdateFontElement("HeaderFont", txtDIHeaderFont.Font);
            _Preferences.UpdateFontElement("GridFont", txtDIGridFont.Font);
            _Preferences.UpdateFontElement("GridHeaderFont", txtDIGridHeaderFont.Font);
            _Preferences.UpdateColorElement("BackColor", (Color)DIColorsGrid.Rows[0].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridBackColor", (Color)DIColorsGrid.Rows[1].Cells[1].Tag);
            _Preferences.UpdateColorElement("HeaderFontColor", (Color)DIColorsGrid.Rows[2].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridFontColor", (Color)DIColorsGrid.Rows[3].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridHeaderFontColor", (Color)DIColorsGrid.Rows[4].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridHeaderBackColor", (Color)DIColorsGrid.Rows[5].Cells[1].Tag);

            // The debug header font box is saved under GridHeaderFont, as Load read it.
            _Preferences.Prefix = "Nano.DebugWindow";
            _Preferences.UpdateFontElement("GridHeaderFont", txtDbgHeaderFont.Font);
            _Preferences.UpdateFontElement("GridFont", txtDbgGridFont.Font);
            // Rows 0 to 4 of the debug grid belong to Nano.DebugWindow. Rows 5 to 7 follow the
            // EzTrac switch below.
            _Preferences.UpdateColorElement("GridFontColor", (Color)DbgColorsGrid.Rows[0].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridBackColor", (Color)DbgColorsGrid.Rows[1].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridHeaderFontColor", (Color)DbgColorsGrid.Rows[2].Cells[1].Tag);
            _Preferences.UpdateColorElement("GridHeaderBackColor", (Color)DbgColorsGrid.Rows[3].Cells[1].Tag);
            _Preferences.UpdateColorElement("ForcedColor", (Color)DbgColorsGrid.Rows[4].Cells[1].Tag);

            _Preferences.Prefix = "Nano.FlowChart.Blocks.EzTrac";
            // Written in the same row order Load used: Always, SomeTimes, then Never.
            _Preferences.UpdateColorElement("AlwaysFillColor", (Color)DbgColorsGrid.Rows[5].Cells[1].Tag);
            _Preferences.UpdateColorElement("SomeTimesFillColor", (Color)DbgColorsGrid.Rows[6].Cells[1].Tag);
            _Preferences.UpdateColorElement("NeverFillColor", (Color)DbgColorsGrid.Rows[7].Cells[1].Tag);

            // This is the same object as _Preferences, so BackColorEzTrac is written under
            // Nano.FlowChart. That matches where Load read row 8.
            App.Preferences[pt.IMDB].Prefix = "Nano.FlowChart";
            _Preferences.UpdateColorElement("BackColorEzTrac", (Color)DbgColorsGrid.Rows[8].Cells[1].Tag);
        }

        /// <summary>
        /// UpdatePreferencesIMDB is not called here, so values from the controls never reach
        /// _Preferences. The tab index is still recorded by FormClosing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Abort tells an explicit Cancel apart from closing with no changes, which reports
            // Cancel.
            _Result = DialogResult.Abort;
            this.Close();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Shows a font in a read-only text box, drawn in that font. The description is the name,
        /// the rounded size and the point suffix, then the bold, italic, underline and strikeout
        /// suffixes in that order. Color.Empty for either colour leaves that box colour as it is.
        /// </summary>
        private void FontProperties(Font TargetFont, TextBox FontPropertyTextBox, Color ForeColor, Color BackColor)
        {
            // Math.Round here rounds halves to even. A size of 9.75 shows as 10, 10.5 shows as 10,
            // and 11.5 shows as 12. Only the text is rounded; the font keeps its exact size.
            string GridFont = TargetFont.Name + " " + Convert.ToString(Math.Round(TargetFont.Size, 0)) + Nano_Resources.Preferences_FontPoint + " ";
            // For example, a bold italic Arial at 9.75 points gives the name, "10", the point text
            // and a space, followed by the bold and italic resource texts.
            if (TargetFont.Bold)
                GridFont += Nano_Resources.Preferences_FontBold;
            if (TargetFont.Italic)
                GridFont += Nano_Resources.Preferences_FontItalic;
            if (TargetFont.Underline)
                GridFont += Nano_Resources.Preferences_FontUnderLine;
            if (TargetFont.Strikeout)
                GridFont += Nano_Resources.Preferences_FontStrikeThrough;
            // The text box's Font is the value UpdatePreferencesIMDB saves, not only a preview.
            // Every font edit must pass through here for the choice to be kept.
            FontPropertyTextBox.Font = TargetFont;
            // The description is written after the Font is set, so the text is drawn in the font
            // it describes.
            FontPropertyTextBox.Text = GridFont;
            // Color.Empty means "keep the current colour". Any other value, including black, is
            // applied.
            if (ForeColor != Color.Empty)
                FontPropertyTextBox.ForeColor = ForeColor;
            if (BackColor != Color.Empty)
                FontPropertyTextBox.BackColor = BackColor;
        }

        /// <summary>
        /// Builds a 5×5 solid swatch of the colour. The image column's Stretch layout scales it to
        /// fill the cell. The Graphics and brush are released here, and the bitmap goes to the
        /// caller, which places it in a grid cell.
        /// </summary>
        private Bitmap GridImage(Color TargetColor)
        {
            Bitmap bm = new Bitmap(5, 5);
            Graphics g = Graphics.FromImage(bm);
            SolidBrush sb = new SolidBrush(TargetColor);
            // The rectangle covers every pixel, so none of the bitmap's initial transparent
            // content shows in the cell.
            g.FillRectangle(sb, new Rectangle(0, 0, 5, 5));
            // The brush and the Graphics are released here. The bitmap is not, because the caller
            // keeps it in a grid cell.
            sb.Dispose();
            g.Dispose();
            return bm;
        }

        /// <summary>
        /// The title-bar help button and F1 open the same help topic.
        /// </summary>
        private void DlgPreferences_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // The topic id comes from App.HelpKeywords for this dialog's HelpID, and the help
            // window is shown with _Host as its parent.
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_Preferences]);
        }

        private void DlgPreferences_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Shows the same topic as the title-bar button, whichever control has focus.
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_Preferences]);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent never assigns it, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child controls are disposed by base.Dispose along with the form. This container
            // would only hold non-control components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds six tab pages under MainTab, plus the OK and Cancel buttons. Text, sizes and
        /// positions come from the form's resources through ApplyResources. Only the Click,
        /// CheckedChanged and SelectedIndexChanged handlers are wired here; the grid click handlers
        /// are attached in Load, once their columns exist.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgPreferences));
            this.MainTab = new System.Windows.Forms.TabControl();
            this.GeneralTab = new System.Windows.Forms.TabPage();
            this.grpMessageGrp = new System.Windows.Forms.GroupBox();
            this.MessageColorsGrid = new System.Windows.Forms.DataGridView();
            this.cboMessageFont = new System.Windows.Forms.ComboBox();
            this.lblMessageFont = new System.Windows.Forms.Label();
            this.grpFlowChartExplorer = new System.Windows.Forms.GroupBox();
            this.btnFlowChartTreeBackColor = new System.Windows.Forms.Button();
            this.pbxFlowChartTreeBackColor = new System.Windows.Forms.PictureBox();
            this.btnFlowChartTreeFontColor = new System.Windows.Forms.Button();
            this.pbxFlowChartTreeFontColor = new System.Windows.Forms.PictureBox();
            this.lblFlowChartTreeFontColor = new System.Windows.Forms.Label();
            this.lblFlowChartTreeBackColor = new System.Windows.Forms.Label();
            this.btnFlowChartTreeFont = new System.Windows.Forms.Button();
            this.txtFlowChartTreeFont = new System.Windows.Forms.TextBox();
            this.lblFlowChartTreeFont = new System.Windows.Forms.Label();
            this.grpToolbar = new System.Windows.Forms.GroupBox();
            this.grpToolbarIcons = new System.Windows.Forms.GroupBox();
            this.rbToolbarIconsLarge = new System.Windows.Forms.RadioButton();
            this.rbToolbarIconsSmall = new System.Windows.Forms.RadioButton();
            this.chkToolbarLabels = new System.Windows.Forms.CheckBox();
            this.DesignerTab = new System.Windows.Forms.TabPage();
            this.grpRulers = new System.Windows.Forms.GroupBox();
            this.grpRulerOptions = new System.Windows.Forms.GroupBox();
            this.lblRulerLines = new System.Windows.Forms.Label();
            this.btnRulerLinesEdit = new System.Windows.Forms.Button();
            this.btnRulerFont = new System.Windows.Forms.Button();
            this.pbxRulerLines = new System.Windows.Forms.PictureBox();
            this.txtRulerFont = new System.Windows.Forms.TextBox();
            this.lblRulerFont = new System.Windows.Forms.Label();
            this.btnRulerTextColor = new System.Windows.Forms.Button();
            this.pbxRulerTextColor = new System.Windows.Forms.PictureBox();
            this.lblRulerTextColor = new System.Windows.Forms.Label();
            this.btnRulerBackColor = new System.Windows.Forms.Button();
            this.pbxRulerBackColor = new System.Windows.Forms.PictureBox();
            this.lblRulerBackColor = new System.Windows.Forms.Label();
            this.chkRulers = new System.Windows.Forms.CheckBox();
            this.grpGeneral = new System.Windows.Forms.GroupBox();
            this.grpCrossOver = new System.Windows.Forms.GroupBox();
            this.rbCrossingDiveUnder = new System.Windows.Forms.RadioButton();
            this.rbCrossingHopOver = new System.Windows.Forms.RadioButton();
            this.rbCrossingNone = new System.Windows.Forms.RadioButton();
            this.chkAutoZoom = new System.Windows.Forms.CheckBox();
            this.chkShowAnchors = new System.Windows.Forms.CheckBox();
            this.chkGridLines = new System.Windows.Forms.CheckBox();
            this.DesignerColorsTab = new System.Windows.Forms.TabPage();
            this.DesignerColorsGrid = new System.Windows.Forms.DataGridView();
            this.BlockColorsTab = new System.Windows.Forms.TabPage();
            this.BlockColorsGrid = new System.Windows.Forms.DataGridView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.BlockColorsGrp = new System.Windows.Forms.GroupBox();
            this.btnEditMessageThumbnailFont = new System.Windows.Forms.Button();
            this.txtMessageThumbnailFont = new System.Windows.Forms.TextBox();
            this.lblMessageThumbnailFont = new System.Windows.Forms.Label();
            this.btnEditBlockInsideText = new System.Windows.Forms.Button();
            this.btnEditOutsideBlockText = new System.Windows.Forms.Button();
            this.txtBlockOutsideTextFont = new System.Windows.Forms.TextBox();
            this.txtBlockInsideTextFont = new System.Windows.Forms.TextBox();
            this.lblBlockOutsideText = new System.Windows.Forms.Label();
            this.lblBlockInsideText = new System.Windows.Forms.Label();
            this.btnEditBlockNumber = new System.Windows.Forms.Button();
            this.txtBlockNumberFont = new System.Windows.Forms.TextBox();
            this.lblBlockNumber = new System.Windows.Forms.Label();
            this.btnEditBlockText = new System.Windows.Forms.Button();
            this.txtBlockTextFont = new System.Windows.Forms.TextBox();
            this.lblBlockText = new System.Windows.Forms.Label();
            this.chkFillBlocks = new System.Windows.Forms.CheckBox();
            this.DataItemEditorTab = new System.Windows.Forms.TabPage();
            this.DIColorsGrid = new System.Windows.Forms.DataGridView();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.grpDIFonts = new System.Windows.Forms.GroupBox();
            this.btnDIGridHeaderFont = new System.Windows.Forms.Button();
            this.txtDIGridHeaderFont = new System.Windows.Forms.TextBox();
            this.lblDIGridHeaderFont = new System.Windows.Forms.Label();
            this.btnDIGridFont = new System.Windows.Forms.Button();
            this.txtDIGridFont = new System.Windows.Forms.TextBox();
            this.lblDIGridFont = new System.Windows.Forms.Label();
            this.btnDIHeaderFont = new System.Windows.Forms.Button();
            this.txtDIHeaderFont = new System.Windows.Forms.TextBox();
            this.lblDIHeaderFont = new System.Windows.Forms.Label();
            this.DebugTab = new System.Windows.Forms.TabPage();
            this.DbgColorsGrid = new System.Windows.Forms.DataGridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnDbgGridFont = new System.Windows.Forms.Button();
            this.txtDbgGridFont = new System.Windows.Forms.TextBox();
            this.lblDbgGrid = new System.Windows.Forms.Label();
            this.btnDbgHeaderFont = new System.Windows.Forms.Button();
            this.txtDbgHeaderFont = new System.Windows.Forms.TextBox();
            this.lblDbgHdr = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.MainTab.SuspendLayout();
            this.GeneralTab.SuspendLayout();
            this.grpMessageGrp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MessageColorsGrid)).BeginInit();
            this.grpFlowChartExplorer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxFlowChartTreeBackColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxFlowChartTreeFontColor)).BeginInit();
            this.grpToolbar.SuspendLayout();
            this.grpToolbarIcons.SuspendLayout();
            this.DesignerTab.SuspendLayout();
            this.grpRulers.SuspendLayout();
            this.grpRulerOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxRulerLines)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxRulerTextColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxRulerBackColor)).BeginInit();
            this.grpGeneral.SuspendLayout();
            this.grpCrossOver.SuspendLayout();
            this.DesignerColorsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DesignerColorsGrid)).BeginInit();
            this.BlockColorsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BlockColorsGrid)).BeginInit();
            this.BlockColorsGrp.SuspendLayout();
            this.DataItemEditorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DIColorsGrid)).BeginInit();
            this.grpDIFonts.SuspendLayout();
            this.DebugTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DbgColorsGrid)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainTab
            // 
            this.MainTab.AccessibleDescription = null;
            this.MainTab.AccessibleName = null;
            resources.ApplyResources(this.MainTab, "MainTab");
            this.MainTab.BackgroundImage = null;
            this.MainTab.Controls.Add(this.GeneralTab);
            this.MainTab.Controls.Add(this.DesignerTab);
            this.MainTab.Controls.Add(this.DesignerColorsTab);
            this.MainTab.Controls.Add(this.BlockColorsTab);
            this.MainTab.Controls.Add(this.DataItemEditorTab);
            this.MainTab.Controls.Add(this.DebugTab);
            this.MainTab.Font = null;
            this.MainTab.Name = "MainTab";
            this.MainTab.SelectedIndex = 0;
            // 
            // GeneralTab
            // 
            this.GeneralTab.AccessibleDescription = null;
            this.GeneralTab.AccessibleName = null;
            resources.ApplyResources(this.GeneralTab, "GeneralTab");
            this.GeneralTab.BackgroundImage = null;
            this.GeneralTab.Controls.Add(this.grpMessageGrp);
            this.GeneralTab.Controls.Add(this.grpFlowChartExplorer);
            this.GeneralTab.Controls.Add(this.grpToolbar);
            this.GeneralTab.Font = null;
            this.GeneralTab.Name = "GeneralTab";
            this.GeneralTab.UseVisualStyleBackColor = true;
            // 
            // grpMessageGrp
            // 
            this.grpMessageGrp.AccessibleDescription = null;
            this.grpMessageGrp.AccessibleName = null;
            resources.ApplyResources(this.grpMessageGrp, "grpMessageGrp");
            this.grpMessageGrp.BackgroundImage = null;
            this.grpMessageGrp.Controls.Add(this.MessageColorsGrid);
            this.grpMessageGrp.Controls.Add(this.cboMessageFont);
            this.grpMessageGrp.Controls.Add(this.lblMessageFont);
            this.grpMessageGrp.Font = null;
            this.grpMessageGrp.Name = "grpMessageGrp";
            this.grpMessageGrp.TabStop = false;
            // 
            // MessageColorsGrid
            // 
            this.MessageColorsGrid.AccessibleDescription = null;
            this.MessageColorsGrid.AccessibleName = null;
            resources.ApplyResources(this.MessageColorsGrid, "MessageColorsGrid");
            this.MessageColorsGrid.BackgroundImage = null;
            this.MessageColorsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MessageColorsGrid.Font = null;
            this.MessageColorsGrid.Name = "MessageColorsGrid";
            this.MessageColorsGrid.RowTemplate.Height = 24;
            // 
            // cboMessageFont
            // 
            this.cboMessageFont.AccessibleDescription = null;
            this.cboMessageFont.AccessibleName = null;
            resources.ApplyResources(this.cboMessageFont, "cboMessageFont");
            this.cboMessageFont.BackgroundImage = null;
            this.cboMessageFont.Font = null;
            this.cboMessageFont.FormattingEnabled = true;
            this.cboMessageFont.Name = "cboMessageFont";
            this.cboMessageFont.SelectedIndexChanged += new System.EventHandler(this.cboMessageFont_SelectedIndexChanged);
            // 
            // lblMessageFont
            // 
            this.lblMessageFont.AccessibleDescription = null;
            this.lblMessageFont.AccessibleName = null;
            resources.ApplyResources(this.lblMessageFont, "lblMessageFont");
            this.lblMessageFont.Font = null;
            this.lblMessageFont.Name = "lblMessageFont";
            // 
            // grpFlowChartExplorer
            // 
            this.grpFlowChartExplorer.AccessibleDescription = null;
            this.grpFlowChartExplorer.AccessibleName = null;
            resources.ApplyResources(this.grpFlowChartExplorer, "grpFlowChartExplorer");
            this.grpFlowChartExplorer.BackgroundImage = null;
            this.grpFlowChartExplorer.Controls.Add(this.btnFlowChartTreeBackColor);
            this.grpFlowChartExplorer.Controls.Add(this.pbxFlowChartTreeBackColor);
            this.grpFlowChartExplorer.Controls.Add(this.btnFlowChartTreeFontColor);
            this.grpFlowChartExplorer.Controls.Add(this.pbxFlowChartTreeFontColor);
            this.grpFlowChartExplorer.Controls.Add(this.lblFlowChartTreeFontColor);
            this.grpFlowChartExplorer.Controls.Add(this.lblFlowChartTreeBackColor);
            this.grpFlowChartExplorer.Controls.Add(this.btnFlowChartTreeFont);
            this.grpFlowChartExplorer.Controls.Add(this.txtFlowChartTreeFont);
            this.grpFlowChartExplorer.Controls.Add(this.lblFlowChartTreeFont);
            this.grpFlowChartExplorer.Font = null;
            this.grpFlowChartExplorer.Name = "grpFlowChartExplorer";
            this.grpFlowChartExplorer.TabStop = false;
            // 
            // btnFlowChartTreeBackColor
            // 
            this.btnFlowChartTreeBackColor.AccessibleDescription = null;
            this.btnFlowChartTreeBackColor.AccessibleName = null;
            resources.ApplyResources(this.btnFlowChartTreeBackColor, "btnFlowChartTreeBackColor");
            this.btnFlowChartTreeBackColor.BackgroundImage = null;
            this.btnFlowChartTreeBackColor.Font = null;
            this.btnFlowChartTreeBackColor.Name = "btnFlowChartTreeBackColor";
            this.btnFlowChartTreeBackColor.UseVisualStyleBackColor = true;
            this.btnFlowChartTreeBackColor.Click += new System.EventHandler(this.btnFlowChartTreeBackColor_Click);
            // 
            // pbxFlowChartTreeBackColor
            // 
            this.pbxFlowChartTreeBackColor.AccessibleDescription = null;
            this.pbxFlowChartTreeBackColor.AccessibleName = null;
            resources.ApplyResources(this.pbxFlowChartTreeBackColor, "pbxFlowChartTreeBackColor");
            this.pbxFlowChartTreeBackColor.BackgroundImage = null;
            this.pbxFlowChartTreeBackColor.Font = null;
            this.pbxFlowChartTreeBackColor.ImageLocation = null;
            this.pbxFlowChartTreeBackColor.Name = "pbxFlowChartTreeBackColor";
            this.pbxFlowChartTreeBackColor.TabStop = false;
            // 
            // btnFlowChartTreeFontColor
            // 
            this.btnFlowChartTreeFontColor.AccessibleDescription = null;
            this.btnFlowChartTreeFontColor.AccessibleName = null;
            resources.ApplyResources(this.btnFlowChartTreeFontColor, "btnFlowChartTreeFontColor");
            this.btnFlowChartTreeFontColor.BackgroundImage = null;
            this.btnFlowChartTreeFontColor.Font = null;
            this.btnFlowChartTreeFontColor.Name = "btnFlowChartTreeFontColor";
            this.btnFlowChartTreeFontColor.UseVisualStyleBackColor = true;
            this.btnFlowChartTreeFontColor.Click += new System.EventHandler(this.btnFlowChartTreeFontColor_Click);
            // 
            // pbxFlowChartTreeFontColor
            // 
            this.pbxFlowChartTreeFontColor.AccessibleDescription = null;
            this.pbxFlowChartTreeFontColor.AccessibleName = null;
            resources.ApplyResources(this.pbxFlowChartTreeFontColor, "pbxFlowChartTreeFontColor");
            this.pbxFlowChartTreeFontColor.BackgroundImage = null;
            this.pbxFlowChartTreeFontColor.Font = null;
            this.pbxFlowChartTreeFontColor.ImageLocation = null;
            this.pbxFlowChartTreeFontColor.Name = "pbxFlowChartTreeFontColor";
            this.pbxFlowChartTreeFontColor.TabStop = false;
            // 
            // lblFlowChartTreeFontColor
            // 
            this.lblFlowChartTreeFontColor.AccessibleDescription = null;
            this.lblFlowChartTreeFontColor.AccessibleName = null;
            resources.ApplyResources(this.lblFlowChartTreeFontColor, "lblFlowChartTreeFontColor");
            this.lblFlowChartTreeFontColor.Font = null;
            this.lblFlowChartTreeFontColor.Name = "lblFlowChartTreeFontColor";
            // 
            // lblFlowChartTreeBackColor
            // 
            this.lblFlowChartTreeBackColor.AccessibleDescription = null;
            this.lblFlowChartTreeBackColor.AccessibleName = null;
            resources.ApplyResources(this.lblFlowChartTreeBackColor, "lblFlowChartTreeBackColor");
            this.lblFlowChartTreeBackColor.Font = null;
            this.lblFlowChartTreeBackColor.Name = "lblFlowChartTreeBackColor";
            // 
            // btnFlowChartTreeFont
            // 
            this.btnFlowChartTreeFont.AccessibleDescription = null;
            this.btnFlowChartTreeFont.AccessibleName = null;
            resources.ApplyResources(this.btnFlowChartTreeFont, "btnFlowChartTreeFont");
            this.btnFlowChartTreeFont.BackgroundImage = null;
            this.btnFlowChartTreeFont.Font = null;
            this.btnFlowChartTreeFont.Name = "btnFlowChartTreeFont";
            this.btnFlowChartTreeFont.UseVisualStyleBackColor = true;
            this.btnFlowChartTreeFont.Click += new System.EventHandler(this.btnFlowChartTreeFont_Click);
            // 
            // txtFlowChartTreeFont
            // 
            this.txtFlowChartTreeFont.AccessibleDescription = null;
            this.txtFlowChartTreeFont.AccessibleName = null;
            resources.ApplyResources(this.txtFlowChartTreeFont, "txtFlowChartTreeFont");
            this.txtFlowChartTreeFont.BackgroundImage = null;
            this.txtFlowChartTreeFont.Font = null;
            this.txtFlowChartTreeFont.Name = "txtFlowChartTreeFont";
            this.txtFlowChartTreeFont.ReadOnly = true;
            // 
            // lblFlowChartTreeFont
            // 
            this.lblFlowChartTreeFont.AccessibleDescription = null;
            this.lblFlowChartTreeFont.AccessibleName = null;
            resources.ApplyResources(this.lblFlowChartTreeFont, "lblFlowChartTreeFont");
            this.lblFlowChartTreeFont.Font = null;
            this.lblFlowChartTreeFont.Name = "lblFlowChartTreeFont";
            // 
            // grpToolbar
            // 
            this.grpToolbar.AccessibleDescription = null;
            this.grpToolbar.AccessibleName = null;
            resources.ApplyResources(this.grpToolbar, "grpToolbar");
            this.grpToolbar.BackgroundImage = null;
            this.grpToolbar.Controls.Add(this.grpToolbarIcons);
            this.grpToolbar.Controls.Add(this.chkToolbarLabels);
            this.grpToolbar.Font = null;
            this.grpToolbar.Name = "grpToolbar";
            this.grpToolbar.TabStop = false;
            // 
            // grpToolbarIcons
            // 
            this.grpToolbarIcons.AccessibleDescription = null;
            this.grpToolbarIcons.AccessibleName = null;
            resources.ApplyResources(this.grpToolbarIcons, "grpToolbarIcons");
            this.grpToolbarIcons.BackgroundImage = null;
            this.grpToolbarIcons.Controls.Add(this.rbToolbarIconsLarge);
            this.grpToolbarIcons.Controls.Add(this.rbToolbarIconsSmall);
            this.grpToolbarIcons.Font = null;
            this.grpToolbarIcons.Name = "grpToolbarIcons";
            this.grpToolbarIcons.TabStop = false;
            // 
            // rbToolbarIconsLarge
            // 
            this.rbToolbarIconsLarge.AccessibleDescription = null;
            this.rbToolbarIconsLarge.AccessibleName = null;
            resources.ApplyResources(this.rbToolbarIconsLarge, "rbToolbarIconsLarge");
            this.rbToolbarIconsLarge.BackgroundImage = null;
            this.rbToolbarIconsLarge.Font = null;
            this.rbToolbarIconsLarge.Name = "rbToolbarIconsLarge";
            this.rbToolbarIconsLarge.TabStop = true;
            this.rbToolbarIconsLarge.UseVisualStyleBackColor = true;
            this.rbToolbarIconsLarge.Click += new System.EventHandler(this.rbToolbarIconsLarge_Click);
            // 
            // rbToolbarIconsSmall
            // 
            this.rbToolbarIconsSmall.AccessibleDescription = null;
            this.rbToolbarIconsSmall.AccessibleName = null;
            resources.ApplyResources(this.rbToolbarIconsSmall, "rbToolbarIconsSmall");
            this.rbToolbarIconsSmall.BackgroundImage = null;
            this.rbToolbarIconsSmall.Font = null;
            this.rbToolbarIconsSmall.Name = "rbToolbarIconsSmall";
            this.rbToolbarIconsSmall.TabStop = true;
            this.rbToolbarIconsSmall.UseVisualStyleBackColor = true;
            this.rbToolbarIconsSmall.Click += new System.EventHandler(this.rbToolbarIconsSmall_Click);
            // 
            // chkToolbarLabels
            // 
            this.chkToolbarLabels.AccessibleDescription = null;
            this.chkToolbarLabels.AccessibleName = null;
            resources.ApplyResources(this.chkToolbarLabels, "chkToolbarLabels");
            this.chkToolbarLabels.BackgroundImage = null;
            this.chkToolbarLabels.Font = null;
            this.chkToolbarLabels.Name = "chkToolbarLabels";
            this.chkToolbarLabels.UseVisualStyleBackColor = true;
            this.chkToolbarLabels.Click += new System.EventHandler(this.chkToolbarLabels_Click);
            // 
            // DesignerTab
            // 
            this.DesignerTab.AccessibleDescription = null;
            this.DesignerTab.AccessibleName = null;
            resources.ApplyResources(this.DesignerTab, "DesignerTab");
            this.DesignerTab.BackgroundImage = null;
            this.DesignerTab.Controls.Add(this.grpRulers);
            this.DesignerTab.Controls.Add(this.grpGeneral);
            this.DesignerTab.Font = null;
            this.DesignerTab.Name = "DesignerTab";
            this.DesignerTab.UseVisualStyleBackColor = true;
            // 
            // grpRulers
            // 
            this.grpRulers.AccessibleDescription = null;
            this.grpRulers.AccessibleName = null;
            resources.ApplyResources(this.grpRulers, "grpRulers");
            this.grpRulers.BackgroundImage = null;
            this.grpRulers.Controls.Add(this.grpRulerOptions);
            this.grpRulers.Controls.Add(this.chkRulers);
            this.grpRulers.Font = null;
            this.grpRulers.Name = "grpRulers";
            this.grpRulers.TabStop = false;
            // 
            // grpRulerOptions
            // 
            this.grpRulerOptions.AccessibleDescription = null;
            this.grpRulerOptions.AccessibleName = null;
            resources.ApplyResources(this.grpRulerOptions, "grpRulerOptions");
            this.grpRulerOptions.BackgroundImage = null;
            this.grpRulerOptions.Controls.Add(this.lblRulerLines);
            this.grpRulerOptions.Controls.Add(this.btnRulerLinesEdit);
            this.grpRulerOptions.Controls.Add(this.btnRulerFont);
            this.grpRulerOptions.Controls.Add(this.pbxRulerLines);
            this.grpRulerOptions.Controls.Add(this.txtRulerFont);
            this.grpRulerOptions.Controls.Add(this.lblRulerFont);
            this.grpRulerOptions.Controls.Add(this.btnRulerTextColor);
            this.grpRulerOptions.Controls.Add(this.pbxRulerTextColor);
            this.grpRulerOptions.Controls.Add(this.lblRulerTextColor);
            this.grpRulerOptions.Controls.Add(this.btnRulerBackColor);
            this.grpRulerOptions.Controls.Add(this.pbxRulerBackColor);
            this.grpRulerOptions.Controls.Add(this.lblRulerBackColor);
            this.grpRulerOptions.Font = null;
            this.grpRulerOptions.Name = "grpRulerOptions";
            this.grpRulerOptions.TabStop = false;
            // 
            // lblRulerLines
            // 
            this.lblRulerLines.AccessibleDescription = null;
            this.lblRulerLines.AccessibleName = null;
            resources.ApplyResources(this.lblRulerLines, "lblRulerLines");
            this.lblRulerLines.Font = null;
            this.lblRulerLines.Name = "lblRulerLines";
            // 
            // btnRulerLinesEdit
            // 
            this.btnRulerLinesEdit.AccessibleDescription = null;
            this.btnRulerLinesEdit.AccessibleName = null;
            resources.ApplyResources(this.btnRulerLinesEdit, "btnRulerLinesEdit");
            this.btnRulerLinesEdit.BackgroundImage = null;
            this.btnRulerLinesEdit.Font = null;
            this.btnRulerLinesEdit.Name = "btnRulerLinesEdit";
            this.btnRulerLinesEdit.UseVisualStyleBackColor = true;
            this.btnRulerLinesEdit.Click += new System.EventHandler(this.btnRulerLinesEdit_Click);
            // 
            // btnRulerFont
            // 
            this.btnRulerFont.AccessibleDescription = null;
            this.btnRulerFont.AccessibleName = null;
            resources.ApplyResources(this.btnRulerFont, "btnRulerFont");
            this.btnRulerFont.BackgroundImage = null;
            this.btnRulerFont.Font = null;
            this.btnRulerFont.Name = "btnRulerFont";
            this.btnRulerFont.UseVisualStyleBackColor = true;
            this.btnRulerFont.Click += new System.EventHandler(this.btnRulerFont_Click);
            // 
            // pbxRulerLines
            // 
            this.pbxRulerLines.AccessibleDescription = null;
            this.pbxRulerLines.AccessibleName = null;
            resources.ApplyResources(this.pbxRulerLines, "pbxRulerLines");
            this.pbxRulerLines.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pbxRulerLines.BackgroundImage = null;
            this.pbxRulerLines.Font = null;
            this.pbxRulerLines.ImageLocation = null;
            this.pbxRulerLines.Name = "pbxRulerLines";
            this.pbxRulerLines.TabStop = false;
            // 
            // txtRulerFont
            // 
            this.txtRulerFont.AccessibleDescription = null;
            this.txtRulerFont.AccessibleName = null;
            resources.ApplyResources(this.txtRulerFont, "txtRulerFont");
            this.txtRulerFont.BackgroundImage = null;
            this.txtRulerFont.Font = null;
            this.txtRulerFont.Name = "txtRulerFont";
            this.txtRulerFont.ReadOnly = true;
            // 
            // lblRulerFont
            // 
            this.lblRulerFont.AccessibleDescription = null;
            this.lblRulerFont.AccessibleName = null;
            resources.ApplyResources(this.lblRulerFont, "lblRulerFont");
            this.lblRulerFont.Font = null;
            this.lblRulerFont.Name = "lblRulerFont";
            // 
            // btnRulerTextColor
            // 
            this.btnRulerTextColor.AccessibleDescription = null;
            this.btnRulerTextColor.AccessibleName = null;
            resources.ApplyResources(this.btnRulerTextColor, "btnRulerTextColor");
            this.btnRulerTextColor.BackgroundImage = null;
            this.btnRulerTextColor.Font = null;
            this.btnRulerTextColor.Name = "btnRulerTextColor";
            this.btnRulerTextColor.UseVisualStyleBackColor = true;
            this.btnRulerTextColor.Click += new System.EventHandler(this.btnRulerTextColor_Click);
            // 
            // pbxRulerTextColor
            // 
            this.pbxRulerTextColor.AccessibleDescription = null;
            this.pbxRulerTextColor.AccessibleName = null;
            resources.ApplyResources(this.pbxRulerTextColor, "pbxRulerTextColor");
            this.pbxRulerTextColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pbxRulerTextColor.BackgroundImage = null;
            this.pbxRulerTextColor.Font = null;
            this.pbxRulerTextColor.ImageLocation = null;
            this.pbxRulerTextColor.Name = "pbxRulerTextColor";
            this.pbxRulerTextColor.TabStop = false;
            // 
            // lblRulerTextColor
            // 
            this.lblRulerTextColor.AccessibleDescription = null;
            this.lblRulerTextColor.AccessibleName = null;
            resources.ApplyResources(this.lblRulerTextColor, "lblRulerTextColor");
            this.lblRulerTextColor.Font = null;
            this.lblRulerTextColor.Name = "lblRulerTextColor";
            // 
            // btnRulerBackColor
            // 
            this.btnRulerBackColor.AccessibleDescription = null;
            this.btnRulerBackColor.AccessibleName = null;
            resources.ApplyResources(this.btnRulerBackColor, "btnRulerBackColor");
            this.btnRulerBackColor.BackgroundImage = null;
            this.btnRulerBackColor.Font = null;
            this.btnRulerBackColor.Name = "btnRulerBackColor";
            this.btnRulerBackColor.UseVisualStyleBackColor = true;
            this.btnRulerBackColor.Click += new System.EventHandler(this.btnRulerBackColor_Click);
            // 
            // pbxRulerBackColor
            // 
            this.pbxRulerBackColor.AccessibleDescription = null;
            this.pbxRulerBackColor.AccessibleName = null;
            resources.ApplyResources(this.pbxRulerBackColor, "pbxRulerBackColor");
            this.pbxRulerBackColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pbxRulerBackColor.BackgroundImage = null;
            this.pbxRulerBackColor.Font = null;
            this.pbxRulerBackColor.ImageLocation = null;
            this.pbxRulerBackColor.Name = "pbxRulerBackColor";
            this.pbxRulerBackColor.TabStop = false;
            // 
            // lblRulerBackColor
            // 
            this.lblRulerBackColor.AccessibleDescription = null;
            this.lblRulerBackColor.AccessibleName = null;
            resources.ApplyResources(this.lblRulerBackColor, "lblRulerBackColor");
            this.lblRulerBackColor.Font = null;
            this.lblRulerBackColor.Name = "lblRulerBackColor";
            // 
            // chkRulers
            // 
            this.chkRulers.AccessibleDescription = null;
            this.chkRulers.AccessibleName = null;
            resources.ApplyResources(this.chkRulers, "chkRulers");
            this.chkRulers.BackgroundImage = null;
            this.chkRulers.Font = null;
            this.chkRulers.Name = "chkRulers";
            this.chkRulers.UseVisualStyleBackColor = true;
            this.chkRulers.CheckedChanged += new System.EventHandler(this.chkRulers_CheckedChanged);
            // 
            // grpGeneral
            // 
            this.grpGeneral.AccessibleDescription = null;
            this.grpGeneral.AccessibleName = null;
            resources.ApplyResources(this.grpGeneral, "grpGeneral");
            this.grpGeneral.BackgroundImage = null;
            this.grpGeneral.Controls.Add(this.grpCrossOver);
            this.grpGeneral.Controls.Add(this.chkAutoZoom);
            this.grpGeneral.Controls.Add(this.chkShowAnchors);
            this.grpGeneral.Controls.Add(this.chkGridLines);
            this.grpGeneral.Font = null;
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.TabStop = false;
            // 
            // grpCrossOver
            // 
            this.grpCrossOver.AccessibleDescription = null;
            this.grpCrossOver.AccessibleName = null;
            resources.ApplyResources(this.grpCrossOver, "grpCrossOver");
            this.grpCrossOver.BackgroundImage = null;
            this.grpCrossOver.Controls.Add(this.rbCrossingDiveUnder);
            this.grpCrossOver.Controls.Add(this.rbCrossingHopOver);
            this.grpCrossOver.Controls.Add(this.rbCrossingNone);
            this.grpCrossOver.Font = null;
            this.grpCrossOver.Name = "grpCrossOver";
            this.grpCrossOver.TabStop = false;
            // 
            // rbCrossingDiveUnder
            // 
            this.rbCrossingDiveUnder.AccessibleDescription = null;
            this.rbCrossingDiveUnder.AccessibleName = null;
            resources.ApplyResources(this.rbCrossingDiveUnder, "rbCrossingDiveUnder");
            this.rbCrossingDiveUnder.BackgroundImage = null;
            this.rbCrossingDiveUnder.Font = null;
            this.rbCrossingDiveUnder.Name = "rbCrossingDiveUnder";
            this.rbCrossingDiveUnder.TabStop = true;
            this.rbCrossingDiveUnder.UseVisualStyleBackColor = true;
            this.rbCrossingDiveUnder.Click += new System.EventHandler(this.rbCrossingDiveUnder_Click);
            // 
            // rbCrossingHopOver
            // 
            this.rbCrossingHopOver.AccessibleDescription = null;
            this.rbCrossingHopOver.AccessibleName = null;
            resources.ApplyResources(this.rbCrossingHopOver, "rbCrossingHopOver");
            this.rbCrossingHopOver.BackgroundImage = null;
            this.rbCrossingHopOver.Font = null;
            this.rbCrossingHopOver.Name = "rbCrossingHopOver";
            this.rbCrossingHopOver.TabStop = true;
            this.rbCrossingHopOver.UseVisualStyleBackColor = true;
            this.rbCrossingHopOver.Click += new System.EventHandler(this.rbCrossingHopOver_Click);
            // 
            // rbCrossingNone
            // 
            this.rbCrossingNone.AccessibleDescription = null;
            this.rbCrossingNone.AccessibleName = null;
            resources.ApplyResources(this.rbCrossingNone, "rbCrossingNone");
            this.rbCrossingNone.BackgroundImage = null;
            this.rbCrossingNone.Font = null;
            this.rbCrossingNone.Name = "rbCrossingNone";
            this.rbCrossingNone.TabStop = true;
            this.rbCrossingNone.UseVisualStyleBackColor = true;
            this.rbCrossingNone.Click += new System.EventHandler(this.rbCrossingNone_Click);
            // 
            // chkAutoZoom
            // 
            this.chkAutoZoom.AccessibleDescription = null;
            this.chkAutoZoom.AccessibleName = null;
            resources.ApplyResources(this.chkAutoZoom, "chkAutoZoom");
            this.chkAutoZoom.BackgroundImage = null;
            this.chkAutoZoom.Font = null;
            this.chkAutoZoom.Name = "chkAutoZoom";
            this.chkAutoZoom.UseVisualStyleBackColor = true;
            this.chkAutoZoom.CheckedChanged += new System.EventHandler(this.chkAutoZoom_CheckedChanged);
            // 
            // chkShowAnchors
            // 
            this.chkShowAnchors.AccessibleDescription = null;
            this.chkShowAnchors.AccessibleName = null;
            resources.ApplyResources(this.chkShowAnchors, "chkShowAnchors");
            this.chkShowAnchors.BackgroundImage = null;
            this.chkShowAnchors.Font = null;
            this.chkShowAnchors.Name = "chkShowAnchors";
            this.chkShowAnchors.UseVisualStyleBackColor = true;
            this.chkShowAnchors.CheckedChanged += new System.EventHandler(this.chkShowAnchors_CheckedChanged);
            // 
            // chkGridLines
            // 
            this.chkGridLines.AccessibleDescription = null;
            this.chkGridLines.AccessibleName = null;
            resources.ApplyResources(this.chkGridLines, "chkGridLines");
            this.chkGridLines.BackgroundImage = null;
            this.chkGridLines.Font = null;
            this.chkGridLines.Name = "chkGridLines";
            this.chkGridLines.UseVisualStyleBackColor = true;
            this.chkGridLines.CheckedChanged += new System.EventHandler(this.chkGridLines_CheckedChanged);
            // 
            // DesignerColorsTab
            // 
            this.DesignerColorsTab.AccessibleDescription = null;
            this.DesignerColorsTab.AccessibleName = null;
            resources.ApplyResources(this.DesignerColorsTab, "DesignerColorsTab");
            this.DesignerColorsTab.BackgroundImage = null;
            this.DesignerColorsTab.Controls.Add(this.DesignerColorsGrid);
            this.DesignerColorsTab.Font = null;
            this.DesignerColorsTab.Name = "DesignerColorsTab";
            this.DesignerColorsTab.UseVisualStyleBackColor = true;
            // 
            // DesignerColorsGrid
            // 
            this.DesignerColorsGrid.AccessibleDescription = null;
            this.DesignerColorsGrid.AccessibleName = null;
            resources.ApplyResources(this.DesignerColorsGrid, "DesignerColorsGrid");
            this.DesignerColorsGrid.BackgroundImage = null;
            this.DesignerColorsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DesignerColorsGrid.Font = null;
            this.DesignerColorsGrid.Name = "DesignerColorsGrid";
            this.DesignerColorsGrid.RowTemplate.Height = 24;
            // 
            // BlockColorsTab
            // 
            this.BlockColorsTab.AccessibleDescription = null;
            this.BlockColorsTab.AccessibleName = null;
            resources.ApplyResources(this.BlockColorsTab, "BlockColorsTab");
            this.BlockColorsTab.BackgroundImage = null;
            this.BlockColorsTab.Controls.Add(this.BlockColorsGrid);
            this.BlockColorsTab.Controls.Add(this.splitter1);
            this.BlockColorsTab.Controls.Add(this.BlockColorsGrp);
            this.BlockColorsTab.Font = null;
            this.BlockColorsTab.Name = "BlockColorsTab";
            this.BlockColorsTab.UseVisualStyleBackColor = true;
            // 
            // BlockColorsGrid
            // 
            this.BlockColorsGrid.AccessibleDescription = null;
            this.BlockColorsGrid.AccessibleName = null;
            resources.ApplyResources(this.BlockColorsGrid, "BlockColorsGrid");
            this.BlockColorsGrid.BackgroundImage = null;
            this.BlockColorsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.BlockColorsGrid.Font = null;
            this.BlockColorsGrid.Name = "BlockColorsGrid";
            this.BlockColorsGrid.RowTemplate.Height = 24;
            // 
            // splitter1
            // 
            this.splitter1.AccessibleDescription = null;
            this.splitter1.AccessibleName = null;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.BackgroundImage = null;
            this.splitter1.Font = null;
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // BlockColorsGrp
            // 
            this.BlockColorsGrp.AccessibleDescription = null;
            this.BlockColorsGrp.AccessibleName = null;
            resources.ApplyResources(this.BlockColorsGrp, "BlockColorsGrp");
            this.BlockColorsGrp.BackgroundImage = null;
            this.BlockColorsGrp.Controls.Add(this.btnEditMessageThumbnailFont);
            this.BlockColorsGrp.Controls.Add(this.txtMessageThumbnailFont);
            this.BlockColorsGrp.Controls.Add(this.lblMessageThumbnailFont);
            this.BlockColorsGrp.Controls.Add(this.btnEditBlockInsideText);
            this.BlockColorsGrp.Controls.Add(this.btnEditOutsideBlockText);
            this.BlockColorsGrp.Controls.Add(this.txtBlockOutsideTextFont);
            this.BlockColorsGrp.Controls.Add(this.txtBlockInsideTextFont);
            this.BlockColorsGrp.Controls.Add(this.lblBlockOutsideText);
            this.BlockColorsGrp.Controls.Add(this.lblBlockInsideText);
            this.BlockColorsGrp.Controls.Add(this.btnEditBlockNumber);
            this.BlockColorsGrp.Controls.Add(this.txtBlockNumberFont);
            this.BlockColorsGrp.Controls.Add(this.lblBlockNumber);
            this.BlockColorsGrp.Controls.Add(this.btnEditBlockText);
            this.BlockColorsGrp.Controls.Add(this.txtBlockTextFont);
            this.BlockColorsGrp.Controls.Add(this.lblBlockText);
            this.BlockColorsGrp.Controls.Add(this.chkFillBlocks);
            this.BlockColorsGrp.Font = null;
            this.BlockColorsGrp.Name = "BlockColorsGrp";
            this.BlockColorsGrp.TabStop = false;
            // 
            // btnEditMessageThumbnailFont
            // 
            this.btnEditMessageThumbnailFont.AccessibleDescription = null;
            this.btnEditMessageThumbnailFont.AccessibleName = null;
            resources.ApplyResources(this.btnEditMessageThumbnailFont, "btnEditMessageThumbnailFont");
            this.btnEditMessageThumbnailFont.BackgroundImage = null;
            this.btnEditMessageThumbnailFont.Font = null;
            this.btnEditMessageThumbnailFont.Name = "btnEditMessageThumbnailFont";
            this.btnEditMessageThumbnailFont.UseVisualStyleBackColor = true;
            this.btnEditMessageThumbnailFont.Click += new System.EventHandler(this.btnEditMessageThumbnailFont_Click);
            // 
            // txtMessageThumbnailFont
            // 
            this.txtMessageThumbnailFont.AccessibleDescription = null;
            this.txtMessageThumbnailFont.AccessibleName = null;
            resources.ApplyResources(this.txtMessageThumbnailFont, "txtMessageThumbnailFont");
            this.txtMessageThumbnailFont.BackgroundImage = null;
            this.txtMessageThumbnailFont.Font = null;
            this.txtMessageThumbnailFont.Name = "txtMessageThumbnailFont";
            this.txtMessageThumbnailFont.ReadOnly = true;
            // 
            // lblMessageThumbnailFont
            // 
            this.lblMessageThumbnailFont.AccessibleDescription = null;
            this.lblMessageThumbnailFont.AccessibleName = null;
            resources.ApplyResources(this.lblMessageThumbnailFont, "lblMessageThumbnailFont");
            this.lblMessageThumbnailFont.Font = null;
            this.lblMessageThumbnailFont.Name = "lblMessageThumbnailFont";
            // 
            // btnEditBlockInsideText
            // 
            this.btnEditBlockInsideText.AccessibleDescription = null;
            this.btnEditBlockInsideText.AccessibleName = null;
            resources.ApplyResources(this.btnEditBlockInsideText, "btnEditBlockInsideText");
            this.btnEditBlockInsideText.BackgroundImage = null;
            this.btnEditBlockInsideText.Font = null;
            this.btnEditBlockInsideText.Name = "btnEditBlockInsideText";
            this.btnEditBlockInsideText.UseVisualStyleBackColor = true;
            this.btnEditBlockInsideText.Click += new System.EventHandler(this.btnEditBlockInsideText_Click);
            // 
            // btnEditOutsideBlockText
            // 
            this.btnEditOutsideBlockText.AccessibleDescription = null;
            this.btnEditOutsideBlockText.AccessibleName = null;
            resources.ApplyResources(this.btnEditOutsideBlockText, "btnEditOutsideBlockText");
            this.btnEditOutsideBlockText.BackgroundImage = null;
            this.btnEditOutsideBlockText.Font = null;
            this.btnEditOutsideBlockText.Name = "btnEditOutsideBlockText";
            this.btnEditOutsideBlockText.UseVisualStyleBackColor = true;
            this.btnEditOutsideBlockText.Click += new System.EventHandler(this.btnEditOutsideBlockText_Click);
            // 
            // txtBlockOutsideTextFont
            // 
            this.txtBlockOutsideTextFont.AccessibleDescription = null;
            this.txtBlockOutsideTextFont.AccessibleName = null;
            resources.ApplyResources(this.txtBlockOutsideTextFont, "txtBlockOutsideTextFont");
            this.txtBlockOutsideTextFont.BackgroundImage = null;
            this.txtBlockOutsideTextFont.Font = null;
            this.txtBlockOutsideTextFont.Name = "txtBlockOutsideTextFont";
            this.txtBlockOutsideTextFont.ReadOnly = true;
            // 
            // txtBlockInsideTextFont
            // 
            this.txtBlockInsideTextFont.AccessibleDescription = null;
            this.txtBlockInsideTextFont.AccessibleName = null;
            resources.ApplyResources(this.txtBlockInsideTextFont, "txtBlockInsideTextFont");
            this.txtBlockInsideTextFont.BackgroundImage = null;
            this.txtBlockInsideTextFont.Font = null;
            this.txtBlockInsideTextFont.Name = "txtBlockInsideTextFont";
            this.txtBlockInsideTextFont.ReadOnly = true;
            // 
            // lblBlockOutsideText
            // 
            this.lblBlockOutsideText.AccessibleDescription = null;
            this.lblBlockOutsideText.AccessibleName = null;
            resources.ApplyResources(this.lblBlockOutsideText, "lblBlockOutsideText");
            this.lblBlockOutsideText.Font = null;
            this.lblBlockOutsideText.Name = "lblBlockOutsideText";
            // 
            // lblBlockInsideText
            // 
            this.lblBlockInsideText.AccessibleDescription = null;
            this.lblBlockInsideText.AccessibleName = null;
            resources.ApplyResources(this.lblBlockInsideText, "lblBlockInsideText");
            this.lblBlockInsideText.Font = null;
            this.lblBlockInsideText.Name = "lblBlockInsideText";
            // 
            // btnEditBlockNumber
            // 
            this.btnEditBlockNumber.AccessibleDescription = null;
            this.btnEditBlockNumber.AccessibleName = null;
            resources.ApplyResources(this.btnEditBlockNumber, "btnEditBlockNumber");
            this.btnEditBlockNumber.BackgroundImage = null;
            this.btnEditBlockNumber.Font = null;
            this.btnEditBlockNumber.Name = "btnEditBlockNumber";
            this.btnEditBlockNumber.UseVisualStyleBackColor = true;
            this.btnEditBlockNumber.Click += new System.EventHandler(this.btnEditBlockNumber_Click);
            // 
            // txtBlockNumberFont
            // 
            this.txtBlockNumberFont.AccessibleDescription = null;
            this.txtBlockNumberFont.AccessibleName = null;
            resources.ApplyResources(this.txtBlockNumberFont, "txtBlockNumberFont");
            this.txtBlockNumberFont.BackgroundImage = null;
            this.txtBlockNumberFont.Font = null;
            this.txtBlockNumberFont.Name = "txtBlockNumberFont";
            this.txtBlockNumberFont.ReadOnly = true;
            // 
            // lblBlockNumber
            // 
            this.lblBlockNumber.AccessibleDescription = null;
            this.lblBlockNumber.AccessibleName = null;
            resources.ApplyResources(this.lblBlockNumber, "lblBlockNumber");
            this.lblBlockNumber.Font = null;
            this.lblBlockNumber.Name = "lblBlockNumber";
            // 
            // btnEditBlockText
            // 
            this.btnEditBlockText.AccessibleDescription = null;
            this.btnEditBlockText.AccessibleName = null;
            resources.ApplyResources(this.btnEditBlockText, "btnEditBlockText");
            this.btnEditBlockText.BackgroundImage = null;
            this.btnEditBlockText.Font = null;
            this.btnEditBlockText.Name = "btnEditBlockText";
            this.btnEditBlockText.UseVisualStyleBackColor = true;
            this.btnEditBlockText.Click += new System.EventHandler(this.btnEditBlockText_Click);
            // 
            // txtBlockTextFont
            // 
            this.txtBlockTextFont.AccessibleDescription = null;
            this.txtBlockTextFont.AccessibleName = null;
            resources.ApplyResources(this.txtBlockTextFont, "txtBlockTextFont");
            this.txtBlockTextFont.BackgroundImage = null;
            this.txtBlockTextFont.Font = null;
            this.txtBlockTextFont.Name = "txtBlockTextFont";
            this.txtBlockTextFont.ReadOnly = true;
            // 
            // lblBlockText
            // 
            this.lblBlockText.AccessibleDescription = null;
            this.lblBlockText.AccessibleName = null;
            resources.ApplyResources(this.lblBlockText, "lblBlockText");
            this.lblBlockText.Font = null;
            this.lblBlockText.Name = "lblBlockText";
            // 
            // chkFillBlocks
            // 
            this.chkFillBlocks.AccessibleDescription = null;
            this.chkFillBlocks.AccessibleName = null;
            resources.ApplyResources(this.chkFillBlocks, "chkFillBlocks");
            this.chkFillBlocks.BackgroundImage = null;
            this.chkFillBlocks.Font = null;
            this.chkFillBlocks.Name = "chkFillBlocks";
            this.chkFillBlocks.UseVisualStyleBackColor = true;
            this.chkFillBlocks.CheckedChanged += new System.EventHandler(this.chkFillBlocks_CheckedChanged);
            // 
            // DataItemEditorTab
            // 
            this.DataItemEditorTab.AccessibleDescription = null;
            this.DataItemEditorTab.AccessibleName = null;
            resources.ApplyResources(this.DataItemEditorTab, "DataItemEditorTab");
            this.DataItemEditorTab.BackgroundImage = null;
            this.DataItemEditorTab.Controls.Add(this.DIColorsGrid);
            this.DataItemEditorTab.Controls.Add(this.splitter2);
            this.DataItemEditorTab.Controls.Add(this.grpDIFonts);
            this.DataItemEditorTab.Font = null;
            this.DataItemEditorTab.Name = "DataItemEditorTab";
            this.DataItemEditorTab.UseVisualStyleBackColor = true;
            // 
            // DIColorsGrid
            // 
            this.DIColorsGrid.AccessibleDescription = null;
            this.DIColorsGrid.AccessibleName = null;
            resources.ApplyResources(this.DIColorsGrid, "DIColorsGrid");
            this.DIColorsGrid.BackgroundImage = null;
            this.DIColorsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DIColorsGrid.Font = null;
            this.DIColorsGrid.Name = "DIColorsGrid";
            this.DIColorsGrid.RowTemplate.Height = 24;
            // 
            // splitter2
            // 
            this.splitter2.AccessibleDescription = null;
            this.splitter2.AccessibleName = null;
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.BackgroundImage = null;
            this.splitter2.Font = null;
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // grpDIFonts
            // 
            this.grpDIFonts.AccessibleDescription = null;
            this.grpDIFonts.AccessibleName = null;
            resources.ApplyResources(this.grpDIFonts, "grpDIFonts");
            this.grpDIFonts.BackgroundImage = null;
            this.grpDIFonts.Controls.Add(this.btnDIGridHeaderFont);
            this.grpDIFonts.Controls.Add(this.txtDIGridHeaderFont);
            this.grpDIFonts.Controls.Add(this.lblDIGridHeaderFont);
            this.grpDIFonts.Controls.Add(this.btnDIGridFont);
            this.grpDIFonts.Controls.Add(this.txtDIGridFont);
            this.grpDIFonts.Controls.Add(this.lblDIGridFont);
            this.grpDIFonts.Controls.Add(this.btnDIHeaderFont);
            this.grpDIFonts.Controls.Add(this.txtDIHeaderFont);
            this.grpDIFonts.Controls.Add(this.lblDIHeaderFont);
            this.grpDIFonts.Font = null;
            this.grpDIFonts.Name = "grpDIFonts";
            this.grpDIFonts.TabStop = false;
            // 
            // btnDIGridHeaderFont
            // 
            this.btnDIGridHeaderFont.AccessibleDescription = null;
            this.btnDIGridHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.btnDIGridHeaderFont, "btnDIGridHeaderFont");
            this.btnDIGridHeaderFont.BackgroundImage = null;
            this.btnDIGridHeaderFont.Font = null;
            this.btnDIGridHeaderFont.Name = "btnDIGridHeaderFont";
            this.btnDIGridHeaderFont.UseVisualStyleBackColor = true;
            this.btnDIGridHeaderFont.Click += new System.EventHandler(this.btnDIGridHeaderFont_Click);
            // 
            // txtDIGridHeaderFont
            // 
            this.txtDIGridHeaderFont.AccessibleDescription = null;
            this.txtDIGridHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.txtDIGridHeaderFont, "txtDIGridHeaderFont");
            this.txtDIGridHeaderFont.BackgroundImage = null;
            this.txtDIGridHeaderFont.Font = null;
            this.txtDIGridHeaderFont.Name = "txtDIGridHeaderFont";
            this.txtDIGridHeaderFont.ReadOnly = true;
            // 
            // lblDIGridHeaderFont
            // 
            this.lblDIGridHeaderFont.AccessibleDescription = null;
            this.lblDIGridHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.lblDIGridHeaderFont, "lblDIGridHeaderFont");
            this.lblDIGridHeaderFont.Font = null;
            this.lblDIGridHeaderFont.Name = "lblDIGridHeaderFont";
            // 
            // btnDIGridFont
            // 
            this.btnDIGridFont.AccessibleDescription = null;
            this.btnDIGridFont.AccessibleName = null;
            resources.ApplyResources(this.btnDIGridFont, "btnDIGridFont");
            this.btnDIGridFont.BackgroundImage = null;
            this.btnDIGridFont.Font = null;
            this.btnDIGridFont.Name = "btnDIGridFont";
            this.btnDIGridFont.UseVisualStyleBackColor = true;
            this.btnDIGridFont.Click += new System.EventHandler(this.btnDIGridFont_Click);
            // 
            // txtDIGridFont
            // 
            this.txtDIGridFont.AccessibleDescription = null;
            this.txtDIGridFont.AccessibleName = null;
            resources.ApplyResources(this.txtDIGridFont, "txtDIGridFont");
            this.txtDIGridFont.BackgroundImage = null;
            this.txtDIGridFont.Font = null;
            this.txtDIGridFont.Name = "txtDIGridFont";
            this.txtDIGridFont.ReadOnly = true;
            // 
            // lblDIGridFont
            // 
            this.lblDIGridFont.AccessibleDescription = null;
            this.lblDIGridFont.AccessibleName = null;
            resources.ApplyResources(this.lblDIGridFont, "lblDIGridFont");
            this.lblDIGridFont.Font = null;
            this.lblDIGridFont.Name = "lblDIGridFont";
            // 
            // btnDIHeaderFont
            // 
            this.btnDIHeaderFont.AccessibleDescription = null;
            this.btnDIHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.btnDIHeaderFont, "btnDIHeaderFont");
            this.btnDIHeaderFont.BackgroundImage = null;
            this.btnDIHeaderFont.Font = null;
            this.btnDIHeaderFont.Name = "btnDIHeaderFont";
            this.btnDIHeaderFont.UseVisualStyleBackColor = true;
            this.btnDIHeaderFont.Click += new System.EventHandler(this.btnDIHeaderFont_Click);
            // 
            // txtDIHeaderFont
            // 
            this.txtDIHeaderFont.AccessibleDescription = null;
            this.txtDIHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.txtDIHeaderFont, "txtDIHeaderFont");
            this.txtDIHeaderFont.BackgroundImage = null;
            this.txtDIHeaderFont.Font = null;
            this.txtDIHeaderFont.Name = "txtDIHeaderFont";
            this.txtDIHeaderFont.ReadOnly = true;
            // 
            // lblDIHeaderFont
            // 
            this.lblDIHeaderFont.AccessibleDescription = null;
            this.lblDIHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.lblDIHeaderFont, "lblDIHeaderFont");
            this.lblDIHeaderFont.Font = null;
            this.lblDIHeaderFont.Name = "lblDIHeaderFont";
            // 
            // DebugTab
            // 
            this.DebugTab.AccessibleDescription = null;
            this.DebugTab.AccessibleName = null;
            resources.ApplyResources(this.DebugTab, "DebugTab");
            this.DebugTab.BackgroundImage = null;
            this.DebugTab.Controls.Add(this.DbgColorsGrid);
            this.DebugTab.Controls.Add(this.groupBox2);
            this.DebugTab.Font = null;
            this.DebugTab.Name = "DebugTab";
            this.DebugTab.UseVisualStyleBackColor = true;
            // 
            // DbgColorsGrid
            // 
            this.DbgColorsGrid.AccessibleDescription = null;
            this.DbgColorsGrid.AccessibleName = null;
            resources.ApplyResources(this.DbgColorsGrid, "DbgColorsGrid");
            this.DbgColorsGrid.BackgroundImage = null;
            this.DbgColorsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DbgColorsGrid.Font = null;
            this.DbgColorsGrid.Name = "DbgColorsGrid";
            this.DbgColorsGrid.RowTemplate.Height = 24;
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.btnDbgGridFont);
            this.groupBox2.Controls.Add(this.txtDbgGridFont);
            this.groupBox2.Controls.Add(this.lblDbgGrid);
            this.groupBox2.Controls.Add(this.btnDbgHeaderFont);
            this.groupBox2.Controls.Add(this.txtDbgHeaderFont);
            this.groupBox2.Controls.Add(this.lblDbgHdr);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnDbgGridFont
            // 
            this.btnDbgGridFont.AccessibleDescription = null;
            this.btnDbgGridFont.AccessibleName = null;
            resources.ApplyResources(this.btnDbgGridFont, "btnDbgGridFont");
            this.btnDbgGridFont.BackgroundImage = null;
            this.btnDbgGridFont.Font = null;
            this.btnDbgGridFont.Name = "btnDbgGridFont";
            this.btnDbgGridFont.UseVisualStyleBackColor = true;
            this.btnDbgGridFont.Click += new System.EventHandler(this.btnDbgGridFont_Click);
            // 
            // txtDbgGridFont
            // 
            this.txtDbgGridFont.AccessibleDescription = null;
            this.txtDbgGridFont.AccessibleName = null;
            resources.ApplyResources(this.txtDbgGridFont, "txtDbgGridFont");
            this.txtDbgGridFont.BackgroundImage = null;
            this.txtDbgGridFont.Font = null;
            this.txtDbgGridFont.Name = "txtDbgGridFont";
            this.txtDbgGridFont.ReadOnly = true;
            // 
            // lblDbgGrid
            // 
            this.lblDbgGrid.AccessibleDescription = null;
            this.lblDbgGrid.AccessibleName = null;
            resources.ApplyResources(this.lblDbgGrid, "lblDbgGrid");
            this.lblDbgGrid.Font = null;
            this.lblDbgGrid.Name = "lblDbgGrid";
            // 
            // btnDbgHeaderFont
            // 
            this.btnDbgHeaderFont.AccessibleDescription = null;
            this.btnDbgHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.btnDbgHeaderFont, "btnDbgHeaderFont");
            this.btnDbgHeaderFont.BackgroundImage = null;
            this.btnDbgHeaderFont.Font = null;
            this.btnDbgHeaderFont.Name = "btnDbgHeaderFont";
            this.btnDbgHeaderFont.UseVisualStyleBackColor = true;
            this.btnDbgHeaderFont.Click += new System.EventHandler(this.btnDbgHeaderFont_Click);
            // 
            // txtDbgHeaderFont
            // 
            this.txtDbgHeaderFont.AccessibleDescription = null;
            this.txtDbgHeaderFont.AccessibleName = null;
            resources.ApplyResources(this.txtDbgHeaderFont, "txtDbgHeaderFont");
            this.txtDbgHeaderFont.BackgroundImage = null;
            this.txtDbgHeaderFont.Font = null;
            this.txtDbgHeaderFont.Name = "txtDbgHeaderFont";
            this.txtDbgHeaderFont.ReadOnly = true;
            // 
            // lblDbgHdr
            // 
            this.lblDbgHdr.AccessibleDescription = null;
            this.lblDbgHdr.AccessibleName = null;
            resources.ApplyResources(this.lblDbgHdr, "lblDbgHdr");
            this.lblDbgHdr.Font = null;
            this.lblDbgHdr.Name = "lblDbgHdr";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DlgPreferences
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.MainTab);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgPreferences";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgPreferences_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgPreferences_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgPreferences_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgPreferences_HelpRequested);
            this.MainTab.ResumeLayout(false);
            this.GeneralTab.ResumeLayout(false);
            this.grpMessageGrp.ResumeLayout(false);
            this.grpMessageGrp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MessageColorsGrid)).EndInit();
            this.grpFlowChartExplorer.ResumeLayout(false);
            this.grpFlowChartExplorer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxFlowChartTreeBackColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxFlowChartTreeFontColor)).EndInit();
            this.grpToolbar.ResumeLayout(false);
            this.grpToolbar.PerformLayout();
            this.grpToolbarIcons.ResumeLayout(false);
            this.grpToolbarIcons.PerformLayout();
            this.DesignerTab.ResumeLayout(false);
            this.grpRulers.ResumeLayout(false);
            this.grpRulers.PerformLayout();
            this.grpRulerOptions.ResumeLayout(false);
            this.grpRulerOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxRulerLines)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxRulerTextColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxRulerBackColor)).EndInit();
            this.grpGeneral.ResumeLayout(false);
            this.grpGeneral.PerformLayout();
            this.grpCrossOver.ResumeLayout(false);
            this.grpCrossOver.PerformLayout();
            this.DesignerColorsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DesignerColorsGrid)).EndInit();
            this.BlockColorsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.BlockColorsGrid)).EndInit();
            this.BlockColorsGrp.ResumeLayout(false);
            this.BlockColorsGrp.PerformLayout();
            this.DataItemEditorTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DIColorsGrid)).EndInit();
            this.grpDIFonts.ResumeLayout(false);
            this.grpDIFonts.PerformLayout();
            this.DebugTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DbgColorsGrid)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Its SelectedIndex is saved on close as Prefs in the User section and restored in Load.
        /// </summary>
        private System.Windows.Forms.TabControl MainTab;
        private System.Windows.Forms.TabPage DesignerTab;
        private System.Windows.Forms.TabPage DesignerColorsTab;
        /// <summary>
        /// Disabled in Load when App.OnLine is set, which leaves no way to reach the save choices.
        /// </summary>
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Relabelled in Load when App.OnLine is set. Either way it closes the dialog with Abort.
        /// </summary>
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpGeneral;
        private System.Windows.Forms.CheckBox chkShowAnchors;
        private System.Windows.Forms.CheckBox chkGridLines;
        private System.Windows.Forms.GroupBox grpCrossOver;
        private System.Windows.Forms.RadioButton rbCrossingDiveUnder;
        private System.Windows.Forms.RadioButton rbCrossingHopOver;
        private System.Windows.Forms.RadioButton rbCrossingNone;
        private System.Windows.Forms.CheckBox chkAutoZoom;
        private System.Windows.Forms.TabPage BlockColorsTab;
        private System.Windows.Forms.GroupBox grpRulers;
        private System.Windows.Forms.GroupBox grpRulerOptions;
        /// <summary>
        /// Its state enables or disables the eight ruler label and button controls, and it is
        /// stored as RowColSelectors.
        /// </summary>
        private System.Windows.Forms.CheckBox chkRulers;
        private System.Windows.Forms.Button btnRulerBackColor;
        /// <summary>
        /// Its BackColor holds the ruler back colour, and Load replaces the designer's default with
        /// the stored colour.
        /// </summary>
        private System.Windows.Forms.PictureBox pbxRulerBackColor;
        private System.Windows.Forms.Label lblRulerBackColor;
        private System.Windows.Forms.Button btnRulerFont;
        private System.Windows.Forms.TextBox txtRulerFont;
        private System.Windows.Forms.Label lblRulerFont;
        private System.Windows.Forms.Button btnRulerTextColor;
        private System.Windows.Forms.PictureBox pbxRulerTextColor;
        private System.Windows.Forms.Label lblRulerTextColor;
        /// <summary>
        /// Holds ten designer colour rows from Nano.FlowChart.
        /// </summary>
        private System.Windows.Forms.DataGridView DesignerColorsGrid;
        /// <summary>
        /// Holds eleven rows: four from Nano.FlowChart and seven block fill colours from
        /// Nano.FlowChart.Blocks.
        /// </summary>
        private System.Windows.Forms.DataGridView BlockColorsGrid;
        private System.Windows.Forms.GroupBox BlockColorsGrp;
        private System.Windows.Forms.CheckBox chkFillBlocks;
        private System.Windows.Forms.Button btnEditBlockText;
        /// <summary>
        /// Its Font is saved under the key BlockTitleFont.
        /// </summary>
        private System.Windows.Forms.TextBox txtBlockTextFont;
        private System.Windows.Forms.Label lblBlockText;
        private System.Windows.Forms.Button btnEditBlockNumber;
        private System.Windows.Forms.TextBox txtBlockNumberFont;
        private System.Windows.Forms.Label lblBlockNumber;
        private System.Windows.Forms.TabPage DataItemEditorTab;
        private System.Windows.Forms.TabPage GeneralTab;
        private System.Windows.Forms.GroupBox grpToolbar;
        /// <summary>
        /// Stored in the User section as ToolBarLabels, "1" when checked and "0" otherwise.
        /// </summary>
        private System.Windows.Forms.CheckBox chkToolbarLabels;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.GroupBox grpToolbarIcons;
        /// <summary>
        /// When checked, ToolBarIcons is saved as "1". Any other state saves "2".
        /// </summary>
        private System.Windows.Forms.RadioButton rbToolbarIconsLarge;
        private System.Windows.Forms.RadioButton rbToolbarIconsSmall;
        private System.Windows.Forms.GroupBox grpFlowChartExplorer;
        private System.Windows.Forms.Label lblFlowChartTreeFontColor;
        private System.Windows.Forms.Label lblFlowChartTreeBackColor;
        private System.Windows.Forms.Button btnFlowChartTreeFont;
        /// <summary>
        /// Its Font is saved as TreeFont, and its colours preview the tree text and back colours.
        /// </summary>
        private System.Windows.Forms.TextBox txtFlowChartTreeFont;
        private System.Windows.Forms.Label lblFlowChartTreeFont;
        private System.Windows.Forms.Button btnFlowChartTreeFontColor;
        private System.Windows.Forms.PictureBox pbxFlowChartTreeFontColor;
        private System.Windows.Forms.Button btnFlowChartTreeBackColor;
        private System.Windows.Forms.PictureBox pbxFlowChartTreeBackColor;
        private System.Windows.Forms.Label lblRulerLines;
        private System.Windows.Forms.Button btnRulerLinesEdit;
        private System.Windows.Forms.PictureBox pbxRulerLines;
        private System.Windows.Forms.GroupBox grpDIFonts;
        /// <summary>
        /// Holds six colour rows from Nano.DataItemEditor.
        /// </summary>
        private System.Windows.Forms.DataGridView DIColorsGrid;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Button btnDIGridFont;
        private System.Windows.Forms.TextBox txtDIGridFont;
        private System.Windows.Forms.Label lblDIGridFont;
        private System.Windows.Forms.Button btnDIHeaderFont;
        private System.Windows.Forms.TextBox txtDIHeaderFont;
        private System.Windows.Forms.Label lblDIHeaderFont;
        private System.Windows.Forms.Button btnDIGridHeaderFont;
        private System.Windows.Forms.TextBox txtDIGridHeaderFont;
        private System.Windows.Forms.Label lblDIGridHeaderFont;
        private System.Windows.Forms.TextBox txtBlockOutsideTextFont;
        private System.Windows.Forms.TextBox txtBlockInsideTextFont;
        private System.Windows.Forms.Label lblBlockOutsideText;
        private System.Windows.Forms.Label lblBlockInsideText;
        private System.Windows.Forms.Button btnEditBlockInsideText;
        private System.Windows.Forms.Button btnEditOutsideBlockText;
        private System.Windows.Forms.GroupBox grpMessageGrp;
        /// <summary>
        /// Holds eight message editor colour rows from Nano.MessageEditor.
        /// </summary>
        private System.Windows.Forms.DataGridView MessageColorsGrid;
        /// <summary>
        /// Filled in Load with the installed font families. Its selected name is saved as Font
        /// under Nano.MessageEditor.
        /// </summary>
        private System.Windows.Forms.ComboBox cboMessageFont;
        private System.Windows.Forms.Label lblMessageFont;
        private System.Windows.Forms.TabPage DebugTab;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnDbgGridFont;
        private System.Windows.Forms.TextBox txtDbgGridFont;
        private System.Windows.Forms.Label lblDbgGrid;
        private System.Windows.Forms.Button btnDbgHeaderFont;
        private System.Windows.Forms.TextBox txtDbgHeaderFont;
        private System.Windows.Forms.Label lblDbgHdr;
        /// <summary>
        /// Holds nine rows: five from Nano.DebugWindow, three from the EzTrac block section and one
        /// from Nano.FlowChart.
        /// </summary>
        private System.Windows.Forms.DataGridView DbgColorsGrid;
        private System.Windows.Forms.Button btnEditMessageThumbnailFont;
        /// <summary>
        /// Its Font is saved under the key BlockMessageFont.
        /// </summary>
        private System.Windows.Forms.TextBox txtMessageThumbnailFont;
        private System.Windows.Forms.Label lblMessageThumbnailFont;

        #endregion

    }
}
