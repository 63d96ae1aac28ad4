using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Displayed when LCL-Series Modular Controller reaches the 
    /// data entry step of the control sequence.
    /// </summary>
    /// <remarks>
    /// Each message contains an ordered list of MessageField objects that 
    /// collectively constitute all of the Toolkit Simple Editor control 
    /// entries presented in a single Message window.
    /// </remarks>
    public class Message
    {
        #region Private Items
        private Project _Project;
        private long _MessageID;        // Database unique identifier
        private String _LogicalID;      // Logical 'nnn' portion of identifier "Mnnn:ddd"
                                        // 000<LogicalID<256
        private Boolean _ChangesMade;
        private StringBuilder _LineClears;    // string of "T" or "F" characters
                                              // indicating Display line clear for
                                              // each of the Display lines.
        private MsgDestination _Destination;  // Bitmap indicating which Mux Servers
                                              // should receive this message.
        private List<MessageField> _MessageFields;
        DISubTypes _DataEntryType;     // one of DataItem.DISubTypes if data entry message, 
                                              //                            otherwise, DISubTypes.None
        int _DataEntryLocation;                // ignore unless TK 3.62 and later and data entry message
        #endregion
        #region Public Members
        /// <summary>
        /// Compiles a control sequence message for an LCL
        /// </summary>
        /// <param name="project">The Project associated with 
        /// this message.  This parameter can be null; it 
        /// provides a means for accessing Project-wide 
        /// information</param>
        /// <param name="compileBuffer">Buffer to write compiled control 
        /// sequence message.</param>
        /// <returns>True if succesful,False if failure occurs.</returns>
        public Boolean Compile(Project project,
            CompileBuffer compileBuffer)
        {
            // The start offset is taken before the length placeholders are added, so the length
            // patched in later counts its own two bytes.
            Int32 messageStartOffset = compileBuffer.Count;
            Boolean ret = true;     // assume success until its found to be otherwise
            switch (Cmplr.Schema)
            {
                case 10:
                case 11:
                case 12:
                case 13:  // schemas 10 through 13 have an embedded crc & length added later
                    compileBuffer.Add(0);   // placeholder for LSB of message length
                    compileBuffer.Add(0);   // placeholder for MSB of message length
                    break;
                default:
                    break;
            }

            // UnCompile reverses this mapping. Wire value 0 is None and 1 is EASCII. Every other
            // subtype is written as its own enum value, so those enum values must equal their wire
            // codes.
            if (_DataEntryType == DISubTypes.None)
                compileBuffer.Add(0);
            else if (_DataEntryType == DISubTypes.EASCII)
                compileBuffer.Add(1);   // EASCII same as NA for compatibility w/PTVs
            else
                compileBuffer.Add((Byte)_DataEntryType);

            // A None message writes only its type byte, plus the length and CRC for schemas 10-13.
            // Any line clear, destination or field added through the setters or AddMessageField
            // changes None to EASCII so that this body gets written.
            if (_DataEntryType != DISubTypes.None)
            {
                // DataEntryMsg
                compileBuffer.Add((Byte)_DataEntryLocation);

                Byte bitFlags = 0;

                // Line clear character i sets bit i. For example, "TFTF" gives 0x05. Every
                // character of the string is used, so an eight-flag string sets bits 0-7.
                for (int i = 0; i < _LineClears.Length; i++)
                {
                    if (_LineClears[i] == 'T')
                        bitFlags |= (Byte)(1 << i);
                }

                switch (Cmplr.Schema)
                {
                    case 1:
                    case 2:
                    case 3:  // schemas 1, 2, and 3 put destination in upper nibble
                        // The low nibble holds the line clears. For example, destination 2 with
                        // flags 0x05 gives 0x25.
                        bitFlags |= (Byte)(Convert.ToByte(_Destination) << 4);
                        compileBuffer.Add(bitFlags);
                        break;
                    case 10:
                    case 11:
                    case 12:
                    case 13:  // schemas 10 through 13 have a separate destination field
                        compileBuffer.Add(bitFlags);
                        // The destination byte follows the flags byte; UnCompile reads them in the
                        // same order.
                        compileBuffer.Add(Convert.ToByte(_Destination));
                        break;
                    default:
                        break;
                }

                // For non-EASCII types the count leaves out one field: the data entry field, which
                // UnCompile rebuilds from the data entry location instead of reading it.
                if (_DataEntryType == DISubTypes.EASCII)
                    compileBuffer.Add((Byte)_MessageFields.Count);
                else
                    compileBuffer.Add((Byte)(_MessageFields.Count - 1));    // skip text receive field
                // for each MessageField in message, Compile it
                foreach (MessageField messageField in _MessageFields)
                {
                    // &= lets the remaining fields still compile after a failure, while the result
                    // stays false.
                    ret &= messageField.Compile(project, compileBuffer);
                }
                // update count of messageFields
                compileBuffer.MsgFieldCount += _MessageFields.Count;
            }
            switch (Cmplr.Schema)
            {
                case 10:
                case 11:
                case 12:
                case 13:  // schemas 10 through 13 message crc/length added later
                    // The length runs from the first placeholder byte to the current end and is
                    // taken before the CRC byte is appended, so it excludes the CRC. A message
                    // with no data entry is 3 bytes: two length bytes and the type byte. The
                    // UInt16 cast wraps above 65535.
                    UInt16 msgLength = (UInt16)(compileBuffer.Count - messageStartOffset);
                    // Little-endian, matching UnCompile: a length of 0x0123 is written as 0x23,
                    // then 0x01.
                    compileBuffer[messageStartOffset] = App.lsb(msgLength);
                    compileBuffer[messageStartOffset + 1] = App.msb(msgLength);
                    // Appended only after the length is patched, so the CRC byte stays outside the
                    // length.
                    compileBuffer.AddCRC(messageStartOffset);
                    break;
                default:
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Unompiles this Message from a compiled LCL control sequence.
        /// </summary>
        /// <param name="uploadBuffer">Compiled LCL control sequence buffer.</param>
        /// <returns>True if success, false otherwise.</returns>
        public Boolean UnCompile(CompileBuffer uploadBuffer)
        {
            // Clear resets the line clears to "FFFF", the destination, the field list and the
            // type, so nothing from earlier content survives.
            Clear();
            // The start index is taken before the length bytes so the CRC check covers the whole
            // message.
            int uploadBufferStart = uploadBuffer.ReadIndex;
            Int32 msgLength = 0;
            switch (Cmplr.Schema)
            {
                case 10:
                case 11:
                case 12:
                case 13:      // CRC and length embedded in control sequence
                    // C# evaluates the left operand first, so the first byte read is the LSB. For
                    // example, 0x34 then 0x12 gives 0x1234.
                    msgLength = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8);
                    break;
                default:
                    break;
            }

            int msgTypeElement = uploadBuffer.GetByte();
            switch (msgTypeElement)
            {
                case 0:
                    _DataEntryType = DISubTypes.None;
                    break;
                case 1:
                    _DataEntryType = DISubTypes.EASCII;
                    break;
                default:
                    _DataEntryType = (DISubTypes)msgTypeElement;
                    break;
            }

            // A project is present only when one was supplied to the constructor. The data item
            // for _LogicalID is expected to exist; the assert fires only in debug builds.
            if (_Project != null)
            {
                DataItem di = _Project.GetDataItem(_LogicalID);
                Debug.Assert(di != null, "di != null");
                di.SetSubType(_DataEntryType);
            }

            if (_DataEntryType != DISubTypes.None)
            {   // DataEntryMsg
                // Set after Clear, which had set it false; only data entry messages are marked as
                // changed.
                _ChangesMade = true;
                _DataEntryLocation = uploadBuffer.GetByte();    // V3.62 and later
                // Flags : Lcntr : [DestReC] : FunNum : F1 : F2 : ... : Fn
                Byte bitFlags = uploadBuffer.GetByte();
                switch (Cmplr.Schema)
                {
                    case 1:
                    case 2:
                    case 3:      // destination in nibble
                        // This mirrors Compile. For example, 0x25 gives destination 2 and line
                        // clears "TFTF".
                        _Destination =
                            (MsgDestination)((bitFlags >> 4) & 0x0F);
                        bitFlags &= 0x0F;
                        _LineClears.Length = 0;
                        _LineClears.Append("FFFF");
                        for (int i = 0; i < 4; i++)
                        {
                            if ((bitFlags & 0x01) != 0)
                                _LineClears[i] = 'T';
                            bitFlags >>= 1;
                        }
                        break;
                    case 10:
                    case 11:
                    case 12:
                    case 13:      // destination in seperate byte
                        _Destination = (MsgDestination)uploadBuffer.GetByte();
                        _LineClears.Length = 0;
                        // These schemas yield eight line clear characters, whereas Clear and the
                        // constructors use four. GetLineClearFlag only reaches the first four, and
                        // IsBlank compares against the four-character "FFFF".
                        _LineClears.Append("FFFFFFFF");
                        for (int i = 0; i < 8; i++)
                        {
                            if ((bitFlags & 0x01) != 0)
                                _LineClears[i] = 'T';
                            bitFlags >>= 1;
                        }
                        break;
                    default:
                        break;
                }

                // The data entry field is not in the stream. It is rebuilt at _DataEntryLocation
                // with a placeholder token for its subtype.
                if (_DataEntryType != DISubTypes.EASCII)
                {   // add Text receive to first MessageField
                    String text;
                    switch (_DataEntryType)
                    {
                        case DISubTypes.Integer:
                            text = "&deint;";   //     "[Value]"
                            break;
                        case DISubTypes.Date:
                            text = "&dedat;";    //     "[Date]"
                            break;
                        case DISubTypes.Time:
                            text = "&detim;";    //     "[Time]"
                            break;
                        case DISubTypes.DayOfWeek:
                            text = "&dedow;";    //     "[Day of Week]"
                            break;
                        case DISubTypes.HrsMinSec:
                            text = "&dehms;";    //     "[HH:MM:SS]"
                            break;
                        case DISubTypes.Seconds:
                            text = "&desec;";    //     "[Seconds]"
                            break;
                        default:
                            // Reached by any type byte from the stream that maps to none of the
                            // subtypes above.
                            throw new Exception("Message.Uncompile. Invalid data entry type.!");
                    }
                    AddMessageField(_DataEntryLocation, text);
                }

                Byte MsgFieldCount = uploadBuffer.GetByte();

                for (int i = 0; i < MsgFieldCount; i++)
                {
                    // Each field is a cell byte and a length/type byte, followed by either one
                    // data item number byte or the text bytes.
                    Int32 otherCell = uploadBuffer.GetByte();
                    Byte lengthTypeElement = uploadBuffer.GetByte();
                    String text;
                    // When the high bit is set, the low 7 bits index TokenToDiType and the next
                    // byte is the data item number. The field text becomes "&dd" + logical ID +
                    // ";".
                    if ((lengthTypeElement & 0x80) != 0)
                    {   // this element contains display Data Item
                        DITypes displayDIType = Cmplr.TokenToDiType[lengthTypeElement & 0x7F];
                        Int32 number = uploadBuffer.GetByte();
                        text = String.Format("&dd{0};",
                            DataItem.MakeLogicalID(displayDIType, number));

                        AddMessageField(otherCell, text);
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        // With the high bit clear, the low 7 bits give the text length, so at most
                        // 127 bytes.
                        Int32 textLength = lengthTypeElement & 0x7F;
                        for (int j = 0; j < textLength; j++)
                        {
                            Byte b = uploadBuffer.GetByte();
                            // Control codes 0x16-0x1F become entity tokens. Any other code below
                            // 32 becomes a space, so it does not come back as the same byte.
                            if (b < 32)
                            {
                                switch (b)
                                {
                                    case 0x16:
                                        sb.Append("&UpA;");
                                        break;
                                    case 0x17:
                                        sb.Append("&DnA;");
                                        break;
                                    case 0x18:
                                        sb.Append("&LfA;");
                                        break;
                                    case 0x19:
                                        sb.Append("&RtA;");
                                        break;
                                    case 0x1A:
                                        sb.Append("&blb;");
                                        break;
                                    case 0x1B:
                                        sb.Append("&UpD;");
                                        break;
                                    case 0x1C:
                                        sb.Append("&DnD;");
                                        break;
                                    case 0x1D:
                                        sb.Append("&LfD;");
                                        break;
                                    case 0x1E:
                                        sb.Append("&RtD;");
                                        break;
                                    case 0x1F:
                                        sb.Append("&ok;");
                                        break;
                                    default:
                                        sb.Append(" ");
                                        break;
                                }
                            }
                            else if (b == (Byte)'&')  // convert & to &amp;
                                sb.Append("&amp;");
                            else
                                sb.Append((char)b);
                        }
                        AddMessageField(otherCell, sb.ToString());
                    }
                    // The list is re-sorted after every field, so it stays ordered by StartCell,
                    // with the rebuilt data entry field in its place. List.Sort is not stable, so
                    // fields with equal StartCell may change order.
                    _MessageFields.Sort(CompareMessageFieldByCell);
                } //for(int i=0; i<MsgFieldCount; i++)
            }
            switch (Cmplr.Schema)
            {
                case 10:
                case 11:
                case 12:
                case 13:  // CRC
                    // A CRC mismatch returns false, but the fields read so far stay in the
                    // message.
                    return uploadBuffer.IsCRCValid(uploadBufferStart);
                default:
                    break;
            }
            // Other schemas carry no CRC, so reading always succeeds here.
            return true;
        }


        /// <summary>
        /// Compares messageField1 and messageField2 by their
        /// Cell property. Used by the Sort method of UITP_Messages.
        /// </summary>
        /// <param name="msgField1">One MessageField to compare.</param>
        /// <param name="msgField2">Onether MessageField to compare.</param>
        /// <returns>-1: messageField1.Cell is less than messageField2.Cell
        /// 0: messageField1.Cell is the same as messageField2.Cell
        /// 1: messageField1.Cell is greater than messageField2.Cell</returns>
        static int CompareMessageFieldByCell(MessageField msgField1,
                MessageField msgField2)
        {
            // Null sorts before any field; two nulls are equal.
            if (msgField1 == null)
            {
                if (msgField2 == null)
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (msgField2 == null)
                    return 1;
                else
                    return msgField1.StartCell.CompareTo(
                        msgField2.StartCell);
            }
        }


        #endregion
        #region Public Properties
        /// <summary>Database unique identifier </summary>
        public Int64 MessageID
        {
            set { _MessageID = value; }
            [DebuggerStepThrough]
            get { return _MessageID; }
        }
        /// <summary>
        /// Logical 'nnn' portion of identifier (Mnnn:ddd); 
        /// 000 &lt: LogicalID&lt: 256
        /// </summary>
        public String LogicalID
        {
            set { _LogicalID = value; }
            [DebuggerStepThrough]
            get { return _LogicalID; }
        }
        /// <summary>Project in which message is a member</summary>
        public Project Project
        {
            [DebuggerStepThrough]
            get { return _Project; }
        }
        /// <summary>Whether or not the message has changed since last save.</summary>
        public Boolean ChangesMade
        {
            set { _ChangesMade = value; }
            [DebuggerStepThrough]
            get { return _ChangesMade; }
        }
        /// <summary>
        /// Gets the data entry type of the message.
        /// </summary>
        public DISubTypes DataEntryType
        {
            [DebuggerStepThrough]
            get { return _DataEntryType; }
        }
        /// <summary>
        /// Gets the list MessageFields that constitute this message.
        /// </summary>
        public List<MessageField> MessageFields
        {
            [DebuggerStepThrough]
            get { return _MessageFields; }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the Message class.
        /// </summary>
        public Message()
        {
            // private variables.
            _Project = null;
            // -1 here, not a database identifier.
            _MessageID = -1;
            _LogicalID = String.Empty;
            _ChangesMade = false;
            _DataEntryType = DISubTypes.None;
            _MessageFields = new List<MessageField>();
            // A new message starts with all four lines set to clear. It therefore is not IsBlank
            // until Clear sets "FFFF".
            _LineClears = new StringBuilder("TTTT"); // B0 B1 B2 B3
            _Destination = MsgDestination.LCDisplay;
        }   // Messge()

        /// <summary>
        /// Initializes a new instance of the Message class with the specified parameters.
        /// </summary>
        /// <param name="project">Project for which this message is to be associated</param>
        /// <param name="messageID">Message unique identifier</param>
        /// <param name="logicalID">Message logicalID</param>
        public Message(Project project, Int64 messageID, String logicalID)
        {
            // private variables.
            _Project = project;
            _MessageID = messageID;
            _LogicalID = logicalID;
            _ChangesMade = false;
            _DataEntryType = DISubTypes.None;
            _MessageFields = new List<MessageField>();
            _LineClears = new StringBuilder("TTTT"); // B0 B1 B2 B3
            _Destination = MsgDestination.LCDisplay;
        } // Message


        /// <summary>
        /// Initializes a new instance of the Message class as a copy of an existing message.
        /// </summary>
        /// <param name="msg">The specified message for which this message is based.</param>
        public Message(Message msg)
        {
            _Project = msg._Project;
            _MessageID = msg._MessageID;
            _LogicalID = msg._LogicalID;
            // The copy starts unchanged, whatever the source's flag was.
            _ChangesMade = false;
            _DataEntryType = msg._DataEntryType;
            _DataEntryLocation = msg._DataEntryLocation;
            // The line clears get a new builder and each field is copied, so edits to the copy
            // leave the source unchanged.
            _LineClears = new StringBuilder(msg._LineClears.ToString());
            _Destination = msg._Destination;
            _MessageFields = new List<MessageField>();
            foreach (MessageField mf1 in msg._MessageFields)
            {
                MessageField mf2 = new MessageField(mf1);
                _MessageFields.Add(mf2);
            }
        }   // Message()

        /// <summary>
        /// AddMessageField Method adds data to the message from the given parameters.  A cell address of -1
        /// sets the line clear flags and a cell address of -2 sets the message destination from the text.
        /// Otherwise a new message field is created from the given parameters and added to the message
        /// field list.  The Entry Type of the message is updated to reflect any message field type changes.
        /// </summary>
        /// <param name="cellAddress">Starting cell position of message field; -1 indicates that the text
        /// holds the line clear flags; -2 indicates that the message destination should be set to the parsed
        /// number in the text.
        /// </param>        
        /// <param name="text">Text portion of message to be displayed.</param>       
        public void AddMessageField(Int32 cellAddress, String text)
        {
            // Cells -1 and -2 are the pseudo-rows that Save writes, so feeding saved rows back
            // through here restores the line clears and destination.
            if (cellAddress == -1)
            {
                _LineClears.Length = 0;
                // The text replaces the flags as given. Its length becomes the number of flags
                // that Compile encodes.
                _LineClears.Append(text);
                // if no data item has been assigned, then set it to this message field's type.
                if (_DataEntryType == DISubTypes.None)
                    _DataEntryType = DISubTypes.EASCII;
            }
            else if (cellAddress == -2)
            {
                // Text that Convert.ToInt16 cannot parse throws a FormatException.
                _Destination = (MsgDestination)Convert.ToInt16(text);
                // if no data item has been assigned, then set it to this message field's type.
                if (_DataEntryType == DISubTypes.None)
                    _DataEntryType = DISubTypes.EASCII;
            }
            else
            {
                MessageField msgField = new MessageField(this,
                    cellAddress, text);
                _MessageFields.Add(msgField);
                // set message data entry type to be the same as the new message field's
                // data entry type.
                if (msgField.Type == MessageField.Types.DataEntry)
                {
                    // A data entry field sets the message type and location. A later non-entry
                    // field never changes them back.
                    _DataEntryType = msgField.DataEntryType;
                    _DataEntryLocation = msgField.StartCell;
                }
                else if (_DataEntryType == DISubTypes.None)
                    _DataEntryType = DISubTypes.EASCII;
            }
        }   // AddMessageField()


        /// <summary>
        /// Adds a message field to the message.
        /// </summary>
        /// <param name="msgField">The MessageField to be added to the message.</param>
        public void AddMessageField(MessageField msgField)
        {
            // Unlike the other overload, this leaves the data entry type and location unchanged.
            _MessageFields.Add(msgField);
        }


        /// <summary>
        /// Determines if the message is blank.
        /// </summary>
        /// <returns>True if the message is blank; otherwise false.</returns>
        public Boolean IsBlank()
        {
            // Only a cleared message with default destination and no fields counts as blank.
            return _MessageFields.Count == 0 && _LineClears.ToString() == "FFFF" &&
                _Destination == MsgDestination.LCDisplay;
        }   // IsBlank()


        /// <summary>
        /// Clears the private data members and message fields.
        /// </summary>
        public void Clear()
        {
            // The project, IDs and data entry location are kept.
            _ChangesMade = false;
            _DataEntryType = DISubTypes.None;
            _MessageFields.Clear();
            _LineClears.Length = 0;
            _LineClears.Append("FFFF");
            _Destination = MsgDestination.LCDisplay;
        }   // Clear()

        
        /// <summary>
        /// Saves the message to the underlying database.
        /// </summary>
        public void Save()
        {
            // _Project must be set. All existing rows for this message are deleted first, so a
            // second save does not duplicate them. Select skips rows already marked deleted.
            DataRow[] rows = _Project.ProjectDS.MessageField.Select(
                    "DataItem_ID=" + _MessageID.ToString());
            for (int i = 0; i < rows.Length; i++)
                rows[i].Delete();

            DataRow newRow;

            newRow = _Project.ProjectDS.MessageField.NewRow();
            newRow["DataItem_ID"] = _MessageID;
            // Pseudo-cell -1 holds the line clears and -2 holds the destination; AddMessageField
            // reads both back.
            newRow["Cell"] = -1;
            newRow["Text"] = _LineClears;
            _Project.ProjectDS.MessageField.Rows.Add(newRow);

            newRow = _Project.ProjectDS.MessageField.NewRow();
            newRow["DataItem_ID"] = _MessageID;
            newRow["Cell"] = -2;
            newRow["Text"] = Convert.ToInt16(_Destination);
            _Project.ProjectDS.MessageField.Rows.Add(newRow);

            foreach (MessageField mf in _MessageFields)
            {
                newRow = _Project.ProjectDS.MessageField.NewRow();
                newRow["DataItem_ID"] = _MessageID;
                newRow["Cell"] = mf.StartCell;
                newRow["Text"] = mf.Text;
                _Project.ProjectDS.MessageField.Rows.Add(newRow);
            }
            ChangesMade = false;
        }   // Save()


        /// <summary>
        /// Determines whether the specified object is equal to the current message.
        /// </summary>
        /// <param name="obj">The object to compare with the current message.</param>
        /// <returns>true if the specified object is equal to the current message; otherwise false.</returns>
        public override Boolean Equals(Object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            Message msg = (Message)obj;

            // msg has static type Message, so this calls the Message overload instead of
            // recursing.
            return Equals(msg);
        }   // Equals()


        /// <summary>
        /// Determines whether the specified message is equivalent to the current message.
        /// </summary>
        /// <param name="message">The message to compare with the current message.</param>
        /// <returns>true is the specified message is equal to the current message; otherwise false.</returns>
        public Boolean Equals(Message message)
        {
            // The cast to object avoids the overloaded ==, which would call back into Equals.
            if ((object)message == null)
                return false;

            // Equality looks only at line clears, destination and the ordered fields. It ignores
            // the IDs, project and data entry type.
            if (_LineClears.ToString() != message._LineClears.ToString())
                return false;

            if (_Destination != message._Destination)
                return false;

            if (_MessageFields.Count != message._MessageFields.Count)
                return false;

            for (int i = 0; i < _MessageFields.Count; i++)
            {
                if (_MessageFields[i] != message._MessageFields[i])
                    return false;
            }

            return true;
        }   // Equals


        /// <summary>
        /// Determines whether the specified messages are equivalent.
        /// </summary>
        /// <param name="msg1">First message to evaluate.</param>
        /// <param name="msg2">Second message to evaluate.</param>
        /// <returns>True if both of the messages are null or both are equivalent; otherwise false.</returns>        
        public static Boolean operator ==(Message msg1, Message msg2)
        {
            // The casts to object keep these null tests from calling this operator again.
            if ((object)msg1 == null && (object)msg2 == null)
                return true;
            else if ((object)msg1 == null)
                return false;

            // msg1 is non-null here; a null msg2 gives false through Equals.
            return msg1.Equals(msg2);
        }   // ==()


        /// <summary>
        /// Determines whether the specified messages are not equivalent.
        /// </summary>
        /// <param name="msg1">First message to evaluate.</param>
        /// <param name="msg2">Second message to evaluate.</param>
        /// <returns>True if at least one of the messages in not null or they are not equivalent; otherwise false.</returns>
        public static Boolean operator !=(Message msg1, Message msg2)
        {
            return !(msg1 == msg2);
        }   // !=()


        /// <summary>
        /// Gets the hash code of the current message.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the ToString text, which includes the logical ID and line
            // clears.
            return this.ToString().GetHashCode();
        }   // GetHasCode()


        /// <summary>
        /// Builds a string representation of the message.
        /// </summary>
        /// <returns>A string representation of the message.</returns>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} ({1}):", _LogicalID, _LineClears);
            foreach (MessageField mf in _MessageFields)
            {
                sb.AppendFormat(" {0};", mf.ToString());
            }
            return sb.ToString();
        }   // ToString()

        /// <summary>
        /// The GetLineClearFlag method returns the LineClearFlag corresponding to 
        /// the given LineNumber.  If the given LineNumber index is 4 or greater
        /// or less than zero then False is returned.
        /// </summary>
        /// <param name="lineNumber">The LCD line number index.</param>
        /// <returns>The LineClearFlag for the corresponding lineNumber.</returns>
        public Boolean GetLineClearFlag(Int32 lineNumber)
        {
            // Indexes 4 and above always return false, even when there are eight flags.
            if (lineNumber < 0 || lineNumber >= 4)
                return false;
            
            return (_LineClears[lineNumber] == 'T');
        }   // GetLineClearFlag()

        /// <summary>
        /// The SetLineClearFlag sets the state of the 
        /// LineClearFlag corresponding to the given LineNumber parameter to the given 
        /// boolean state.  Note: the optimization for this is to debug assert that 
        /// the lineNumber is within the range of the message format template. The nature 
        /// for this method requires that the user interface only allow selection with in 
        /// the range of the templates lines.
        /// </summary>
        /// <param name="lineNumber">The LCD line number index.</param>
        /// <param name="lineClearState">The state of the LineClearFlag.</param>
        public void SetLineClearFlag(Int32 lineNumber,
                    Boolean lineClearState)
        {
            // The range is checked only in debug builds. An index beyond the string's length
            // throws when the flag is set.
            Debug.Assert(lineNumber >= 0, "lineNumber>=0");
            Debug.Assert(lineNumber < 4, "lineNumber<4");

            // Setting a line to clear changes a None message to EASCII. Turning a flag off never
            // changes it back.
            if (lineClearState)
            {
                _LineClears[lineNumber] = 'T';
                if (_DataEntryType == DISubTypes.None)
                    _DataEntryType = DISubTypes.EASCII;
            }
            else
                _LineClears[lineNumber] = 'F';
        }   //SetLineClearFlag()


        /// <summary>
        /// Gets the destination of the current message.
        /// </summary>
        /// <returns>The destination of the current message.</returns>
        public MsgDestination GetDestination()
        {
            return _Destination;
        }   // GetDestination().


        /// <summary>
        /// Sets the destination of the message.
        /// </summary>
        /// <param name="destination">The specified destination for the current message.</param>
        public void SetDestination(MsgDestination destination)
        {
            // Only an actual change of destination changes a None message to EASCII.
            if (_Destination != destination)
            {
                _Destination = destination;
                if (_DataEntryType == DISubTypes.None)
                    _DataEntryType = DISubTypes.EASCII;
            }
        }   // SetDestination()
        

        /// <summary>
        /// Updates any associated XRef entries with the current value of this message's
        /// text message fields. This includes removing any obsolete XRef entries and
        /// adding any new XRef entries.
        /// </summary>
        public void UpdateXRef()
        {
            // Old entries are removed before the empty check, so a message with no fields keeps no
            // cross-references.
            _Project.XRef.RemoveMessageXRefItems(this);
            if (_MessageFields.Count == 0)
                return;

            foreach (MessageField mf in _MessageFields)
            {
                // Only data display fields whose data item resolves get an entry.
                if (mf.Type == MessageField.Types.DataDisplay)
                {
                    DataItem di = _Project.GetDataItem(mf.DataDisplayLID);
                    if (di != null)
                    {
                        _Project.XRef.AddMessageXRefItem(di, _MessageID,
                            mf.StartCell, Project_Resources.XRef_MessageDisplay);
                    }
                }
            }
        }   // UpdateXRef()


        /// <summary>
        /// Applies the offset to each field. Either flag reported by a field marks the message
        /// changed; this method never clears the flag.
        /// </summary>
        public void OffsetDataItems(DataItemOffsetObject dioo)
        {
            for (int i = 0; i < _MessageFields.Count; i++)
            {
                // Both flags are reset for each field, so one field's result does not carry into
                // the next.
                Boolean msgChanged = false, changesMade = false;
                _MessageFields[i].OffsetDataItem(dioo, ref msgChanged, ref changesMade);
                if (msgChanged)
                {
                    _ChangesMade = true;
                }
                _ChangesMade |= changesMade;
            }
        }
        #endregion // Public Methods
    }   // class Message
}   // namespace BusinessObjects
