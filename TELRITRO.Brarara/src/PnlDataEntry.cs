/*
 * Collects one value from simulated display keys into a read-only text box: an integer, date,
 * time, day of week, hours:minutes:seconds, or seconds with milliseconds. RequestDataEntry sets up
 * a cEntryBox with an input pattern and up to three digit fields, then activates the control.
 * DisplayKeyDown routes each key to a per-subtype handler that updates the fields, redraws the
 * text and packs the fields into _CurrentDataEntryValue. OK or keyboard Enter sets
 * RequestComplete; the caller then calls GetDataEntryValue, which deactivates the control and
 * returns the packed value. UpdateUI refreshes the text and caret while a request is active.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.VisualBasic;

using AppUtilities;

namespace TELRITRO.Brarara
{
	public class PnlDataEntry : UserControl
	{
		#region Enums
		/// <summary>
		/// Digit keys are numbered as their digit, which cEntryField.KeyPress relies on when it
		/// casts the key to int.
		/// </summary>
		public enum DisplayKey
		{
			Key0 = 0,
			Key1 = 1,
			Key2 = 2,
			Key3 = 3,
			Key4 = 4,
			Key5 = 5,
			Key6 = 6,
			Key7 = 7,
			Key8 = 8,
			Key9 = 9,
			KeyUp = 10,
			KeyDn = 11,
			KeyLf = 12,
			KeyRt = 13,
			KeyOK = 14,
			KeyMIR = 15,
            KBEnter = 16
		}
		#endregion

		#region Private 
		private Form _Host;
		private DISubTypes _SubType;

		/// <summary>
		/// True from Activate until Deactivate; key input is ignored while false.
		/// </summary>
		private bool _Active;
		/// <summary>
		/// Set by OK or Enter, and cleared by GetDataEntryValue or CancelCurrentRequest.
		/// </summary>
		private bool _RequestComplete;
		private bool _EndedWithKeyboardEnter;

        /// <summary>
        /// The packed result; its layout depends on the subtype (see the ManageDataEntry methods).
        /// </summary>
        private int _CurrentDataEntryValue;
		private int _UpdateUICycleCount;

		#region class cEntryField
		/// <summary>
		/// One numeric part of an entry. CursorLocation places the caret within the display text,
		/// and MaxVal caps what digit keys can build.
		/// </summary>
		private class cEntryField
		{
			#region Members
			public string Name;
			public int Length; // = num chars in field
			public int CursorLocation; // = index of first number character
			public int MinVal;
			public int MaxVal;
			public int Value;
			#endregion

			#region Methods
			public void Set(string name, int length, int cursorLoc, int min, int max, int initVal)
			{
				Name = name;
				Length = length;
				CursorLocation = cursorLoc;
				MinVal = min;
				MaxVal = max;
				Value = initVal;
			}

			public void KeyPress(DisplayKey key)
			{
				switch (key)
				{
					case DisplayKey.Key0:
					case DisplayKey.Key1:
					case DisplayKey.Key2:
					case DisplayKey.Key3:
					case DisplayKey.Key4:
					case DisplayKey.Key5:
					case DisplayKey.Key6:
					case DisplayKey.Key7:
					case DisplayKey.Key8:
					case DisplayKey.Key9:
						// Appends the digit in decimal and drops any key that would pass MaxVal.
						// For Month (max 12) starting at 1: key 3 gives 13 and is ignored; key 2
						// gives 12.
						int newValue = Value * 10 + (int)key;
						if (newValue <= MaxVal)
							Value = newValue;
						break;
					case DisplayKey.KeyLf:
						// Deletes the last digit: 123 becomes 12, 5 becomes 0.
						Value = Value / 10;
						break;
				}
			}

			public override string ToString()
			{
				return string.Format("Name:{0,7}, Length:{1,2}, Min:{2,2}, Max:{3,2}, Value:{4,4}", Name, Length, MinVal, MaxVal, Value);
			}
			#endregion
		}
		#endregion

		#region class cEntryBox
		/// <summary>
		/// Always holds three fields; ActiveFieldCount says how many the current request uses, and
		/// CurrentFieldIndex picks which one receives digits.
		/// </summary>
		private class cEntryBox
		{
			#region Members
			public string Type;
			public cEntryField[] EntryField;
			public string InputPattern;
			public int ActiveFieldCount;
			public int CurrentFieldIndex;

			private StringBuilder _DisplayText;
			public string DisplayText
			{
				get { return _DisplayText.ToString(); }
				// Reuses the builder, clearing it before appending.
				set { _DisplayText.Length = 0; _DisplayText.Append(value); }
			}

			private StringBuilder _TextWithCursor;

			private bool _ShowCursor;
			public bool ShowCursor
			{
				get {return _ShowCursor; }
				set { _ShowCursor = value; }
			}
			#endregion

			#region Constructor
			public cEntryBox()
			{
				_DisplayText = new StringBuilder("________");
				_TextWithCursor = new StringBuilder("________");
				EntryField = new cEntryField[3];
				EntryField[0] = new cEntryField();
				EntryField[1] = new cEntryField();
				EntryField[2] = new cEntryField();
			}
			#endregion

			#region Methods
			public void KeyPress(DisplayKey key)
			{
				switch(key)
				{
					case DisplayKey.Key0:
					case DisplayKey.Key1: 
					case DisplayKey.Key2: 
					case DisplayKey.Key3: 
					case DisplayKey.Key4: 
					case DisplayKey.Key5: 
					case DisplayKey.Key6: 
					case DisplayKey.Key7: 
					case DisplayKey.Key8: 
					case DisplayKey.Key9: 
						EntryField[CurrentFieldIndex].KeyPress(key);
						break;
					case DisplayKey.KeyLf:
						// Left on an emptied field moves back one field, never below 0; on a
						// non-zero value it removes a digit instead.
						if (EntryField[CurrentFieldIndex].Value == 0)
							CurrentFieldIndex = Math.Max(0, CurrentFieldIndex - 1);
						else
							EntryField[CurrentFieldIndex].KeyPress(key);
						break;
					case DisplayKey.KeyRt: 
						// Advances to the next field, capped at the last active one; Up, Dn and OK
						// do nothing here.
						CurrentFieldIndex = Math.Min(ActiveFieldCount - 1, CurrentFieldIndex + 1);
						break;
				}
			}

			public override string ToString()
			{
				return string.Format("Type:{0}, FieldCount:{1}, Index:{2}", Type, ActiveFieldCount, CurrentFieldIndex);
			}
			#endregion
    }
    #endregion

    #endregion

		#region Public
    #region Accessors
		#region Get
		public bool Active { get { return _Active; } }
		public bool RequestComplete { get { return _RequestComplete; } }
        public bool EndedWithKeyboardEnter { get { return _EndedWithKeyboardEnter; } }
		#endregion
		#endregion

    #region Constructor
		public PnlDataEntry()
		{
            // VS-generated Windows Forms Designer boilerplate initialization
			InitializeComponent();

            // The user control stays disabled until a data entry request activates it...
            this.Enabled = false;
			txtEntryValue.Text = string.Empty;

			_EntryBox = new cEntryBox();
			_UpdateUICycleCount = 0;
		}
		#endregion

		#region Methods
    /// <summary>
    /// Returns to the first field, shows the blank pattern and highlights the box in yellow.
    /// </summary>
    private void Activate()
    {
			_EntryBox.CurrentFieldIndex = 0;
			_EntryBox.ShowCursor = false;
			_EntryBox.DisplayText = _EntryBox.InputPattern;
            
			txtEntryValue.Text = _EntryBox.DisplayText;
			txtEntryValue.SelectionStart = 5;
			txtEntryValue.SelectionLength = 0;
			txtEntryValue.BackColor = Color.Yellow;
			txtEntryValue.ForeColor = Color.Black;
            
			this._Active = true;
			this._EndedWithKeyboardEnter = false;
                        
            // Must make control enabled in order to get keyboard focus...
            this.Enabled = true;
            this.Focus();
    }

    /// <summary>
    /// Leaves the last text visible in grey and disables the control, so UpdateUI stops refreshing
    /// it.
    /// </summary>
    private void Deactivate()
    {
			_EntryBox.ShowCursor = false;
			txtEntryValue.Text = _EntryBox.DisplayText;
			txtEntryValue.BackColor = Color.LightGray;
			txtEntryValue.ForeColor = Color.Gray;
			_Active = false;
			this.Enabled = false;
		}

		public void UpdateUI()
		{
      if (!this.Enabled) return;
      
			_UpdateUICycleCount = (_UpdateUICycleCount+1) % 9;
			_EntryBox.ShowCursor = _UpdateUICycleCount > 20;
			txtEntryValue.Text = _EntryBox.DisplayText;
			// Puts the caret one past the field's CursorLocation; for the date Day field (4) the
			// caret sits at 5.
			txtEntryValue.SelectionStart = _EntryBox.EntryField[_EntryBox.CurrentFieldIndex].CursorLocation + 1;
			txtEntryValue.SelectionLength = 0;
		}

		public void RequestDataEntry(Form host, DISubTypes subType)
		{
			this._Host = host;
			this._SubType = subType;
			this._CurrentDataEntryValue = 0;

			switch(_SubType)
			{
				case DISubTypes.DIINTEGER: 
					_EntryBox.Type = "Integer";
					_EntryBox.ActiveFieldCount = 1;
					_EntryBox.InputPattern = "________";
          _EntryBox.EntryField[0].Set("Value", 8, 7, App.Min_IntValue, App.Max_IntValue, 0);
					break;
				case DISubTypes.DIDATE:
					_EntryBox.Type = "Date";
					_EntryBox.ActiveFieldCount = 3;
					_EntryBox.InputPattern = "_1/_1/00";
					_EntryBox.EntryField[0].Set("Month", 2, 1, 1, 12, 1);
					_EntryBox.EntryField[1].Set("Day", 2, 4, 1, 31, 1);
					_EntryBox.EntryField[2].Set("Year", 2, 7, 0, 99, 0);
					// Date packs year << 16, month << 8 and day, so the starting 1/1/00 gives 0 +
					// 256 + 1 = 257. Only date sets a starting value here; the other subtypes stay
					// 0 until a key is handled.
					_CurrentDataEntryValue = (_EntryBox.EntryField[2].Value << 16) + 
						(_EntryBox.EntryField[0].Value << 8) + _EntryBox.EntryField[1].Value;
					break;
				case DISubTypes.DITIME: 
					_EntryBox.Type = "Time";
					_EntryBox.ActiveFieldCount = 3;
					_EntryBox.InputPattern = "__:__:__";
					_EntryBox.EntryField[0].Set("Hour", 2, 1, 0, 23, 0);
					_EntryBox.EntryField[1].Set("Minute", 2, 4, 0, 59, 0);
					_EntryBox.EntryField[2].Set("Seconds", 2, 7, 0, 59, 0);
					break;
				case DISubTypes.DIDOW: 
					_EntryBox.Type = "DOW";
					_EntryBox.ActiveFieldCount = 0;
					_EntryBox.EntryField[0].Set("DOW", 0, 0, 0, 6, 0);
					// Day of week starts at index 0 of the current culture's abbreviated day
					// names, which .NET orders from Sunday.
					_EntryBox.InputPattern = System.Globalization.DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[_CurrentDataEntryValue];
					break;
				case DISubTypes.DIHMS: 
					_EntryBox.Type = "HMS";
					_EntryBox.ActiveFieldCount = 3;
					_EntryBox.InputPattern = "_0:00:00";
					_EntryBox.EntryField[0].Set("Hours", 2, 1, 0, 99, 0);
					_EntryBox.EntryField[1].Set("Minutes", 2, 4, 0, 99, 0);
					_EntryBox.EntryField[2].Set("Seconds", 2, 7, 0, 99, 0);
					break;
				case DISubTypes.DIMSEC: 
					_EntryBox.Type = "mSec";
					_EntryBox.ActiveFieldCount = 2;
					_EntryBox.InputPattern = "___0.000";
					// Seconds up to 9999 and milliseconds up to 999, combined later as seconds *
					// 1000 + milliseconds.
					_EntryBox.EntryField[0].Set("Second", 4, 3, 0, 9999, 0);
					_EntryBox.EntryField[1].Set("mSec", 3, 7, 0, 999, 0);
					break;
			}

			Activate();
		}

		public int GetDataEntryValue()
		{
			// Returns whatever the last handled key packed, so a request finished without any key
			// keeps the value set in RequestDataEntry.
			Deactivate();
			_RequestComplete = false;
			return _CurrentDataEntryValue;
		}

    public void CancelCurrentRequest()
    {
      // Does nothing when no request is active; otherwise it also blanks the text and zeroes the
      // value.
      if (!_Active) return;
      
      Deactivate();
      _RequestComplete = false;
      _EntryBox.ShowCursor = false;
      _EntryBox.DisplayText = string.Empty;
      _CurrentDataEntryValue = 0;
    }

    public void DisplayKeyDown(DisplayKey key)
		{
			if (!_Active)
				return;

			// OK and Enter finish the request; EndedWithKeyboardEnter tells them apart. Once
			// complete, other keys are ignored until the flag is cleared.
			if (key == DisplayKey.KeyOK || key == DisplayKey.KBEnter)
      {
        _RequestComplete = true;
        _EndedWithKeyboardEnter = key == DisplayKey.KBEnter;
      }
      else if (!_RequestComplete)
			{
				switch(_SubType)
				{
					case DISubTypes.DIINTEGER:
						ManageDataEntryInteger(key);
						break;
					case DISubTypes.DIDATE:
						ManageDataEntryDate(key);
						break;
					case DISubTypes.DITIME:
						ManageDataEntryTime(key);
						break;
					case DISubTypes.DIDOW:
						ManageDataEntryDayOfWeek(key);
						break;
					case DISubTypes.DIHMS:
						ManageDataEntryHMS(key);
						break;
					case DISubTypes.DIMSEC:
						ManageDataEntryMSec(key);
						break;
				}
			}
		}

    private void ManageDataEntryInteger(DisplayKey key)
    {
			_EntryBox.KeyPress(key);
			// Right-aligned in eight characters, the width of the input pattern.
			_EntryBox.DisplayText = string.Format("{0,8}", _EntryBox.EntryField[0].Value);
			_CurrentDataEntryValue = _EntryBox.EntryField[0].Value;
		}

    private void ManageDataEntryDate(DisplayKey key)
    {
			_EntryBox.KeyPress(key);
			// Month and day are space-padded and year zero-padded: 3, 7 and 5 show as " 3/ 7/05".
			_EntryBox.DisplayText = string.Format("{0,2}/{1,2}/{2:d2}", _EntryBox.EntryField[0].Value, 
				_EntryBox.EntryField[1].Value, _EntryBox.EntryField[2].Value);
			_CurrentDataEntryValue = (_EntryBox.EntryField[2].Value << 16) + 
				(_EntryBox.EntryField[0].Value << 8) + _EntryBox.EntryField[1].Value;
		}

    private void ManageDataEntryTime(DisplayKey key)
    {
			_EntryBox.KeyPress(key);
			_EntryBox.DisplayText = string.Format("{0:d2}:{1:d2}:{2:d2}", _EntryBox.EntryField[0].Value, 
				_EntryBox.EntryField[1].Value, _EntryBox.EntryField[2].Value);
			// Packs hour << 16, minute << 8 and second: 12:34:56 gives 786432 + 8704 + 56 =
			// 795192. Each part stays under 256, so the parts do not overlap.
			_CurrentDataEntryValue = (_EntryBox.EntryField[0].Value << 16) + 
				(_EntryBox.EntryField[1].Value << 8) + _EntryBox.EntryField[2].Value;
		}

    private void ManageDataEntryDayOfWeek(DisplayKey key)
    {
			switch (key)
			{
				case DisplayKey.KeyUp:
					// Up steps back and wraps from 0 to 6; Dn steps forward and wraps from 6 to 0.
					// Other keys only redraw the current name.
					if (--_CurrentDataEntryValue < 0)
						_CurrentDataEntryValue = 6;
					break;
				case DisplayKey.KeyDn:
					if (++_CurrentDataEntryValue > 6)
						_CurrentDataEntryValue = 0;
					break;
			}
			_EntryBox.DisplayText = System.Globalization.DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[_CurrentDataEntryValue];
		}

    private void ManageDataEntryHMS(DisplayKey key)
    {
			_EntryBox.KeyPress(key);
			_EntryBox.DisplayText = string.Format("{0:d2}:{1:d2}:{2:d2}", _EntryBox.EntryField[0].Value, 
				_EntryBox.EntryField[1].Value, _EntryBox.EntryField[2].Value);
			// Same packing as time; each field is capped at 99, so it still fits in 8 bits.
			_CurrentDataEntryValue = (_EntryBox.EntryField[0].Value << 16) + 
				(_EntryBox.EntryField[1].Value << 8) + _EntryBox.EntryField[2].Value;
    }

    private void ManageDataEntryMSec(DisplayKey key)
    {
			_EntryBox.KeyPress(key);
			_EntryBox.DisplayText = string.Format("{0,4}.{1:d03}", _EntryBox.EntryField[0].Value, 
				_EntryBox.EntryField[1].Value);
			// For example, 12 seconds and 5 milliseconds show as "  12.005" and pack to 12005.
			_CurrentDataEntryValue = _EntryBox.EntryField[0].Value * 1000 + _EntryBox.EntryField[1].Value;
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PnlDataEntry));
      this.txtEntryValue = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // txtEntryValue
      // 
      this.txtEntryValue.BackColor = System.Drawing.Color.Ivory;
      resources.ApplyResources(this.txtEntryValue, "txtEntryValue");
      this.txtEntryValue.ForeColor = System.Drawing.Color.LightGray;
      this.txtEntryValue.Name = "txtEntryValue";
      this.txtEntryValue.ReadOnly = true;
      // 
      // PnlDataEntry
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.txtEntryValue);
      this.Name = "PnlDataEntry";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    
    #region Members
    private cEntryBox _EntryBox;
    private System.Windows.Forms.TextBox txtEntryValue;
    private System.ComponentModel.IContainer components = null;
    #endregion
	}
}
