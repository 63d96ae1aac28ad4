/*
 * Designer half of the date and time dialog. It builds the buttons and the two pickers, applies
 * their layout from resources, and wires button clicks, Load, KeyDown and the help events to the
 * class's handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using Microsoft.VisualBasic.CompilerServices;

namespace TELRITRO.Brarara
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    partial class DlgSetNanoDateTime : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnSetToSystem;
        /// <summary>
        /// Holds both pickers, which share the same minimum and maximum dates.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Only the hour, minute and second are taken from this picker; its date part is ignored
        /// when the value sent to the controller is built.
        /// </summary>
        private System.Windows.Forms.DateTimePicker timePicker;
        /// <summary>
        /// A MonthCalendar limited to one selected day, so SelectionStart alone holds the chosen
        /// date.
        /// </summary>
        private System.Windows.Forms.MonthCalendar datePicker;
        /// <summary>
        /// KeyPreview is on, so the form's KeyDown handler sees key presses before the focused
        /// control does.
        /// </summary>
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// No button gets a DialogResult here, so OK, Cancel and Apply act only through their Click
        /// handlers.
        /// </summary>
        private System.Windows.Forms.Button btnApply;

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSetNanoDateTime));
            this.btnSetToSystem = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.datePicker = new System.Windows.Forms.MonthCalendar();
            this.timePicker = new System.Windows.Forms.DateTimePicker();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSetToSystem
            // 
            resources.ApplyResources(this.btnSetToSystem, "btnSetToSystem");
            this.btnSetToSystem.Name = "btnSetToSystem";
            this.btnSetToSystem.UseVisualStyleBackColor = true;
            this.btnSetToSystem.Click += new System.EventHandler(this.btnSetToSystem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.datePicker);
            this.groupBox1.Controls.Add(this.timePicker);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // datePicker
            // 
            resources.ApplyResources(this.datePicker, "datePicker");
            this.datePicker.MaxDate = new System.DateTime(2254, 12, 31, 0, 0, 0, 0);
            this.datePicker.MaxSelectionCount = 1;
            this.datePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.datePicker.Name = "datePicker";
            this.datePicker.ShowToday = false;
            // 
            // timePicker
            // 
            this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.timePicker, "timePicker");
            this.timePicker.MaxDate = new System.DateTime(2254, 12, 31, 0, 0, 0, 0);
            this.timePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.timePicker.Name = "timePicker";
            this.timePicker.ShowUpDown = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // DlgSetNanoDateTime
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSetToSystem);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetNanoDateTime";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgSetNanoDateTime_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgSetNanoDateTime_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgSetNanoDateTime_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DlgSetNanoDateTime_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
