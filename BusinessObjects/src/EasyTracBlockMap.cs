/*
 * Maps chart cells to records of an index, an owning chart and an execution order, kept in the
 * row-major order BlockAddress.Compare defines because the map is a SortedList keyed by
 * BlockAddress.
 */
using System.Collections.Generic;

namespace BusinessObjects
{
    public class EasyTracBlockInfo
    {
        public int EasyTracIndex { get; set; }
        public FlowChart ObjectChart { get; set; }
        public int ObjectExecutionOrder { get; set; }


        public EasyTracBlockInfo()
        {
            // -1 and null mark fields that are not set yet.
            EasyTracIndex = -1;
            ObjectChart = null;
            ObjectExecutionOrder = -1;
        }

        public EasyTracBlockInfo(int easyTracIndex)
        {
            EasyTracIndex = easyTracIndex;
            ObjectChart = null;
            ObjectExecutionOrder = -1;
        }


        public EasyTracBlockInfo(int easyTracIndex, FlowChart objectChart, int objectExecutionID)
        {
            EasyTracIndex = easyTracIndex;
            ObjectChart = objectChart;
            ObjectExecutionOrder = objectExecutionID;
        }
    } // end EasyTracBlockInfo


    /// <summary>
    /// Adding a second entry for the same cell throws ArgumentException, as SortedList keys must be
    /// unique.
    /// </summary>
    public class EasyTracBlockMap : SortedList <BlockAddress, EasyTracBlockInfo>
    {
        private FlowChart _Chart;


        public EasyTracBlockMap (FlowChart chart)
        {
            _Chart = chart;
        }

        public override string ToString()
        {
            return string.Format("'{0}', {1} blocks.", _Chart.Name, Count);
        }
    }
}
