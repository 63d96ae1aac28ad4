/*
 * The startup dialog lets the user choose how the application starts and keeps that choice for the
 * caller to read after it closes. Setup must run before the dialog is shown. It copies the
 * recently used list into a context menu on the split button. It also reads the last directory and
 * project from preferences to set the button's second line and ProjectToOpen. The button handlers
 * set _Action to a StartupActions value and close, and btnOpenLast_Paint draws the split button's
 * two text lines, gray when there is no last project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppUtilities;

namespace TELRITRO.Brarara
{
    internal sealed partial class DlgStartup : Form
    {
        #region Declarations

        /// <summary>
        /// Setup resets this to None, so closing the dialog by any other route, such as the title
        /// bar close box, reports None.
        /// </summary>
        private StartupActions _Action;
        private FrmMain _MainForm;
        /// <summary>
        /// A single space marks "no last project"; btnOpenLast_Click and btnOpenLast_Paint test for
        /// that exact value, so a change here must be matched there.
        /// </summary>
        private string _LastProjectLine2;
        private string _ProjectToOpen;

        public string ProjectToOpen
        {
            get { return _ProjectToOpen; }
        }

        #endregion

        #region Constructors

        public DlgStartup()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Setup(FrmMain MainForm, List<ToolStripMenuItem> mruList)
        {
            _MainForm = MainForm;

            ContextMenuStrip cms = new ContextMenuStrip();
            // An empty list gives a disabled menu rather than an empty one.
            cms.Enabled = mruList.Count > 0;

            foreach (ToolStripMenuItem tsmi in mruList)
            {
                // Only the text is copied; mnuOpenMRUItem_Click later uses that text as the path
                // to open.
                ToolStripMenuItem x = new ToolStripMenuItem(tsmi.Text);
                x.Click += new EventHandler(mnuOpenMRUItem_Click);
                cms.Items.Add(x);
            }
            btnOpenLast.ContextMenuStrip = cms;

            //Update Last Project loaded
            App.Preferences[pt.MRUUser].Prefix = "User";
            string dir = App.Preferences[pt.MRUUser].Item("LastDirectory");
            string proj = App.Preferences[pt.MRUUser].Item("LastProject");
            // The directory and name are joined with no separator added, so the stored directory
            // must already end with one; a missing file turns proj into "None" and is then treated
            // as no last project.
            if (!System.IO.File.Exists(dir + proj + "." + App.ProjectFileExtention)) proj = "None";

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (proj == "None")
            {
                _LastProjectLine2 = " ";
                _ProjectToOpen = string.Empty;
            }
            else
            {
                sb.Append(Nano_Resources.DlgStartup_LastProjectDelimiterOpen);
                sb.Append(proj);
                sb.Append(Nano_Resources.DlgStartup_LastProjectDelimiterClose);
                _LastProjectLine2 = sb.ToString();
                _ProjectToOpen = dir + proj + "." + App.ProjectFileExtention;
            }

            _Action = StartupActions.None;
        }

        #endregion

        #region Events

        private void DlgStartup_Load(object sender, EventArgs e)
        {
            //Set Form Title
            this.Text = "Brarara Startup";
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            _Action = StartupActions.ConnectToNano;
            this.Close();
        }

        private void btnCreateNew_Click(object sender, EventArgs e)
        {
            _Action = StartupActions.CreateProject;
            this.Close();
        }

        private void btnOpenLast_Click(object sender, EventArgs e)
        {
            // With no last project, the click is ignored and the dialog stays open.
            if (_LastProjectLine2 == " ") return;
            
            _Action = StartupActions.OpenLastProject;
            this.Close();
        }

        private void btnOpenExisting_Click(object sender, EventArgs e)
        {
            _Action = StartupActions.OpenExistingProject;
            this.Close();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            _Action = StartupActions.ExitApplication;
            this.Close();
        }

        private void mnuOpenMRUItem_Click(object sender, EventArgs e)
        {
            // The menu text becomes the path and the action reuses OpenLastProject, so the caller
            // opens it the same way as the last project.
            _ProjectToOpen = ((ToolStripMenuItem)sender).Text;
            _Action = StartupActions.OpenLastProject;
            this.Close();
        }

        
        #endregion

        #region Properties

        internal StartupActions Action
        {
            get { return _Action; }
        }

        #endregion

        #region Draw

        private void btnOpenLast_Paint(object sender, PaintEventArgs e)
        {
            using (System.Drawing.Font f = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold))
            {
                System.Drawing.SizeF s = e.Graphics.MeasureString(Nano_Resources.DlgStartup_LastProject, this.Font);
                System.Drawing.SizeF sl2 = e.Graphics.MeasureString(_LastProjectLine2, this.Font);

                float x = (this.btnOpenLast.ClientRectangle.Width - s.Width) / 2;
                float total_height = s.Height + sl2.Height + System.Convert.ToSingle(s.Height * 0.1);
                float y = (this.btnOpenLast.ClientRectangle.Height - total_height) / 2;

                System.Drawing.PointF p = new System.Drawing.PointF(x, y);
                x = (this.btnOpenLast.ClientRectangle.Width - sl2.Width) / 2;
                System.Drawing.PointF p2 = new System.Drawing.PointF(x, (y + s.Height + System.Convert.ToSingle(s.Height * 0.1)));

                if (_LastProjectLine2 == " ")
                {
                    e.Graphics.DrawString(Nano_Resources.DlgStartup_LastProject, f, System.Drawing.Brushes.Gray, p);
                    e.Graphics.DrawString(_LastProjectLine2, f, System.Drawing.Brushes.Gray, p2);
                }
                else
                {
                    e.Graphics.DrawString(Nano_Resources.DlgStartup_LastProject, f, System.Drawing.Brushes.Black, p);
                    e.Graphics.DrawString(_LastProjectLine2, f, System.Drawing.Brushes.Black, p2);
                }
            }
        }

        #endregion

        #region help

        private void DlgStartup_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Help.ShowHelp(this, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_StartUp]);
        }

        private void DlgStartup_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_StartUp]);
        }

        private void DlgStartup_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+F11 without Shift selects Playback; KeyPreview lets the form receive it
            // whichever button has focus.
            if ((e.Control == true) && (e.Shift == false) && (e.Alt == true) && (e.KeyCode == Keys.F11))
            {
                _Action = StartupActions.Playback;
                this.Close();
            }
        }

        #endregion

    }
}
