using System;
using System.Collections.Generic;
using AppUtilities;

namespace BusinessObjects
{
  /// <summary>
  /// Tests the target object and branches on the result: Yes when the test object returns true or
  /// the task is done, No otherwise. For a test object it compiles to opcode 0x62 followed by the
  /// object's execution ID, low byte first; for a task ("Test Task Done", placed under the
  /// ExStart/ExRestart block of the task) to opcode 0x6F followed by one task index byte.
  /// </summary>
  public class ExTestBlock : TwoDestinationBlock
  {
    #region Block Properties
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
      Type = BlockTypes.ExTest;
      Expression = new ExObjectExpression(this);
    }
    public ExTestBlock(FlowChart flowchart) : base(flowchart)
    {
      CommonCtor();
      Expression.ObjectChartType = ChartTypes.TestObj; 
      // -1 means no chart has been chosen yet. Compile reports this through its ObjectChart
      // checks.
      Expression.ObjectChartExecutionID = -1;
      ExpressionStr = Expression.ExpressionToString();
      UpdateBlockText();
    }
    public ExTestBlock(BlockBase originalBlock)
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
      return new ExTestBlock(this);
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
      _InsideBlockOperandList.Add(Expression.IsTaskObject() ? "Task Done" : "Test");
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
    /// This will import any data items that must be imported: the operands mapped to the
    /// object's parameters.
    /// </summary>
    /// <param name="sourceProject">The source project that the data items will be coming from.</param>
    /// <param name="importTagNames">True to import tagnames, false to import logicals.</param>
    /// <param name="importMessages">List of import messages to populate.</param>
    public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessages)
    {
      foreach (ParamMapping mapping in Expression.BlockParamMap)
      {
        if (mapping.Operand.DiType != DITypes.DINULL)
          ImportDataItem(sourceProject, importTagNames, mapping.Operand, importMessages);
      }
      ExpressionStr = Expression.ExpressionToString();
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
    /// Compile the information for the block.
    /// </summary>
    /// <param name="easyTracBlockInfo">EasyTrac block information</param>
    /// <returns>True on Succcess.</returns>
    public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
    {
      int startLoc = FlowChart.CompiledOutput.Count;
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
      if (Expression.IsTaskObject())
      {
        // A task can only be tested if its execution ID was started.
        if (!FlowChart.StartExecutionIDs[Expression.ObjectChartExecutionID])
        {
          FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
            FlowChart_Resources.CompileError_ObjectChartNotStarted, this);
          return false;
        }
        easyTracBlockInfo.ObjectChart = Expression.ObjectChart;
        // The header goes first: the swap marker of the yes/no exits is written into it.
        base.Compile(easyTracBlockInfo);
        // The same calling chart and task give the same index as its ExStart block.
        int taskIndex = Cmplr.UpdateTaskChartInfoList(_Flowchart, Expression.ObjectChartExecutionID, Expression.ObjectChart.Name, Expression.BlockParamMap);
        Cmplr.TaskInfoList[taskIndex].TaskChartExecutionOrder = taskIndex + _Flowchart.Project.FlowCharts.Count;
        easyTracBlockInfo.ObjectExecutionOrder = taskIndex + _Flowchart.Project.FlowCharts.Count;
        FlowChart.CompiledOutput.Add(Cmplr.TokenObjTaskTest);
        // Only the low byte is written, so index 256 would be written as 0.
        FlowChart.CompiledOutput.Add((byte)(taskIndex & 0xFF));
      }
      else
      {
        base.Compile(easyTracBlockInfo);
        FlowChart.CompiledOutput.Add(Cmplr.TokenObjBeginTest);
        //Write the object's ExecutionID, LSB, then MSB
        FlowChart.CompiledOutput.Add((byte)(Expression.ObjectChartExecutionID & 0xFF));
        FlowChart.CompiledOutput.Add((byte)((Expression.ObjectChartExecutionID >> 8) & 0xFF));
      }
      return FinishCompile(startLoc);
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
      byte token = uploadBuffer.GetByte();
      if (token == Cmplr.TokenObjTaskTest)
      {
        // Only the task index was compiled, so an uploaded task test has no target chart.
        Expression.ObjectChartType = ChartTypes.TaskChart;
        uploadBuffer.GetByte();
      }
      else
      {
        int low = uploadBuffer.GetByte();
        Expression.ObjectChartType = ChartTypes.TestObj;
        Expression.ObjectChartExecutionID = (short)(low + (uploadBuffer.GetByte() << 8));
      }
      ExpressionStr = Expression.ExpressionToString();
      return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
    }
    #endregion
  }
}
