/*
 * Mirrors a simulated device's operator panel in a Windows Forms control: four text lines and
 * fifteen clickable key labels whose on/off state is written into the shared IOExchange key array.
 * UpdateUI is the polling entry point. Each call copies display text and data-entry state from
 * IOExchange.OperatorDisplay under a lock on the IOExchange object, redraws the changed lines and
 * steps the PnlDataEntry child through a request. When that panel reports a finished entry, the
 * value is formatted into its display line, acknowledged to the device and followed by a simulated
 * OK press. Keyboard keys reach only the entry panel, while mouse presses on key labels reach the
 * device flags and, during entry, the entry panel too.
 */
namespace TELRITRO.Brarara
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Text;
    using System.Globalization;
    using BusinessObjects;
    using AppUtilities;

    /// <summary>
    /// Shows the four device display lines and fifteen latching function keys, and runs numeric or
    /// weekday entry requested by the simulated device.
    /// </summary>
    internal class SimulatorUI_OperatorDisplay : SimulatorUI_ModuleBaseClass
    {
        /// <summary>
        /// Host form handed to PnlDataEntry.RequestDataEntry each time a new entry request is
        /// opened.
        /// </summary>
        private FrmMain _Host;
        private System.Windows.Forms.Form _Parent;
        private BusinessObjects.Project _Project;
        private BusinessObjects.DeviceConfig.ModuleConfig _ModuleConfig;
        private BusinessObjects.NanoSimulator _NanoSimulator;
        /// <summary>
        /// Shared exchange object; it is also the lock target for the OperatorDisplay reads and
        /// acknowledgements in UpdateUI.
        /// </summary>
        private BusinessObjects.NanoSimulator.IOExchangeData _IOExchange;
        private System.Windows.Forms.ToolTip _ToolTip;
        /// <summary>
        /// Local copy of the device display grid, filled by UpdateUIDisplayData and read by line
        /// and column in UpdateUI.
        /// </summary>
        private BusinessObjects.NanoSimulator.OperatorPanel _UIDisplay;
        private System.Windows.Forms.Label[] _DisplayLines;
        private System.Windows.Forms.Label[] _FKeys;
        /// <summary>
        /// A key label's BackColor is the only record of whether that key is on. The handlers
        /// compare against Color_FKeyOn to decide which way to toggle, so the two colors must stay
        /// distinct.
        /// </summary>
        private System.Drawing.Color Color_FKeyOn = Color.LightGreen;
        private System.Drawing.Color Color_FKeyOff = Color.YellowGreen;
        /// <summary>
        /// Set after a completed entry when that entry ended with keyboard Enter. The next UpdateUI
        /// sends the matching OK release and clears it.
        /// </summary>
        private bool _TurnOffFKeyOKPending;

        private System.Windows.Forms.Panel pnlOperatorPanel;
        private System.Windows.Forms.Label lblKeyOK;
        private System.Windows.Forms.Panel pnlDisplay;
        private System.Windows.Forms.Label lblDisplayLine1;
        private System.Windows.Forms.Label lblDisplayLine0;
        private System.Windows.Forms.Label lblDisplayLine3;
        private System.Windows.Forms.Label lblDisplayLine2;
        private System.Windows.Forms.Label lblKeyLeft;
        private System.Windows.Forms.Label lblKey5;
        private System.Windows.Forms.Label lblKeyRight;
        private System.Windows.Forms.Label lblKey6;
        private System.Windows.Forms.Label lblKeyDown;
        private System.Windows.Forms.Label lblKey7;
        private System.Windows.Forms.Label lblKeyUp;
        private System.Windows.Forms.Label lblKey8;
        private System.Windows.Forms.Label lblKey4;
        private System.Windows.Forms.Label lblKey9;
        private System.Windows.Forms.Label lblKey3;
        private System.Windows.Forms.Label lblKey0;
        private System.Windows.Forms.Label lblKey2;
        private System.Windows.Forms.Label lblKey1;
        private PnlDataEntry pnlDataEntry;
        private System.ComponentModel.IContainer components = null;

        public SimulatorUI_OperatorDisplay(FrmMain host, System.Windows.Forms.Form parent, BusinessObjects.Project project, System.Windows.Forms.ToolTip toolTip)
        {
            // Must run first, because the label fields read below are null until it creates them.
            InitializeComponent();

            _Host = host;
            _Parent = parent;
            _Project = project;
            _ModuleConfig = _Project.Configuration.ModuleConfigList[ModuleTypes.Display];
            _ToolTip = toolTip;

            _NanoSimulator = _Project.Simulator;
            _IOExchange = _NanoSimulator.IOExchange;

            // The loops in UpdateUI assume 4 display lines of 20 columns each.
            _UIDisplay = new BusinessObjects.NanoSimulator.OperatorPanel(32, 4, 20);

            // One counter fills both arrays, so each label's position in the assignments below is
            // its index.
            int i = 0;

            _DisplayLines = new System.Windows.Forms.Label[4];
            _DisplayLines[i++] = lblDisplayLine0;
            _DisplayLines[i++] = lblDisplayLine1;
            _DisplayLines[i++] = lblDisplayLine2;
            _DisplayLines[i++] = lblDisplayLine3;

            i = 0;

            // Fifteen entries. Indices 0 to 9 are the digit keys, then Up, Down, Left, Right and
            // OK at 10 to 14, the same numbers the designer writes into the string Tags.
            _FKeys = new System.Windows.Forms.Label[15];
            _FKeys[i++] = lblKey0;
            _FKeys[i++] = lblKey1;
            _FKeys[i++] = lblKey2;
            _FKeys[i++] = lblKey3;
            _FKeys[i++] = lblKey4;
            _FKeys[i++] = lblKey5;
            _FKeys[i++] = lblKey6;
            _FKeys[i++] = lblKey7;
            _FKeys[i++] = lblKey8;
            _FKeys[i++] = lblKey9;
            _FKeys[i++] = lblKeyUp;
            _FKeys[i++] = lblKeyDown;
            _FKeys[i++] = lblKeyLeft;
            _FKeys[i++] = lblKeyRight;
            _FKeys[i++] = lblKeyOK;

            // Each Tag is replaced with the boxed int index, because the handlers unbox it with
            // (int). The designer's string Tags would fail that cast. The order of _FKeys must
            // match PnlDataEntry.DisplayKey, since the index is cast to that enum and KBEnter is
            // used as an index into _FKeys.
            for (i = 0; i < _FKeys.Length; i++)
            {
                _FKeys[i].Tag = i;
                _FKeys[i].MouseDown += new System.Windows.Forms.MouseEventHandler(lblFKey_MouseDown);
                _FKeys[i].MouseUp += new System.Windows.Forms.MouseEventHandler(lblFKey_MouseUp);
                _FKeys[i].BackColor = Color_FKeyOff;
            }

            // The arrow glyphs are set in code after InitializeComponent, so they replace any text
            // the resources gave these four labels.
            lblKeyUp.Text = "▲";
            lblKeyDown.Text = "▼";
            lblKeyLeft.Text = "◄";
            lblKeyRight.Text = "►";

        }

        /// <summary>
        /// This reflects the local entry panel, not the device's own data-entry flag.
        /// </summary>
        public override bool DataEntryActive => pnlDataEntry.Active;

        /// <summary>
        /// Sets label text and calls the entry panel directly, so it belongs on the UI thread as
        /// Windows Forms requires. State carries from one call to the next through pnlDataEntry and
        /// _TurnOffFKeyOKPending.
        /// </summary>
        public override void UpdateUI()
        {
            // Bit n set means display line n changed; only the low four bits are read.
            byte LinesChanged;
            bool DataEntryRequested;
            bool PriorDataEntryCanceled;

            // These defaults are used only when no entry is requested; otherwise they are
            // overwritten inside the lock.
            DISubTypes DataEntryType = DISubTypes.Integer;
            int DataEntryLine = 0, DataEntryColumn = 0;

            // Device state is copied under the lock so that the label updates below run without
            // holding it. A cancel is acknowledged in the same lock in which it was read.
            lock (_IOExchange)
            {
                LinesChanged = _IOExchange.OperatorDisplay.UpdateUIDisplayData(_UIDisplay);
                PriorDataEntryCanceled = _IOExchange.OperatorDisplay.PriorDataEntryCanceled;

                if (PriorDataEntryCanceled)
                {
                    _IOExchange.OperatorDisplay.AcknowledgeDataEntryCancel();
                }

                DataEntryRequested = _IOExchange.OperatorDisplay.DataEntryActive;

                if (DataEntryRequested)
                {
                    DataEntryType = _IOExchange.OperatorDisplay.DataEntryType;
                    DataEntryLine = _IOExchange.OperatorDisplay.DataEntryLine;
                    DataEntryColumn = _IOExchange.OperatorDisplay.DataEntryColumn;
                }
            }

            // One 20-character buffer is reused for every display line. Each redrawn line
            // overwrites all 20 columns, so nothing carries over from the previous line.
            StringBuilder lineBuf = new StringBuilder(new String(' ', 20));

            for (int Line = 0; Line < _DisplayLines.Length; Line++)
            {
                if ((LinesChanged & 0x01) != 0)
                {
                    for (int Column = 0; Column < 20; Column++)
                    {
                        // A zero character in the device display buffer is shown as a blank.
                        if (_UIDisplay.Display[Line, Column] != 0)
                            lineBuf[Column] = _UIDisplay.Display[Line, Column];
                        else
                            lineBuf[Column] = ' ';
                    }

                    _DisplayLines[Line].Text = lineBuf.ToString();
                }

                LinesChanged >>= 1;
            }


            // The cancel reaches the entry panel only after the lines are redrawn, and after the
            // device side was acknowledged inside the lock.
            if (PriorDataEntryCanceled)
            {
                pnlDataEntry.CancelCurrentRequest();
            }

            // When entry ended with keyboard Enter, no mouse release on the OK label follows. This
            // pass sends that release, one UpdateUI call after the press, so the device sees OK go
            // down and then up.
            if (_TurnOffFKeyOKPending)
            {
                // Passes the OK label itself, so the handler reads index 14 from its Tag. A
                // left-button release flips the key's color and flag just as a real mouse release
                // would.
                lblFKey_MouseUp(_FKeys[(int)PnlDataEntry.DisplayKey.KBEnter], new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                _TurnOffFKeyOKPending = false;
            }
            else if (DataEntryRequested)
            {
                if (!pnlDataEntry.Active)
                {
                    // Only the first pass of a request opens the entry panel. Later passes wait
                    // until it reports RequestComplete.
                    pnlDataEntry.RequestDataEntry(_Host, DataEntryType);
                }
                else if (pnlDataEntry.RequestComplete)
                {
                    // The buffer is reloaded with the entry line's current text, so only the
                    // value's columns change and the rest of the line is kept.
                    lineBuf.Length = 0;
                    lineBuf.Append(_DisplayLines[DataEntryLine].Text);

                    // The value is used three ways: formatted into the line, passed back to the
                    // device, and, for weekdays, used as a day-name index.
                    int value = pnlDataEntry.GetDataEntryValue();
                    // For weekdays this string is replaced in the switch below, so this conversion
                    // only matters for the other subtypes.
                    string displayValue = DataItem.ConvertInt32ToDataItemValueString(
                        DITypes.DICONSTANT,
                        DataEntryType,
                        value,
                        false,
                        true);
                    int lenDisplayValueToCopy;

                    // Weekday values are left-aligned in 4 columns, and value must be a valid
                    // index into AbbreviatedDayNames. Other values are right-aligned in 8 columns;
                    // for example, 42 becomes six spaces followed by "42". DataEntryColumn plus
                    // the copied width must not exceed 20, or the copy below indexes past the
                    // line.
                    switch(DataEntryType)
                    {
                        case DISubTypes.DayOfWeek:
                            displayValue = String.Format(
                                "{0,-4}",
                                DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[value]);
                            lenDisplayValueToCopy = 4;
                            break;

                        default:
                            displayValue = String.Format("{0,8}", displayValue);
                            lenDisplayValueToCopy = 8;
                            break;
                    }

                    // Copies exactly the padded width, so a longer formatted value is cut to its
                    // first 4 or 8 characters. For example, DataEntryColumn 12 with an 8-wide
                    // value writes columns 12 through 19.
                    for (int i = 0; i < lenDisplayValueToCopy; ++i)
                    {
                        lineBuf[i + DataEntryColumn] = displayValue[i];
                    }

                    _DisplayLines[DataEntryLine].Text = lineBuf.ToString();

                    // The device is updated after the local label, under a new lock, so the
                    // acknowledgement, field text and OK press reach it within one locked section.
                    lock (_IOExchange)
                    {
                        _IOExchange.OperatorDisplay.AcknowledgeDataEntryRequest(value);

                        _IOExchange.OperatorDisplay.AddFieldText(displayValue, (DataEntryLine * 20) + DataEntryColumn);

                        // Pressing OK is simulated so the device receives the confirmation along
                        // with the value.
                        lblFKey_MouseDown(_FKeys[(int)PnlDataEntry.DisplayKey.KBEnter], new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                        // Records whether a release must be sent on the next pass. When this is
                        // false, UpdateUI sends no OK release for this entry.
                        _TurnOffFKeyOKPending = pnlDataEntry.EndedWithKeyboardEnter;
                    }
                }
            }

            // Runs on every pass, whether or not entry is active, so the entry panel can refresh
            // itself.
            pnlDataEntry.UpdateUI();
        }

        /// <summary>
        /// Only the top-row digit keys D0 to D9 are mapped; numeric keypad digits fall to default
        /// and do nothing. Keyboard input goes only to the entry panel, so it never changes key
        /// label colors or IOExchange.FKeys.
        /// </summary>
        public void KeyboardKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Keyboard input is used only while the entry panel is active; otherwise every key is
            // ignored. Backspace acts like Left. The listed special keys are swallowed on purpose.
            if (pnlDataEntry.Active)
            {
                switch (e.KeyCode)
                {
                    case Keys.D0:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key0);
                        break;
                    case Keys.D1:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key1);
                        break;
                    case Keys.D2:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key2);
                        break;
                    case Keys.D3:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key3);
                        break;
                    case Keys.D4:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key4);
                        break;
                    case Keys.D5:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key5);
                        break;
                    case Keys.D6:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key6);
                        break;
                    case Keys.D7:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key7);
                        break;
                    case Keys.D8:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key8);
                        break;
                    case Keys.D9:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.Key9);
                        break;
                    case Keys.Up:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.KeyUp);
                        break;
                    case Keys.Down:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.KeyDn);
                        break;
                    case Keys.Back:
                    case Keys.Left:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.KeyLf);
                        break;
                    case Keys.Right:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.KeyRt);
                        break;
                    // Keyboard Enter is passed as KBEnter, the same value a click on the OK label
                    // sends to the entry panel during entry.
                    case Keys.Enter:
                        pnlDataEntry.DisplayKeyDown(PnlDataEntry.DisplayKey.KBEnter);
                        break;
                    case Keys.Select:
                    case Keys.Print:
                    case Keys.Execute:
                    case Keys.Snapshot:
                    case Keys.Insert:
                    case Keys.Delete:
                    case Keys.Help:
                        break;

                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Keys latch: a press on a lit key turns it off and clears the device flag. While data
        /// entry is active, the key also goes to the entry panel, and OK is passed on without being
        /// lit.
        /// </summary>
        private void lblFKey_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Tag holds the boxed int index set in the constructor; the unboxing cast fails for
            // any label not set up there.
            System.Windows.Forms.Label srcLabel = (System.Windows.Forms.Label)sender;
            int FKeyNdx = (int)srcLabel.Tag;

            // Example: a left click on an unlit digit 3 outside entry. The press lights it and
            // sets FKeys[3] true, and the release finds it lit and clears both, so the device sees
            // a momentary press.
            if (srcLabel.BackColor == Color_FKeyOn)
            {
                srcLabel.BackColor = Color_FKeyOff;
                _IOExchange.FKeys[FKeyNdx] = false;
            }
            else
            {
                if (pnlDataEntry.Active)
                {
                    pnlDataEntry.DisplayKeyDown((PnlDataEntry.DisplayKey)FKeyNdx);

                    // OK stays unlit on its press during entry, so KBEnter reaches the entry panel
                    // without this handler setting the device flag.
                    if (!(FKeyNdx == (int) PnlDataEntry.DisplayKey.KBEnter))
                    {
                        srcLabel.BackColor = Color_FKeyOn;
                        _IOExchange.FKeys[FKeyNdx] = true;
                    }
                }
                else
                {
                    srcLabel.BackColor = Color_FKeyOn;
                    _IOExchange.FKeys[FKeyNdx] = true;
                }
            }
        }


        /// <summary>
        /// Only a left-button release toggles the key. A press made with another button leaves the
        /// key latched until it is pressed again.
        /// </summary>
        private void lblFKey_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.Label srcLabel = (System.Windows.Forms.Label)sender;
            int FKeyNdx = (int)srcLabel.Tag;

            // Each left release flips the key against its current color, so after a press that
            // changed the color, this restores it. A press on OK during entry changes no color, so
            // its release lights OK.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (srcLabel.BackColor == Color_FKeyOn)
                {
                    srcLabel.BackColor = Color_FKeyOff;
                    _IOExchange.FKeys[FKeyNdx] = false;
                }
                else
                {
                    srcLabel.BackColor = Color_FKeyOn;
                    _IOExchange.FKeys[FKeyNdx] = true;
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container only on an explicit Dispose; the base class
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Sizes, positions and texts come from the resource file through
        /// ApplyResources, and layout is suspended until every control is added. The string Tags
        /// set here are replaced with int indices by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulatorUI_OperatorDisplay));
            this.pnlOperatorPanel = new System.Windows.Forms.Panel();
            this.lblKeyOK = new System.Windows.Forms.Label();
            this.pnlDisplay = new System.Windows.Forms.Panel();
            this.lblDisplayLine1 = new System.Windows.Forms.Label();
            this.lblDisplayLine0 = new System.Windows.Forms.Label();
            this.lblDisplayLine3 = new System.Windows.Forms.Label();
            this.lblDisplayLine2 = new System.Windows.Forms.Label();
            this.lblKeyLeft = new System.Windows.Forms.Label();
            this.lblKey5 = new System.Windows.Forms.Label();
            this.lblKeyRight = new System.Windows.Forms.Label();
            this.lblKey6 = new System.Windows.Forms.Label();
            this.lblKeyDown = new System.Windows.Forms.Label();
            this.lblKey7 = new System.Windows.Forms.Label();
            this.lblKeyUp = new System.Windows.Forms.Label();
            this.lblKey8 = new System.Windows.Forms.Label();
            this.lblKey4 = new System.Windows.Forms.Label();
            this.lblKey9 = new System.Windows.Forms.Label();
            this.lblKey3 = new System.Windows.Forms.Label();
            this.lblKey0 = new System.Windows.Forms.Label();
            this.lblKey2 = new System.Windows.Forms.Label();
            this.lblKey1 = new System.Windows.Forms.Label();
            this.pnlDataEntry = new PnlDataEntry();
            this.pnlOperatorPanel.SuspendLayout();
            this.pnlDisplay.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlOperatorPanel
            //
            this.pnlOperatorPanel.BackColor = System.Drawing.Color.LightGoldenrodYellow;
            this.pnlOperatorPanel.Controls.Add(this.lblKeyOK);
            this.pnlOperatorPanel.Controls.Add(this.pnlDisplay);
            this.pnlOperatorPanel.Controls.Add(this.lblKeyLeft);
            this.pnlOperatorPanel.Controls.Add(this.lblKey5);
            this.pnlOperatorPanel.Controls.Add(this.lblKeyRight);
            this.pnlOperatorPanel.Controls.Add(this.lblKey6);
            this.pnlOperatorPanel.Controls.Add(this.lblKeyDown);
            this.pnlOperatorPanel.Controls.Add(this.lblKey7);
            this.pnlOperatorPanel.Controls.Add(this.lblKeyUp);
            this.pnlOperatorPanel.Controls.Add(this.lblKey8);
            this.pnlOperatorPanel.Controls.Add(this.lblKey4);
            this.pnlOperatorPanel.Controls.Add(this.lblKey9);
            this.pnlOperatorPanel.Controls.Add(this.lblKey3);
            this.pnlOperatorPanel.Controls.Add(this.lblKey0);
            this.pnlOperatorPanel.Controls.Add(this.lblKey2);
            this.pnlOperatorPanel.Controls.Add(this.lblKey1);
            resources.ApplyResources(this.pnlOperatorPanel, "pnlOperatorPanel");
            this.pnlOperatorPanel.Name = "pnlOperatorPanel";
            //
            // lblKeyOK
            //
            this.lblKeyOK.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblKeyOK, "lblKeyOK");
            this.lblKeyOK.Name = "lblKeyOK";
            //
            // pnlDisplay
            //
            this.pnlDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDisplay.Controls.Add(this.lblDisplayLine1);
            this.pnlDisplay.Controls.Add(this.lblDisplayLine0);
            this.pnlDisplay.Controls.Add(this.lblDisplayLine3);
            this.pnlDisplay.Controls.Add(this.lblDisplayLine2);
            resources.ApplyResources(this.pnlDisplay, "pnlDisplay");
            this.pnlDisplay.Name = "pnlDisplay";
            //
            // lblDisplayLine1
            //
            resources.ApplyResources(this.lblDisplayLine1, "lblDisplayLine1");
            this.lblDisplayLine1.Name = "lblDisplayLine1";
            //
            // lblDisplayLine0
            //
            resources.ApplyResources(this.lblDisplayLine0, "lblDisplayLine0");
            this.lblDisplayLine0.Name = "lblDisplayLine0";
            //
            // lblDisplayLine3
            //
            resources.ApplyResources(this.lblDisplayLine3, "lblDisplayLine3");
            this.lblDisplayLine3.Name = "lblDisplayLine3";
            //
            // lblDisplayLine2
            //
            resources.ApplyResources(this.lblDisplayLine2, "lblDisplayLine2");
            this.lblDisplayLine2.Name = "lblDisplayLine2";
            //
            // lblKeyLeft
            //
            this.lblKeyLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblKeyLeft, "lblKeyLeft");
            this.lblKeyLeft.Name = "lblKeyLeft";
            this.lblKeyLeft.Tag = "12";
            //
            // lblKey5
            //
            resources.ApplyResources(this.lblKey5, "lblKey5");
            this.lblKey5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey5.Name = "lblKey5";
            this.lblKey5.Tag = "5";
            //
            // lblKeyRight
            //
            this.lblKeyRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblKeyRight, "lblKeyRight");
            this.lblKeyRight.Name = "lblKeyRight";
            this.lblKeyRight.Tag = "13";
            //
            // lblKey6
            //
            resources.ApplyResources(this.lblKey6, "lblKey6");
            this.lblKey6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey6.Name = "lblKey6";
            this.lblKey6.Tag = "6";
            //
            // lblKeyDown
            //
            this.lblKeyDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblKeyDown, "lblKeyDown");
            this.lblKeyDown.Name = "lblKeyDown";
            this.lblKeyDown.Tag = "11";
            //
            // lblKey7
            //
            resources.ApplyResources(this.lblKey7, "lblKey7");
            this.lblKey7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey7.Name = "lblKey7";
            this.lblKey7.Tag = "7";
            //
            // lblKeyUp
            //
            this.lblKeyUp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblKeyUp, "lblKeyUp");
            this.lblKeyUp.Name = "lblKeyUp";
            this.lblKeyUp.Tag = "10";
            //
            // lblKey8
            //
            resources.ApplyResources(this.lblKey8, "lblKey8");
            this.lblKey8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey8.Name = "lblKey8";
            this.lblKey8.Tag = "8";
            //
            // lblKey4
            //
            resources.ApplyResources(this.lblKey4, "lblKey4");
            this.lblKey4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey4.Name = "lblKey4";
            this.lblKey4.Tag = "4";
            //
            // lblKey9
            //
            resources.ApplyResources(this.lblKey9, "lblKey9");
            this.lblKey9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey9.Name = "lblKey9";
            this.lblKey9.Tag = "9";
            //
            // lblKey3
            //
            resources.ApplyResources(this.lblKey3, "lblKey3");
            this.lblKey3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey3.Name = "lblKey3";
            this.lblKey3.Tag = "3";
            //
            // lblKey0
            //
            resources.ApplyResources(this.lblKey0, "lblKey0");
            this.lblKey0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey0.Name = "lblKey0";
            this.lblKey0.Tag = "0";
            //
            // lblKey2
            //
            resources.ApplyResources(this.lblKey2, "lblKey2");
            this.lblKey2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey2.Name = "lblKey2";
            this.lblKey2.Tag = "2";
            //
            // lblKey1
            //
            resources.ApplyResources(this.lblKey1, "lblKey1");
            this.lblKey1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKey1.Name = "lblKey1";
            this.lblKey1.Tag = "1";
            //
            // pnlDataEntry
            //
            resources.ApplyResources(this.pnlDataEntry, "pnlDataEntry");
            this.pnlDataEntry.Name = "pnlDataEntry";
            //
            // SimulatorUI_OperatorDisplay
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlDataEntry);
            this.Controls.Add(this.pnlOperatorPanel);
            this.Name = "SimulatorUI_OperatorDisplay";
            this.pnlOperatorPanel.ResumeLayout(false);
            this.pnlOperatorPanel.PerformLayout();
            this.pnlDisplay.ResumeLayout(false);
            this.pnlDisplay.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
