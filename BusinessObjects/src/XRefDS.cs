/*
 * Holds two in-memory cross-reference tables: which blocks or messages use each data item, and
 * which blocks call each object. Each table is a typed DataTable whose row class reads its columns
 * by name. Each also has one Add method that fills a row by column position.
 */
using System.Data;
using DataAccessLayer;

namespace BusinessObjects
{
    /// <summary>
    /// Cross-reference tables, kept in memory only and rebuilt from the charts and messages. They
    /// have no key, since one data item may appear many times for one block.
    /// </summary>
    public class XRefDS : DataSet
    {
        public XRefDS() : base("XRefDS")
        {
            // The property initializers have already run, so both tables exist here; adding them
            // to Tables makes them part of the DataSet.
            Tables.Add(DataItemXref);
            Tables.Add(ObjectXref);
        }

        public DataItemXrefDataTable DataItemXref { get; } = new DataItemXrefDataTable();
        public ObjectXrefDataTable ObjectXref { get; } = new ObjectXrefDataTable();

        /// <summary>
        /// A message reference stores Chart_ID 0 and its cell location in Block_ID.
        /// </summary>
        public class DataItemXrefDataTable : TypedTable<DataItemXrefRow>
        {
            public DataItemXrefDataTable()
                : base("DataItemXref", Col("DataItem_ID", typeof(long)), Col("Block_ID", typeof(long)),
                       Col("Chart_ID", typeof(long)), Col("Message_ID", typeof(long)), Col("Description", typeof(string)),
                       Col("Block_Type", typeof(long)), Col("DI_Type", typeof(int)), Col("DI_Index", typeof(int)))
            { }
            /// <summary>
            /// Makes NewRow and Rows.Add build DataItemXrefRow objects, which is what lets
            /// AddDataItemXrefRow cast the added row.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DataItemXrefRow(builder); }

            public DataItemXrefRow AddDataItemXrefRow(long DataItem_ID, long Block_ID, long Chart_ID, long Message_ID,
                                                      string Description, long Block_Type, int DI_Type, int DI_Index)
            {
                // Rows.Add(params object[]) assigns values by column position, so the argument
                // order must follow the column list in the constructor.
                return (DataItemXrefRow)Rows.Add(DataItem_ID, Block_ID, Chart_ID, Message_ID, Description, Block_Type,
                                                 DI_Type, DI_Index);
            }
        }

        public class DataItemXrefRow : DataRow
        {
            internal DataItemXrefRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Unboxing needs the stored type to match exactly; the column's long type guarantees
            /// this, but a DBNull cell makes the cast throw. Description and Block_Type have no
            /// accessor.
            /// </summary>
            public long DataItem_ID => (long)this["DataItem_ID"];
            public long Block_ID => (long)this["Block_ID"];
            public long Chart_ID => (long)this["Chart_ID"];
            public long Message_ID => (long)this["Message_ID"];
            public int DI_Type => (int)this["DI_Type"];
            public int DI_Index => (int)this["DI_Index"];
        }

        public class ObjectXrefDataTable : TypedTable<ObjectXrefRow>
        {
            public ObjectXrefDataTable()
                : base("ObjectXref", Col("ObjectType", typeof(int)), Col("ObjectExecutionID", typeof(short)),
                       Col("Chart_DAL_ID", typeof(long)), Col("Block_DAL_ID", typeof(long)), Col("Block_Type", typeof(int)))
            { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ObjectXrefRow(builder); }

            public ObjectXrefRow AddObjectXrefRow(int ObjectType, short ObjectExecutionID, long Chart_DAL_ID,
                                                  long Block_DAL_ID, int Block_Type)
            {
                // Same positional fill as AddDataItemXrefRow; ObjectExecutionID is taken as short
                // to match its column.
                return (ObjectXrefRow)Rows.Add(ObjectType, ObjectExecutionID, Chart_DAL_ID, Block_DAL_ID, Block_Type);
            }
        }

        public class ObjectXrefRow : DataRow
        {
            internal ObjectXrefRow(DataRowBuilder builder) : base(builder) { }
            public int ObjectType => (int)this["ObjectType"];
            /// <summary>
            /// Cast to short because the column is typed short; unboxing it as int would throw.
            /// </summary>
            public short ObjectExecutionID => (short)this["ObjectExecutionID"];
            public long Chart_DAL_ID => (long)this["Chart_DAL_ID"];
            public long Block_DAL_ID => (long)this["Block_DAL_ID"];
        }
    }
}
