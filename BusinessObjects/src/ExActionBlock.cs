using System;
using System.Collections.Generic;
using AppUtilities;

namespace BusinessObjects
{
  /// <summary>
  /// Executes the target action object and continues when it returns. It compiles to opcode 0x60
  /// followed by the object's execution ID, low byte first.
  /// </summary>
  public class ExActionBlock : OneDestinationBlock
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
      Type = BlockTypes.ExAction;
      Expression = new ExObjectExpression(this);
    }
    public ExActionBlock(FlowChart flowchart) : base(flowchart)
    {
      CommonCtor();
      Expression.ObjectChartType = ChartTypes.ActionObj; 
      // -1 means no chart has been chosen yet. Compile reports this through its ObjectChart
      // checks.
      Expression.ObjectChartExecutionID = -1;
      ExpressionStr = Expression.ExpressionToString();
      UpdateBlockText();
    }
    public ExActionBlock(BlockBase originalBlock)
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
      return new ExActionBlock(this);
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
      _InsideBlockOperandList.Add("Action");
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
    /// action's parameters.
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
      base.Compile(easyTracBlockInfo);
      FlowChart.CompiledOutput.Add(Cmplr.TokenObjBeginAction); // ExAction
      //Write the object's ExecutionID, LSB, then MSB
      FlowChart.CompiledOutput.Add((byte)(Expression.ObjectChartExecutionID & 0xFF));
      FlowChart.CompiledOutput.Add((byte)((Expression.ObjectChartExecutionID >> 8) & 0xFF));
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
      // The token and the object's execution ID.
      uploadBuffer.GetByte();
      int low = uploadBuffer.GetByte();
      Expression.ObjectChartType = ChartTypes.ActionObj;
      Expression.ObjectChartExecutionID = (short)(low + (uploadBuffer.GetByte() << 8));
      ExpressionStr = Expression.ExpressionToString();
      return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
    }
    #endregion
  }
}
