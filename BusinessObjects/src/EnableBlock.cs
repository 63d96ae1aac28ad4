using System;
using System.Collections.Generic;
using System.Text;
using DataAccessLayer;
using AppUtilities;

namespace BusinessObjects
{
  /// <summary>
  /// Gates its chart on up to two input conditions at power-up; it takes no incoming connections,
  /// so it can only begin a chart.
  /// </summary>
  public class EnableBlock : OneDestinationBlock
  {
    #region Block Properties
    /*
    * The buffer compile format of a Compare block is:
    *   1 word for the Expression, high bit(8) = 1.  
    *       OperatorNOT = bit 7
    *       OperandA Test Condition = bit 5-6
    *       OperandA Type = bit 3-4
    *       OperandA Index = bit between 7-0
    *       bit 2 = OR
    *       bit 1 & 0 not used
    *   2 bytes for OperandA Index, if OperandA Type is not Integer.
    * Conditionals (AND clauses) are NOT allowed in Enable Block
    */
    public DecisionExpression Expression
    {
      get { return (DecisionExpression)ExpressionObj; }
      set { ExpressionObj = value; }
    }
    #endregion

    #region Constructors
    private void CommonCtor()
    {
      Type = BlockTypes.Enable;
      Expression = new DecisionExpression(this);
      IncomingConnectionsAllowed = false;
    }
    public EnableBlock(FlowChart flowchart) : base(flowchart)
    {
      CommonCtor();
    }
    public EnableBlock(BlockBase originalBlock) : base(originalBlock)
    {
      // The copy must be done after CommonCtor has replaced Expression with an empty one, or the
      // copied expression would be overwritten.
      CommonCtor();
      // Note - do all copying here, not in base.
      StringToExpression();
      // Apparently the above sets ChangesMade to false, but by doing a copy, we need to set it to true.
      _ChangesMade = true;
    }
    public override BlockBase DeepCopy()
    {
      return new EnableBlock(this);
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
      _InsideBlockOperandList.Add(string.Empty);
      // A first operand of type Int means there are no conditions, so only the plain power-on text
      // is shown.
      if (Expression.DecisionItems[0].Operand.DiType == DITypes.Int)
        _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_PowerOn);
      else
        _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_PowerOnAnd);
      for (int i = 0; i < Expression.DecisionItems.Length; i++)
      {
        DecisionItem decisionItem = Expression.DecisionItems[i];
        // Conditions are packed from slot 0, so the first Int slot ends the list.
        if (decisionItem.Operand.DiType == DITypes.Int)
          break;
        _InsideBlockOperandList.Add(decisionItem.Operand.TagName);
        _InsideBlockOperatorList.Add(string.Empty);
        StringBuilder sbOutside = new StringBuilder(decisionItem.ConditionDisplayText);
        _OutsideBlockDiList.Add(decisionItem.Operand.Logical_ID + " " + sbOutside.ToString());
        // The And/Or text is shown only when a real second condition follows it.
        if (i < Expression.DecisionItems.Length - 1 && Expression.DecisionItems[i + 1].Operand.DiType != DITypes.Int)
        { 
          _OutsideBlockDiList.Add(decisionItem.OperatorDisplayText);
          sbOutside.Append(" ");
          sbOutside.Append(decisionItem.OperatorDisplayText);
        }
        _InsideBlockOperandList.Add(string.Empty);
        _InsideBlockOperatorList.Add(sbOutside.ToString());
      }
    }
    #endregion

    #region Logic
    /// <summary>
    /// Updates the XRef information for this block.
    /// </summary>
    public override void UpdateXRef()
    {
      FlowChart.Project.XRef.RemoveBlockXRefItems(this);
      // Old entries are removed before this check, so an empty expression leaves the block with no
      // cross-references.
      if (Expression.IsEmpty()) return;
      foreach (DecisionItem decisionItem in Expression.DecisionItems)
      {
        // Deleted and Int operands are skipped because they do not resolve to a data item.
        if (decisionItem.Operand.IsDeleted || decisionItem.Operand.DiType == DITypes.Int)
          continue;
        DataItem logicalItem = GetDataItem(decisionItem.Operand);
        FlowChart.Project.XRef.AddBlockXRefItem(logicalItem, this, FlowChart.DAL_ID,
          string.Format(FlowChart_Resources.XRef_DecisionAction, decisionItem.ConditionDisplayText));
      }
    }
    /// <summary>
    /// This will import any data items that myst be imported.
    /// </summary>
    /// <param name="sourceProject">The source project that the data items will be coming from.</param>
    /// <param name="importTagNames">True to import tagnames, false to import logicals.</param>
    /// <param name="importMessages">List of import messages to populate.</param>
    public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessage)
    {
      foreach (DecisionItem decisionItem in Expression.DecisionItems)
        ImportDataItem(sourceProject, importTagNames, decisionItem.Operand, importMessage);
      // Import may remap operands, so the saved string is rebuilt to keep it in step with the
      // expression.
      ExpressionStr = Expression.ExpressionToString();
    }
    /// <summary>
    /// Compile the information for the block.
    /// </summary>
    /// <param name="easyTracBlockInfo">EasyTrac block information</param>
    /// <returns>True on Succcess.</returns>
    public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
    {
      // make some error checks before compiling
      foreach (DecisionItem decisionItem in Expression.DecisionItems)
      {
        // One deleted operand stops the whole compile. Unsupported transitions only raise a
        // warning and still compile.
        if (decisionItem.Operand.IsDeleted)
        {
          FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
            FlowChart_Resources.CompileError_DeletedDataItemInBlock, this);
          return false;
        }
        // NOTE: This is checked in DecisionItem.DecisionItemOperandFilter also.
        if (decisionItem.IsTransitionCondition() && !FlowChart.Project.Configuration.BaseAllowsTransitionsEx)
        {
          FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Warning,
            FlowChart_Resources.CompileWarning_TransitionsNotSupported, this);
        }
      }
      // Recorded before base.Compile writes anything, so FinishCompile can measure the whole
      // block, header included.
      int startLoc = FlowChart.CompiledOutput.Count;
      // do the base compile FIRST.
      base.Compile(easyTracBlockInfo);
      if (Expression.IsEmpty())
      {
        // write a ON token.
        FlowChart.CompiledOutput.Add(0x80);
      }
      else
      {
        foreach(DecisionItem decisionItem in Expression.DecisionItems)
        {
          // An Int operand marks an unused slot, so it emits no bytes. Every used condition costs
          // exactly two bytes.
          if (decisionItem.Operand.DiType == DITypes.Int)
            continue;
          // An And link sets bit 6 of the descriptor; Or leaves it clear. UnCompile reads the same
          // bit back to restore the operator.
          byte andToken = (byte)((decisionItem.Operator == DecisionItem.OpTypes.And) ? 0x40 : 0);
          byte conditionToken = Cmplr.TestConditionToToken[decisionItem.Condition];
          byte diTypeToken = Cmplr.DiTypeToToken[decisionItem.Operand.DiType];
          // Bit 7 is always set, so every descriptor byte is at least 0x80. An empty expression
          // writes 0x80 alone, which UnCompile reads as "no condition".
          byte descriptorToken = (byte)(0x80 | andToken | conditionToken | diTypeToken);
          FlowChart.CompiledOutput.Add(descriptorToken);
          // The logical index is cast to one byte, so only its low 8 bits are kept. For example,
          // index 300 is written as 44.
          FlowChart.CompiledOutput.Add((byte)decisionItem.Operand.LogicalIndex);
        }
      }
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
      // restore base class information, such as ExpressionStr and Destinations.
      Expression = new DecisionExpression(this);
      DataItem di;
      //first operand
      DecisionItem OperandA = Expression.DecisionItems[0];
      byte b = uploadBuffer.GetByte();
      // 0x80 is the bare power-on token with no operands. In that case no index byte follows and
      // OperandA keeps the defaults from the fresh expression.
      if (b != 0x80) // first byte for ENABLE or enable with one condition
      {
        // Bits 3 to 5 give the test condition and bits 0 to 2 give the type token. These are read
        // back as indexes, so both Cmplr tables must keep their encode and decode order in step.
        OperandA.Condition = (DecisionItem.TestCondition)((b >> 3) & 0x07);
        OperandA.Operand.DiType = (DITypes)Cmplr.TokenToDiType[(b & 0x07)];
        OperandA.Operand.LogicalIndex = uploadBuffer.GetByte();
        di = GetDataItem(OperandA.Operand);
        if (di == null)
          throw new Exception("CompareBlock.UnCompile: Invalid second operand index!");
        OperandA.Operand.DiSubType = di.SubType;
      }
      // More than 4 bytes left means two conditions of two bytes each. The And/Or bit of the first
      // descriptor is only applied when a second condition exists.
      if (blockLength > 4) // 2 conditions and then the byte for ENABLE (= 0x80).
      {
        // so read second operand
        OperandA.Operator = ((b & 0x40) == 0x40) ? DecisionItem.OpTypes.And : DecisionItem.OpTypes.Or;
        // The second condition is read into slot 1 exactly as the first; a bad index throws, as it
        // does for slot 0.
        OperandA = Expression.DecisionItems[1];
        b = uploadBuffer.GetByte();
        OperandA.Condition = (DecisionItem.TestCondition)((b >> 3) & 0x07);
        OperandA.Operand.DiType = (DITypes)Cmplr.TokenToDiType[(b & 0x07)];
        OperandA.Operand.LogicalIndex = uploadBuffer.GetByte();
        di = GetDataItem(OperandA.Operand);
        if (di == null)
          throw new Exception("CompareBlock.UnCompile: Invalid second operand index!");
        OperandA.Operand.DiSubType = di.SubType;
      }
      return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
    }
    /// <summary>
    /// Evaluates the IF conditions to see if they are true.
    /// </summary>
    /// <param name="simulator">The Nano simulator (containing digital inputs).</param>
    /// <returns>True if conditions are met.</returns>
    public override bool Evaluate(NanoSimulator simulator)
    {
      // evaluates Expression conditions.
      if (Expression.IsEmpty())
      {
        // With no condition the block always passes, which matches the bare 0x80 that Compile
        // writes.
        return true;
      }
      DecisionItem OperandA = Expression.DecisionItems[0];
      DecisionItem OperandB = Expression.DecisionItems[1];
      // An Int operand in slot 1 means only one condition was set, so slot 0 is tested alone and
      // its operator is ignored.
      if (OperandB.Operand.DiType == DITypes.Int)  // we only have one condition
      {
        return simulator.DIList[OperandA.Operand.DiType].TestBit(OperandA.Operand.LogicalIndex, OperandA.Condition);
      }
      else  // has 2 conditions
      {

        if (OperandA.Operator == DecisionItem.OpTypes.And)
          return simulator.DIList[OperandA.Operand.DiType].TestBit(OperandA.Operand.LogicalIndex, OperandA.Condition) &&
            simulator.DIList[OperandB.Operand.DiType].TestBit(OperandB.Operand.LogicalIndex, OperandB.Condition);
        else
          return simulator.DIList[OperandA.Operand.DiType].TestBit(OperandA.Operand.LogicalIndex, OperandA.Condition) ||
            simulator.DIList[OperandB.Operand.DiType].TestBit(OperandB.Operand.LogicalIndex, OperandB.Condition);
      }
    }  // Evaluate()
    #endregion
  }
}
