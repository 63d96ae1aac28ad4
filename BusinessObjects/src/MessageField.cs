using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using AppUtilities;

namespace BusinessObjects
{
	/// <summary>Holds the data and functions for a message field.
	/// </summary>
	public class MessageField
	{
		#region Message Field Types

		/// <summary>Describes the characteristics of a message field.</summary>
		public enum Types
		{
			/// <summary>A static message text field.</summary>
			StaticText = 0,

			/// <summary>A data entry field.</summary>
			DataEntry = 1,

			/// <summary>A data display field.</summary>
			DataDisplay = 2
		}

		#endregion

		#region Private Fields

		private const string DataEntryEscape = "&de";
		private const string DataDisplayEscape = "&dd";

		/// <summary>The parent of this object.</summary>
		private Message _Message;

		/// <summary>The type of this message field.</summary>
		private Types _Type;

		/// <summary>The contents of this message field.</summary>
		private string _Text;

		/// <summary>The offset of the first character in this field.</summary>
		private int _StartCell;

		/// <summary>The length (number of characters) in this field.</summary>
		private int _Length;

		/// <summary>If this is a data entry field, the data sub-type of this field.</summary>
		private AppUtilities.DISubTypes _DataEntryType;

		/// <summary>If this is a data display field, the LID of the field.</summary>
		private string _DataDisplayLID;

		/// <summary>The index into the _Text field of the next character to return.</summary>
		private int _GetCharIndex;

		#endregion

		#region Internal Fields

		/// <summary>A Data Table with data entry tokens.</summary>
		public static readonly System.Data.DataTable DataEntryTokensDT;

		/// <summary>A Data Table with data display tokens.</summary>
		public static System.Data.DataTable DataDisplayTokensDT_Invariant;

		#endregion

		#region External Fields

		public static System.Data.DataTable DataDisplayTokensDT;

		#endregion

		#region External Functions

