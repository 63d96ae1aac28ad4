using System;
using System.Collections.Generic;
using AppUtilities;
using System.Data.OleDb;
using System.Data;
using System.Diagnostics;


namespace BusinessObjects
{
    /// <summary>
    /// This class stores all of the rules governing what the simulator
    /// will allow to be moved from one value to another.  This information
    /// is stored in an Excel file (MoveMatrix.xls) in the same directory
    /// as the ACFEditor.exe.  This is essentially a list of valid/non-valid
    /// move rules
    /// </summary>
    [Serializable]
    public class MoveMatrix : List<MoveRule>
    {
        /// <summary>
        /// Set at the start of each hydrate, whether or not the file then opens, so it marks the
        /// last load attempt and not a successful load.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Create the MoveMatrix from a Microsoft Excel(.xls) spreadsheet file.
        /// </summary>
        /// <param name="excelFilePath"></param>
        /// <returns></returns>
        public Boolean HydrateFromXls(String excelFilePath)
        {
            TimeStamp = DateTime.Now;
            //The Spreadsheet is structured in gridCells as follows [Row,Column]:
            //FromType    [Type1,Type2]     [FromSubType1,SubType2]     [FromField1,FromField2]     Valid1          Valid2      Valid3      ...
            //  ACF       Message_Task        String_Enum                   ACF_Message               Y               N           Y

            //Open Spreadsheet Connection
            String excelConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + excelFilePath +
                                           ";Extended Properties=Excel 8.0;";

            // The connection is only closed on the success path; the early return when Open fails,
            // and any exception from Fill, leave it unclosed.
            OleDbConnection excelConnection = new OleDbConnection(excelConnectionString);
            try
            {
                excelConnection.Open();
            }
            catch (OleDbException)
            {
                // A file that cannot be opened leaves the list unchanged; a failure after opening
                // throws instead of returning false.
                return false; //Could not open the file, return to caller
            }

            //Read Spreadsheet into DataSet (Select all Columns even ones unknown to us)
            DataSet ds = new DataSet();
            OleDbCommand selectCmd = new OleDbCommand("SELECT * FROM MoveMatrix", excelConnection);
            OleDbDataAdapter adapter = new OleDbDataAdapter { SelectCommand = selectCmd };
            // Jet treats the first sheet row as column headers, so Rows[0] here is the second
            // spreadsheet row, the one that holds the "Meta.Type" labels.
            adapter.Fill(ds, "ConfigExcel");
            excelConnection.Close();

            //Shorthand
            DataRow typeRow = ds.Tables["ConfigExcel"].Rows[0];
            // These asserts only run in debug builds; in release a sheet with the meta rows out of
            // order is read without complaint and the rules come out wrong.
            Debug.Assert((String)typeRow[0] == "Meta.Type", "(string)typeRow[0] == 'Meta.Type'");

            DataRow subTypeRow = ds.Tables["ConfigExcel"].Rows[1];
            Debug.Assert((String)subTypeRow[0] == "Meta.SubType", "(string)typeRow[0] == 'Meta.SubType'");

            DataRow fieldRow = ds.Tables["ConfigExcel"].Rows[2];
            Debug.Assert((String)fieldRow[0] == "Meta.Field", "(string)typeRow[0] == 'Meta.Field'");


            //Walk the matrix, looking for columns to start actual values for the rules
            var columnIndex = new List<ColType>();
            // Column 0 holds the "Meta.*" label and not a known type name, so it drops out here
            // without an explicit skip.
            for (int i = 0; i < typeRow.ItemArray.Length; i++)
            {
                var colDiType = StringToType(typeRow[i]);
                // Only columns whose type-row cell names a known type become "To" columns; blank
                // or unknown headers are ignored, so extra columns can sit in the sheet.
                if (colDiType != DITypes.Unknown)
                {
                    columnIndex.Add(new ColType
                                    {
                                        Index = i,
                                        Type = colDiType,
                                        SubType = StringToSubType(subTypeRow[i]),
                                        Field = StringToField(fieldRow[i])
                                    });
                }
            }

            //Walk through all of the rows of the matrix.  Each row is a unique From/FromSubType/FromField.  Each 
            //column that has a valid type, subtype, and field (determined above) is a To/ToSubtype/ToField.
            for (int row = 0; row < ds.Tables["ConfigExcel"].Rows.Count; row++)
            {
                DataRow fromRow = ds.Tables["ConfigExcel"].Rows[row];
                // The three meta rows drop out here because "Meta.Type" and the others map to
                // Unknown; data rows start after them.
                DITypes fromDiType = StringToType(fromRow[0]); //Skip rows that don't define valid types
                if (fromDiType == DITypes.Unknown) continue;


                //For each column for this To row, add a new Rule
                foreach (ColType colType in columnIndex)
                {
                    // Every known From row crosses with every known To column, so with R rows and
                    // C columns the list gains R*C rules, the invalid ones included. Calling this
                    // twice appends a second copy because the list is never cleared.
                    Add(new MoveRule
                        {
                            FromType = fromDiType,
                            FromSubType = StringToSubType(fromRow[1]),
                            FromField = StringToField(fromRow[2]),
                            ToType = colType.Type,
                            ToSubType = colType.SubType,
                            ToField = colType.Field,
                            Valid = StringToBool(fromRow[colType.Index])
                        });
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the keys of only the Valid rules, sorted ascending so that a caller can
        /// binary-search them. Duplicate keys are kept.
        /// </summary>
        public List<UInt64> GetValidRulesList()
        {
            List<UInt64> validRules = new List<UInt64>();
            foreach (MoveRule moveRule in this)
            {
                if (moveRule.Valid) validRules.Add(moveRule.MakeKey());
            }
            validRules.Sort();
            return validRules;
        }


        #region 'Spreadsheet' Helper methods

        /// <summary>
        /// Converts a String representing a data type to a enum instance value of DITypes
        /// </summary>
        /// <param name="rowItem">a String from the Excel spreadsheet</param>
        /// <returns>An AppUtilities.DITypes entry that matches the input string</returns>
        static private DITypes StringToType(object rowItem)
        {
            // A blank cell comes back as DBNull, so it is checked before the cast; a numeric cell
            // would make the String cast throw.
            if (rowItem == DBNull.Value) return DITypes.Unknown;

            switch ((String)rowItem)
            {
                case "Register":
                    return DITypes.GlobalRegister;
                // Both spellings map to TimerCounter, so either header text is accepted in the
                // sheet.
                case "T/C":
                case "TmrCntr":
                    return DITypes.TimerCounter;
                case "Constant":
                    return DITypes.Constant;
                case "Message":
                    return DITypes.Message;
                case "Date":
                    return DITypes.Date;
                case "Time":
                    return DITypes.Time;
                case "DOW":
                    return DITypes.DICURRENTDOW;
                case "DOM":
                    return DITypes.DICURRENTDOM;
                case "DOY":
                    return DITypes.DICURRENTDOY;
                case "AIN":
                    return DITypes.AIN;
                case "AOUT":
                    return DITypes.AOUT;
                case "HSC":
                    return DITypes.HSC;
                case "Output":
                    return DITypes.Output;
                case "Flag":
                    return DITypes.Flag;
                case "Input":
                    return DITypes.Input;
                default:
                    return DITypes.Unknown;
            }
        }

        /// <summary>
        /// Converts a String representing a data subtype to a enum instance value of DISubTypes
        /// </summary>
        /// <param name="rowItem">a String from the Excel spreadsheet</param>
        /// <returns>An AppUtilities.DISubTypes entry that matches the input string</returns>
        static private DISubTypes StringToSubType(object rowItem)
        {
            // A blank or unrecognised subtype becomes Bool, not an Unknown value, so a typo in the
            // sheet quietly yields a Bool rule.
            if (rowItem == DBNull.Value) return DISubTypes.None;

            switch ((String)rowItem)
            {
                case "Integer":
                    return DISubTypes.Integer;
                case "Date":
                    return DISubTypes.Date;
                case "Time":
                    return DISubTypes.Time;
                case "DOW":
                    return DISubTypes.DOW;
                case "HMS":
                    return DISubTypes.HMS;
                case "mSec":
                    return DISubTypes.mSec;
                default:
                    return DISubTypes.None;
            }
        }

        /// <summary>
        /// Converts a String representing a data field to a enum instance value of TCFields
        /// </summary>
        /// <param name="rowItem">a String from the Excel spreadsheet</param>
        /// <returns>An AppUtilities.TCFields entry that matches the input string</returns>
        static private TCFields StringToField(object rowItem)
        {
            // Blank or unrecognised field text gives None, which is the value for types that have
            // no Current/Preset field.
            if (rowItem == DBNull.Value) return TCFields.None;

            switch ((String)rowItem)
            {
                case "Current":
                    return TCFields.Current;
                case "Preset":
                    return TCFields.Preset;
                default:
                    return TCFields.None;
            }
        }

        /// <summary>
        /// Converts a String representing a valid/invalid move to a Boolean
        /// </summary>
        /// <param name="rowItem">a String from the Excel spreadsheet</param>
        /// <returns>true, or false</returns>
        static private Boolean StringToBool(object rowItem)
        {
            // A "Y" in either case counts as valid; blanks and any other text all read as
            // false.
            return (rowItem != DBNull.Value) && String.Equals((String)rowItem, "y", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Remembers which spreadsheet column holds each To type, subtype and field, so the values
        /// in each data row can be read by index.
        /// </summary>
        private class ColType
        {
            public int Index { get; set; }
            public DITypes Type { get; set; }
            public DISubTypes SubType { get; set; }
            public TCFields Field { get; set; }
        }

        #endregion
    }
}
