/*
 * Defines the project file as fifteen typed tables registered on one DataSet. Most tables have a
 * row class with typed get/set accessors over named columns and a NewXxxRow helper that returns a
 * detached row of that class. DataType, BlockType, AnchorType, ConnectionType, LineType and
 * MessageField use plain DataRows. Rows point to each other only through ID columns, such as
 * Block.FlowChart_ID or Point.Connector_ID.
 */
using System;
using System.Data;

namespace DataAccessLayer
{
    /// <summary>
    /// The project file: one Project row, the charts with their content, the data items, the
    /// messages and the lookup tables. No relations are declared, so a file holding orphan rows
    /// still loads (Project.RemoveOrphanPoints removes them afterwards). DataItem is read by
    /// column position, so its column order must not change.
    /// </summary>
    public class ProjectDataSet : DataSet
    {
        public ProjectDataSet() : base("ProjectDataSet")
        {
            // All fifteen tables are registered in Tables here; a table left out of this list
            // would be missing from the DataSet's WriteXml output.
            Tables.AddRange(new DataTable[] { Project, FlowChart, DataItem, SubType, DataType, BlockType, AnchorType,
                                              ConnectionType, LineType, Block, Connector, FlowChart_Notes, Connection,
                                              Point, MessageField });
        }

        /// <summary>
        /// Each table property is get-only and initialised once, so it always returns the instance
        /// registered in Tables.
        /// </summary>
        public ProjectDataTable Project { get; } = new ProjectDataTable();
        public FlowChartDataTable FlowChart { get; } = new FlowChartDataTable();
        public DataItemDataTable DataItem { get; } = new DataItemDataTable();
        public SubTypeDataTable SubType { get; } = new SubTypeDataTable();
        public DataTypeDataTable DataType { get; } = new DataTypeDataTable();
        public BlockTypeDataTable BlockType { get; } = new BlockTypeDataTable();
        public AnchorTypeDataTable AnchorType { get; } = new AnchorTypeDataTable();
        public ConnectionTypeDataTable ConnectionType { get; } = new ConnectionTypeDataTable();
        public LineTypeDataTable LineType { get; } = new LineTypeDataTable();
        public BlockDataTable Block { get; } = new BlockDataTable();
        public ConnectorDataTable Connector { get; } = new ConnectorDataTable();
        public FlowChart_NotesDataTable FlowChart_Notes { get; } = new FlowChart_NotesDataTable();
        public ConnectionDataTable Connection { get; } = new ConnectionDataTable();
        public PointDataTable Point { get; } = new PointDataTable();
        public MessageFieldDataTable MessageField { get; } = new MessageFieldDataTable();

        #region Project
        public class ProjectDataTable : TypedTable<ProjectRow>
        {
            /// <summary>
            /// Description, Created_By, Edited_By and Preferences default to empty strings and have
            /// no ProjectRow accessor; the columns from Name to ConfigurationXML have no default.
            /// </summary>
            public ProjectDataTable()
                : base("Project", AutoID(), Col("Name", typeof(string)), Col("GUID", typeof(string)),
                       Col("Schema", typeof(int)), Col("BinarySchema", typeof(int)), Col("Version", typeof(string)),
                       Col("Create_Date", typeof(DateTime)), Col("Last_Edit_Date", typeof(DateTime)),
                       Col("ConfigurationXML", typeof(string)), Col("Description", typeof(string), ""),
                       Col("Created_By", typeof(string), ""), Col("Edited_By", typeof(string), ""),
                       Col("Preferences", typeof(string), ""))
            { }
            /// <summary>
            /// Makes NewRow return a ProjectRow, which NewProjectRow depends on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProjectRow(builder); }
            /// <summary>
            /// Returns a detached row with the column defaults filled in; it joins the table only
            /// once it is passed to Rows.Add.
            /// </summary>
            public ProjectRow NewProjectRow() { return (ProjectRow)NewRow(); }
        }

