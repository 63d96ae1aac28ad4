/*
 * Loads a table from an Excel sheet into a list of CompareRule entries. Each entry pairs a row
 * kind (type, sub-type, field) with a column kind and a Valid flag. HydrateFromXls reads the sheet
 * through the Jet OLE DB provider and takes each target column's kind from the first three rows.
 * It then adds one rule per data row and target column. GetValidRulesList packs the valid rules
 * into sorted 64-bit keys with CompareRule.MakeKey, whose operand overload packs the same way.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;

using AppUtilities;
#endregion

namespace BusinessObjects
{
    /// <summary>
    /// One cell of the matrix: the From kind comes from a row, the To kind from a column, and Valid
    /// tells whether the cell was marked.
    /// </summary>
    [Serializable]
    public class CompareRule
    {
        public DITypes FromType { get; set; }
        public DISubTypes FromSubType { get; set; }
        public TCFields FromField { get; set; }

        public DITypes ToType { get; set; }
        public DISubTypes ToSubType { get; set; }
        public TCFields ToField { get; set; }

        public Boolean Valid { get; set; }

        /// <summary>
        /// Packs the six values one byte each on top of a fixed base of 0x1000000000000000: the
        /// first operand at bits 40, 32 and 24, the second at 16, 8 and 0. For example, values 1,
        /// 2, 3, 4, 5, 6 give 0x1000010203040506. The parts stay apart only while each enum value
        /// fits in 8 bits.
        /// </summary>
        public static UInt64 MakeKey(DITypes op1Type, DISubTypes op1SubType, TCFields op1Field,
                           DITypes op2Type, DISubTypes op2SubType, TCFields op2Field)
        {
            return  0x1000000000000000UL + ((UInt64)op1Type << 40) + ((UInt64)op1SubType << 32) + ((UInt64)op1Field << 24) +
                                             ((UInt64)op2Type << 16) + ((UInt64)op2SubType <<  8) +  (UInt64)op2Field;
        }

        public UInt64 MakeKey()
        {
            return MakeKey(FromType, FromSubType, FromField, ToType, ToSubType, ToField);
        }

        /// <summary>
        /// Builds the same key from two operands, so an operand pair matches the rule with the same
        /// kinds.
        /// </summary>
        public static UInt64 MakeKey(ExpressionOperand fromOperand, ExpressionOperand toOperand)
        {
            return MakeKey(fromOperand.DiType, fromOperand.DiSubType, fromOperand.TCField,
                                     toOperand.DiType, toOperand.DiSubType, toOperand.TCField);
        }
    }

    /// <summary>
    /// Loading appends to whatever the list already holds; it does not replace it.
    /// </summary>
    [Serializable]
    public class CompareMatrix : List<CompareRule>
    {
        /// <summary>
        /// Set at the start of every load, even when opening the workbook then fails.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Returns false only when the connection cannot be opened; an error raised while filling
        /// the data set propagates to the caller.
        /// </summary>
        public Boolean HydrateFromXls(String excelFilePath)
        {
            TimeStamp = DateTime.Now;

            String connectionToCompareMatrix = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + excelFilePath + ";Extended Properties=Excel 8.0;";
            OleDbConnection dbConnection = new System.Data.OleDb.OleDbConnection(connectionToCompareMatrix);
            try
            {
                dbConnection.Open();
            }
            catch (OleDbException)
            {
                return false;
            }

            DataSet configDataSet = new DataSet();
            OleDbCommand configCommand = new OleDbCommand("SELECT * FROM CompareMatrix", dbConnection);
            OleDbDataAdapter configAdapter = new OleDbDataAdapter();
            configAdapter.SelectCommand = configCommand;
            configAdapter.Fill(configDataSet, "ConfigExcel");

            dbConnection.Close();

            // The first three rows are headers, labelled Meta.Type, Meta.SubType and Meta.Field in
            // column 0; the asserts check these labels only in debug builds.
            DataRow typeRow = configDataSet.Tables["ConfigExcel"].Rows[0];
            Debug.Assert((String)typeRow[0] == "Meta.Type", "(string)typeRow[0] == 'Meta.Type'");
            DataRow subTypeRow = configDataSet.Tables["ConfigExcel"].Rows[1];
            Debug.Assert((String)subTypeRow[0] == "Meta.SubType", "(string)typeRow[0] == 'Meta.SubType'");
            DataRow fieldRow = configDataSet.Tables["ConfigExcel"].Rows[2];
            Debug.Assert((String)fieldRow[0] == "Meta.Field", "(string)typeRow[0] == 'Meta.Field'");
            
            List<ColType> colTypes = new List<ColType>();

            // A column becomes a target only if its type-row cell names a known type. Column 0
            // holds the Meta.Type label, which maps to Unknown, so it is excluded along with blank
            // or unrecognized columns.
            for (int t = 0; t < typeRow.ItemArray.Length; t++ )
            {
                DITypes colType = StringToType(typeRow[t]);
                if (colType != DITypes.Unknown)
                {
                    colTypes.Add(new ColType()
                    {
                        Index = t,
                        Type = colType,
                        SubType = StringToSubType(subTypeRow[t]),
                        Field = StringToField(fieldRow[t])
                    });
                }
            }

            // The three header rows are skipped because their first cell is not a known type.
            // Every other row takes its From kind from columns 0 to 2 and adds one rule per target
            // column, so 5 such rows and 8 target columns add 40 rules.
            for (int rowIndex = 0; rowIndex < configDataSet.Tables["ConfigExcel"].Rows.Count; rowIndex++)
            {
                DataRow rule = configDataSet.Tables["ConfigExcel"].Rows[rowIndex];
                DITypes fromType = StringToType(rule[0]);
                if (fromType == DITypes.Unknown)
                {
                    continue;
                }

                foreach (ColType colType in colTypes)
                {
                    // Valid reads the cell at this row and the target column's index; a blank cell
                    // gives false.
                    Add(new CompareRule()
                        {
                            FromType = fromType,
                            FromSubType = StringToSubType(rule[1]),
                            FromField = StringToField(rule[2]),
                            ToType = colType.Type,
                            ToSubType = colType.SubType,
                            ToField = colType.Field,
                            Valid = StringToBool(rule[colType.Index])
                        });
                }
            }

            return true;
        }

        /// <summary>
        /// Only valid rules contribute, sorted ascending; duplicate rules give duplicate keys.
        /// </summary>
        public List<UInt64> GetValidRulesList()
        {
            List<UInt64> validRulesList = new List<UInt64>();

            foreach (CompareRule rule in this)
            {
                if (rule.Valid)
                    validRulesList.Add(rule.MakeKey());
            }

            validRulesList.Sort();
            return validRulesList;
        }

        /// <summary>
        /// Blank cells and unmatched text give Unknown, which the loader uses to skip a row or
        /// column; a non-blank cell must hold text for the cast.
        /// </summary>
        private static DITypes StringToType(Object rowItem)
        {
            if (rowItem == DBNull.Value)
                return DITypes.Unknown;

            switch ((String)rowItem)
            {
                case "Register":
                    return DITypes.Register;
                // "T/C" falls through, so both spellings give TmrCntr.
                case "T/C":

                case "TmrCntr":
                    return DITypes.TmrCntr;
                case "Constant":
                    return DITypes.Constant;
                case "Message":
                    return DITypes.Message;
                case "Date":
                    return DITypes.Date;
                case "Time":
                    return DITypes.Time;
                case "DOW":
                    return DITypes.DOW;
                case "DOM":
                    return DITypes.DOM;
                case "DOY":
                    return DITypes.DOY;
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
            }

            return DITypes.Unknown;
        }

        private static DISubTypes StringToSubType(Object rowItem)
        {
            if (rowItem == DBNull.Value)
                return DISubTypes.Default;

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
            }

            return DISubTypes.Default;
        }

        /// <summary>
        /// Only Current and Preset are recognized; anything else, blank included, gives Unknown.
        /// </summary>
        private static TCFields StringToField(Object rowItem)
        {
            if (rowItem == DBNull.Value)
                return TCFields.Unknown;

            switch ((String)rowItem)
            {
                case "Current":
                    return TCFields.Current;
                case "Preset":
                    return TCFields.Preset;
            }

            return TCFields.Unknown;
        }

        private static Boolean StringToBool(Object rowItem)
        {
            if (rowItem == DBNull.Value)
                return false;
            // A "Y" in either case counts; "yes" reads as false.
            return String.Equals((String)rowItem, "y", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// One target column: its index in the sheet and the kind read from the three header rows.
        /// </summary>
        private class ColType
        {
            public Int32 Index { get; set; }
            public DITypes Type { get; set; }
            public DISubTypes SubType { get; set; }
            public TCFields Field { get; set; }
        }
    }
}
