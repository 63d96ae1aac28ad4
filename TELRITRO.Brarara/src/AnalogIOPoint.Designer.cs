using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using AppUtilities;


namespace TELRITRO.Brarara
{
	public class AnalogIOPoint : UserControl
	{
		private System.Windows.Forms.Label lblLogicalID;
		private System.Windows.Forms.NumericUpDown upDnValue;
		private System.Windows.Forms.Label lblOutValue;
		
		public AnalogIOPoint(DITypes type, int index, BusinessObjects.NanoSimulator.IOExchangeData ioExchange): base()
		{
			InitializeComponent();

			Debug.Assert(type == DITypes.DIAIN || type == DITypes.DIAOUT, "type == DITypes.DIAIN || type == DITypes.DIAOUT");
			this.Enabled = true;
			_Type		= type;
			_Index		= index;
			lblLogicalID.Text = BusinessObjects.DataItem.MakeLogicalID(_Type, _Index);

            if (_Type == DITypes.DIAIN)           // testing for DIAIN
			{
				_ValuesArray = ioExchange.AnalogInputs;
				NumericUpDown upDnInValue = new NumericUpDown();
				upDnInValue.TextAlign = HorizontalAlignment.Left;
				upDnInValue.Size		= new Size(60,20);
				upDnInValue.Location	= new Point(10,20);
				upDnInValue.UpDownAlign = LeftRightAlignment.Right;
				upDnInValue.Maximum		= 9999;
				upDnInValue.Minimum		= 0;
				upDnInValue.ValueChanged += new System.EventHandler(this.upDnValue_ValueChanged);
				upDnInValue.Leave += new System.EventHandler(this.upDnValue_Leave);
				upDnInValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.upDnValue_MouseDown);
				Controls.Add(upDnInValue);
			}
			else										// this supports DIAOUT and error
			{
				_ValuesArray = ioExchange.AnalogOutputs;
				lblOutValue = new Label();
				lblOutValue.TextAlign	= ContentAlignment.MiddleLeft;
				lblOutValue.Size		= new Size(60,20);
				lblOutValue.Location	= new Point(10,20);
				Controls.Add(lblOutValue);
			}
		}

		private AppUtilities.DITypes _Type;
		private int _Index;
		private int _Value;
		private bool _InputActive;

		public int Value
		{
			get { return _Value;}
			set { _Value = value;}
		} 
		public bool InputActive { get {return _InputActive;}}

		// Shows the analog output's value from the exchange.
		public void UpdateOutput()
		{
			lblOutValue.Text = _ValuesArray[_Index].ToString();
		}

		private void upDnValue_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_InputActive = true;
		}
		int[] _ValuesArray = null;

		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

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
			base.Dispose(disposing);
		}

		private void upDnValue_ValueChanged(object sender, EventArgs e)
		{
			_ValuesArray[_Index] = (int)((NumericUpDown)sender).Value;
			_InputActive = false;
		}

		private void upDnValue_Leave(object sender, EventArgs e)
		{
			_InputActive = false;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalogIOPoint));
			this.lblLogicalID = new System.Windows.Forms.Label();
			this.upDnValue = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.upDnValue)).BeginInit();
			this.SuspendLayout();
			// 
			// lblLogicalID
			// 
			resources.ApplyResources(this.lblLogicalID, "lblLogicalID");
			this.lblLogicalID.Name = "lblLogicalID";
			// 
			// upDnValue
			// 
			resources.ApplyResources(this.upDnValue, "upDnValue");
			this.upDnValue.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.upDnValue.Name = "upDnValue";
			this.upDnValue.Value = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.upDnValue.ValueChanged += new System.EventHandler(this.upDnValue_ValueChanged);
			this.upDnValue.Leave += new System.EventHandler(this.upDnValue_Leave);
			this.upDnValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.upDnValue_MouseDown);
			// 
			// AnalogIOPoint
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.upDnValue);
			this.Controls.Add(this.lblLogicalID);
			this.Name = "AnalogIOPoint";
			((System.ComponentModel.ISupportInitialize)(this.upDnValue)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