        public class ProjectRow : DataRow
        {
            internal ProjectRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each getter unboxes the stored value and throws InvalidCastException on a DBNull
            /// cell; each setter stores the value under the same column name.
            /// </summary>
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public string GUID { get => (string)this["GUID"]; set => this["GUID"] = value; }
            public int Schema { get => (int)this["Schema"]; set => this["Schema"] = value; }
            public int BinarySchema { get => (int)this["BinarySchema"]; set => this["BinarySchema"] = value; }
            /// <summary>
            /// Version is a string column here, while FlowChart.Version is an int.
            /// </summary>
            public string Version { get => (string)this["Version"]; set => this["Version"] = value; }
            public DateTime Create_Date { get => (DateTime)this["Create_Date"]; set => this["Create_Date"] = value; }
            public DateTime Last_Edit_Date { get => (DateTime)this["Last_Edit_Date"]; set => this["Last_Edit_Date"] = value; }
            public string ConfigurationXML { get => (string)this["ConfigurationXML"]; set => this["ConfigurationXML"] = value; }
        }
        #endregion

        #region FlowChart
        public class FlowChartDataTable : TypedTable<FlowChartRow>
        {
            /// <summary>
            /// Project_ID holds the ID of the owning Project row; among the named columns, only
            /// Number_Of_Cols has a default.
            /// </summary>
            public FlowChartDataTable()
                : base("FlowChart", AutoID(), Col("Project_ID", typeof(long)), Col("Name", typeof(string)),
                       Col("Type", typeof(int)), Col("Execution_Order", typeof(int)), Col("Execution_ID", typeof(int)),
                       Col("Version", typeof(int)), Col("Create_Date", typeof(DateTime)),
                       Col("Last_Edit_Date", typeof(DateTime)), Col("Last_Compile_Date", typeof(DateTime)),
                       Col("Zoom_Factor", typeof(string)), Col("AutoRouteOnOpen", typeof(bool)),
                       Col("Number_Of_Cols", typeof(int), 0))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FlowChartRow(builder); }
            /// <summary>
            /// Works because NewRowFromBuilder above builds FlowChartRow objects.
            /// </summary>
            public FlowChartRow NewFlowChartRow() { return (FlowChartRow)NewRow(); }
        }

        public class FlowChartRow : DataRow
        {
            internal FlowChartRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// ID reads the column created by AutoID(), since no other column here is named ID.
            /// </summary>
            public long ID { get => (long)this["ID"]; set => this["ID"] = value; }
            public long Project_ID { get => (long)this["Project_ID"]; set => this["Project_ID"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            /// <summary>
            /// Execution_Order and Execution_ID are separate int columns, and neither has a
            /// default.
            /// </summary>
            public int Execution_Order { get => (int)this["Execution_Order"]; set => this["Execution_Order"] = value; }
            public int Execution_ID { get => (int)this["Execution_ID"]; set => this["Execution_ID"] = value; }
            public int Version { get => (int)this["Version"]; set => this["Version"] = value; }
            public DateTime Create_Date { get => (DateTime)this["Create_Date"]; set => this["Create_Date"] = value; }
            public DateTime Last_Edit_Date { get => (DateTime)this["Last_Edit_Date"]; set => this["Last_Edit_Date"] = value; }
            public DateTime Last_Compile_Date { get => (DateTime)this["Last_Compile_Date"]; set => this["Last_Compile_Date"] = value; }
            public string Zoom_Factor { get => (string)this["Zoom_Factor"]; set => this["Zoom_Factor"] = value; }
            /// <summary>
            /// AutoRouteOnOpen has no default, so reading a chart row that lacks it throws here.
            /// </summary>
            public bool AutoRouteOnOpen { get => (bool)this["AutoRouteOnOpen"]; set => this["AutoRouteOnOpen"] = value; }
            /// <summary>Editor column count; 0 = not stored.</summary>
            public int Number_Of_Cols { get => (int)this["Number_Of_Cols"]; set => this["Number_Of_Cols"] = value; }
        }
        #endregion

        #region DataItem
        /// <summary>
        /// BusinessObjects.DataItem reads and writes these columns by position. The defaults cover
        /// the rows the project adds without setting every column; SubType_ID starts Unconfigured (0).
        /// </summary>
        public class DataItemDataTable : TypedTable<DataItemRow>
        {
            /// <summary>
            /// DataType_ID, Logical_ID and Tag_Name have no default and must be set before the row
            /// is read back. Attributes defaults to 0u and SubType_ID to 0L, each typed to match
            /// its column.
            /// </summary>
            public DataItemDataTable()
                : base("DataItem", AutoID(), Col("DataType_ID", typeof(long)), Col("Logical_ID", typeof(string)),
                       Col("Tag_Name", typeof(string)), Col("Description", typeof(string), ""),
                       Col("Initial_Value", typeof(string), ""), Col("Initial_Bool_Value", typeof(bool), false),
                       Col("Retentive", typeof(bool), false), Col("SubType_ID", typeof(long), 0L),
                       Col("Attributes", typeof(uint), 0u))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DataItemRow(builder); }
            /// <summary>
            /// Returns a detached DataItemRow that carries those defaults; fill it in and pass it
            /// to AddDataItemRow.
            /// </summary>
            public DataItemRow NewDataItemRow() { return (DataItemRow)NewRow(); }
            /// <summary>
            /// The row must come from this table's NewRow and must not be attached yet; Rows.Add
            /// throws ArgumentException for a row that already belongs to a table.
            /// </summary>
            public void AddDataItemRow(DataItemRow row) { Rows.Add(row); }
        }

