/*
 * Shows a print preview of a flow-chart document and lets the user page through it, change the
 * preview zoom and send it to a printer. Setup must be called with the document and its host
 * editor before the form is used. It binds the document to the preview control, hooks the
 * document's EndPrint and fills the zoom drop-down. EndPrint drives the paging state: after the
 * preview is built it resets to the first page, and after a real print it closes the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using AppUtilities;

namespace TELRITRO.Brarara
{
    internal sealed class DlgChartPrintPreview : Form
	{
		#region Private Fields

        /// <summary>
        /// Supplies the page count and the print flag; it is set only in Setup, so the handlers
        /// below need Setup to have run.
        /// </summary>
        private FrmLogicEditorBase _Host;
        
		/// <summary>
		/// Set to 1 when a preview is built and stepped by the Previous and Next buttons; the page
		/// shown is driven by PrintPreview.StartPage.
		/// </summary>
		int _CurrentPage;

        #endregion

        #region Initializers

        public DlgChartPrintPreview()
		{
			//initial form designer code
			InitializeComponent();
		}

        #endregion

        #region Methods

        /// <summary>
        /// Each call adds another EndPrint handler to the document and replaces the zoom drop-down.
        /// </summary>
        public void Setup(PrintDocument Document, FrmLogicEditorBase Host)
		{
            _Host = Host;

			// associate the preview control with the document
			PrintPreview.Document = Document;

			// handle the end of print to set the preview scrolling position
			Document.EndPrint += new PrintEventHandler(Document_EndPrint);
			
			// start with one page
			PrintPreview.Zoom = 1.0;

			// create the zoom (drop-down) buttons, add them to the drop-down
			tbZoom.DropDown = new ToolStripDropDown();

			ToolStripItemCollection Items = tbZoom.DropDown.Items;

			// The fifth item, index 4, is the 100% button, matching the initial Zoom of 1.0 set
			// above, and it is checked once the list is built.
			Items.AddRange(new ToolStripItem[] 
				{
                    new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_200, 2.00, PrintPreview, tbZoom), 
					new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_175, 1.75, PrintPreview, tbZoom), 
					new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_150, 1.50, PrintPreview, tbZoom), 
                    new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_125, 1.25, PrintPreview, tbZoom), 
					new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_100, 1.00, PrintPreview, tbZoom), 
                    new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_75, 0.75, PrintPreview, tbZoom),
					new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_50, 0.50, PrintPreview, tbZoom),
                    new ZoomButton(FlowChart_Resources_Invariant.Zoom_Percent_25, 0.25, PrintPreview, tbZoom)
				});

			((ZoomButton)(tbZoom.DropDown.Items[4])).Checked = true;
        }

        #endregion
        #region Private Nested Types

        /// <summary>
        /// Drop-down entry that sets the preview control's zoom and keeps exactly one entry
        /// checked.
        /// </summary>
        internal sealed class ZoomButton : ToolStripButton
		{
            private PrintPreviewControl Document;
            private double Zoom;
			private ToolStripDropDownButton Parent;

			public ZoomButton(string text, double zoom, PrintPreviewControl document, ToolStripDropDownButton parent)
			{	//set the display text
				this.Text = text;
				this.Zoom = zoom;
				this.Document = document;
				this.Parent = parent;
				Click += new EventHandler(ZoomButton_Click);
			}

			private void ZoomButton_Click(object sender, EventArgs e)
			{
				// Casts every item to ZoomButton, so the drop-down must hold nothing else.
				IEnumerator enumerator = Parent.DropDown.Items.GetEnumerator();
				while(enumerator.MoveNext())
				{
					((ZoomButton)enumerator.Current).Checked = false;
				}

				this.Checked = true;
				Document.Zoom = this.Zoom;
			}
		}

        #endregion
        #region Event Handlers

        //----------------------------------------------------------------
		// Preview Events
		//----------------------------------------------------------------
		
		private void Document_EndPrint(object sender, PrintEventArgs e)
		{
			// EndPrint fires after building the preview as well as after real printing; only a
			// real print (tbPrint_Click's standard controller) closes the dialog. Mono reports
			// PrintToFile for its preview too.
			switch(((PrintDocument)sender).PrintController is StandardPrintController ? e.PrintAction : PrintAction.PrintToPreview)
			{
				// StartPage is zero-based; Next is enabled only when the host printed more than
				// one page.
				case PrintAction.PrintToPreview:
					PrintPreview.StartPage = 0;
					tbPrevious.Enabled = false;
					tbNext.Enabled = false;
					if(_Host.FlowChart_PagesPrinted > 1)
						tbNext.Enabled = true;
					_CurrentPage = 1;
					break;
					
				case PrintAction.PrintToFile:
				case PrintAction.PrintToPrinter:
					Close();
					break;
			}
		}

		/// <summary>
		/// Disables Previous on reaching page 0; the guard keeps StartPage from going negative.
		/// </summary>
		private void tbPrevious_Click(object sender, EventArgs e)
		{	//Previous Page
			_CurrentPage--;
			tbNext.Enabled = true;
			if(PrintPreview.StartPage > 0)
				PrintPreview.StartPage = PrintPreview.StartPage -1;
			if (PrintPreview.StartPage == 0)
				tbPrevious.Enabled=false;
		}

		private void tbNext_Click(object sender, EventArgs e)
		{	//Next Page
			_CurrentPage++;
			tbPrevious.Enabled=true;
			PrintPreview.StartPage = PrintPreview.StartPage + 1;
			// Disables Next when StartPage reaches the last zero-based page,
			// FlowChart_PagesPrinted - 1; with 3 pages this happens at StartPage 2.
			if (PrintPreview.StartPage == _Host.FlowChart_PagesPrinted - 1)
				tbNext.Enabled=false;
		}

		private void tbPrint_Click(object sender, EventArgs e)
		{	//Open the print dialog
            // Set before the dialog opens, so it stays set on the host even if the user cancels.
            _Host.PrintInfoFirstTime = true;
			using(PrintDialog printDialog = new PrintDialog())
			{	//Print Dialog settings
				printDialog.AllowCurrentPage = false;
				printDialog.AllowPrintToFile = false;
				printDialog.AllowSelection = false;
				printDialog.AllowSomePages = false;
                // Preselects the printer used last, when one has been recorded.
                if (App.LastPrinter.Length > 0) printDialog.PrinterSettings.PrinterName = App.LastPrinter;

				//capture the user's choice
				if(printDialog.ShowDialog() == DialogResult.OK)
				{	//Print the document
					PrintPreview.Document.PrinterSettings.PrinterName = printDialog.PrinterSettings.PrinterName;
					// Mono's preview leaves its own controller on the document; the print needs the printer's.
					PrintPreview.Document.PrintController = new StandardPrintController();
					App.LastPrinter = printDialog.PrinterSettings.PrinterName;
					try
					{
						// Print raises EndPrint again, which now reports a real print and closes
						// this form; a thrown exception is shown in a message box instead of
						// propagating.
						PrintPreview.Document.Print();
					}
					catch(Exception exc)
					{	//output any errors
						MessageBox.Show(string.Format(FlowChart_Resources.Error_SpoolerError, exc.Message),
							FlowChart_Resources.MsgBox_ActionIncomplete,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
				}
			}
		}

        #endregion

        #region Form Designer Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgChartPrintPreview));
            this.PrintingToolBar = new System.Windows.Forms.ToolStrip();
            this.tbPrevious = new System.Windows.Forms.ToolStripButton();
            this.tbNext = new System.Windows.Forms.ToolStripButton();
            this.tbSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbPrint = new System.Windows.Forms.ToolStripButton();
            this.tbSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbZoom = new System.Windows.Forms.ToolStripDropDownButton();
            this.PrintPreview = new System.Windows.Forms.PrintPreviewControl();
            this.PrintingToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // PrintingToolBar
            // 
            this.PrintingToolBar.AccessibleDescription = null;
            this.PrintingToolBar.AccessibleName = null;
            resources.ApplyResources(this.PrintingToolBar, "PrintingToolBar");
            this.PrintingToolBar.BackgroundImage = null;
            this.PrintingToolBar.Font = null;
            this.PrintingToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbPrevious,
            this.tbNext,
            this.tbSep1,
            this.tbPrint,
            this.tbSep2,
            this.tbZoom});
            this.PrintingToolBar.Name = "PrintingToolBar";
            // 
            // tbPrevious
            // 
            this.tbPrevious.AccessibleDescription = null;
            this.tbPrevious.AccessibleName = null;
            resources.ApplyResources(this.tbPrevious, "tbPrevious");
            this.tbPrevious.BackgroundImage = null;
            this.tbPrevious.Name = "tbPrevious";
            this.tbPrevious.Click += new System.EventHandler(this.tbPrevious_Click);
            // 
            // tbNext
            // 
            this.tbNext.AccessibleDescription = null;
            this.tbNext.AccessibleName = null;
            resources.ApplyResources(this.tbNext, "tbNext");
            this.tbNext.BackgroundImage = null;
            this.tbNext.Name = "tbNext";
            this.tbNext.Click += new System.EventHandler(this.tbNext_Click);
            // 
            // tbSep1
            // 
            this.tbSep1.AccessibleDescription = null;
            this.tbSep1.AccessibleName = null;
            resources.ApplyResources(this.tbSep1, "tbSep1");
            this.tbSep1.Name = "tbSep1";
            // 
            // tbPrint
            // 
            this.tbPrint.AccessibleDescription = null;
            this.tbPrint.AccessibleName = null;
            resources.ApplyResources(this.tbPrint, "tbPrint");
            this.tbPrint.BackgroundImage = null;
            this.tbPrint.Name = "tbPrint";
            this.tbPrint.Click += new System.EventHandler(this.tbPrint_Click);
            // 
            // tbSep2
            // 
            this.tbSep2.AccessibleDescription = null;
            this.tbSep2.AccessibleName = null;
            resources.ApplyResources(this.tbSep2, "tbSep2");
            this.tbSep2.Name = "tbSep2";
            // 
            // tbZoom
            // 
            this.tbZoom.AccessibleDescription = null;
            this.tbZoom.AccessibleName = null;
            resources.ApplyResources(this.tbZoom, "tbZoom");
            this.tbZoom.BackgroundImage = null;
            this.tbZoom.Name = "tbZoom";
            // 
            // PrintPreview
            // 
            this.PrintPreview.AccessibleDescription = null;
            this.PrintPreview.AccessibleName = null;
            resources.ApplyResources(this.PrintPreview, "PrintPreview");
            this.PrintPreview.BackgroundImage = null;
            this.PrintPreview.Font = null;
            this.PrintPreview.Name = "PrintPreview";
            // 
            // DlgChartPrintPreview
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.PrintPreview);
            this.Controls.Add(this.PrintingToolBar);
            this.Font = null;
            this.Icon = null;
            this.Name = "DlgFlowChartPrint";
            this.PrintingToolBar.ResumeLayout(false);
            this.PrintingToolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
        #region Private Fields

        private ToolStrip PrintingToolBar;
        private ToolStripButton tbPrevious;
        private ToolStripButton tbNext;
        private ToolStripSeparator tbSep1;
        private ToolStripButton tbPrint;
        private ToolStripSeparator tbSep2;
        private ToolStripDropDownButton tbZoom;
        private PrintPreviewControl PrintPreview;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
