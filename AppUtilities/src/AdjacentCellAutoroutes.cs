using System;
using System.Data;

namespace AppUtilities
{
    /// <summary>
    /// Typed data set of the adjacent cell routes, as DumpRoutes writes them and
    /// AutoRouteGenerateRoutes reads them back.
    /// </summary>
    public class AdjacentCellAutoroutes : DataSet
    {
        public AdjacentCellAutoroutes()
        {
            // The set name and the empty namespace become the XML root element and its namespace
            // on WriteXml, so renaming them changes the file layout that is read back.
            DataSetName = "AdjacentCellAutoroutes";
            Namespace = "";
            RouteDescriptor = new RouteDescriptorDataTable();
            Tables.Add(RouteDescriptor);
        }

        public RouteDescriptorDataTable RouteDescriptor { get; private set; }

        public class RouteDescriptorDataTable : DataTable
        {
            /// <summary>
            /// The table name becomes the element name of each route row in the XML.
            /// </summary>
            public RouteDescriptorDataTable() : base("RouteDescriptor")
            {
                // Column names must match the indexer keys used by RouteDescriptorRow; the route
                // code and priority are unsigned, the anchors and direction signed.
                Columns.Add("RouteCode", typeof(ushort));
                Columns.Add("StartAnchor", typeof(short));
                Columns.Add("EndAnchor", typeof(short));
                Columns.Add("DestCellDirection", typeof(short));
                Columns.Add("RoutePriority", typeof(ushort));
                Columns.Add("DirectionList", typeof(string));
            }

            public RouteDescriptorRow NewRouteDescriptorRow()
            {
                return (RouteDescriptorRow)NewRow();
            }

            protected override Type GetRowType()
            {
                return typeof(RouteDescriptorRow);
            }

            /// <summary>
            /// This override makes NewRow return a RouteDescriptorRow, which the cast in
            /// NewRouteDescriptorRow relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RouteDescriptorRow(builder);
            }
        }

        public class RouteDescriptorRow : DataRow
        {
            internal RouteDescriptorRow(DataRowBuilder builder) : base(builder)
            {
            }

            public ushort RouteCode
            {
                // Unboxing DBNull throws InvalidCastException, so every column must be set before
                // its property is read.
                get { return (ushort)this["RouteCode"]; }
                set { this["RouteCode"] = value; }
            }

            public short StartAnchor
            {
                get { return (short)this["StartAnchor"]; }
                set { this["StartAnchor"] = value; }
            }

            public short EndAnchor
            {
                get { return (short)this["EndAnchor"]; }
                set { this["EndAnchor"] = value; }
            }

            public short DestCellDirection
            {
                get { return (short)this["DestCellDirection"]; }
                set { this["DestCellDirection"] = value; }
            }

            public ushort RoutePriority
            {
                get { return (ushort)this["RoutePriority"]; }
                set { this["RoutePriority"] = value; }
            }

            public string DirectionList
            {
                get { return (string)this["DirectionList"]; }
                set { this["DirectionList"] = value; }
            }
        }
    }
}