        public class DataItemRow : DataRow
        {
            internal DataItemRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// DataType_ID holds a DataType ID; both are long.
            /// </summary>
            public long DataType_ID { get => (long)this["DataType_ID"]; set => this["DataType_ID"] = value; }
            public string Logical_ID { get => (string)this["Logical_ID"]; set => this["Logical_ID"] = value; }
            public string Tag_Name { get => (string)this["Tag_Name"]; set => this["Tag_Name"] = value; }
            public string Description { get => (string)this["Description"]; set => this["Description"] = value; }
            public string Initial_Value { get => (string)this["Initial_Value"]; set => this["Initial_Value"] = value; }
            public bool Initial_Bool_Value { get => (bool)this["Initial_Bool_Value"]; set => this["Initial_Bool_Value"] = value; }
            public bool Retentive { get => (bool)this["Retentive"]; set => this["Retentive"] = value; }
            /// <summary>
            /// Typed long to match the long SubType.ID column.
            /// </summary>
            public long SubType_ID { get => (long)this["SubType_ID"]; set => this["SubType_ID"] = value; }
            /// <summary>
            /// Attributes is unsigned, so the cast needs a boxed uint, which the column type
            /// ensures.
            /// </summary>
            public uint Attributes { get => (uint)this["Attributes"]; set => this["Attributes"] = value; }
        }
        #endregion

        #region Lookup tables
        /// <summary>Rows 0 to 8 are renamed by position when a project is opened.</summary>
        public class SubTypeDataTable : TypedTable<SubTypeRow>
        {
            /// <summary>
            /// ID is a plain long column rather than an AutoID() column, so each row supplies its
            /// own ID.
            /// </summary>
            public SubTypeDataTable() : base("SubType", Col("ID", typeof(long)), Col("Description", typeof(string))) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SubTypeRow(builder); }
        }

        /// <summary>
        /// Has no accessors; SubType columns are read by name.
        /// </summary>
        public class SubTypeRow : DataRow
        {
            internal SubTypeRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// A plain DataRow table, with no row class and no NewRowFromBuilder override. Its long ID
        /// pairs with DataItem.DataType_ID.
        /// </summary>
        public class DataTypeDataTable : TypedTable<DataRow>
        {
            public DataTypeDataTable()
                : base("DataType", Col("ID", typeof(long)), Col("Sequence", typeof(int)), Col("Prefix", typeof(string)),
                       Col("Name", typeof(string)))
            { }
        }

