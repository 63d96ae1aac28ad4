using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace DataAccessLayer
{
    /// <summary>
    /// Base of the hand-written typed tables. Every row the table creates (NewRow, Rows.Add,
    /// ReadXml) comes from the derived table's NewRowFromBuilder, and GetRowType makes Select
    /// return a TRow[], so callers may cast Select results to the typed array. The table
    /// enumerates its rows as TRow. A column named ID is the primary key.
    /// </summary>
    public abstract class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        protected TypedTable(string name, params DataColumn[] columns)
        {
            TableName = name;
            Columns.AddRange(columns);
            if (Columns.Contains("ID"))
                PrimaryKey = new DataColumn[] { Columns["ID"] };
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (TRow row in Rows)
                yield return row;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The row with this ID, or null (rows marked deleted are not found).</summary>
        public TRow FindByID(long ID)
        {
            return (TRow)Rows.Find(ID);
        }

        /// <summary>ID column numbered by the table from 1 up; 0 and below mean "no row".</summary>
        protected static DataColumn AutoID()
        {
            return new DataColumn("ID", typeof(long)) { AutoIncrement = true, AutoIncrementSeed = 1 };
        }

        protected static DataColumn Col(string name, Type type, object defaultValue = null)
        {
            DataColumn column = new DataColumn(name, type);
            if (defaultValue != null)
                column.DefaultValue = defaultValue;
            return column;
        }
    }
}
