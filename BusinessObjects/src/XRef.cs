using System;
using System.Data;
using AppUtilities;
using static BusinessObjects.DeviceConfig;

namespace BusinessObjects
{
    /// <summary>
    /// Cross-reference tables for one project. They record which chart, block or message uses each
    /// data item, and which blocks call other charts.
    /// </summary>
    public class XRef
    {
        private XRefDS _XRefDS;
        private Project _Project;
        // ************************************************************************
        //              XRef objects are composited by the Project
        // ************************************************************************

        public XRefDS.DataItemXrefDataTable DataItemDT
        {
            get { return _XRefDS.DataItemXref; }
        }
        public XRefDS.ObjectXrefDataTable ObjectDT
        {
            get { return _XRefDS.ObjectXref; }
        }
        public XRef(Project project)
        {
            _XRefDS = new XRefDS();
            _Project = project;
        }

        public void ClearAllDataItems()
        {
            _XRefDS.DataItemXref.Clear();
        }

        public void RemoveChartXRefItems(FlowChart chart)
        {
            // Removes the chart's data item references only; its object references are removed by
            // RemoveObjectXRefItems.
            DataRow[] dataItemRefs = DataItemDT.Select(string.Format("Chart_ID={0}", chart.DAL_ID));
            foreach (DataRow row in dataItemRefs) row.Delete();
        }
        #region Block Interface

        public void AddBlockXRefItem(DataItem dataItem, BlockBase block, long chartID, string description)
        {
            DataItemDT.AddDataItemXrefRow(dataItem.ID, block.DAL_ID, chartID, 0, description,
                                          (long) block.Type, (int) dataItem.Type, dataItem.LogicalIndex);
        }

        public void RemoveBlockXRefItems(BlockBase block)
        {
            DataRow[] dataItemRefs = DataItemDT.Select(string.Format("Chart_ID={0} AND Block_ID={1}",
                                                                     block.FlowChart.DAL_ID, block.DAL_ID));
            foreach (DataRow row in dataItemRefs) row.Delete();
        }

        #endregion
        #region Message Interface

        public void AddMessageXRefItem(DataItem dataItem, long messageID, int location, string description)
        {
            // Message references store the location in the block column and 0 as the chart ID, so
            // chart and block filters never match them.
            DataItemDT.AddDataItemXrefRow(dataItem.ID, location, 0, messageID, description,
                                          0, (int) dataItem.Type, dataItem.LogicalIndex);
        }

        public void RemoveMessageXRefItems(Message message)
        {
            DataRow[] dataItemRefs = DataItemDT.Select("Message_ID=" + message.MessageID.ToString());
            foreach (DataRow row in dataItemRefs) row.Delete();
        }

        #endregion

        public XRefDS.DataItemXrefRow[] GetReferences(DataItem di)
        {
            return (XRefDS.DataItemXrefRow[])DataItemDT.Select("DataItem_ID=" + di.ID.ToString());
        }
        public XRefDS.DataItemXrefRow[] GetReferences(long dataItemID)
        {
            return (XRefDS.DataItemXrefRow[])DataItemDT.Select("DataItem_ID=" + dataItemID.ToString());
        }
        public UInt16 GetHighestReferencedIndex(DITypes diType)
        {
            string filter = string.Format("DI_Type = {0}", (int)diType);
            string sort = string.Format("DI_Index DESC");
            XRefDS.DataItemXrefRow[] rows = (XRefDS.DataItemXrefRow[])DataItemDT.Select(filter, sort);

            if (rows.Length == 0)
            {
                // 65535 is the largest UInt16 and stands for "nothing referenced" rather than a
                // real index.
                return 65535; // no data items have been used, most efficient datatype should be used
            }
            // Rows are sorted by descending index, so the first row holds the highest index.
            // Convert throws if the stored index is outside 0..65535.
            return Convert.ToUInt16(rows[0].DI_Index);
        }
        /// <summary>
        /// Return a sorted list of all data items references for a flowchart Type and Index ascending order
        /// </summary>
        /// <param name="chart"></param>
        /// <returns></returns>
        public XRefDS.DataItemXrefRow[] GetAllReferences(FlowChart chart)
        {
            string filter = string.Format("Chart_ID = {0}", chart.DAL_ID);
            string sort = string.Format("DI_Type, DI_Index");
            XRefDS.DataItemXrefRow[] rows = (XRefDS.DataItemXrefRow[])DataItemDT.Select(filter, sort);

            return rows;
        }
        #region log block execution cross reference interface

        public void AddObjectXRefItem(ChartTypes objType, short objExecutionID, byte objInstance, BlockBase block)
        {
            ObjectDT.AddObjectXrefRow((int)objType, objExecutionID,
                                      block.FlowChart.DAL_ID, block.DAL_ID, (int)block.Type);
        }
        public void AddObjectXRefItem(ExObjectExpression exObjExpression, BlockBase block)
        {
            ObjectDT.AddObjectXrefRow((int)exObjExpression.ObjectChartType, 
                                      exObjExpression.ObjectChartExecutionID,
                                      block.FlowChart.DAL_ID, block.DAL_ID, (int)block.Type);
        }

