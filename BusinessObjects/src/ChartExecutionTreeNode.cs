using System;
using System.Collections.Generic;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Node objects for the ChartExecutionTree.
    /// </summary>
    public class ChartExecutionTreeNode
    {
        /// <summary>
        /// The chart that this node represents.
        /// </summary>
        public FlowChart Chart { get; set; }
        
        /// <summary>
        /// A reference the parent node.
        /// </summary>
        public ChartExecutionTreeNode Parent { get; set; }
        
        /// <summary>
        /// A list of child nodes.
        /// </summary>
        public List<ChartExecutionTreeNode> Nodes { get; set; }

        /// <summary>
        /// How deep in the execution tree this item is located.
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// An integer referring to the identifier of the function block
        /// calling this chart.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Uninitialized constructor.
        /// </summary>
        public ChartExecutionTreeNode()
        {
            // A node without a chart is the root; ToString and the finders check for a null Chart.
            Chart = null;
            Parent = null;
            Nodes = new List<ChartExecutionTreeNode>();
            Depth = 0;
            ID = -1;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="id"></param>
        public ChartExecutionTreeNode(FlowChart chart, int id)
        {
            Parent = null;
            Chart = chart;
            Nodes = new List<ChartExecutionTreeNode>();
            Depth = 0;
            ID = id;
        }

        /// <summary>
        /// Outputs this node's own identifier string.
        /// </summary>
        public override string ToString()
        {
            if (Chart == null)
                return "Root Node!";
            return string.Format("{0}: {1}", ID, Chart.ToString());
        }

        /// <summary>
        /// Adds a node if it is not already added.
        /// </summary>
        /// <param name="node"></param>
        public void Add(ChartExecutionTreeNode node)
        {

            // Duplicates are detected only among direct children by chart type and ID, and
            // node.Chart must not be null here. A rejected node keeps its Parent and Depth
            // unchanged.
            if (FindNode(node.Chart.Type, node.ID) == null)
            {
                node.Parent = this;
                // Depth is set only when a node is added; a subtree attached earlier keeps the
                // depths it had before.
                node.Depth = this.Depth + 1;
                Nodes.Add(node);
            }
        }

        /// <summary>
        /// Leaves the removed node's Parent and Depth as they were.
        /// </summary>
        public void Remove(ChartExecutionTreeNode node)
        {
            Nodes.Remove(node);
        }


        /// <summary>
        ///  Releases the list of child nodes.
        /// </summary>
        public void Clear()
        {
            Nodes.Clear();
        }

        /// <summary>
        /// Returns the child node with the given chart type and id. If none is found, returns null.
        /// </summary>
        /// <param name="chartType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ChartExecutionTreeNode FindNode(AppUtilities.ChartTypes chartType, int id)
        {
            foreach (ChartExecutionTreeNode node in Nodes)
            {
                if (node.Chart != null && node.Chart.Type == chartType && node.ID == id)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Returns the node with the given chart execution ID. If none is found, returns null.
        /// </summary>
        /// <param name="chartExecutionID"></param>
        /// <returns></returns>
        public ChartExecutionTreeNode FindNode(int chartExecutionID)
        {
            // Looks only at direct children, not deeper descendants.
            foreach (ChartExecutionTreeNode node in Nodes)
            {
                if (node.Chart != null && node.Chart.ExecutionID == chartExecutionID)
                    return node;
            }
            return null;
        }


        /// <summary>
        /// Locates a node (itself or one of its descendents) with the given chart type and id.
        /// </summary>
        /// <param name="chartType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ChartExecutionTreeNode FindNodeRecursive(AppUtilities.ChartTypes chartType, int id)
        {
            // Depth-first and pre-order: this node is tested first, then each child subtree in
            // list order, and the first match wins.
            if (Chart != null && Chart.Type == chartType && ID == id)
            {
                return this;
            }
            else
            {
                foreach (ChartExecutionTreeNode node in Nodes)
                {
                    ChartExecutionTreeNode retNode = node.FindNodeRecursive(chartType, id);
                    if (retNode != null)
                        return retNode;
                }
                return null;
            }
        }
    }
}
