/*
 * Dialog that asks which logical index in the current project an imported data item should be
 * assigned to. Setup must run before the form is shown: it builds the candidate list of same-typed
 * slots and fills the combo box. OK stores the chosen index in DIAssign and sets Result to the
 * assign action code. Cancel or closing the form leaves Result at -1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    public class DlgImportDIAssign : System.Windows.Forms.Form
    {
        /// <summary>
        /// Candidate array size, and the upper bound of the logical indexes scanned.
        /// </summary>
        private const int MaxDIsPerResType = 256;
        /// <summary>
        /// Action codes compared against ImportDIAction; ResAssignDI is also what OK returns as
        /// Result.
        /// </summary>
        private const int ResImportDI = 2;
        private const int ResAssignDI = 3;

        private Label lblDIText;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private FrmMain _Host;

        private Project _Project;
        private Project _SourceProject;
        private DataItem _SrcDI;
        private int _Result;
        private int _DIAssign;
        private string[] _DIText;
        private int[] _DINum;
        private int _DICount;
        public DlgImportDIAssign()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public void Setup(TELRITRO.Brarara.FrmMain host, Project project, Project srcProject, int ndx)
        {
            _Host = host;
            _Project = project;
            _SourceProject = srcProject;
            // ndx selects the pending import being resolved; its Type and SubType filter every
            // candidate.
            _SrcDI = _SourceProject.GetDataItem(_Project.ImportDItoResolve[ndx]);
            _Result = -1;
            _DIAssign = -1;
            _DIText = new string[MaxDIsPerResType];
            _DINum = new int[MaxDIsPerResType];
            _DICount = 0;
            // The scan stops at the first index with no item (see the break below), so slots after
            // a gap are never offered.
            for (int i = 0; i < MaxDIsPerResType; i++)
            {
                DataItem d = null;
                var bImpDI = false;
                // A pending import or assignment of the same type at index i replaces the
                // project's own item there; a later matching entry overrides an earlier one.
                for (int j = 0; j < _Project.ImportDICount; j++)
                {
                    if (_Project.ImportDIAction[j] == ResImportDI && i == _SourceProject.GetDataItem(_Project.ImportDItoResolve[j]).LogicalIndex
                        && _SrcDI.Type == _SourceProject.GetDataItem(_Project.ImportDItoResolve[j]).Type)
                    {
                        d = _SourceProject.GetDataItem(_Project.ImportDItoResolve[j]);
                        bImpDI = true;
                    }
                    if (_Project.ImportDIAction[j] == ResAssignDI && i == _Project.ImportDIActNum[j])
                        if (_SrcDI.Type == _SourceProject.GetDataItem(_Project.ImportDItoResolve[j]).Type)
                        {
                            d = _SourceProject.GetDataItem(_Project.ImportDItoResolve[j]);
                            bImpDI = true;
                        }
                }
                if (d == null) d = _Project.GetDataItem(_SrcDI.Type, i);
                if (d == null) break;
                // A slot is kept if its SubType is 0 or matches, or if it is an unreferenced input
                // not claimed by a pending import.
                if ((d.SubType == 0) || (d.SubType == _SrcDI.SubType)
                    || ((d.Type == DITypes.DIINPUT) && (!bImpDI) && (_Project.XRef.GetReferences(d).Length == 0)))
                {
                    _DIText[_DICount] = d.DisplayText;
                    // Maps a combo row back to a logical index; if index 2 is filtered out, row 2
                    // holds index 3.
                    _DINum[_DICount] = i;
                    _DICount ++;
                }
            }

            if (_DICount > 0)
            {
                cboDIText.BeginUpdate();
                cboDIText.Enabled = false;
                // Trims the unused tail so the combo binds no null entries.
                Array.Resize(ref _DIText, _DICount);
                cboDIText.DataSource = _DIText;
                cboDIText.SelectedIndex = 0;
                cboDIText.DropDownStyle = ComboBoxStyle.DropDownList;
                cboDIText.Enabled = true;
                cboDIText.EndUpdate();
            }
            else
            {
                // With no candidates, OK stays disabled, so _DINum is never read for an empty
                // list.
                btnOK.Enabled = false;
            }
            lblDIText.Text = _SrcDI.DisplayText;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Result = -1;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _Result = ResAssignDI;
            // Converts the combo row into the logical index recorded during Setup.
            _DIAssign = _DINum[cboDIText.SelectedIndex];
            this.Close();
        }
        private ComboBox cboDIText;
        // read-only properties

        public int Result { get { return _Result; } }
        public int DIAssign { get { return _DIAssign; } }

        private void InitializeComponent()
        {
            this.lblDIText = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cboDIText = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            //
            // lblDIText
            //
            this.lblDIText.AutoSize = true;
            this.lblDIText.Location = new System.Drawing.Point(12, 20);
            this.lblDIText.Name = "lblDIText";
            this.lblDIText.Size = new System.Drawing.Size(35, 13);
            this.lblDIText.TabIndex = 1;
            this.lblDIText.Text = "label1";
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(15, 118);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(255, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // cboDIText
            //
            this.cboDIText.AllowDrop = true;
            this.cboDIText.FormattingEnabled = true;
            this.cboDIText.Location = new System.Drawing.Point(15, 57);
            this.cboDIText.Name = "cboDIText";
            this.cboDIText.Size = new System.Drawing.Size(315, 21);
            this.cboDIText.TabIndex = 4;
            //
            // DlgImportDIAssign
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(349, 153);
            this.Controls.Add(this.cboDIText);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblDIText);
            this.Name = "DlgImportDIAssign";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Assign Imported Data Item";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
