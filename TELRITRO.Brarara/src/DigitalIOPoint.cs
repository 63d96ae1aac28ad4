/*
 * Shows one digital I/O bit as a coloured panel with a logical-ID label, bound to one bit array of
 * the shared exchange data and an index into it. The constructor or Setup picks the array by type
 * (inputs, outputs or function keys). Input and function-key points can be clicked, and each click
 * writes straight into that shared array. Output points are read-only here: the caller calls
 * UpdateOutput to pull the current bit, and SetButtonColor repaints after every change.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using static BusinessObjects.NanoSimulator;
using BusinessObjects;

using AppUtilities;

namespace TELRITRO.Brarara
{
  public class DigitalIOPoint : UserControl
  {
		#region Private
		private DITypes _Type;
    private int _Index;
    private bool _BitState;
    private bool _ButtonEnabled;
		
		private Color Color_InputDisabled = Color.DimGray;
		private Color Color_InputOff = Color.Gray;
		private Color Color_InputOn = Color.LightGreen;

		private Color Color_OutputDisabled = Color.DimGray;
		private Color Color_OutputOff = Color.DarkRed;
		private Color Color_OutputOn = Color.Red;

    private Color Color_FKeyDisabled = Color.DimGray;
    private Color Color_FKeyOn = Color.LightGreen;
    private Color Color_FKeyOff = Color.YellowGreen;

		/// <summary>
		/// The array is owned by the exchange data, not copied, so bits written by clicks are seen
		/// by everything else reading the same exchange data.
		/// </summary>
		private BitArray _BitArray = null;
		#endregion

		#region Public

		#region Accessors
		public bool State
    {
      get { return _BitState; }
      // Setting State only repaints; it never writes to _BitArray, so only the mouse handlers push
      // changes back.
      set { _BitState = value; SetButtonColor(); }
		}

		public bool ButtonEnabled
		{
			get { return _ButtonEnabled; }
			// Does not repaint; the enabled or disabled colour shows on the next State set or
			// click.
			set { _ButtonEnabled = value; }
		}
		#endregion

    #region Constructors
    /// <summary>
    /// Allows only inputs and outputs (asserted) and starts enabled; only inputs get mouse
    /// handlers, so an output point built here ignores clicks.
    /// </summary>
    public DigitalIOPoint(DITypes type, int index, IOExchangeData ioExchange)
		{
			// VS-generated Windows Forms Designer boilerplate initialization
			InitializeComponent();

			Debug.Assert(type == DITypes.DIINPUT || type == DITypes.DIOUTPUT, "type == DITypes.DIINPUT || type == DITypes.DIOUTPUT");

			this.Enabled = true;

      _Type = type;
      _Index = index;
      _ButtonEnabled = true;

      if (_Type == DITypes.DIINPUT)
        _BitArray = ioExchange.Inputs;
      else
        _BitArray = ioExchange.Outputs;

      lblLogicalID.Text = DataItem.MakeLogicalID(_Type, _Index);

      if (type == DITypes.DIINPUT)
      {
        pnlIOPoint.MouseDown += new MouseEventHandler(pnlIOPoint_MouseDown);
        pnlIOPoint.MouseUp += new MouseEventHandler(pnlIOPoint_MouseUp);
      }

      SetButtonColor();
		}

    public void Setup(DITypes type, int index, IOExchangeData ioExchange)
    {
      // VS-generated Windows Forms Designer boilerplate initialization
      if (pnlIOPoint == null)
        InitializeComponent();

      Debug.Assert(type == DITypes.DIINPUT || type == DITypes.DIOUTPUT || type == DITypes.DIFKEY, "type == DITypes.DIINPUT || type == DITypes.DIOUTPUT || type == DITypes.DIFKEY");

      _Type = type;
      _Index = index;
      // Setup leaves the point disabled, so clicks are ignored and the disabled colour shows until
      // ButtonEnabled is set true.
      _ButtonEnabled = false;

      switch(_Type)
      {
        case DITypes.DIINPUT: _BitArray = ioExchange.Inputs; break;
        case DITypes.DIOUTPUT: _BitArray = ioExchange.Outputs; break;
        case DITypes.DIFKEY: _BitArray = ioExchange.FKeys; break;
      }

      lblLogicalID.Text = DataItem.MakeLogicalID(_Type, _Index);

      // Removing first keeps the handlers from being attached twice when Setup runs again on the
      // same control; a new delegate for the same method and target matches the one already
      // attached.
      pnlIOPoint.MouseDown -= new MouseEventHandler(pnlIOPoint_MouseDown);
      pnlIOPoint.MouseUp -= new MouseEventHandler(pnlIOPoint_MouseUp);
      if (type == DITypes.DIINPUT || type == DITypes.DIFKEY)
      {
        pnlIOPoint.MouseDown += new MouseEventHandler(pnlIOPoint_MouseDown);
        pnlIOPoint.MouseUp += new MouseEventHandler(pnlIOPoint_MouseUp);
      }

      SetButtonColor();
		}
		#endregion

    #region Methods
    public void UpdateOutput()
    {
      Debug.Assert(_Type == DITypes.DIOUTPUT, "_Type == DITypes.DIOUTPUT");
      // Goes through State so the panel colour follows the bit just read.
      State = _BitArray[_Index];
    }

    private void SetButtonColor()
    {
      // A disabled point always shows the disabled colour, whatever its bit.
      switch (_Type)
      {
        case DITypes.DIINPUT :
					if (!_ButtonEnabled)
						pnlIOPoint.BackColor = Color_InputDisabled;
					else
						pnlIOPoint.BackColor = _BitState ? Color_InputOn : Color_InputOff;
					break;
        case DITypes.DIOUTPUT:
					if (!_ButtonEnabled)
						pnlIOPoint.BackColor = Color_OutputDisabled;
					else
						pnlIOPoint.BackColor = _BitState ? Color_OutputOn : Color_OutputOff;
					break;
        case DITypes.DIFKEY:
          if (!_ButtonEnabled)
            pnlIOPoint.BackColor = Color_FKeyDisabled;
          else
            pnlIOPoint.BackColor = _BitState ? Color_FKeyOn : Color_FKeyOff;
          break;
      }
    }

		private void pnlIOPoint_MouseDown(object sender, MouseEventArgs e)
		{
			if (!_ButtonEnabled)
				return;
			// Mouse down toggles for any button.
			_BitState = !_BitState;
			_BitArray[_Index] = _BitState;
			SetButtonColor();
		}

		private void pnlIOPoint_MouseUp(object sender, MouseEventArgs e)
		{
			if (!_ButtonEnabled)
				return;
			// Only a left release toggles back, so a left click is momentary and other buttons
			// latch: bit false, left press gives true, release gives false; a right press gives
			// true and it stays.
			if (e.Button == MouseButtons.Left)
			{
				_BitState = !_BitState;
				_BitArray[_Index] = _BitState;
				SetButtonColor();
			}
		}
		#endregion
		#endregion // Public

		#region Protected
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

    #region Private
		private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalIOPoint));
      this.pnlIOPoint = new System.Windows.Forms.Panel();
      this.lblLogicalID = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // pnlIOPoint
      // 
      this.pnlIOPoint.BackColor = System.Drawing.SystemColors.ControlDark;
      this.pnlIOPoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.pnlIOPoint, "pnlIOPoint");
      this.pnlIOPoint.Name = "pnlIOPoint";
      // 
      // lblLogicalID
      // 
      resources.ApplyResources(this.lblLogicalID, "lblLogicalID");
      this.lblLogicalID.Name = "lblLogicalID";
      // 
      // DigitalIOPoint
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pnlIOPoint);
      this.Controls.Add(this.lblLogicalID);
      this.Name = "DigitalIOPoint";
      this.ResumeLayout(false);

    }
    #endregion

    #region Members
    private System.Windows.Forms.Panel pnlIOPoint;
    private System.Windows.Forms.Label lblLogicalID;
    private System.ComponentModel.IContainer components = null;
    #endregion
  }
}
