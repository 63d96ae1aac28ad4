using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// UserControl for viewing/editing the Properties of a Flowchart Block.
	/// Implements validation through the IDataItemValidation interface.
	/// </summary>
	internal sealed class PropertiesUI : UserControl
	{
		#region Controls

		private TextBox txtRightDestination;
		private Label lblBlockNumberValue;
		private GroupBox grpLeftDestination;
		private TextBox txtLeftDestination;
		private Label lblLeftDestination;
		private CheckBox chkLeftWaitOneScan;
		private Label lblBlockNumberLabel;
		private Label lblComments;
		private Label lblRightDestination;
		private RichTextBox rtbComments;
		private CheckBox chkRightWaitOneScan;
		private Button btnSwapYesNo;
		private GroupBox grpRightDestination;

		#endregion Controls

		#region Data Members

		private FrmMain _Host;
		private FrmFlowChartEditor _FCE;
		private BlockBase _Block;
		private IDataItemValidation _IDataItemValidation;

		private bool _HasBlockChanges; // Were record fields changed?
		private bool _HasConnectorChanges; // Were there any connector changes made?
		private bool _InitialYesNoSwappedState;
		private bool _CurrentYesNoSwappedState;

		private Color _YesColor;
		private Color _NoColor;

		// These objects are set from the FlowChart during setup
		private Connection _ClockwiseConnection;
		/// <summary>
		/// Edits are held in these fields and copied to the connections only by SaveChanges.
		/// </summary>
		private bool _ClockwiseWaitState;
		private BlockBase _ClockwiseDestBlock = null;

		private Connection _CounterClockwiseConnection;
		private bool _CounterClockwiseWaitState;
		private BlockBase _CounterClockwiseDestBlock = null;

		/// <summary>
		/// Written by the Leave handler and read by the KeyDown handler to decide whether Enter may
		/// confirm.
		/// </summary>
		private bool _EntryValid; // True if the downstream block address is valid

		#endregion Data Members

		#region Public Properties

		/// <summary>
		/// Indicates whether there is anything to store..
		/// </summary>
		public bool HasConnectorChanges
		{
			get { return _HasConnectorChanges; }
		}

		/// <summary>
		/// Indicates whether there is anything to store..
		/// </summary>
		public bool HasBlockChanges
		{
			get { return _HasBlockChanges; }
		}



		/// <summary>
		/// Indicates whether there is anything to store..
		/// </summary>
		public bool HasChanges
		{
			// True only after SaveChanges has altered comments or a destination block. Wait-state
			// and Yes/No swaps set ChangesMade on the block, not these flags.
			get { return (HasConnectorChanges || HasBlockChanges); }
		}

		#endregion Public Properties

		
		#region Constructors

		public PropertiesUI()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_HasBlockChanges = false;
			_HasConnectorChanges = false;

			// Opaque R=0xC0, G=0xFF, B=0xC0 is (192,255,192), the same color the designer gives
			// the left group. The No color (255,192,192) matches the right group.
			_YesColor = Color.FromArgb(0xFF, 0xC0, 0xFF, 0xC0);
			_NoColor = Color.FromArgb(0xFF, 0xFF, 0xC0, 0xC0);
		}

		#endregion Constructors

		#region Events

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		#endregion Events

		/// <summary>
		/// Must run before SaveChanges or any handler, because they dereference _Block and the
		/// connection fields set here. Throws if the block has no connection collection, or if a
		/// single connection is not Out.
		/// </summary>
		public void Setup(FrmMain host, BlockBase block, FrmFlowChartEditor editor, IDataItemValidation dataItemValidationInterface)
		{
			_Host = host;
			_Block = block;
			_FCE = editor;
			_IDataItemValidation = dataItemValidationInterface;
			//If we are OnLine, make the destination group boxes and comment boxes disabled
			//This makes the editor read only without getting in the way of connector moves and block moves.
			if(App.OnLine)
			{
				grpLeftDestination.Enabled = false;
				grpRightDestination.Enabled = false;
				rtbComments.Enabled = false;
			}
			lblBlockNumberValue.Text = FormatBlockAddress(_Block);

			// Deactivate the two "Wait One Scan" checkboxes.
			chkLeftWaitOneScan.Visible = false;
			chkLeftWaitOneScan.TabStop = false;

			chkRightWaitOneScan.Visible = false;
			chkRightWaitOneScan.TabStop = false;

			// Enable/Disable the group boxes depending on how many downstream connections are needed
			if (_Block.Connections == null)	throw new Exception("PropertiesTab.Setup: Block has no connection collection");

			// Only 0, 1 or 2 connections are set up. Any other count leaves the destination fields
			// unset.
			switch (_Block.Connections.Count)
			{
				case 0: // No connections to setup
					grpLeftDestination.Visible = false;
					grpLeftDestination.Enabled = false;
					grpLeftDestination.TabStop = false;

					grpRightDestination.Visible = false;
					grpRightDestination.Enabled = false;
					grpRightDestination.TabStop = false;
					break;

				case 1: // Only one downstream connection to setup
					//deactivate the right side
					grpRightDestination.Visible = false;
					grpRightDestination.Enabled = false;
					grpRightDestination.TabStop = false;

					// Deactivate the "swap connector" button
					btnSwapYesNo.Visible = false;
					btnSwapYesNo.Enabled = false;
					btnSwapYesNo.TabStop = false;

					// Change the group box text
					grpLeftDestination.Text = FlowChart_Resources.BlockDlgLabel_Destination;
					grpLeftDestination.BackColor = SystemColors.Control;

					// Connection labeled as out, set the parameters
					_ClockwiseConnection = _Block.Connections[0];
					if (_ClockwiseConnection.Type != ConnectionTypes.Out) throw new Exception("PropertiesTab.Setup: Connection for a single destination block is not of type 'Out'!");

					if (_ClockwiseConnection.DestBlock == null)
					{
						_ClockwiseDestBlock = null;
						// The wait state is kept so SaveChanges writes it back only when it
						// differs. The checkboxes are hidden, so here it stays as read.
						_ClockwiseWaitState = _ClockwiseConnection.OneScanWait;
						txtLeftDestination.Text = string.Empty;
					}
					else
					{
						_ClockwiseDestBlock = _ClockwiseConnection.DestBlock;
						_ClockwiseWaitState = _ClockwiseConnection.OneScanWait;
						txtLeftDestination.Text = FormatBlockAddress(_ClockwiseConnection.DestBlock);
					}

					break;

				case 2: // Two downstream connections to setup

					// Determine which is clockwise and which is counterclockwise
					// from the source anchor of the second connection.
					if (_Block.Connections[1].SourceAnchor == Anchors.BottomCenter)
					{
						_ClockwiseConnection = _Block.Connections[0];
						_CounterClockwiseConnection = _Block.Connections[1];
					}
					else
					{
						_ClockwiseConnection = _Block.Connections[1];
						_CounterClockwiseConnection = _Block.Connections[0];
					}

					// Initialize the clockwise
					if (_ClockwiseConnection.DestBlock == null)
					{
						_ClockwiseDestBlock = null;
						_ClockwiseWaitState = _ClockwiseConnection.OneScanWait;
						txtLeftDestination.Text = string.Empty;
					}
					else
					{
						_ClockwiseDestBlock = _ClockwiseConnection.DestBlock;
						_ClockwiseWaitState = _ClockwiseConnection.OneScanWait;
						txtLeftDestination.Text = FormatBlockAddress(_ClockwiseConnection.DestBlock);
					}

					// Initialize the counterclockwise
					if (_CounterClockwiseConnection.DestBlock == null)
					{
						_CounterClockwiseDestBlock = null;
						_CounterClockwiseWaitState = _CounterClockwiseConnection.OneScanWait;
						txtRightDestination.Text = string.Empty;
					}
					else
					{
						_CounterClockwiseDestBlock = _CounterClockwiseConnection.DestBlock;
						_CounterClockwiseWaitState = _CounterClockwiseConnection.OneScanWait;
						txtRightDestination.Text = FormatBlockAddress(_CounterClockwiseConnection.DestBlock);
					}

					// Swap the Yes/No Destinations if necessary
					if (_ClockwiseConnection.Type == ConnectionTypes.Yes)
					{
						_InitialYesNoSwappedState = false;

						grpLeftDestination.Text = FlowChart_Resources.BlockDlgLabel_Yes;
						grpLeftDestination.BackColor = _YesColor;

						grpRightDestination.Text = FlowChart_Resources.BlockDlgLabel_No;
						grpRightDestination.BackColor = _NoColor;
					}
					else
					{
						_InitialYesNoSwappedState = true;

						grpLeftDestination.Text = FlowChart_Resources.BlockDlgLabel_No;
						grpLeftDestination.BackColor = _NoColor;

						grpRightDestination.Text = FlowChart_Resources.BlockDlgLabel_Yes;
						grpRightDestination.BackColor = _YesColor;
					}

					_CurrentYesNoSwappedState = _InitialYesNoSwappedState;

					break;
			}

			// Show comments.
			rtbComments.Text = _Block.Comments;
		}

		/// <summary>
		/// Comments are saved first, so they persist even for blocks that return early below.
		/// Compares against the references captured in Setup or assigned in the Leave handler. The
		/// Yes/No swap is applied last, after both UpdateConnection calls, because those calls pick
		/// the connection by its current Type.
		/// </summary>
		public void SaveChanges()
		{
			// Block Data
			if (rtbComments.Text != _Block.Comments)
			{
				_Block.Comments = rtbComments.Text;
				_HasBlockChanges = true;
				_Block.ChangesMade = true;
			}

			// If it's a no destination block, we're done
			if (_Block is NoDestinationBlock) return;

			// First Destination.
			// Did the destination block change.
			if (!ReferenceEquals(_ClockwiseDestBlock, _ClockwiseConnection.DestBlock))
			{
				// If any previous dest anchors were connected, delete the connector between them.
				if (_ClockwiseConnection.DestAnchor != Anchors.None)
				{
					// The old connector is removed while DestAnchor still shows it was attached.
					// The anchor is then cleared so the new destination starts unanchored.
					_FCE.DeleteConnector(_Block.Address, _ClockwiseConnection.SourceAnchor);
					_ClockwiseConnection.DestAnchor = Anchors.None;
				}

				// Record the connection change step.
				_FCE.Recorder.RecordConnectionStep(RecorderStepActions.Change, _Block, _ClockwiseConnection);

				// Update the connector object
				// Assign the new block to the connector but leave the anchor disconnected.
				_Block.UpdateConnection(_ClockwiseConnection.Type, _ClockwiseDestBlock);

				_HasConnectorChanges = true;
				_Block.ChangesMade = true;
			}

			if (_ClockwiseConnection.OneScanWait != _ClockwiseWaitState)
			{
				_ClockwiseConnection.OneScanWait = _ClockwiseWaitState;
				_Block.ChangesMade = true;
			}

			// If it's a one-destination block, we're done
			if (_Block is OneDestinationBlock) return;
	
			// Second Destination
			// Did the destination block change.
			if (!ReferenceEquals(_CounterClockwiseDestBlock, _CounterClockwiseConnection.DestBlock))
			{
				// If any previous dest anchors were connected, delete the connector between them.
				if (_CounterClockwiseConnection.DestAnchor != Anchors.None)
				{
					_FCE.DeleteConnector(_Block.Address, _CounterClockwiseConnection.SourceAnchor);
					_CounterClockwiseConnection.DestAnchor = Anchors.None;
				}

				// Record the connection change step.
				_FCE.Recorder.RecordConnectionStep(RecorderStepActions.Change, _Block, _CounterClockwiseConnection);

				// Update the connector object
				// Assign the new block to the connector but leave the anchor disconnected.
				_Block.UpdateConnection(_CounterClockwiseConnection.Type, _CounterClockwiseDestBlock);

				_HasConnectorChanges = true;
				_Block.ChangesMade = true;
			}

			if (_CounterClockwiseConnection.OneScanWait != _CounterClockwiseWaitState)
			{
				_CounterClockwiseConnection.OneScanWait = _CounterClockwiseWaitState;
				_Block.ChangesMade = true;
			}

			// Apply the swapping of the yes/no destinations.
			if (_InitialYesNoSwappedState != _CurrentYesNoSwappedState)
			{
				// Swap the underlying connector types
				_Block.Connections.SwapYesNo();
				_Block.ChangesMade = true;
			}
		}

		/// <summary>
		/// Formats the text for the block address.
		/// </summary>
		/// <param name="block"></param>
		/// <returns></returns>
		public string FormatBlockAddress(BlockBase block)
		{
			// Only columns 0 to 4 map to a name. The row is shown offset by App.FirstRow and
			// padded to two digits, e.g. Row 4 with FirstRow 1 gives "05" after the column name.
			// Any other column gives "???".
			switch (block.Col)
			{
				case 0: return String.Format("{0}{1:d2}", App.ColumnNames[0], block.Row + App.FirstRow);
				case 1: return String.Format("{0}{1:d2}", App.ColumnNames[1], block.Row + App.FirstRow);
				case 2: return String.Format("{0}{1:d2}", App.ColumnNames[2], block.Row + App.FirstRow);
				case 3: return String.Format("{0}{1:d2}", App.ColumnNames[3], block.Row + App.FirstRow);
				case 4: return String.Format("{0}{1:d2}", App.ColumnNames[4], block.Row + App.FirstRow);

				default: return "???";
			}
		}

		#region Event Handlers

		private void txtDestination_KeyDown(object sender, KeyEventArgs e)
		{
			// ENTER is the only key to accept here.  When TAB, tabbing leaves the control, so the Leave handler does
			// the validation anyway.
			if (e.KeyCode == Keys.Return)
			{
				// Runs the same validation as leaving the box, then confirms through the host only
				// if the entry passed.
				txtDestination_Leave(sender, new EventArgs());
				if (_EntryValid) _IDataItemValidation.OK_Click_Callback(sender, null);
			}
		}

		/// <summary>
		/// This handler validates the downstream nanoblock addresses.
		/// </summary>
		private void txtDestination_Leave(object sender, EventArgs e)
		{
			// If leave validation has been overriden by downstream click handling on OK/CANCEL
			// let them take control.
			if (_IDataItemValidation.IsUnValidatedLeaveOK(this)) return;	//not the last item to pass validation, so continue validation

			// Start by assuming the desination block address is invalid until proven otherwise.
			_EntryValid = false;

			int col, row;
			BlockAddress toAddress;

			// Both destination boxes share this handler. The side is picked by control Name, so
			// renaming either box breaks the mapping.
			TextBox textBox = (TextBox)sender;
			textBox.Text = textBox.Text.Trim();

			// An empty box clears that destination and is accepted.
			if (textBox.Text.Length == 0) // Null Downstream Nanoblock Address
			{
				if (textBox.Name == "txtLeftDestination")
				{
					_ClockwiseDestBlock = null;
					_EntryValid = true;
				}
				else
				{
					_CounterClockwiseDestBlock = null;
					_EntryValid = true;
				}
			}
			else // Field is populated with text
			{
				// Always convert address characters to upper case
				textBox.Text = textBox.Text.ToUpper();

				// Address has some length, check the first character.
				if (textBox.Text.Substring(0,1) == App.ColumnNames[0]) col = 0;
				else if (textBox.Text.Substring(0,1) == App.ColumnNames[1]) col = 1;
				else if (textBox.Text.Substring(0,1) == App.ColumnNames[2]) col = 2;
				else if (textBox.Text.Substring(0,1) == App.ColumnNames[3]) col = 3;
				else if (textBox.Text.Substring(0,1) == App.ColumnNames[4]) col = 4;
				else
				{
					// On every rejection, focus returns to the box and _EntryValid stays false, so
					// pressing Enter will not confirm.
					MessageBox.Show(FlowChart_Resources.Error_BlockEdit_InvalidNanoBlockAddress, FlowChart_Resources.MsgBox_DestinationProperty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					textBox.Focus();
					return;
				}

				// Check the remaining characters.
				if (!Int32.TryParse(textBox.Text.Substring(1), System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out row))
				{
					MessageBox.Show(FlowChart_Resources.Error_BlockEdit_InvalidNanoBlockAddress, FlowChart_Resources.MsgBox_DestinationProperty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					textBox.Focus();
					return;
				}
				else
				{
					// ToAddress is 0 based, so remove extra first row.
					toAddress = new BlockAddress(row - App.FirstRow, col);

					// See if the address exists
					BlockBase refBlock = _Block.FlowChart.BlockReferenceForAddress(toAddress);
					if (refBlock == null)
					{
						MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockEdit_BlockDoesNotExist, textBox.Text), FlowChart_Resources.MsgBox_DestinationProperty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						textBox.Focus();
						return;
					}

					// A disabled block exists but cannot be chosen as a destination.
					if (refBlock.Type == BlockTypes.Enable)
					{
						MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockEdit_EnableAsDestination, textBox.Text), FlowChart_Resources.MsgBox_DestinationProperty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						textBox.Focus();
						return;
					}

					// Finally OK!
					if (textBox.Name == "txtLeftDestination")
						_ClockwiseDestBlock = refBlock;
					else
						_CounterClockwiseDestBlock = refBlock;
					_EntryValid = true;
				}		
			}	// Done with address field test
		}	// Done with Yes and No Destination Address validation

		private void btnSwapYesNo_Click(object sender, EventArgs e)
		{
			// Change the color state of the group boxes (indicating that the yes and no should be swapped)
			_CurrentYesNoSwappedState = !_CurrentYesNoSwappedState;

			if (_CurrentYesNoSwappedState)
			{
				grpLeftDestination.Text = FlowChart_Resources.BlockDlgLabel_No;
				grpLeftDestination.BackColor = _NoColor;

				grpRightDestination.Text = FlowChart_Resources.BlockDlgLabel_Yes;
				grpRightDestination.BackColor = _YesColor;
			}
			else
			{
				grpLeftDestination.Text = FlowChart_Resources.BlockDlgLabel_Yes;
				grpLeftDestination.BackColor = _YesColor;

				grpRightDestination.Text = FlowChart_Resources.BlockDlgLabel_No;
				grpRightDestination.BackColor = _NoColor;
			}
		}

		#endregion Event Handlers


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesUI));
			this.txtRightDestination = new System.Windows.Forms.TextBox();
			this.lblBlockNumberValue = new System.Windows.Forms.Label();
			this.grpLeftDestination = new System.Windows.Forms.GroupBox();
			this.txtLeftDestination = new System.Windows.Forms.TextBox();
			this.lblLeftDestination = new System.Windows.Forms.Label();
			this.chkLeftWaitOneScan = new System.Windows.Forms.CheckBox();
			this.lblBlockNumberLabel = new System.Windows.Forms.Label();
			this.lblComments = new System.Windows.Forms.Label();
			this.lblRightDestination = new System.Windows.Forms.Label();
			this.rtbComments = new System.Windows.Forms.RichTextBox();
			this.chkRightWaitOneScan = new System.Windows.Forms.CheckBox();
			this.btnSwapYesNo = new System.Windows.Forms.Button();
			this.grpRightDestination = new System.Windows.Forms.GroupBox();
			this.grpLeftDestination.SuspendLayout();
			this.grpRightDestination.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtRightDestination
			// 
			resources.ApplyResources(this.txtRightDestination, "txtRightDestination");
			this.txtRightDestination.Name = "txtRightDestination";
			this.txtRightDestination.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDestination_KeyDown);
			this.txtRightDestination.Leave += new System.EventHandler(this.txtDestination_Leave);
			// 
			// lblBlockNumberValue
			// 
			resources.ApplyResources(this.lblBlockNumberValue, "lblBlockNumberValue");
			this.lblBlockNumberValue.Name = "lblBlockNumberValue";
			// 
			// grpLeftDestination
			// 
			this.grpLeftDestination.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			this.grpLeftDestination.Controls.Add(this.txtLeftDestination);
			this.grpLeftDestination.Controls.Add(this.lblLeftDestination);
			this.grpLeftDestination.Controls.Add(this.chkLeftWaitOneScan);
			resources.ApplyResources(this.grpLeftDestination, "grpLeftDestination");
			this.grpLeftDestination.Name = "grpLeftDestination";
			this.grpLeftDestination.TabStop = false;
			// 
			// txtLeftDestination
			// 
			this.txtLeftDestination.AcceptsReturn = true;
			resources.ApplyResources(this.txtLeftDestination, "txtLeftDestination");
			this.txtLeftDestination.Name = "txtLeftDestination";
			this.txtLeftDestination.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDestination_KeyDown);
			this.txtLeftDestination.Leave += new System.EventHandler(this.txtDestination_Leave);
			// 
			// lblLeftDestination
			// 
			resources.ApplyResources(this.lblLeftDestination, "lblLeftDestination");
			this.lblLeftDestination.Name = "lblLeftDestination";
			// 
			// chkLeftWaitOneScan
			// 
			resources.ApplyResources(this.chkLeftWaitOneScan, "chkLeftWaitOneScan");
			this.chkLeftWaitOneScan.Name = "chkLeftWaitOneScan";
			this.chkLeftWaitOneScan.UseVisualStyleBackColor = true;
			// 
			// lblBlockNumberLabel
			// 
			resources.ApplyResources(this.lblBlockNumberLabel, "lblBlockNumberLabel");
			this.lblBlockNumberLabel.Name = "lblBlockNumberLabel";
			// 
			// lblComments
			// 
			resources.ApplyResources(this.lblComments, "lblComments");
			this.lblComments.Name = "lblComments";
			// 
			// lblRightDestination
			// 
			resources.ApplyResources(this.lblRightDestination, "lblRightDestination");
			this.lblRightDestination.Name = "lblRightDestination";
			// 
			// rtbComments
			// 
			resources.ApplyResources(this.rtbComments, "rtbComments");
			this.rtbComments.Name = "rtbComments";
			// 
			// chkRightWaitOneScan
			// 
			resources.ApplyResources(this.chkRightWaitOneScan, "chkRightWaitOneScan");
			this.chkRightWaitOneScan.Name = "chkRightWaitOneScan";
			this.chkRightWaitOneScan.UseVisualStyleBackColor = true;
			// 
			// btnSwapYesNo
			// 
			resources.ApplyResources(this.btnSwapYesNo, "btnSwapYesNo");
			this.btnSwapYesNo.Name = "btnSwapYesNo";
			this.btnSwapYesNo.UseVisualStyleBackColor = true;
			this.btnSwapYesNo.Click += new System.EventHandler(this.btnSwapYesNo_Click);
			// 
			// grpRightDestination
			// 
			this.grpRightDestination.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.grpRightDestination.Controls.Add(this.txtRightDestination);
			this.grpRightDestination.Controls.Add(this.chkRightWaitOneScan);
			this.grpRightDestination.Controls.Add(this.lblRightDestination);
			resources.ApplyResources(this.grpRightDestination, "grpRightDestination");
			this.grpRightDestination.Name = "grpRightDestination";
			this.grpRightDestination.TabStop = false;
			// 
			// PropertiesUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblBlockNumberValue);
			this.Controls.Add(this.grpLeftDestination);
			this.Controls.Add(this.lblBlockNumberLabel);
			this.Controls.Add(this.lblComments);
			this.Controls.Add(this.rtbComments);
			this.Controls.Add(this.btnSwapYesNo);
			this.Controls.Add(this.grpRightDestination);
			this.Name = "PropertiesUI";
			this.grpLeftDestination.ResumeLayout(false);
			this.grpLeftDestination.PerformLayout();
			this.grpRightDestination.ResumeLayout(false);
			this.grpRightDestination.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
