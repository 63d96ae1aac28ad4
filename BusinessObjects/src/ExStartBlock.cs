using System;
using System.Collections.Generic;
using System.Diagnostics;
using AppUtilities;

namespace BusinessObjects
{
  /// <summary>
  /// Starts the target task chart. It compiles to opcode 0x6C followed by one task index byte.
  /// </summary>
  public class ExStartBlock : OneDestinationBlock
  {
    #region Block Properties
    /*
    * The format of the Execution block the IDE needs to send is:
    *   2 bytes:  
    *   First Word:  aaxx xxxx xxxx xxxx (aa = code for MemberChartType) xx = don't care
    *   Second Word: bbxx xxxx xxxx xxxx (bb = the chart's ExecutionID) xx = don't care
    * the truncated format is:
    *   2 bytes:
    *   First Byte:  aaxx  xx = don't care
    *   Second Byte: bbxx  xx = don't care
    */
    // gets and sets the ExObjectExpression
    public ExObjectExpression Expression 
    { 
      get { return (ExObjectExpression)ExpressionObj; }
      set { ExpressionObj = value; }
    }
    // specifies the type of chart that is the target.
    public ChartTypes ObjectChartType
    {
      get { return Expression.ObjectChartType; }
      set { Expression.ObjectChartType = value; }
    }
    // specifies the ordinal of the chart that is the target.
    public short ObjectChartID
    {
      get { return Expression.ObjectChartExecutionID; }
      set { Expression.ObjectChartExecutionID = value; }
    }
    // gets and sets the specific FlowChart for the object.
    public FlowChart ObjectChart
    {
      get { return Expression.ObjectChart; }
      set { Expression.ObjectChart = value; }
    }
    #endregion

    #region Constructors
    private void CommonCtor()
    {
      Type = BlockTypes.ExStart;
      Expression = new ExObjectExpression(this);
    }
    public ExStartBlock(FlowChart flowchart) : base(flowchart)
    {
      CommonCtor();
      Expression.ObjectChartType = ChartTypes.AppTask; 
      // -1 means no chart has been chosen yet. Compile reports this through its ObjectChart
      // checks.
      Expression.ObjectChartExecutionID = -1;
      ExpressionStr = Expression.ExpressionToString();
      UpdateBlockText();
    }
    public ExStartBlock(BlockBase originalBlock)
      : base(originalBlock)
    {
      // This must run before StringToExpression so the copied text is parsed into a new expression
      // and not the original's.
      CommonCtor();
      // Note - do all copying here, not in base.
      StringToExpression();
      // Apparently the above sets ChangesMade to false, but by doing a copy, we need to set it to true.
      _ChangesMade = true;
    }
    public override BlockBase DeepCopy()
    {
      return new ExStartBlock(this);
    }
    public override string ToString()
    {
      if (Deleted)
        return base.ToString();
      else
        return base.ToString();
    }
    #endregion

    #region Block Drawing
    /// <summary>
    /// Populates the Inside and Outside block strings.
    /// </summary>
    public override void UpdateBlockText()
    {
      _InsideBlockOperandList.Clear();
      _InsideBlockOperatorList.Clear();
      _OutsideBlockDiList.Clear();
      _InsideBlockOperandList.Add("Start Task");
      _InsideBlockOperatorList.Add(string.Empty);
      // With no target chart, only the label is drawn, and ObjectChart.Name is never touched.
      if (Expression.IsEmpty())
        return;
      _InsideBlockOperandList.Add(Expression.ObjectChart.Name);
      _InsideBlockOperatorList.Add(string.Empty);
    }
    #endregion

    #region Logic
    // Update the XRef table with this Block's information
    public override void UpdateXRef()
    {
      // remove the reference to this block
      _Flowchart.Project.XRef.RemoveObjectXRefItem(this);
      // update its' expression
      Expression.StringToExpression(ExpressionStr);
      // Add this chart/action/block to the xref table
      _Flowchart.Project.XRef.AddObjectXRefItem(Expression, (BlockBase)this);
    }
    /// <summary>
    /// This will import any data items that myst be imported.
    /// </summary>
    /// <param name="sourceProject">The source project that the data items will be coming from.</param>
    /// <param name="importTagNames">True to import tagnames, false to import logicals.</param>
    /// <param name="importMessages">List of import messages to populate.</param>
    public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessages)
    {
    }
    /// <summary>
    /// Determines if the target object is a task.
    /// </summary>
    /// <returns>True if it is a task.</returns>
    public bool IsTaskObject()
    {
      return Expression.IsTaskObject();
    }
    /// <summary>
    /// Updates the task reference table with this object's target.
    /// </summary>
    public void UpdateTaskReferences()
    {
      // BUG #1952.
      Debug.Assert(false, "Not Implemented Yet.");
      Debug.Assert(IsTaskObject(), "IsTaskObject()");
    }
    /// <summary>
    /// Compile the information for the block.
    /// </summary>
    /// <param name="easyTracBlockInfo">EasyTrac block information</param>
    /// <returns>True on Succcess.</returns>
    public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
    {
      int startLoc = FlowChart.CompiledOutput.Count;
      // A missing chart is checked before a null chart, so each case gets its own error message.
      // Both checks leave the output unchanged.
      if (Expression.ObjectChartMissing)
      {
        FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
          FlowChart_Resources.CompileError_ObjectChartMissing, this);
        return false;
      }
      if (Expression.ObjectChart == null)
      {
        FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
          FlowChart_Resources.CompileError_ObjectChartNotSelected, this);
        return false;
      }
      // BUG #1873.  Add the ObjectChart to the EasyTracBlockInfo.  
      easyTracBlockInfo.ObjectChart = Expression.ObjectChart;
      base.Compile(easyTracBlockInfo);
      // The index is added to the chart count, so task execution orders always come after every
      // flowchart's own order. For example, 5 charts and index 2 give order 7.
      int taskIndex = Cmplr.UpdateTaskChartInfoList(_Flowchart, Expression.ObjectChartExecutionID, Expression.ObjectChart.Name, Expression.BlockParamMap);
      Cmplr.TaskInfoList[taskIndex].TaskChartExecutionOrder = taskIndex + _Flowchart.Project.FlowCharts.Count;
      easyTracBlockInfo.ObjectExecutionOrder = taskIndex + _Flowchart.Project.FlowCharts.Count;
      FlowChart.CompiledOutput.Add(0x6C); // ExStart
      // Only the low byte is written, so index 256 would be written as 0.
      FlowChart.CompiledOutput.Add((byte)(taskIndex & 0xFF));
      return base.FinishCompile(startLoc);
    }
    /// <summary>
    /// UnCompile the block from the buffer.
    /// </summary>
    /// <param name="uploadBuffer">The CompileBuffer containing the data to convert into block data.</param>
    /// <param name="blockLength">The length of the block minus the first 4 bytes (already parsed).</param>
    /// <param name="destinations">The destinations.</param>
    /// <returns>True on success.</returns>
    public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, Byte[] destinations)
    {
      // No operand bytes are parsed, so an uploaded block has no target chart.
      return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
    }
    #endregion
  }
}