        /// <summary>
        /// The BlockType ID is an int, the same type as Block.BlockType_ID.
        /// </summary>
        public class BlockTypeDataTable : TypedTable<DataRow>
        {
            public BlockTypeDataTable() : base("BlockType", Col("ID", typeof(int)), Col("Name", typeof(string))) { }
        }

        /// <summary>
        /// The int ID pairs with Point.AnchorType_ID.
        /// </summary>
        public class AnchorTypeDataTable : TypedTable<DataRow>
        {
            public AnchorTypeDataTable() : base("AnchorType", Col("ID", typeof(int)), Col("Name", typeof(string))) { }
        }

        /// <summary>
        /// The int ID pairs with Connection.ConnectionType_ID.
        /// </summary>
        public class ConnectionTypeDataTable : TypedTable<DataRow>
        {
            public ConnectionTypeDataTable() : base("ConnectionType", Col("ID", typeof(int)), Col("Name", typeof(string))) { }
        }

        /// <summary>
        /// The int ID pairs with Point.LineType_ID.
        /// </summary>
        public class LineTypeDataTable : TypedTable<DataRow>
        {
            public LineTypeDataTable() : base("LineType", Col("ID", typeof(int)), Col("Name", typeof(string))) { }
        }
        #endregion

        #region Chart content (read and written by BusinessObjects.FlowChart)
        public class BlockDataTable : TypedTable<BlockRow>
        {
            /// <summary>
            /// FlowChart_ID holds the owning chart's ID. None of the Col columns here has a
            /// default, so a column left unset stays DBNull and its BlockRow getter throws.
            /// </summary>
            public BlockDataTable()
                : base("Block", AutoID(), Col("FlowChart_ID", typeof(long)), Col("BlockType_ID", typeof(int)),
                       Col("Number", typeof(int)), Col("Row", typeof(int)), Col("Col", typeof(int)),
                       Col("Height", typeof(int)), Col("Expression", typeof(string)), Col("Comments", typeof(string)),
                       Col("Title", typeof(string)), Col("GUID", typeof(string)), Col("Misc_Storage", typeof(string)))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BlockRow(builder); }
            /// <summary>
            /// Returns a detached BlockRow; it joins the table only through Rows.Add.
            /// </summary>
            public BlockRow NewBlockRow() { return (BlockRow)NewRow(); }
        }

        public class BlockRow : DataRow
        {
            internal BlockRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Getters and setters use column names, so renaming a column in the constructor
            /// without renaming it here fails at run time with ArgumentException.
            /// </summary>
            public long ID { get => (long)this["ID"]; set => this["ID"] = value; }
            public long FlowChart_ID { get => (long)this["FlowChart_ID"]; set => this["FlowChart_ID"] = value; }
            public int BlockType_ID { get => (int)this["BlockType_ID"]; set => this["BlockType_ID"] = value; }
            public int Number { get => (int)this["Number"]; set => this["Number"] = value; }
            public int Row { get => (int)this["Row"]; set => this["Row"] = value; }
            public int Col { get => (int)this["Col"]; set => this["Col"] = value; }
            public int Height { get => (int)this["Height"]; set => this["Height"] = value; }
            public string Expression { get => (string)this["Expression"]; set => this["Expression"] = value; }
            public string Comments { get => (string)this["Comments"]; set => this["Comments"] = value; }
            public string Title { get => (string)this["Title"]; set => this["Title"] = value; }
            public string GUID { get => (string)this["GUID"]; set => this["GUID"] = value; }
            public string Misc_Storage { get => (string)this["Misc_Storage"]; set => this["Misc_Storage"] = value; }
        }

