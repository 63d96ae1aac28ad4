/*
 * Lets the user resolve one conflicting data item sequence found during an import by using the
 * existing items, overwriting them, dynamically reassigning the sequence to a free block, or
 * cancelling the import. The caller calls Setup with the conflict index, the total count and
 * whether an earlier dynamic assignment failed, then shows the form. Afterwards it reads Result as
 * one of the result constants and, for a dynamic assignment, DIAssign as the first logical index
 * of the chosen block. Setup disables choices that cannot apply to the sequence's type and
 * subtypes, and the dynamic-assign button runs its search before closing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    public class DlgImportDISeqResolve : Form
    {
        /// <summary>
        /// Result when the dynamic search runs out of items without finding a free block; DIAssign
        /// then stays -1.
        /// </summary>
        private const Int32 DLG_IMPORTDISEQRESOLVE_ASGERR = -1;
        private const Int32 DLG_IMPORTDISEQRESOLVE_CANCEL = 0;
        private const Int32 DLG_IMPORTDISEQRESOLVE_CUR = 1;
        private const Int32 DLG_IMPORTDISEQRESOLVE_OVW = 2;
        private const Int32 DLG_IMPORTDISEQRESOLVE_DYNASG = 3;

        private FrmMain _Host;
        private Project _Project;
        private Project _SourceProject;

        /// <summary>
        /// First and last items of the conflicting sequence, taken from the destination project's
        /// import lists at the conflict index.
        /// </summary>
        private DataItem _SrcDILo;
        private DataItem _SrcDIHi;

        private int _curNdx;            /* Index into the import conflict list */
        private int _Result;
        private int _DIAssign;          /* Index if assigning */

        private Label lblCount;
        private Button btnUseCur;
        private Label lblSourceText2;
        private Label lblSourceText;
        private Button btnCancel;
        private Button btnDynAsg;
        private Button btnOvrWrt;
        private Label lblDest;
        private Label lblSource;
        private Label lblSource2;
        private Label lblDynFail;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// These defaults mean a close through the window's close box reports Cancel with no
        /// assigned block.
        /// </summary>
        public DlgImportDISeqResolve()
        {
            InitializeComponent();
            _Result = DLG_IMPORTDISEQRESOLVE_CANCEL;
            _DIAssign = -1;
        }

        public void Setup(FrmMain host, Project project, Project srcProject,
            Int32 i, Int32 num, Boolean dynFail)
        {
            _Host = host;
            _Project = project;
            _SourceProject = srcProject;

            // Both bounds come from the destination project's ImportDISeqLo and ImportDISeqHi
            // lists, so i must be a valid index into them.
            _SrcDILo = _Project.ImportDISeqLo [i];
            _SrcDIHi = _Project.ImportDISeqHi [i];

            _curNdx = i;

            // i is zero-based and the label shows it one-based; for example, i 0 with num 3 reads
            // "1 of 3".
            lblCount.Text = "Conflicting Sequence " + (i + 1).ToString() + " of " + num.ToString();

            // A failed earlier dynamic assignment shows the warning and blocks a second attempt.
            if (dynFail)
            {
                lblDynFail.Visible = true;
                btnDynAsg.Enabled = false;
            }
            else
                lblDynFail.Visible = false;

            lblSourceText.Text = _SrcDILo.DisplayText;
            lblSourceText2.Text = _SrcDIHi.DisplayText;

            // int, logic and timer types carry subtypes: existing items with a
            // different subtype can neither be used nor overwritten
            if (!(_SrcDILo.Type != DITypes.DIREGISTER && _SrcDILo.Type != DITypes.DIOUTPUT) ||
                _SrcDILo.Type == DITypes.DITMRCNTR)
            {
                // Walks the sequence in the source project from its low item through the high
                // item's logical index, pairing each item with the destination item of the same
                // type and index. A missing destination item or any subtype difference disables
                // both Use Existing and Overwrite. The walk also ends early once the source has no
                // next item.
                DataItem srcDI = new DataItem(srcProject, _SrcDILo.Logical_ID);
                DataItem dstDI = project.GetDataItem(_SrcDILo.Logical_ID);
                while (srcDI != null && srcDI.LogicalIndex <= _SrcDIHi.LogicalIndex)
                {
                    if (dstDI == null || srcDI.SubType != dstDI.SubType)
                    {
                        btnUseCur.Enabled = false;
                        btnOvrWrt.Enabled = false;
                    }

                    srcDI = srcProject.GetDataItem(srcDI.Type, srcDI.LogicalIndex + 1);
                    if (srcDI != null)
                        dstDI = project.GetDataItem(srcDI.Type, srcDI.LogicalIndex);
                }
            }

            // Register and analog sequences cannot be dynamically assigned.
            if (_SrcDILo.Type == DITypes.DIREGISTER || _SrcDILo.Type == DITypes.ANALOG)
                btnDynAsg.Enabled = false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Result = DLG_IMPORTDISEQRESOLVE_CANCEL;

            Close();
        }

        private void btnDynAsg_Click(object sender, EventArgs e)
        {
            // Stays DYNASG when a block is found; changed to ASGERR if the search runs past the
            // end of the item list.
            _Result = DLG_IMPORTDISEQRESOLVE_DYNASG;

            // Search for a set of sequence items that are empty
            // or unreferenced
            Int32 li = 0;                                   /* Look at first pos */
            // The block length equals the sequence length; for example, low index 5 and high index
            // 7 give 3.
            Int32 seqLen = _SrcDIHi.LogicalIndex -
                _SrcDILo.LogicalIndex + 1;                  /* Assign same size */

            // Tries start positions 0, 1, 2 and so on in turn. A block at li is free when every
            // item from li to li+seqLen-1 has no subtype or no cross-references, and still carries
            // its default tag name. For example, with seqLen 3 and a renamed item at index 1,
            // starts 0 and 1 are rejected and the first possible start is 2.
            while (_DIAssign < 0)
            {
                // Scan the logical positions for a set of matching items
                // available for the export
                Boolean good = true;
                for (Int32 i = 0; i < seqLen && good; ++i)
                {
                    // Skip the initial li items
                    DataItem di = _Project.GetDataItem(_SrcDILo.Type, li + i);
                    // No item at this position means the project has no more items of this type,
                    // so no later start can fit either.
                    if (di == null)
                    {
                        _Result = DLG_IMPORTDISEQRESOLVE_ASGERR;
                        good = false;
                        break;
                    }

                    if (!(((di.SubType == DISubTypes.NONE) || 
                        (_Project.XRef.GetReferences(di).Length == 0)) && 
                        (di.TagName == DataItem.MakeDefaultTagName(
                                        di.Type, di.LogicalIndex))))
                        good = false;
                }

                // On success DIAssign takes the start index, which ends the loop; on ASGERR the
                // loop stops with DIAssign still -1.
                if (good)
                    _DIAssign = li;
                else if (_Result < 0)
                    break;  /* no assignment available, fail */
                else
                    ++li;       /* next possible block */
            }

            Close();
        }

        private void btnOvrWrt_Click(object sender, EventArgs e)
        {
            _Result = DLG_IMPORTDISEQRESOLVE_OVW;

            Close();
        }

        private void btnUseCur_Click(object sender, EventArgs e)
        {
            _Result = DLG_IMPORTDISEQRESOLVE_CUR;

            Close();
        }

        // Accessors

        public Int32 Result
        {
            // One of the result constants; it stays Cancel until a button sets it.
            get { return (_Result); }
        }

        public Int32 DIAssign
        {
            // First logical index of the block found by dynamic assignment, or -1 when none was
            // found.
            get { return (_DIAssign); }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCount = new System.Windows.Forms.Label();
            this.btnUseCur = new System.Windows.Forms.Button();
            this.lblSourceText2 = new System.Windows.Forms.Label();
            this.lblSourceText = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDynAsg = new System.Windows.Forms.Button();
            this.btnOvrWrt = new System.Windows.Forms.Button();
            this.lblDest = new System.Windows.Forms.Label();
            this.lblSource = new System.Windows.Forms.Label();
            this.lblSource2 = new System.Windows.Forms.Label();
            this.lblDynFail = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCount.ForeColor = System.Drawing.Color.Red;
            this.lblCount.Location = new System.Drawing.Point(36, 21);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(156, 13);
            this.lblCount.TabIndex = 49;
            this.lblCount.Text = "Sequence number xx of yy";
            // 
            // btnUseCur
            // 
            this.btnUseCur.Location = new System.Drawing.Point(39, 215);
            this.btnUseCur.Name = "btnUseCur";
            this.btnUseCur.Size = new System.Drawing.Size(75, 36);
            this.btnUseCur.TabIndex = 42;
            this.btnUseCur.Text = "Use Existing Data Item";
            this.btnUseCur.UseVisualStyleBackColor = true;
            this.btnUseCur.Click += new System.EventHandler(this.btnUseCur_Click);
            // 
            // lblSourceText2
            // 
            this.lblSourceText2.AutoSize = true;
            this.lblSourceText2.Location = new System.Drawing.Point(56, 143);
            this.lblSourceText2.Name = "lblSourceText2";
            this.lblSourceText2.Size = new System.Drawing.Size(18, 13);
            this.lblSourceText2.TabIndex = 40;
            this.lblSourceText2.Text = "txt";
            // 
            // lblSourceText
            // 
            this.lblSourceText.AutoSize = true;
            this.lblSourceText.Location = new System.Drawing.Point(56, 80);
            this.lblSourceText.Name = "lblSourceText";
            this.lblSourceText.Size = new System.Drawing.Size(18, 13);
            this.lblSourceText.TabIndex = 38;
            this.lblSourceText.Text = "txt";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(383, 215);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 36);
            this.btnCancel.TabIndex = 34;
            this.btnCancel.Text = "Cancel Import";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDynAsg
            // 
            this.btnDynAsg.Location = new System.Drawing.Point(237, 215);
            this.btnDynAsg.Name = "btnDynAsg";
            this.btnDynAsg.Size = new System.Drawing.Size(75, 36);
            this.btnDynAsg.TabIndex = 35;
            this.btnDynAsg.Text = "Dynamically Assign";
            this.btnDynAsg.UseVisualStyleBackColor = true;
            this.btnDynAsg.Click += new System.EventHandler(this.btnDynAsg_Click);
            // 
            // btnOvrWrt
            // 
            this.btnOvrWrt.Location = new System.Drawing.Point(138, 215);
            this.btnOvrWrt.Name = "btnOvrWrt";
            this.btnOvrWrt.Size = new System.Drawing.Size(75, 36);
            this.btnOvrWrt.TabIndex = 37;
            this.btnOvrWrt.Text = "Overwrite Existing";
            this.btnOvrWrt.UseVisualStyleBackColor = true;
            this.btnOvrWrt.Click += new System.EventHandler(this.btnOvrWrt_Click);
            // 
            // lblDest
            // 
            this.lblDest.AutoSize = true;
            this.lblDest.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDest.Location = new System.Drawing.Point(36, 179);
            this.lblDest.Name = "lblDest";
            this.lblDest.Size = new System.Drawing.Size(195, 13);
            this.lblDest.TabIndex = 33;
            this.lblDest.Text = "Conflicts with existing Data Items";
            // 
            // lblSource
            // 
            this.lblSource.AutoSize = true;
            this.lblSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSource.Location = new System.Drawing.Point(36, 55);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(221, 13);
            this.lblSource.TabIndex = 32;
            this.lblSource.Text = "Data Item Sequence to be Imported:  ";
            // 
            // lblSource2
            // 
            this.lblSource2.AutoSize = true;
            this.lblSource2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSource2.Location = new System.Drawing.Point(36, 105);
            this.lblSource2.Name = "lblSource2";
            this.lblSource2.Size = new System.Drawing.Size(58, 13);
            this.lblSource2.TabIndex = 50;
            this.lblSource2.Text = "Through:";
            // 
            // lblDynFail
            // 
            this.lblDynFail.AutoSize = true;
            this.lblDynFail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDynFail.ForeColor = System.Drawing.Color.Red;
            this.lblDynFail.Location = new System.Drawing.Point(311, 21);
            this.lblDynFail.Name = "lblDynFail";
            this.lblDynFail.Size = new System.Drawing.Size(170, 13);
            this.lblDynFail.TabIndex = 51;
            this.lblDynFail.Text = "Dynamic Assignment FAILED";
            // 
            // DlgImportDISeqResolve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(497, 273);
            this.Controls.Add(this.lblDynFail);
            this.Controls.Add(this.lblSource2);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.btnUseCur);
            this.Controls.Add(this.lblSourceText2);
            this.Controls.Add(this.lblSourceText);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDynAsg);
            this.Controls.Add(this.btnOvrWrt);
            this.Controls.Add(this.lblDest);
            this.Controls.Add(this.lblSource);
            this.Name = "DlgImportDISeqResolve";
            this.Text = "Assign Imported Data Item Sequences";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