        public void RemoveObjectXRefItem(BlockBase block)
        {
            DataRow[] objectRefs = ObjectDT.Select(
                string.Format("Chart_DAL_ID={0} AND Block_DAL_ID={1}", 
                                                block.FlowChart.DAL_ID, block.DAL_ID));
            foreach (DataRow row in objectRefs) row.Delete();
        }
        public void RemoveObjectXRefItems(FlowChart chart)
        {
            DataRow[] objectRefs = ObjectDT.Select(string.Format("Chart_DAL_ID={0}", chart.DAL_ID));
            foreach (DataRow row in objectRefs) row.Delete();
        }
        public DataRow[] GetObjectReferences(short objExecutionID)
        {
            return ObjectDT.Select("ObjectExecutionID= " + objExecutionID.ToString());
        }
        /// <summary>
        /// This goes through the ObjectDT and collects up the references to each
        /// type of object inspecting any unique ID's that are related to the various
        /// flowcharts referenced in this project.
        ///
        /// We walk each of the flowcharts of type that is interested to ensure that
        /// a unique reference is added in the ObjectDT.
        /// </summary>
        /// <param name="objChartType"></param>
        /// <returns></returns>
        public int GetObjectReferenceCount(ChartTypes objChartType)
        {
            // Sorting by chart and then execution ID puts duplicate calls next to each other, so
            // counting changes between neighbours counts each distinct pair once. For example, the
            // pairs (5,2), (5,2), (5,3) and (7,2) give 3.
            XRefDS.ObjectXrefRow[] rows 
                = (XRefDS.ObjectXrefRow[])ObjectDT.Select("ObjectType= " + ((int)objChartType).ToString(), "Chart_DAL_ID, ObjectExecutionID");
            int objRefCount = 0;
            // -1 never matches a real chart ID, so the first row is always counted.
            long prevChartDalID = -1;
            short prevObjectId = -1;

            foreach (XRefDS.ObjectXrefRow refRow in rows)
            {
                if (prevChartDalID != refRow.Chart_DAL_ID || 
                    prevObjectId != refRow.ObjectExecutionID)
                {
                    objRefCount++;  // unique in this flowchart
                }
                prevChartDalID = refRow.Chart_DAL_ID;
                prevObjectId = refRow.ObjectExecutionID;    // prepared for the next interation
            }
            return objRefCount;
        }
        public int GetObjectReferenceCount(ChartTypes objChartType, FlowChart srcChart)
        {
            // Unlike the overload above, this counts every calling block, including repeated calls
            // to the same object.
            int objRefCount 
                = ObjectDT.Select(string.Format("ObjectType={0} AND Chart_DAL_ID={1}", 
                                                (int)objChartType, srcChart.DAL_ID)).Length;

            return objRefCount;
        }

        #endregion
        /// <summary>
        /// RecusionCheck(meChart, calleeChart):
        ///
        /// Start: my flowchartDAL ID and callee flowchartDalID
        ///          If (they are equal) { return true; }
        ///
        ///         then get all the callers to this flowchartID by walking ObjectDT
        ///         .ObjectType = DialogExecution && .ObjectExecutionID == nnn
        ///         
        ///         foreach (record where logical is true)  // flowchart_True is true and doesn't execute exObject inLogic
        ///         {
        ///             if Recursion(referringment, Callee) 
        ///             {
        ///                 return true;
        ///             }
        ///         }// end foreach
        ///         
        ///         return false;
        /// </summary>
        /// <param name="meChart"></param>
        /// <param name="calleeChart"></param>
        /// <returns></returns>
        public bool RecusionCheck(FlowChart meChart, FlowChart calleeChart)
        {
            // first check my flowchart is-the-same-as calledChart
            // if this occurs then the flowchart is "Recursive" and is invalid, otherwise
            // there remains a possibility for recursion
            if (meChart.Type == calleeChart.Type && meChart.ExecutionID == calleeChart.ExecutionID) return true;
            // retrieve all references to this flowchart

            string filter = string.Format("ObjectType={0} AND ObjectExecutionID={1}", 
                                          (int)meChart.Type, meChart.ExecutionID);
            // Each matching row is a block in some chart that calls meChart. The search walks up
            // these callers to see whether calleeChart already sits above meChart in the call
            // chain.
            XRefDS.ObjectXrefRow[] referringObjects = (XRefDS.ObjectXrefRow[])ObjectDT.Select(filter);

            foreach (XRefDS.ObjectXrefRow refRow in referringObjects)
            {
                FlowChart referringChart = _Project.FlowchartRefForDalID(refRow.Chart_DAL_ID);
                System.Diagnostics.Debug.Assert(referringChart != null, "callingChart != null");
                // A logic chart ends this branch of the chain. The remaining callers in this loop
                // are still checked.
                if (referringChart.IsLogicChart) continue;
                // Recursion depth grows with the length of the call chain. A cycle that is already
                // present among charts other than calleeChart never reaches a logic chart and does
                // not end.
                if (RecusionCheck(referringChart, calleeChart)) return true;
            }
            return false;
        }

        /// <summary>
        /// for debug only - writes to the debug output all the cross-reference
        /// "blocks" that are referring to an object.
        /// </summary>
        public void DumpObjects()
        {
            XRefDS.ObjectXrefRow[] referringObjects 
                = (XRefDS.ObjectXrefRow[])ObjectDT.Select(string.Empty, 
                                                          "ObjectType, ObjectExecutionID, Chart_DAL_ID");
            foreach (XRefDS.ObjectXrefRow refRow in referringObjects)
            {
                FlowChart calleeChart 
                    = _Project.FlowchartRefForExecutionID
                        (refRow.ObjectExecutionID, (ChartTypes)refRow.ObjectType);
                FlowChart referringChart 
                    = _Project.FlowchartRefForDalID((int)refRow.Chart_DAL_ID);
                // Fails with a null reference if the chart or block named in a row no longer
                // exists; calleeChart alone is checked for null.
                BlockBase refBlockRef = referringChart.BlockReferenceForDalID(refRow.Block_DAL_ID);

                System.Diagnostics.Debug.WriteLine(string.Format("{0}'{1}' {2} {3}",
                                                  refRow.ObjectExecutionID,
                                                  calleeChart == null ? "-none-" : calleeChart.Name,
                                                  referringChart.Name,
                                                  refBlockRef.Address));
            }
        }
    }
}