        public class ConnectorDataTable : TypedTable<ConnectorRow>
        {
            /// <summary>
            /// Holds only an ID and the owning chart; Point rows refer to a connector through
            /// Connector_ID.
            /// </summary>
            public ConnectorDataTable() : base("Connector", AutoID(), Col("FlowChart_ID", typeof(long))) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ConnectorRow(builder); }
            /// <summary>
            /// Returns a detached ConnectorRow, ready for Rows.Add.
            /// </summary>
            public ConnectorRow NewConnectorRow() { return (ConnectorRow)NewRow(); }
        }

        public class ConnectorRow : DataRow
        {
            internal ConnectorRow(DataRowBuilder builder) : base(builder) { }
            public long ID { get => (long)this["ID"]; set => this["ID"] = value; }
            public long FlowChart_ID { get => (long)this["FlowChart_ID"]; set => this["FlowChart_ID"] = value; }
        }

        public class FlowChart_NotesDataTable : TypedTable<FlowChart_NotesRow>
        {
            /// <summary>
            /// Note_ID is an int separate from the AutoID() key. The font size and rectangle
            /// columns are float, matching the float accessors below.
            /// </summary>
            public FlowChart_NotesDataTable()
                : base("FlowChart_Notes", AutoID(), Col("FlowChart_ID", typeof(long)), Col("Note_ID", typeof(int)),
                       Col("Row", typeof(int)), Col("Col", typeof(int)), Col("Text", typeof(string)),
                       Col("Border", typeof(bool)), Col("Alignment", typeof(int)), Col("Font_Name", typeof(string)),
                       Col("Font_Size", typeof(float)), Col("Font_Style", typeof(int)), Col("Rect_X", typeof(float)),
                       Col("Rect_Y", typeof(float)), Col("Rect_Width", typeof(float)), Col("Rect_Height", typeof(float)))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FlowChart_NotesRow(builder); }
            /// <summary>
            /// Returns a detached FlowChart_NotesRow; no Col column here has a default, so unset
            /// cells stay DBNull.
            /// </summary>
            public FlowChart_NotesRow NewFlowChart_NotesRow() { return (FlowChart_NotesRow)NewRow(); }
        }

        public class FlowChart_NotesRow : DataRow
        {
            internal FlowChart_NotesRow(DataRowBuilder builder) : base(builder) { }
            public long ID { get => (long)this["ID"]; set => this["ID"] = value; }
            public long FlowChart_ID { get => (long)this["FlowChart_ID"]; set => this["FlowChart_ID"] = value; }
            public int Note_ID { get => (int)this["Note_ID"]; set => this["Note_ID"] = value; }
            public int Row { get => (int)this["Row"]; set => this["Row"] = value; }
            public int Col { get => (int)this["Col"]; set => this["Col"] = value; }
            public string Text { get => (string)this["Text"]; set => this["Text"] = value; }
            public bool Border { get => (bool)this["Border"]; set => this["Border"] = value; }
            public int Alignment { get => (int)this["Alignment"]; set => this["Alignment"] = value; }
            public string Font_Name { get => (string)this["Font_Name"]; set => this["Font_Name"] = value; }
            /// <summary>
            /// Unboxing needs a boxed float, which the column's float type guarantees for any value
            /// set through it.
            /// </summary>
            public float Font_Size { get => (float)this["Font_Size"]; set => this["Font_Size"] = value; }
            public int Font_Style { get => (int)this["Font_Style"]; set => this["Font_Style"] = value; }
            public float Rect_X { get => (float)this["Rect_X"]; set => this["Rect_X"] = value; }
            public float Rect_Y { get => (float)this["Rect_Y"]; set => this["Rect_Y"] = value; }
            public float Rect_Width { get => (float)this["Rect_Width"]; set => this["Rect_Width"] = value; }
            public float Rect_Height { get => (float)this["Rect_Height"]; set => this["Rect_Height"] = value; }
        }

        /// <summary>Dest_Block_ID is the destination block's ID; 0 or below means no destination.</summary>
        public class ConnectionDataTable : TypedTable<ConnectionRow>
        {
            /// <summary>
            /// Block_ID holds the source block's ID. Source_Anchor and Dest_Anchor are ints and
            /// One_Scan_Wait is a bool, and none of them has a default.
            /// </summary>
            public ConnectionDataTable()
                : base("Connection", AutoID(), Col("Block_ID", typeof(long)), Col("ConnectionType_ID", typeof(int)),
                       Col("Dest_Block_ID", typeof(long)), Col("Source_Anchor", typeof(int)),
                       Col("Dest_Anchor", typeof(int)), Col("One_Scan_Wait", typeof(bool)))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ConnectionRow(builder); }
            /// <summary>
            /// Returns a detached ConnectionRow for Rows.Add.
            /// </summary>
            public ConnectionRow NewConnectionRow() { return (ConnectionRow)NewRow(); }
        }

        public class ConnectionRow : DataRow
        {
            internal ConnectionRow(DataRowBuilder builder) : base(builder) { }
            public long ID { get => (long)this["ID"]; set => this["ID"] = value; }
            public long Block_ID { get => (long)this["Block_ID"]; set => this["Block_ID"] = value; }
            public int ConnectionType_ID { get => (int)this["ConnectionType_ID"]; set => this["ConnectionType_ID"] = value; }
            public long Dest_Block_ID { get => (long)this["Dest_Block_ID"]; set => this["Dest_Block_ID"] = value; }
            public int Source_Anchor { get => (int)this["Source_Anchor"]; set => this["Source_Anchor"] = value; }
            public int Dest_Anchor { get => (int)this["Dest_Anchor"]; set => this["Dest_Anchor"] = value; }
            public bool One_Scan_Wait { get => (bool)this["One_Scan_Wait"]; set => this["One_Scan_Wait"] = value; }
        }

        public class PointDataTable : TypedTable<PointRow>
        {
            /// <summary>
            /// Connector_ID holds the ID of the owning Connector row; AnchorType_ID and LineType_ID
            /// pair with the AnchorType and LineType IDs.
            /// </summary>
            public PointDataTable()
                : base("Point", AutoID(), Col("Connector_ID", typeof(long)), Col("Sequence", typeof(int)),
                       Col("Row", typeof(int)), Col("Col", typeof(int)), Col("AnchorType_ID", typeof(int)),
                       Col("LineType_ID", typeof(int)))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PointRow(builder); }
            /// <summary>
            /// Returns a detached PointRow for Rows.Add.
            /// </summary>
            public PointRow NewPointRow() { return (PointRow)NewRow(); }
        }

        public class PointRow : DataRow
        {
            internal PointRow(DataRowBuilder builder) : base(builder) { }
            public long ID { get => (long)this["ID"]; set => this["ID"] = value; }
            public long Connector_ID { get => (long)this["Connector_ID"]; set => this["Connector_ID"] = value; }
            public int Sequence { get => (int)this["Sequence"]; set => this["Sequence"] = value; }
            /// <summary>
            /// Row and Col are ints, as on Block and FlowChart_Notes.
            /// </summary>
            public int Row { get => (int)this["Row"]; set => this["Row"] = value; }
            public int Col { get => (int)this["Col"]; set => this["Col"] = value; }
            public int AnchorType_ID { get => (int)this["AnchorType_ID"]; set => this["AnchorType_ID"] = value; }
            public int LineType_ID { get => (int)this["LineType_ID"]; set => this["LineType_ID"] = value; }
        }
        #endregion

        #region MessageField
        /// <summary>Cell -1 holds a message's line clears and -2 its destination.</summary>
        public class MessageFieldDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// DataItem_ID holds a DataItem row's ID. Rows are plain DataRows, so their columns are
            /// read by name.
            /// </summary>
            public MessageFieldDataTable()
                : base("MessageField", AutoID(), Col("DataItem_ID", typeof(long)), Col("Cell", typeof(int)),
                       Col("Text", typeof(string)))
            { }
        }
        #endregion
    }
}
