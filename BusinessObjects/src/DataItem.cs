using AppUtilities;
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;

namespace BusinessObjects
{
    /// <summary>
    /// Represents a data item object.
    /// </summary>
    public class DataItem
    {
        #region Class Properties (get/set public properties)

        /// <summary>
        /// Gets the ID field of the data item.
        /// </summary>
        public long ID
        {
            [DebuggerStepThrough]
            get { return Convert.ToInt64(_DIRow[(int)Columns.ID]); }
        }

        /// <summary>
        /// Gets the Type field of the data item.
        /// </summary>
        public DITypes Type
        {
            [DebuggerStepThrough]
            get { return (DITypes)Convert.ToInt64(_DIRow[(int)Columns.DataTypeID]); }
        }

        /// <summary>
        /// Gets the LogicalID field of the data item.
        /// </summary>
        public string Logical_ID
        {
            [DebuggerStepThrough]
            get { return Convert.ToString(_DIRow[(int)Columns.LogicalID]); }
        }

        /// <summary>
        /// Gets or sets the TagName field of the data item.
        /// </summary>
        public string TagName
        {
            [DebuggerStepThrough]
            get { return Convert.ToString(_DIRow[(int)Columns.TagName]); }
            set { _DIRow[(int)Columns.TagName] = value; }
        }

        /// <summary>
        /// Gets or sets the Description field of the data item.
        /// </summary>
        public string Description
        {
            [DebuggerStepThrough]
            get { return Convert.ToString(_DIRow[(int)Columns.Description]); }
            set { _DIRow[(int)Columns.Description] = value; }
        }

        /// <summary>
        /// Gets or sets the InitialValue field of the data item.
        /// </summary>
        public string InitialValue
        {
            [DebuggerStepThrough]
            get { return Convert.ToString(_DIRow[(int)Columns.InitialValue]); }
            set { _DIRow[(int)Columns.InitialValue] = value; }
        }

        /// <summary>
        /// Gets or sets the InitialBoolValue field of the data item.
        /// </summary>
        public bool InitialBoolValue
        {
            [DebuggerStepThrough]
            get { return Convert.ToBoolean(_DIRow[(int)Columns.InitialBoolValue]); }
            set { _DIRow[(int)Columns.InitialBoolValue] = value; }
        }

        /// <summary>
        /// Gets the Retentive field of the data item.
        /// </summary>
        public bool Retentive
        {
            [DebuggerStepThrough]
            get { return Convert.ToBoolean(_DIRow[(int)Columns.Retentive]); }
        }

        /// <summary>
        /// Gets or sets the SubType field of the data item.
        /// </summary>
        public DISubTypes SubType
        {
            [DebuggerStepThrough]
            get { return (DISubTypes)Convert.ToInt64(_DIRow[(int)Columns.SubTypeID]); }
            set
            {
                // The sub-type can only be set once, while it is still Unconfigured. SetSubType
                // writes it without this check.
                if ((long)_DIRow[(int)Columns.SubTypeID] != (long)DISubTypes.Unconfigured)
                    throw new Exception("DataItem.DISubTypes: The SubType of DIs other than 'unconfigured' cannot be changed.");

                _DIRow[(int)Columns.SubTypeID] = (long)value;
            }
        }

        /// <summary>
        /// Gets or sets the Attributes field of the data item.
        /// </summary>
        public uint Attributes
        {
            [DebuggerStepThrough]
            get { return (uint)_DIRow[(int)Columns.Attributes]; }
            [DebuggerStepThrough]
            set { _DIRow[(int)Columns.Attributes] = value; }
        }

