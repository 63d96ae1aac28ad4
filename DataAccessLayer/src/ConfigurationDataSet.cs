/*
 * Describes the hardware catalogue as two typed tables and sets up their columns so that XML read
 * into them fills missing values with defaults. BrararaModuleRow reads every module column through
 * typed accessors, while DataItem rows are plain DataRows. Key columns have no default and stay
 * nullable, and every column that has a default refuses DBNull.
 */
using System;
using System.Data;

namespace DataAccessLayer
{
    /// <summary>
    /// The hardware catalogue (fpConfigurations.xml): one BrararaModule row per module type and
    /// hardware ID, and optional DataItem rows that override the defaults of single data items.
    /// Every column but the keys has a default, so a catalogue row lists only what it needs.
    /// </summary>
    public class ConfigurationDataSet : DataSet
    {
        /// <summary>
        /// After both tables are added, each column's AllowDBNull is set from its default: DINCount
        /// (default 0) refuses DBNull, while TypeID (no default, so DBNull) accepts it.
        /// </summary>
        public ConfigurationDataSet() : base("ConfigurationDataSet")
        {
            Tables.Add(BrararaModule);
            Tables.Add(DataItem);
            // ReadXml gives a missing element the column's default only if the column refuses DBNull.
            foreach (DataTable table in Tables)
                foreach (DataColumn column in table.Columns)
                    column.AllowDBNull = column.DefaultValue == DBNull.Value;
        }

        public BrararaModuleDataTable BrararaModule { get; } = new BrararaModuleDataTable();
        /// <summary>
        /// Get-only, so these properties return the same tables that were added to Tables.
        /// </summary>
        public DataItemDataTable DataItem { get; } = new DataItemDataTable();

        public class BrararaModuleDataTable : TypedTable<BrararaModuleRow>
        {
            /// <summary>
            /// The key columns TypeID and HardwareID are the only listed columns without a default.
            /// HardwareID is uint, the same type as DataItem.HardwareID.
            /// </summary>
            public BrararaModuleDataTable()
                : base("BrararaModule", Col("TypeID", typeof(int)), Col("HardwareID", typeof(uint)),
                       Col("PartNumber", typeof(string), ""), Col("ModelNumber", typeof(string), ""),
                       Col("Description", typeof(string), ""), Col("DINCount", typeof(int), 0),
                       Col("DOUTCount", typeof(int), 0), Col("AINCount", typeof(int), 0), Col("AOUTCount", typeof(int), 0),
                       Col("HSCCount", typeof(int), 0), Col("FlagCount", typeof(int), 0),
                       Col("SystemFlagCount", typeof(int), 0), Col("SystemRegCount", typeof(int), 0),
                       Col("RegisterCount", typeof(int), 0), Col("TmrCntrCount", typeof(int), 0),
                       Col("FKeyCount", typeof(int), 0), Col("MessageCount", typeof(int), 0),
                       Col("FlowchartCount", typeof(int), 0), Col("BlockCount", typeof(int), 0),
                       Col("MaxCompileSize", typeof(int), 0), Col("DefaultSchema", typeof(int), 0),
                       Col("SupportsRetentive", typeof(bool), false), Col("AllowTransitions", typeof(bool), false),
                       Col("ConnectString", typeof(string), ""), Col("ConnectMethod", typeof(int), 0),
                       Col("LocalDIO", typeof(int), 0), Col("Modbus", typeof(string), ""))
            { }
            /// <summary>
            /// Makes the table's rows BrararaModuleRow objects, so callers can cast them and use
            /// the typed accessors.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BrararaModuleRow(builder); }
        }

        public class BrararaModuleRow : DataRow
        {
            internal BrararaModuleRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A row missing TypeID or HardwareID keeps DBNull there, and these casts then throw
            /// InvalidCastException.
            /// </summary>
            public int TypeID => (int)this["TypeID"];
            public uint HardwareID => (uint)this["HardwareID"];
            /// <summary>
            /// A missing PartNumber reads as an empty string, not null, because the column refuses
            /// DBNull and defaults to "".
            /// </summary>
            public string PartNumber => (string)this["PartNumber"];
            public string ModelNumber => (string)this["ModelNumber"];
            public string Description => (string)this["Description"];
            /// <summary>
            /// Count columns default to 0, so a module that lists none of them reports zero of
            /// each.
            /// </summary>
            public int DINCount => (int)this["DINCount"];
            public int DOUTCount => (int)this["DOUTCount"];
            public int AINCount => (int)this["AINCount"];
            public int AOUTCount => (int)this["AOUTCount"];
            public int HSCCount => (int)this["HSCCount"];
            public int FlagCount => (int)this["FlagCount"];
            public int SystemFlagCount => (int)this["SystemFlagCount"];
            public int SystemRegCount => (int)this["SystemRegCount"];
            public int RegisterCount => (int)this["RegisterCount"];
            public int TmrCntrCount => (int)this["TmrCntrCount"];
            public int FKeyCount => (int)this["FKeyCount"];
            public int MessageCount => (int)this["MessageCount"];
            public int FlowchartCount => (int)this["FlowchartCount"];
            public int BlockCount => (int)this["BlockCount"];
            public int MaxCompileSize => (int)this["MaxCompileSize"];
            public int DefaultSchema => (int)this["DefaultSchema"];
            /// <summary>
            /// Missing flag columns read as false.
            /// </summary>
            public bool SupportsRetentive => (bool)this["SupportsRetentive"];
            public bool AllowTransitions => (bool)this["AllowTransitions"];
            /// <summary>
            /// ConnectString and Modbus default to empty strings; ConnectMethod and LocalDIO
            /// default to 0.
            /// </summary>
            public string ConnectString => (string)this["ConnectString"];
            public int ConnectMethod => (int)this["ConnectMethod"];
            public int LocalDIO => (int)this["LocalDIO"];
            public string Modbus => (string)this["Modbus"];
        }

        /// <summary>Read by column name only (Project.SetDefaultOrOverrideProperties).</summary>
        public class DataItemDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// There is no row class and no NewRowFromBuilder override, so rows are plain DataRows.
            /// HardwareID, Type and Index have no default; SubType's default is 0L so that it
            /// matches the long column type.
            /// </summary>
            public DataItemDataTable()
                : base("DataItem", Col("HardwareID", typeof(uint)), Col("Type", typeof(int)), Col("Index", typeof(int)),
                       Col("SystemDI", typeof(bool), false), Col("SubType", typeof(long), 0L),
                       Col("TagName", typeof(string), ""), Col("Description", typeof(string), ""),
                       Col("DefaultValue", typeof(string), ""), Col("ReadOnly", typeof(bool), false),
                       Col("Reserved", typeof(bool), false), Col("Unavailable", typeof(bool), false),
                       Col("NotEditable", typeof(bool), false))
            { }
        }
    }
}