		/// <summary>Compiles this message field into a .CFx compatible byte array.</summary>
		/// <param name="project">The containing <see cref="Project">Project</see>.</param>
		/// <param name="compileBuffer">The byte buffer where the result of the function is
		/// to be stored.</param>
		/// <returns><b>true</b> if successful.</returns>
		public bool Compile(Project project, CompileBuffer compileBuffer)
		{
			ASCIIEncoding convert = new ASCIIEncoding();

			switch (_Type)
			{
				// Data entry fields add no bytes here, and the method returns true.
				case Types.DataEntry:
						break;

				case Types.DataDisplay:
				{
					// cell position first.
					compileBuffer.Add((byte)StartCell);	// flags = 0

					// If the data item has been deleted then add the tokens for nothing.
					if (IsDeleted())
					{
						// Two zero bytes stand in for the token and the index, keeping the record
						// the same size. The compile still reports failure.
						compileBuffer.Add(0);
						compileBuffer.Add(0);

						String str = String.Format(FlowChart_Resources.CompileError_DeletedDataItemInMessage, _Message.LogicalID);

						_Message.Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.MessageMsg, CompileMessageTable.MsgLevels.Error, str, _Message);
						return false;
					}

					DataItem di = new DataItem(project, _DataDisplayLID);

					// token type | 0x80 (VAR_BIT)
					compileBuffer.Add((byte)(Cmplr.DiTypeToToken[di.Type] | 0x80));

					// logical index.
					compileBuffer.Add((byte)di.LogicalIndex);
					break;
				}

				case Types.StaticText:
				{
					// cell position first.
					compileBuffer.Add((byte)StartCell);		// (flags | bytes = 0)

					int numBytes = 0;

					// We have to add the numByte (see below) byte later because now we don't know that value.
					int numByteIndex = compileBuffer.Count;
					// This placeholder byte is overwritten after the loop with the number of
					// glyphs.
					compileBuffer.Add(0);

					string fieldChar;
					// An empty static text skips the loop and leaves the count at zero.
					if (GetFirstFieldChar(out fieldChar))
					do
					{
						if (fieldChar.StartsWith("&"))
						{
							switch (fieldChar)
							{
								case "&amp;":
									compileBuffer.Add(38); // '&'
										break;

								case "&UpA;":
										compileBuffer.Add(22); // Solid UpArrow
										break;

								case "&DnA;":
										compileBuffer.Add(23); // Solid DownArrow
										break;

								case "&LfA;":
										compileBuffer.Add(24); // Solid LeftArrow
										break;

								case "&RtA;":
										compileBuffer.Add(25); // Solid RightArrow
										break;

								case "&blb;":
										compileBuffer.Add(26); // Light Bullet
										break;

								case "&UpD;":
										compileBuffer.Add(27); // UpDiamond
										break;

								case "&DnD;":
										compileBuffer.Add(28); // DownDiamond
										break;

								case "&LfD;":
										compileBuffer.Add(29); // LeftDiamond
										break;

								case "&RtD;":
										compileBuffer.Add(30); // RightDiamond
										break;

								case "&ok;":
										compileBuffer.Add(31);
										break;

								// Any escape not listed above is emitted as '?' (63), so each
								// escape still takes exactly one cell.
								default:
										// Replace with a question mark glyph.
										compileBuffer.Add(63);
										break;
							}
						}
						else
						{
							// Convert the unicode text into a byte array.
							byte[] bytes = convert.GetBytes(fieldChar);

							// ASCIIEncoding turns characters outside 0 - 127 into '?', and only
							// the first byte of the run is used.
							compileBuffer.Add(bytes[0]);
						}

						++numBytes;

					} while (GetNextFieldChar(out fieldChar));

					// Replace the temporary text count byte with the correct value.
					compileBuffer[numByteIndex] = (byte)numBytes;
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Uncompiles a MessageField into a .FLx compatible format.
		/// </summary>
		public bool UnCompile(CompileBuffer uploadBuffer)
		{
			return true;
		}

		#endregion

		#region Message Field Properties

		/// <summary>Gets the type of this message field.</summary>
		public Types Type
		{
			[DebuggerStepThrough]
			get { return _Type; }
		}

		/// <summary>Gets the text of this message field.</summary>
		public string Text
		{
			[DebuggerStepThrough]
			get { return _Text; }
		}

		/// <summary>Gets the starting cell (0 - 79) of this message field.</summary>
		public int StartCell
		{
			[DebuggerStepThrough]
			get { return _StartCell; }
		}

		/// <summary>Gets the length in characters of this message field.</summary>
		public int Length
		{
			[DebuggerStepThrough]
			get { return _Length; }
		}

		/// <summary>Gets the data entry type of this message field.</summary>
		public AppUtilities.DISubTypes DataEntryType
		{
			[DebuggerStepThrough]
			get { return _DataEntryType; }
		}

		/// <summary>Gets the logical ID of (if it exists) a data display field.</summary>
		public string DataDisplayLID
		{
			[DebuggerStepThrough]
			get { return _DataDisplayLID; }
		}

		#endregion

		#region Construction

		static MessageField()
		{
			// Initialize the data entry and display token tables.
			DataEntryTokensDT = new System.Data.DataTable();
			DataEntryTokensDT.Columns.Add("ID", typeof(int));
			DataEntryTokensDT.Columns.Add("Token", typeof(string));
			DataEntryTokensDT.Columns.Add("Display", typeof(string));
			DataEntryTokensDT.Columns.Add("Length", typeof(int));
			DataEntryTokensDT.Columns.Add("Name", typeof(string));
			// ID is the primary key, so each sub-type or item type can appear at most once.
			DataEntryTokensDT.PrimaryKey = new DataColumn[] { DataEntryTokensDT.Columns[0] };

			// add in the culture appropriate data
			DataEntryTokensDT.Rows.Add(new object[] { DISubTypes.Integer, "&deint;", Project_Resources.MessageEditor_DE_Integer, 8, App.SubTypeNameLocalized[DISubTypes.Integer] });
			DataEntryTokensDT.Rows.Add(new object[] { DISubTypes.Date, "&dedat;", Project_Resources.MessageEditor_DE_Date, 8, App.SubTypeNameLocalized[DISubTypes.Date] });
			DataEntryTokensDT.Rows.Add(new object[] { DISubTypes.Time, "&detim;", Project_Resources.MessageEditor_DE_Time, 8, App.SubTypeNameLocalized[DISubTypes.Time] });
			DataEntryTokensDT.Rows.Add(new object[] { DISubTypes.DayOfWeek, "&dedow;", Project_Resources.MessageEditor_DE_DOW, 4, App.SubTypeNameLocalized[DISubTypes.DayOfWeek] });
			DataEntryTokensDT.Rows.Add(new object[] { DISubTypes.HrsMinSec, "&dehms;", Project_Resources.MessageEditor_DE_HMS, 8, App.SubTypeNameLocalized[DISubTypes.HrsMinSec] });
			DataEntryTokensDT.Rows.Add(new object[] { DISubTypes.MSec, "&desec;", Project_Resources.MessageEditor_DE_Seconds, 8, App.SubTypeNameLocalized[DISubTypes.MSec] });

			// initialize the data display tokens
			DataDisplayTokensDT_Invariant = new System.Data.DataTable();
			DataDisplayTokensDT_Invariant.Columns.Add("ID", typeof(int));
			DataDisplayTokensDT_Invariant.Columns.Add("Token", typeof(string));
			DataDisplayTokensDT_Invariant.Columns.Add("Display", typeof(string));
			DataDisplayTokensDT_Invariant.Columns.Add("Length", typeof(int));
			DataDisplayTokensDT_Invariant.Columns.Add("Name", typeof(string));
			DataDisplayTokensDT_Invariant.PrimaryKey = new DataColumn[] { DataDisplayTokensDT_Invariant.Columns[0] };

			// Every display row shares the "&dd" token; rows are told apart by ID. The Length
			// column is the number of cells the field takes up.
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.Input, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Input] + Project_Resources.MessageEditor_DD_Input, 4, App.DINameLocalized[DITypes.Input] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.Output, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Output] + Project_Resources.MessageEditor_DD_Output, 4, App.DINameLocalized[DITypes.Output] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.Flag, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Flag] + Project_Resources.MessageEditor_DD_Flag, 4, App.DINameLocalized[DITypes.Flag] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.Register, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Register] + Project_Resources.MessageEditor_DD_Register, 8, App.DINameLocalized[DITypes.Register] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.TimerCounter, DataDisplayEscape, App.DIPrefixLocalized[DITypes.TimerCounter] + Project_Resources.MessageEditor_DD_TC, 8, App.DINameLocalized[DITypes.TimerCounter] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.HSC, DataDisplayEscape, App.DIPrefixLocalized[DITypes.HSC] + Project_Resources.MessageEditor_DD_HSC, 8, App.DINameLocalized[DITypes.HSC] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.AnalogInput, DataDisplayEscape, App.DIPrefixLocalized[DITypes.AnalogInput] + Project_Resources.MessageEditor_DD_AIN, 8, App.DINameLocalized[DITypes.AnalogInput] });
			DataDisplayTokensDT_Invariant.Rows.Add(new object[] { DITypes.AnalogOutput, DataDisplayEscape, App.DIPrefixLocalized[DITypes.AnalogOutput] + Project_Resources.MessageEditor_DD_AOUT, 8, App.DINameLocalized[DITypes.AnalogOutput] });

			// This starts as a copy of the invariant table. GetDataDisplayTokenDT later trims it
			// for each project.
			DataDisplayTokensDT = new System.Data.DataTable();
			DataDisplayTokensDT.Columns.Add("ID", typeof(int));
			DataDisplayTokensDT.Columns.Add("Token", typeof(string));
			DataDisplayTokensDT.Columns.Add("Display", typeof(string));
			DataDisplayTokensDT.Columns.Add("Length", typeof(int));
			DataDisplayTokensDT.Columns.Add("Name", typeof(string));
			DataDisplayTokensDT.PrimaryKey = new DataColumn[] { DataDisplayTokensDT.Columns[0] };

			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.Input, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Input] + Project_Resources.MessageEditor_DD_Input, 4, App.DINameLocalized[DITypes.Input] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.Output, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Output] + Project_Resources.MessageEditor_DD_Output, 4, App.DINameLocalized[DITypes.Output] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.Flag, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Flag] + Project_Resources.MessageEditor_DD_Flag, 4, App.DINameLocalized[DITypes.Flag] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.Register, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Register] + Project_Resources.MessageEditor_DD_Register, 8, App.DINameLocalized[DITypes.Register] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.TimerCounter, DataDisplayEscape, App.DIPrefixLocalized[DITypes.TimerCounter] + Project_Resources.MessageEditor_DD_TC, 8, App.DINameLocalized[DITypes.TimerCounter] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.HSC, DataDisplayEscape, App.DIPrefixLocalized[DITypes.HSC] + Project_Resources.MessageEditor_DD_HSC, 8, App.DINameLocalized[DITypes.HSC] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.AnalogInput, DataDisplayEscape, App.DIPrefixLocalized[DITypes.AnalogInput] + Project_Resources.MessageEditor_DD_AIN, 8, App.DINameLocalized[DITypes.AnalogInput] });
			DataDisplayTokensDT.Rows.Add(new object[] { DITypes.AnalogOutput, DataDisplayEscape, App.DIPrefixLocalized[DITypes.AnalogOutput] + Project_Resources.MessageEditor_DD_AOUT, 8, App.DINameLocalized[DITypes.AnalogOutput] });

		}

		/// <summary>Creates a new bare MessageField object.</summary>
		/// <param name="msg">The parent message field.</param>
		/// <param name="startCell">The cell (0 - 79) that this text starts in.</param>
		/// <param name="text">The description of this field (analyzed in construction).</param>
		public MessageField(Message msg, int startCell, string text)
		{
			_Message = msg;

			// Only cells 0 - 79 are allowed. ParseText then checks that static text also ends
			// within the display.
			if (startCell < 0 || startCell > 79)
				throw new Exception("MessageField.MessageField: Invalid starting cell");

			_StartCell = startCell;
			_Text = text;

			ParseText();
		}

		/// <summary>Creates a copy of another MessageField object.</summary>
		/// <param name="msgField">The message field to be duplicated.</param>
		public MessageField(MessageField msgField)
		{
			_Message = msgField._Message;
			_StartCell = msgField._StartCell;
			_Type = msgField._Type;
			_Text = msgField._Text;
			_Length = msgField._Length;
			// The copy's character walk starts afresh rather than continuing the source's
			// position.
			_GetCharIndex = 0;

			_DataEntryType = msgField._DataEntryType;
			_DataDisplayLID = msgField._DataDisplayLID;
		}

		#endregion

		#region Communication with the Outside World

		//
		// Need to tell these tables if the project has HSC or AIN, AOUT.
		public static void GetDataDisplayTokenDT(Project project)
		{
			DataRowCollection rows = DataDisplayTokensDT.Rows;
			// The shared table is cleared and refilled in place, so anything already bound to it
			// sees the new rows.
			rows.Clear();

			rows.Add(new object[] { DITypes.Input, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Input] + Project_Resources.MessageEditor_DD_Input, 4, App.DINameLocalized[DITypes.Input] });
			rows.Add(new object[] { DITypes.Output, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Output] + Project_Resources.MessageEditor_DD_Output, 4, App.DINameLocalized[DITypes.Output] });
			rows.Add(new object[] { DITypes.Flag, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Flag] + Project_Resources.MessageEditor_DD_Flag, 4, App.DINameLocalized[DITypes.Flag] });
			rows.Add(new object[] { DITypes.Register, DataDisplayEscape, App.DIPrefixLocalized[DITypes.Register] + Project_Resources.MessageEditor_DD_Register, 8, App.DINameLocalized[DITypes.Register] });
			rows.Add(new object[] { DITypes.TimerCounter, DataDisplayEscape, App.DIPrefixLocalized[DITypes.TimerCounter] + Project_Resources.MessageEditor_DD_TC, 8, App.DINameLocalized[DITypes.TimerCounter] });
			// A null project lists every type. Otherwise HSC is listed only when at least one of
			// the two counters is not Off, and analog types only when the project has such items.
			if (project == null || (project.Configuration.HSC[0].Mode != DeviceConfig.HSCModes.Off || project.Configuration.HSC[1].Mode != DeviceConfig.HSCModes.Off))
				rows.Add(new object[] { DITypes.HSC, DataDisplayEscape, App.DIPrefixLocalized[DITypes.HSC] + Project_Resources.MessageEditor_DD_HSC, 8, App.DINameLocalized[DITypes.HSC] });
			if (project == null || project.DataItemView(DITypes.AnalogInput).Count > 0)
				rows.Add(new object[] { DITypes.AnalogInput, DataDisplayEscape, App.DIPrefixLocalized[DITypes.AnalogInput] + Project_Resources.MessageEditor_DD_AIN, 8, App.DINameLocalized[DITypes.AnalogInput] });
			if (project == null || project.DataItemView(DITypes.AnalogOutput).Count > 0)
				rows.Add(new object[] { DITypes.AnalogOutput, DataDisplayEscape, App.DIPrefixLocalized[DITypes.AnalogOutput] + Project_Resources.MessageEditor_DD_AOUT, 8, App.DINameLocalized[DITypes.AnalogOutput] });
		}

		/// <summary>Parses the text of a message field.</summary>
		private void ParseText()
		{
			_DataEntryType = AppUtilities.DISubTypes.None;
			_DataDisplayLID = string.Empty;

			if (_Text.StartsWith(DataEntryEscape))
			{
				// data entry
				_Type = Types.DataEntry;
				// Single quotes are doubled so that the text can be placed inside a DataTable
				// filter literal. The whole field text must match a token exactly.
				DataRow[] deRows = DataEntryTokensDT.Select(string.Format("Token='{0}'", _Text.Replace("'", "''")));

				// An unmatched token only asserts in debug builds. In release builds the type
				// stays None and the length keeps its earlier value.
				System.Diagnostics.Debug.Assert(deRows.Length == 1, "deRows.Length != 1");
				if (deRows.Length == 1)
				{
					_DataEntryType = (AppUtilities.DISubTypes)Convert.ToInt32(deRows[0]["ID"]);
					_Length = Convert.ToInt32(deRows[0]["Length"]);
				}
			}
			else if (_Text.StartsWith(DataDisplayEscape))
			{
				// data display
				_Type = Types.DataDisplay;
				// Takes the text between the three-character "&dd" prefix and the closing ';'.
				// Example: "&ddR-5;" gives "R-5". This assumes the text ends with ';'.
				_DataDisplayLID = _Text.Substring(3, _Text.Length - 3 - 1); // '-1' for the ';' on the end

				DITypes t = DataItem.GetType(_DataDisplayLID);

				// Looks the type up in the invariant table. That table always holds every type,
				// whatever the project-dependent DataDisplayTokensDT holds at the moment.
				DataRow[] ddRows = DataDisplayTokensDT_Invariant.Select(string.Format("ID='{0}'", (int)t));

				System.Diagnostics.Debug.Assert(ddRows.Length == 1, "ddRows.Length != 1");
				if (ddRows.Length == 1)
				{
					_Length = Convert.ToInt32(ddRows[0]["Length"]);
				}
			}
			else
			{
				// static text
				_Type = Types.StaticText;
				_Length = 0;
				_GetCharIndex = 0;

				string fieldChar;
				// The length is counted in glyphs, not string characters: "&UpA;" counts as one
				// cell. The walk leaves _GetCharIndex at the end of the text.
				while (GetNextFieldChar(out fieldChar))
					++_Length;

				// The display has 80 cells (0 - 79), so a field must end at or before cell 80.
				// Example: start 75 with 5 glyphs is allowed; 6 glyphs throws.
				if (_StartCell + _Length > 80)
					throw new Exception("MessageField.SetField: Text extends past the last character.");
			}
		}

		#endregion

		#region Internal Functions

		/// <summary>Gets the first character in the text contents of this field.</summary>
		/// <param name="fieldChar">The first character in the text contents of this field.</param>
		/// <returns><b>true</b> if successful.</returns>
		/// <exception cref="System.Exception">This call only applies to static text strings.</exception>
		public bool GetFirstFieldChar(out string fieldChar)
		{
			if (_Type != Types.StaticText)
				throw new Exception("MessageField.GetFirstFieldChar: Not a valid call for types other than StaticText.");

			_GetCharIndex = 0;

			return GetNextFieldChar(out fieldChar);
		}

		/// <summary>Gets the next character in the text contents of this field.</summary>
		/// <param name="fieldChar">The next character in the text contents of this field.</param>
		/// <returns><b>true</b> if successful.</returns>
		/// <exception cref="System.Exception">This call only applies to static text strings.</exception>
		public bool GetNextFieldChar(out string fieldChar)
		{
			if (_Type != Types.StaticText)
				throw new Exception("MessageField.GetNextFieldChar: Not a valid call for types other than StaticText.");

			fieldChar = string.Empty;
			if (_GetCharIndex >= _Text.Length)
				return false;

			// Plain characters start a run that reaches the end of the text, so fieldChar can hold
			// more than one character. Compile emits only its first byte, and the index moves on
			// by one position.
			if (_Text[_GetCharIndex++] != '&')
				fieldChar = _Text.Substring(_GetCharIndex - 1);
			else
			{
				int fieldCharS = _GetCharIndex - 1;
				// An escape runs from '&' through the next ';'. If there is no ';', it runs to
				// the end of the text.
				int fieldCharE = _Text.IndexOf(';', fieldCharS);
				_GetCharIndex = fieldCharE < 0 ? _Text.Length : fieldCharE + 1;
				fieldChar = _Text.Substring(fieldCharS, _GetCharIndex - fieldCharS);
			}

			return true;
		}

		#endregion
		#region Overrides & Operators

		/// <summary>Overrides MessageField.Equals()</summary>
		/// <param name="obj">The second object to be compared.</param>
		/// <returns><b>true</b> if the two objects are equivalent.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;

			MessageField msgField = (MessageField)obj;

			return Equals(msgField);
		}

		/// <summary>Checks to see if this message field is equivalent to another.</summary>
		/// <param name="msgField">The message field to compare this one with.</param>
		/// <returns><b>true</b> if the two are equivalent.</returns>
		public bool Equals(MessageField msgField)
		{
			if ((object)msgField == null)
				return false;

			// Equality uses only the start cell and the text. Type, length and LID all come from
			// parsing the text, so they follow from it.
			return _StartCell == msgField._StartCell && _Text == msgField._Text;
		}

		/// <summary>Overrides the == operator.</summary>
		/// <param name="field1">The first message field to be compared.</param>
		/// <param name="field2">The second message field to be compared.</param>
		/// <returns><b>true</b> if the function succeeds.</returns>
		public static bool operator ==(MessageField field1, MessageField field2)
		{
			if ((object)field1 == null)
				return (object)field2 == null;

			return field1.Equals(field2);
		}

		/// <summary>Overrides the != operator.</summary>
		/// <param name="field1">The first message field to be compared.</param>
		/// <param name="field2">The second message field to be compared.</param>
		/// <returns><b>true</b> if the function succeeds.</returns>
		public static bool operator !=(MessageField field1, MessageField field2)
		{
			return !(field1 == field2);
		}

		/// <summary>Overrides MessageField.GetHashCode()</summary>
		/// <returns>The hashcode for this object.</returns>
		public override int GetHashCode()
		{
			// The hash is taken from the same start cell and text that Equals compares, so equal
			// fields hash alike.
			return ToString().GetHashCode();
		}

		/// <summary>Overrides MessageField.ToString()</summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString()
		{
			// Example: cell 5 with text "Hi" gives "05:Hi".
			return string.Format("{0:d02}:{1}", _StartCell, _Text);
		}

		#endregion

		#region Data Item Management
		/// <summary>
		/// Offsets the data item id in a data display...
		/// </summary>
		public void OffsetDataItem(DataItemOffsetObject dioo, ref bool changesMade, ref bool hasDeletedItem)
		{
			if (_Type != Types.DataDisplay)
			{
				// only data displays need offsets
				return;
			}

			//
			// Do not offset things that were already deleted.
			// This will cause problems when selecting the message for editing
			// after deleting an item.
			if (IsDeleted())
			{
				// do not offset deleted items!.
				return;
			}

			int di = DataItem.GetLogicalIndex(_DataDisplayLID);
			AppUtilities.DITypes diType = DataItem.GetType(_DataDisplayLID);

			foreach (KeyValuePair<DITypes, DataItemOffsetObject.OffsetItem> kvp in dioo.OffsetItems)
			{
				DataItemOffsetObject.OffsetItem ofi = kvp.Value;

				if (diType == ofi.Type)
				{
					// When items are removed (Offset < 0), references at or above FirstItemIndex +
					// Offset that fall outside the shifted range are flagged as deleted rather
					// than moved. Example: FirstItemIndex 10 with Offset -3 gives max 7.
					int max = ofi.FirstItemIndex + ofi.Offset;
					if (di >= ofi.FirstItemIndex && di <= ofi.LastItemIndex)
						di += ofi.Offset;
					else if (ofi.Offset < 0 && di >= max)
					{
						// Marks the reference as deleted by adding 0x8000 to its index; IsDeleted
						// tests for an index of 0x8000 or more, and OffsetDataItem and Compile
						// both rely on that test. Example: index 12 becomes 0x800C (32780).
						di += 0x8000;
						hasDeletedItem = true;
					}

					// The LID and the field text are rebuilt together so that ToString, Equals and
					// GetHashCode, which use _Text, match the new reference.
					_DataDisplayLID = DataItem.MakeLogicalID(diType, di);
					_Text = string.Format("&dd{0};", _DataDisplayLID);

					changesMade = true;
					// Returns after the first offset entry whose type matches, so at most one
					// entry is applied per call. changesMade is set even if the index did not
					// move.
					return;
				}
			}
		}

		public bool IsDeleted()
		{
			return _Type == Types.DataDisplay && DataItem.GetLogicalIndex(_DataDisplayLID) >= 0x8000;
		}

		/// <summary>Gets the data item type of a data display field.</summary>
		public DITypes GetDDType()
		{
			if (_Type == Types.DataDisplay)
			{
				// Takes the prefix before the first '-'. A LID with no '-' makes Substring throw.
				string diTypePrefix = _DataDisplayLID.Substring(0, _DataDisplayLID.IndexOf('-'));
				int index = App.DIPrefixLocalized.IndexOfValue(diTypePrefix);

				// A prefix that is not in the localized table gives None.
				if (index >= 0)
					return App.DIPrefixLocalized.Keys[index];

				// Invalid.
				return DITypes.None;
			}
			else
				return DITypes.None;
		}

		#endregion
	}
}