        /// <summary>
        /// Gets or sets the logical index
        /// </summary>
        public int LogicalIndex
        {
            [DebuggerStepThrough]
            get { return Int32.Parse(Logical_ID.Substring(Logical_ID.IndexOf('-') + 1), NumberFormatInfo.InvariantInfo); }

            [DebuggerStepThrough]
            set { _DIRow[(int)Columns.LogicalID] = MakeLogicalID(Type, value); }
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public string DisplayText
        {
            [DebuggerStepThrough]
            get { return string.Format("{0}  {1}", Logical_ID, TagName); }
        }

        #endregion Class Properties

        #region Class Members (private and protected fields)

        // This DataRow stores all the data for the data item
        private readonly DataRow _DIRow;

        // Columns is used to access the columns by name instead of by ordinal index.
        private enum Columns
        {
            ID,
            DataTypeID,
            LogicalID,
            TagName,
            Description,
            InitialValue,
            InitialBoolValue,
            Retentive,
            SubTypeID,
            Attributes
        }

        #endregion Class Members

        #region Class Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        public DataItem(DataRow row)
        {
            _DIRow = row;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        public DataItem(DataRowView row)
        {
            _DIRow = row.Row;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        /// <param name="project">The project containing this data item.</param>
        /// <param name="logicalID">The logical identifier.</param>
        public DataItem(Project project, string logicalID)
        {
            // Single quotes are doubled so the ID cannot break the Select filter. A null ID
            // searches for an empty ID.
            DataRow[] DI = ((DataTable)project.ProjectDS.DataItem).Select(string.Format("Logical_ID='{0}'", (logicalID ?? string.Empty).Replace("'", "''")));

            // Unless exactly one row matches, the row stays null, and every property access will
            // then throw.
            _DIRow = (DI.Length == 1) ? DI[0] : null;
        }

        #endregion Class Constructors

        #region Class Public Methods

        /// <summary>
        /// Determines whether the specified attribute is set.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <returns>
        /// 	<c>true</c> if the specified attribute is set; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAttributeSet(DIAttributes attribute)
        {
            // True only when every bit of the attribute mask is set; a mask that combines several
            // flags needs all of them.
            return (Attributes & (uint)attribute) == (uint)attribute;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the logical id.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the logical ID.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0}", Logical_ID);
        }

        /// <summary>
        /// Converts the value according to type and sub-type.
        /// </summary>
        /// <returns>The converted value.</returns>
        public int ConvertDataItemValueStringToInt32()
        {
            return ConvertDataItemValueStringToInt32(Type, SubType, InitialValue);
        }

        /// <summary>
        /// Gets the default tag name.
        /// </summary>
        public string GetDefaultTagName()
        {
            return MakeDefaultTagName(Type, LogicalIndex);
        }

        /// <summary>
        /// Sets the sub-type.
        /// </summary>
        /// <param name="newSubType">The new sub-type.</param>
        public void SetSubType(DISubTypes newSubType)
        {
            _DIRow[(int)Columns.SubTypeID] = (long)newSubType;
        }

        #endregion Class Public Methods

        #region Static Methods

        /// <summary>
        /// Making a logical ID.
        /// </summary>
        /// <param name="type">The DI type.</param>
        /// <param name="index">The logical index.</param>
        /// <returns>The string depiction of the DI's logical ID.</returns>
        public static string MakeLogicalID(DITypes type, int index)
        {
            return MakeLogicalID(type, index, App.DIPrefixLocalized[type]);
        }

        /// <summary>
        /// Makes a invariant logical ID.
        /// </summary>
        /// <param name="type">The DI type.</param>
        /// <param name="index">The index.</param>
        /// <returns>The string depiction of the DI's (not localized) logical ID.</returns>
        public static string MakeInvariantLogicalID(DITypes type, int index)
        {
            return MakeLogicalID(type, index, App.DIPrefixInvariant[type]);
        }

        /// <summary>
        /// Get the root type of this DI type.
        /// </summary>
        /// <param name="diType">Type of the DI.</param>
        /// <returns>DITypes.</returns>
        public static DITypes RootType(DITypes diType)
        {
            switch (diType)
            {
                case DITypes.PublicConstDate:
                case DITypes.PublicConstTime:
                case DITypes.PublicConstDayOfWeek:
                case DITypes.PublicConstDateTime:
                    // Date, time, weekday and clock constants share the constant uint root type.
                    return DITypes.PublicConstUint;

                case DITypes.PublicConstDurationDays:
                case DITypes.PublicConstDurationHours:
                case DITypes.PublicConstDurationMinutes:
                case DITypes.PublicConstDurationSeconds:
                    // All duration constants have Real as their root type.
                    return DITypes.Real;

                default:
                    return diType;
            }
        }

        /// <summary>
        /// Makes a logical ID.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="index">The index.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>The string depiction of the DI's logical</returns>
        public static string MakeLogicalID(DITypes type, int index, string prefix)
        {
            //
            // Define a format string based on the number of characters in the max count.
            //
            string s = String.Format("{0}{1}{2}", "{0}-{1:d0", App.MaxDICounts[type].ToString().Length, "}");

            //
            // Return the string.
            //

            return String.Format(s, prefix, index);
        }

        /// <summary>
        /// Makes the default tag name.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="index">The index.</param>
        /// <returns>The string depiction of the DI's default tag name.</returns>
        public static string MakeDefaultTagName(DITypes type, int index)
        {
            //
            // Define a format string based on the number of characters in the max count.
            //
            string s = String.Format("{0}{1}{2}", "{0} {1:d0", App.MaxDICounts[type].ToString().Length, "}");

            //
            // Return the string.
            //

            return String.Format(s, App.DINameLocalized[type], index);
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <param name="logicalID">The logical ID.</param>
        /// <returns>The type.</returns>
        public static DITypes GetType(string logicalID)
        {
            // The prefix is the text before the first dash, and it must match a localized prefix
            // exactly. With no dash, IndexOf returns -1 and Substring throws.
            string prefix = logicalID.Substring(0, logicalID.IndexOf('-'));

            int typeIndex = App.DIPrefixLocalized.IndexOfValue(prefix);

            if (typeIndex == -1)
                throw new Exception("DataItem.GetType: Invalid Type in logical ID");

            return App.DIPrefixLocalized.Keys[typeIndex];
        }

        /// <summary>
        /// Gets the logical index.
        /// </summary>
        /// <param name="logicalID">The logical ID.</param>
        /// <returns>The logical index.</returns>
        public static int GetLogicalIndex(string logicalID)
        {
            return Int32.Parse(logicalID.Substring(logicalID.IndexOf('-') + 1), NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Gets the logical index from a data item row.
        /// </summary>
        /// <param name="diRow">The data item row.</param>
        /// <returns>The logical index.</returns>
        public static int GetLogicalIndex(DataRow diRow)
        {
            string logicalID = (string)diRow[(int)Columns.LogicalID];

            return Int32.Parse(logicalID.Substring(logicalID.IndexOf('-') + 1), NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Gets the logical index from a data item row view.
        /// </summary>
        /// <param name="diRow">The data item row view.</param>
        /// <returns>The logical index.</returns>
        public static int GetLogicalIndex(DataRowView diRow)
        {
            string logicalID = (string)diRow[(int)Columns.LogicalID];

            return Int32.Parse(logicalID.Substring(logicalID.IndexOf('-') + 1), NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Gets the sub-type from the DI row.
        /// </summary>
        /// <param name="diRow">The DI row.</param>
        /// <returns>The sub-type.</returns>
        public static DISubTypes GetSubType(DataRow diRow)
        {
            // Unboxes directly, so the column must hold a long.
            return (DISubTypes)(long)diRow[(int)Columns.SubTypeID];
        }

        /// <summary>
        /// Gets the sub-type from the DI row view.
        /// </summary>
        /// <param name="diRow">The DI row view.</param>
        /// <returns>The sub-type.</returns>
        public static DISubTypes GetSubType(DataRowView diRow)
        {
            return (DISubTypes)(long)diRow[(int)Columns.SubTypeID];
        }

        /// <summary>
        /// Converts to the value to an integer according to type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="subType">Sub type.</param>
        /// <param name="value">The value.</param>
        /// <returns>The converted value.</returns>
        public static int ConvertDataItemValueStringToInt32(DITypes type, DISubTypes subType, string value)
        {
            int js = 0;
            double fs = 0;

            //
            // If this is a preset register then set type to constant uint.
            //
            if (type == DITypes.Register && subType != DISubTypes.None)
            {
                type = DITypes.PublicConstUint;
            }

            //
            // Process type strings.
            //

            switch (type)
            {
                case DITypes.Bit:
                case DITypes.Register:
                    // Empty text counts as OFF. OFF and ON match the localized resource text
                    // without regard to case, and anything else throws.
                    if (value.Length == 0 || value.ToUpper() == Project_Resources.DataItem_BitText_OFF.ToUpper()) return 0;
                    if (value.ToUpper() == Project_Resources.DataItem_BitText_ON.ToUpper()) return 1;
                    throw new Exception("DataItem.ConvertDataItemValueStringToInt32: Invalid value for a bit type.");

                case DITypes.DINUMBER:
                case DITypes.Real:
                    // Int and Real are both parsed as integers with invariant culture; text with a
                    // decimal point throws FormatException. Empty text gives 0.
                    return value.Length > 0 ? Int32.Parse(value, NumberFormatInfo.InvariantInfo) : 0;

                default:
                    switch (subType)
                    {
                        case DISubTypes.Unconfigured:
                            return 0;
                        case DISubTypes.Register:
                            {
                                if (value.Length > 0) js = Int32.Parse(value, NumberFormatInfo.InvariantInfo);
                                return js;
                            }

                        case DISubTypes.Date:
                            {
                                if (value.Length > 0)
                                {
                                    var date = DateTime.Parse(value, NumberFormatInfo.InvariantInfo);
                                    // Packs the date one byte per field as year<<16 | month<<8 |
                                    // day, so 2024-03-15 becomes 0x07E8030F. The year takes more
                                    // than one byte and spills above bit 23.
                                    js = (date.Year << 16) + (date.Month << 8) + date.Day;
                                }
                                return js;
                            }
                        case DISubTypes.Time:
                            {
                                if (value.Length > 0)
                                {
                                    var dups = DateTime.Parse(value, NumberFormatInfo.InvariantInfo);
                                    // Packs the time as hour<<16 | minute<<8 | second, so 13:45:30
                                    // becomes 0x000D2D1E. The format provider is used only for
                                    // parsing; the date part is dropped.
                                    js = (dups.Hour << 16) + (dups.Minute << 8) + dups.Second;
                                }
                                return js;
                            }
                        case DISubTypes.DayOfWeek:
                            // Day names come from the current culture, and the index follows
                            // DayOfWeek, where Sunday is 0. A name matches without regard to case.
                            // Text that is not a name is parsed as a number, and empty text gives
                            // 0.
                            string[] capa = DateTimeFormatInfo.CurrentInfo.DayNames;
                            for (var i = 0; i < capa.Length; i++)
                            {
                                if (capa[i].ToUpper() == value.ToUpper()) return i;
                            }
                            if (value.Length > 0) js = Int32.Parse(value, NumberFormatInfo.InvariantInfo);
                            return js;
                        case DISubTypes.DateTime:
                            {
                                if (value.Length > 0)
                                    js = (Int32.Parse(value.Substring(0, 2), NumberFormatInfo.InvariantInfo) << 16) +
                                         (Int32.Parse(value.Substring(3, 2), NumberFormatInfo.InvariantInfo) << 8) +
                                         Int32.Parse(value.Substring(6, 2), NumberFormatInfo.InvariantInfo);
                                return js;
                            }
                        case DISubTypes.Duration:
                            {
                                if (value.Length > 0) fs = Double.Parse(value, NumberFormatInfo.InvariantInfo);
                                // Stores durations as whole milliseconds, so "2.5" becomes 2500.
                                // The cast truncates toward zero, and values above about 2147483
                                // seconds do not fit in an int.
                                return (int)(fs * 1000.0);
                            }
                        default:
                            throw new Exception("DataItem.ConvertInitialValueToInt32: Invalid subtype");
                    }
            }
        }

        /// <summary>
        /// Converts to the value to an integer according to type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="subType">Sub type.</param>
        /// <param name="value">The value.</param>
        /// <param name="preset">if set to <c>true</c> [preset].</param>
        /// <param name="displayFormat">if set to <c>true</c> [display format].</param>
        /// <returns>The converted value.</returns>
        public static string ConvertInt32ToDataItemValueString(DITypes type, DISubTypes subType, int value, bool preset, bool displayFormat)
        {
            DateTime dayTime;

            // change type if it is a preset, or a register whose subtype gives it a value (as above)
            if (type == DITypes.Register && (preset || subType != DISubTypes.None)) type = DITypes.PublicConstUint;

            switch (type)
            {
                case DITypes.UInt:
                case DITypes.DINUMBER:
                case DITypes.Real:
                    return value.ToString();

                case DITypes.Bit:
                case DITypes.Register:
                    return value == 0 ? Project_Resources.DataItem_BitText_OFF : Project_Resources.DataItem_BitText_ON;

                case DITypes.PublicConstUint:
                case DITypes.DIFIXEDINTEGER:
                case DITypes.PublicConstBit:
                case DITypes.Timer:
                    switch (subType)
                    {
                        case DISubTypes.Register:
                            return value.ToString();

                        case DISubTypes.Date:
                            try
                            {
                                if (value == 0)
                                    return Project_Resources_Invariant.nanoLC_UnknownDate;
                                int sYear = (value >> 16) & 0x0FFF;

                                // Takes the year from 12 bits. Years of 255 or less are read as
                                // offsets from 2000, so 0x00180305 reads as 5 March 2024; larger
                                // values are whole years. Bad fields make the constructor throw,
                                // and that is reported as an invalid date.
                                dayTime = new DateTime(sYear > 255 ? sYear : sYear + 2000, (value >> 8) & 0xFF, (value & 0xFF), 0, 0, 0);
                            }
                            catch (Exception)
                            {
                                return Project_Resources.nanoLC_InvalidDate;
                            }
                            return displayFormat ? dayTime.ToString("MM/dd/yy") : dayTime.ToShortDateString();

                        case DISubTypes.Time:
                            try
                            {
                                // The date 2000-01-01 only carries the time fields. An hour,
                                // minute or second out of range makes the constructor throw, which
                                // is reported as an invalid time.
                                dayTime = new DateTime(2000, 1, 1, (value >> 16) & 0xFF, (value >> 8) & 0xFF, (value & 0xFF));
                            }
                            catch (Exception)
                            {
                                return Project_Resources.nanoLC_InvalidTime;
                            }
                            return displayFormat ? String.Format("{0:d02}:{1:d02}:{2:d02}", (value >> 16) & 0xFF, (value >> 8) & 0xFF, (value & 0xFF)) : dayTime.ToLongTimeString();

                        case DISubTypes.DayOfWeek:
                            // Only 0 to 6 map to a day; any other value is reported as an invalid
                            // weekday rather than indexing out of the name arrays.
                            if (value < (int)DayOfWeek.Sunday || value > (int)DayOfWeek.Saturday)
                            {
                                return Project_Resources.nanoLC_InvalidDOW;
                            }
                            else
                            {
                                string dayOfWeek;
                                if (displayFormat)
                                {
                                    dayOfWeek = DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[value];
                                    // In display format the abbreviated name is cut to at most
                                    // four characters.
                                    if (dayOfWeek.Length > 4) dayOfWeek = dayOfWeek.Substring(0, 4);
                                }
                                else
                                {
                                    dayOfWeek = DateTimeFormatInfo.CurrentInfo.DayNames[value];
                                }
                                return dayOfWeek;
                            }

                        case DISubTypes.DateTime:
                            return String.Format("{0:d02}:{1:d02}:{2:d02}", (value >> 16) & 0xFF, (value >> 8) & 0xFF, (value & 0xFF));

                        case DISubTypes.Duration:
                            // Milliseconds are shown as seconds with three decimals, so 2500
                            // becomes "2.500". The seconds and milliseconds are taken separately.
                            return String.Format("{0}.{1:d03}", value / 1000, value % 1000);

                        case DISubTypes.Unconfigured:
                            return String.Empty;

                        default:
                            throw new Exception("DataItem.ConvertInitialValueToInt32: Invalid sub-type");
                    }
                default:
                    throw new Exception("DataItem.ConvertInitialValueToInt32: Invalid type");
            }
        }

        /// <summary>
        /// Tries to convert a logicalID into a type and index.
        /// </summary>
        /// <param name="logicalID">The logical ID.</param>
        /// <param name="type">The type.</param>
        /// <param name="index">The index.</param>
        /// <returns>True if conversion succeeds.</returns>
        public static bool TryParse(string logicalID, out DITypes type, out Int32 index)
        {
            Int32 dashIndex;
            string indexString;

            // The ID is trimmed and made upper case before the prefix match, so the localized
            // prefixes must be stored in upper case to match.
            logicalID = logicalID.Trim().ToUpper();

            type = DITypes.Unknown;
            index = -1;

            foreach (DITypes localType in App.DITypeList)
            {
                // The first prefix in App.DITypeList that matches wins. A prefix that begins
                // another prefix must therefore come after it in the list, or the longer one never
                // matches.
                if (logicalID.StartsWith(App.DIPrefixLocalized[localType]))
                {
                    type = localType;
                    break;
                }
            }

            if (type == DITypes.Unknown)
                return false;

            //
            // Get the index string
            //
            dashIndex = logicalID.IndexOf('-');

            // Without a dash, the index is whatever follows the prefix, so both the dash form and
            // the bare prefix-plus-digits form are accepted.
            indexString = (dashIndex >= 0) ? logicalID.Substring(dashIndex + 1) : logicalID.Substring(App.DIPrefixLocalized[type].Length);

            return Int32.TryParse(indexString, out index);
        }

        #endregion Static Methods
    }
}
