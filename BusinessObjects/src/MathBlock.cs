using System;
using System.Diagnostics;
using AppUtilities;

namespace BusinessObjects
{
	/// <summary>
	/// The MathBlock object specializes the <see cref="OneDestinationBlock"/> object for a Math operation. 
	/// This object contains a <see cref="MathExpression"/> structure to perform the Math Operation.
	/// </summary>
	public class MathBlock : OneDestinationBlock
	{
		/// <summary>
		/// Gets or sets the expression of this math block.
		/// </summary>
		public MathExpression Expression
		{
			[DebuggerStepThrough]
			get { return (MathExpression)ExpressionObj; }
			// The expression is stored in the base field ExpressionObj, and the getter casts it
			// back to MathExpression.
			set { ExpressionObj = value; }
		}
		#region
		/// <summary>
		/// The common constructor.
		/// </summary>
		private void CommonCtor()
		{
			Type = BlockTypes.Math;
			// The new expression is given this block as its owner.
			Expression = new MathExpression(this);
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MathBlock"/> class.
		/// </summary>
		/// <param name="flowchart">The parent flowchart.</param>
		public MathBlock(FlowChart flowchart)
			: base(flowchart)
		{
			CommonCtor();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MathBlock"/> class.
		/// </summary>
		/// <param name="originalBlock">The original block.</param>
		public MathBlock(BlockBase originalBlock)
			: base(originalBlock)
		{
			// CommonCtor replaces the copied expression with an empty one, and StringToExpression
			// then rebuilds it from the copied expression string. Swapping these two steps would
			// leave the copy's expression empty.
			CommonCtor();
			StringToExpression();
			// A copy starts out marked as changed.
			_ChangesMade = true;
		}

		#region
		/// <summary>
		/// Makes a copy of this block.
		/// </summary>
		/// <returns></returns>
		public override BlockBase DeepCopy()
		{
			// The copy goes through the copying constructor, which rebuilds its own MathExpression
			// instead of sharing this block's expression.
			return new MathBlock(this);
		}
		#endregion

		/// <summary>
		/// Updates the displayed text that appears in the block.
		/// </summary>
		public override void UpdateBlockText()
		{
			// clear the strings.
			_InsideBlockOperandList.Clear();
			// The three lists are filled in lockstep, so entry i of each list belongs to the same
			// slot. The slot order is first operand, operator, second operand, equals sign,
			// result.
			_InsideBlockOperatorList.Clear();
			_OutsideBlockDiList.Clear();

			// If an expression has not been entered nor has a data item (or an item sheet table) from a previous math block, 
			//then return and leave the block empty
			if (Expression.IsEmpty())
				return;

			// First process the First Operand
			switch (Expression.FirstOperand.DiTypeWithTCField)
			{
				// First Operand is one of the data items: Tag, DWORD, REAL, or DSTRING
				case DITypes.Tag:
				case DITypes.DDWord:
				case DITypes.DReal:
				case DITypes.DString:
				case DITypes.DSSTRING:
					_InsideBlockOperandList.Add(Expression.FirstOperand.TagName);
					_InsideBlockOperatorList.Add(" ");
					_OutsideBlockDiList.Add(Expression.FirstOperand.Logical_ID);
					break;

				// First Operand is a DIAACCUM or DSSACCUM
				case DITypes.DIAACCUM:
				case DITypes.DSSACCUM:

					//"TAG-1\n(ACCUMULATOR)"
					string tempStr = string.Format("{0}\n{1}", Expression.FirstOperand.TagName, FlowChart_Resources.BlockText_TC_Accumulator);
					_InsideBlockOperandList.Add(tempStr);
					_InsideBlockOperatorList.Add(" ");
					_OutsideBlockDiList.Add(Expression.FirstOperand.Logical_ID);
					break;

				// First Operand is a DIAPRESET or DSSPRESET
				case DITypes.DIAPRESET:
				case DITypes.DSSPRESET:

					// ("TAG-2\n(PRESET)")
					tempStr = Expression.FirstOperand.TagName + "\n" + FlowChart_Resources.BlockText_TC_Preset;
					_InsideBlockOperandList.Add(tempStr);
					_InsideBlockOperatorList.Add(" ");
					_OutsideBlockDiList.Add(Expression.FirstOperand.Logical_ID);
					break;

				// First Operand is a Time Constant
				case DITypes.DITIMECONST:
					if (Expression.FirstOperand.DiSubType == DISubTypes.JulianTC
						|| Expression.FirstOperand.DiSubType == DISubTypes.JNXDTTC)
					{
						_InsideBlockOperandList.Add(Expression.GetLocalizedDateTimeDisplayTextWithIgnores(Expression.FirstOperand));
						// Julian and date-time constants add only a placeholder to the outside
						// list, which keeps the slot count aligned.
						_OutsideBlockDiList.Add(string.Empty);
					}
					else
					{
						_InsideBlockOperandList.Add(Expression.FirstOperand.FormattedValue);
						_OutsideBlockDiList.Add(Expression.FirstOperand.FormattedValue);
					}

					_InsideBlockOperatorList.Add(" ");
					break;
				default:
					// Any first operand type not listed here is rejected rather than shown as
					// text.
					throw new Exception("MathBlock.UpdateBlockText: Invalid First Operand DiType");
			}

			// The Second Operand
			// Add the math operator to the text
			_InsideBlockOperatorList.Add(Expression.Operator.DisplayText);
			// The operand list gets a blank here so its positions stay aligned with the operator
			// list.
			_InsideBlockOperandList.Add(" ");
			_OutsideBlockDiList.Add(Expression.Operator.DisplayText);
			// If it is a binary operator, show the second operand
			if (Expression.Operator.IsBinary)
			{
				string tempStr;

				switch (Expression.SecondOperand.DiTypeWithTCField)
				{
					// Second Operand is one of the data items: Tag, DWORD, REAL, or DSTRING
					case DITypes.Tag:
					case DITypes.DDWord:
					case DITypes.DReal:
					case DITypes.DString:
					case DITypes.DSSTRING:
						_InsideBlockOperandList.Add(Expression.SecondOperand.TagName);
						_InsideBlockOperatorList.Add(" ");
						_OutsideBlockDiList.Add(Expression.SecondOperand.Logical_ID);
						break;

					// Second Operand is a DIAACCUM or DSSACCUM
					case DITypes.DIAACCUM:
					case DITypes.DSSACCUM:

						//"TAG-1\n(ACCUMULATOR)"
						tempStr = string.Format("{0}\n{1}", Expression.SecondOperand.TagName, FlowChart_Resources.BlockText_TC_Accumulator);
						_InsideBlockOperandList.Add(tempStr);
						_InsideBlockOperatorList.Add(" ");
						_OutsideBlockDiList.Add(Expression.SecondOperand.Logical_ID);
						break;

					// Second Operand is a DIAPRESET or DSSPRESET
					case DITypes.DIAPRESET:
					case DITypes.DSSPRESET:

						// ("TAG-2\n(PRESET)")
						tempStr = string.Format("{0}\n{1}", Expression.SecondOperand.TagName, FlowChart_Resources.BlockText_TC_Preset);
						_InsideBlockOperandList.Add(tempStr);
						_InsideBlockOperatorList.Add(" ");
						_OutsideBlockDiList.Add(Expression.SecondOperand.Logical_ID);
						break;
					// Second Operand is a Time Constant
					case DITypes.DITIMECONST:
						if (Expression.SecondOperand.DiSubType == DISubTypes.JulianTC
							|| Expression.SecondOperand.DiSubType == DISubTypes.JNXDTTC)
						{
							_InsideBlockOperandList.Add(Expression.GetLocalizedDateTimeDisplayTextWithIgnores(Expression.SecondOperand));
							// This placeholder keeps the outside list aligned with the other two
							// lists.
							_OutsideBlockDiList.Add(" ");
						}
						else
						{
							_InsideBlockOperandList.Add(Expression.SecondOperand.FormattedValue);
							_OutsideBlockDiList.Add(Expression.SecondOperand.FormattedValue);
						}

						_InsideBlockOperatorList.Add(" ");
						break;
					default:
						throw new Exception("MathBlock.UpdateBlockText: Invalid Result Operand DiType");
				}
			}
			else
			{
				// A unary operator still adds one blank to each list, so the result slot keeps the
				// same index as in a binary expression.
				_InsideBlockOperatorList.Add(" ");
				_InsideBlockOperandList.Add(" ");
				_OutsideBlockDiList.Add(" ");
			}//end if binary... else

			// The Result Operand
			// Add the equal operator to the text
			_InsideBlockOperatorList.Add("=");
			_InsideBlockOperandList.Add(" ");
			_OutsideBlockDiList.Add("=");

			// Add the Result Operand
			switch (Expression.ResultDataItem.DiTypeWithTCField)
			{
				// Result Operand is one of the data items: Tag, DWORD, REAL, or DSTRING
				case DITypes.Tag:
				case DITypes.DDWord:
				case DITypes.DReal:
				case DITypes.DString:
				case DITypes.DSSTRING:
					_InsideBlockOperandList.Add(Expression.ResultDataItem.TagName);
					_InsideBlockOperatorList.Add(" ");
					_OutsideBlockDiList.Add(Expression.ResultDataItem.Logical_ID);
					break;

				// Result Operand is a DIAACCUM or DSSACCUM
				case DITypes.DIAACCUM:
				case DITypes.DSSACCUM:

					//"TAG-1\n(ACCUMULATOR)"
					string tempStr2 = Expression.ResultDataItem.TagName + "\n" + FlowChart_Resources.BlockText_TC_Accumulator;
					_InsideBlockOperandList.Add(tempStr2);
					_InsideBlockOperatorList.Add(" ");
					_OutsideBlockDiList.Add(Expression.ResultDataItem.Logical_ID);
					break;

				// Result Operand is a DIAPRESET or DSSPRESET
				case DITypes.DIAPRESET:
				case DITypes.DSSPRESET:

					// ("TAG-2\n(PRESET)")
					tempStr2 = Expression.ResultDataItem.TagName + "\n" + FlowChart_Resources.BlockText_TC_Preset;
					_InsideBlockOperandList.Add(tempStr2);
					_InsideBlockOperatorList.Add(" ");
					_OutsideBlockDiList.Add(Expression.ResultDataItem.Logical_ID);
					break;
				default:
					throw new Exception("MathBlock.UpdateBlockText: Invalid Result Operand DiType");
			}
		}

		/// <summary>
		/// Updates the cross reference.
		/// </summary>
		public override void UpdateXRef()
		{
			// remove all block references to this block
			FlowChart.Project.XRef.RemoveBlockXRefItems(this);

			// add the blocks to the xref that are still on the flowchart
			if (Expression.IsEmpty())
				return;
			DataItem dataItem;

			// Only items that are not deleted and pass IsRealDI are entered. Constants and deleted
			// items get no cross reference.
			if (!(Expression.ResultDataItem.IsDeleted) && Expression.ResultDataItem.IsRealDI())
			{
				// The cross reference is built from the project's data item returned by
				// GetDataItem, not from the operand itself.
				dataItem = base.GetDataItem(Expression.ResultDataItem);
				FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, FlowChart_Resources.XRef_MathResult);
			}
			if (!(Expression.FirstOperand.IsDeleted)  && Expression.FirstOperand.IsRealDI())
			{
				dataItem = base.GetDataItem(Expression.FirstOperand);
				FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, FlowChart_Resources.XRef_MathOperand);
			}
			if (!(Expression.SecondOperand.IsDeleted) && Expression.SecondOperand.IsRealDI())
			{
				dataItem = base.GetDataItem(Expression.SecondOperand);
				FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, FlowChart_Resources.XRef_MathOperand);
			}
		}

		/// <summary>
		/// Imports the data items on this block.
		/// </summary>
		/// <param name="sourceProject">The source project for the block being imported.</param>
		/// <param name="importTagNames">Flag indicating whether to import by TagName or by Id (if possible).</param>
		/// <param name="importMessages">The import messages.</param>
		public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessages)
		{
			// The result is imported first, then the operands. The expression string is rebuilt
			// only after all of them are in place.
			ImportDataItem(sourceProject, importTagNames, Expression.ResultDataItem, importMessages);
			ImportDataItem(sourceProject, importTagNames, Expression.FirstOperand, importMessages);
			// The second operand is imported only for binary operators. A unary block leaves it
			// untouched.
			if (Expression.Operator.IsBinary)
			{
				ImportDataItem(sourceProject, importTagNames, Expression.SecondOperand, importMessages);
			}

			// reset the expression string after importing the data items so that the expression tags show up properly in the next load
			ExpressionStr = Expression.ExpressionToString();
		}

		/// <summary>
		/// Compiles this block to the specified compile buffer.
		/// </summary>
		/// <param name="easyTracBlockInfo">The easy trac block info.</param>
		/// <returns></returns>
		public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
		{
			// error if either data item has been deleted
			if ((Expression.ResultDataItem.IsDeleted) || (Expression.FirstOperand.IsDeleted) || (Expression.SecondOperand.IsDeleted))
			{
				FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_DeletedDataItemInBlock, this);
				return false;
			}

			// error if the expression is not valid
			if (!(Expression.IsValid()))
			{
				// Only the first of the expression's errors is reported.
				FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error, Expression.Errors[0], this);
				return false;
			}

			// This table is used when calculating the total compiled size of 
			// this block. Store its current size, since some stuff will be
			// added by the base block compile. 
			int origDataSize = FlowChart.CompiledOutput.Count;

			// Base block values
			base.Compile(easyTracBlockInfo);

			// Add compiler op code
			FlowChart.CompiledOutput.Add(Cmplr.TokenMath);

			// Add first operand
			Cmplr.EmitOperand(FlowChart.CompiledOutput, Expression.FirstOperand);

			// Add second operand
			if (Expression.Operator.IsBinary)
				Cmplr.EmitOperand(FlowChart.CompiledOutput, Expression.SecondOperand);

			// Add operator
			FlowChart.CompiledOutput.Add(Cmplr.MathOpToToken[Expression.Operator.Type]);

			// Add the byte to pop off of the stack
			FlowChart.CompiledOutput.Add(Cmplr.TokenMopPop);

			// Add result
			Cmplr.EmitOperand(FlowChart.CompiledOutput, Expression.ResultDataItem);

			// Add all of the destinations, and fill out its size
			return FinishCompile(origDataSize);
		}

		/// <summary>
		/// Rebuilds the expression from the upload stream. The read order must match what Compile
		/// writes: op code, first operand, optional second operand, operator, pop token, result.
		/// </summary>
		public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
		{
			// Extract Op Code
			Expression = new MathExpression(this);
			byte tempOpCode = uploadBuffer.GetByte();
			Debug.Assert(tempOpCode == Cmplr.TokenMath);

			byte[] longBytes = new byte[4];

			// Get index of data item.
			DataItem tempDataItem;

			// get first operand type
			Expression.FirstOperand.DiType = (Cmplr.TokenToDiType[(int)(uploadBuffer.GetByte())]);

			switch (Expression.FirstOperand.DiType)
			{
				// Data items have index, 
				case DITypes.Tag:
					Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
					// GetDataItem needs DiType and LogicalIndex set first, and the sub type comes
					// from the project's item.
					tempDataItem = this.FlowChart.Project.GetDataItem(Expression.FirstOperand);
					Expression.FirstOperand.DiSubType = tempDataItem.SubType;
					break;

				case DITypes.DITMRCNTR:
					throw new Exception("MathBlock.UnCompile: DITMRCNTR or DIHSC not allowed in Math Block.");

				case DITypes.DIDIGIN: //== DSD_TIMES */
					Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
					Expression.FirstOperand.DiSubType = (DISubTypes.DDTimer);
					// Indexes at or above DIAOUTOffset are re-typed as DIDIGMM and rebased. For
					// example, an index of DIAOUTOffset + 3 becomes DIDIGMM with index 3.
					if (Expression.FirstOperand.LogicalIndex >= Cmplr.DIAOUTOffset)
					{
						Expression.FirstOperand.DiType = (DITypes.DIDIGMM); // save time: fix inline */
						Expression.FirstOperand.LogicalIndex -= Cmplr.DIAOUTOffset;
					}
					break;

				case DITypes.DIHSC:
					throw new Exception("MathBlock.UnCompile: DITMRCNTR or DIHSC not allowed in Math Block.");

				case DITypes.DITIMECONST: //== DURATION; mask clock */
					// A time constant is four raw value bytes read in stream order and handed to
					// SetIntegerValue. No index byte follows.
					longBytes[0] = uploadBuffer.GetByte();
					longBytes[1] = uploadBuffer.GetByte();
					longBytes[2] = uploadBuffer.GetByte();
					longBytes[3] = uploadBuffer.GetByte();

					Expression.FirstOperand.DiSubType = (DISubTypes.DDuration);
					Expression.FirstOperand.SetIntegerValue(longBytes);
					break;

				case DITypes.DIACCUM:
				case DITypes.DIDCACCUM:
				case DITypes.DIPRESET:
				case DITypes.DIDCPRESET:
					// SetTCField runs before the index is read and before GetDataItem, so the
					// lookup sees the accumulator or preset field already set.
					Cmplr.SetTCField(Expression.FirstOperand);
					Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
					tempDataItem = this.FlowChart.Project.GetDataItem(Expression.FirstOperand);
					Expression.FirstOperand.DiSubType = (tempDataItem.SubType);
					break;

				default:
					throw new Exception("CompareBlock.UnCompile: Invalid First Operand Type!");
			}//end of switch #1


			// Check for a second operand
			if (uploadBuffer.PeekByte() != 149)
			{
				// Get Operand 2 Type
				Expression.SecondOperand.DiType = (Cmplr.TokenToDiType[(int)(uploadBuffer.GetByte())]);
				switch (Expression.SecondOperand.DiType)
				{
					// Data Item has Logical ID
					case DITypes.Tag:
						Expression.SecondOperand.LogicalIndex = uploadBuffer.GetByte();
						tempDataItem = FlowChart.Project.GetDataItem(Expression.SecondOperand);
						Expression.SecondOperand.DiSubType = (tempDataItem.SubType);
						break;

					case DITypes.DITMRCNTR:
						throw new Exception("MathBlock.UnCompile: DITMRCNTR or DIHSC not allowed in Math Block.");

					case DITypes.DIDIGIN: //== DSD_TIMES */
						Expression.SecondOperand.LogicalIndex = uploadBuffer.GetByte();
						Expression.SecondOperand.DiSubType = (DISubTypes.DDTimer);
						// Same rebasing as for the first operand: an index of DIAOUTOffset + 3
						// becomes DIDIGMM with index 3.
						if (Expression.SecondOperand.LogicalIndex >= Cmplr.DIAOUTOffset)
						{
							Expression.SecondOperand.DiType = (DITypes.DIDIGMM);       // save time: fix inline */
							Expression.SecondOperand.LogicalIndex -= Cmplr.DIAOUTOffset;
						}
						break;

					case DITypes.DIHSC:
						throw new Exception("MathBlock.UnCompile: DITMRCNTR or DIHSC not allowed in Math Block.");

					case DITypes.DITIMECONST: //== DURATION; mask clock */

						longBytes[0] = uploadBuffer.GetByte();
						longBytes[1] = uploadBuffer.GetByte();
						longBytes[2] = uploadBuffer.GetByte();
						longBytes[3] = uploadBuffer.GetByte();

						Expression.SecondOperand.DiSubType = (DISubTypes.DDuration);
						Expression.SecondOperand.SetIntegerValue(longBytes);
						break;

					case DITypes.DIACCUM:
					case DITypes.DIDCACCUM:
					case DITypes.DIPRESET:
					case DITypes.DIDCPRESET:
						Cmplr.SetTCField(Expression.SecondOperand);
						Expression.SecondOperand.LogicalIndex = uploadBuffer.GetByte();
						tempDataItem = FlowChart.Project.GetDataItem(Expression.SecondOperand);
						Expression.SecondOperand.DiSubType = (tempDataItem.SubType);
						break;

					default:
						throw new Exception("CompareBlock.UnCompile: Invalid First Operand Type!");
				}//end of switch #2
			}

			// Operator
			Expression.Operator.Type = Cmplr.TokenToMathOp[uploadBuffer.GetByte()];

			// Pop
			byte popOp = uploadBuffer.GetByte();
			System.Diagnostics.Debug.Assert(popOp == Cmplr.TokenMopPop, "popOp == Cmplr.TokenMopPop");

			//- Get data item for result node */
			Expression.ResultDataItem.DiType = (Cmplr.TokenToDiType[(int)(uploadBuffer.GetByte())]);
			switch (Expression.ResultDataItem.DiType)
			{
				case DITypes.Tag:
					Expression.ResultDataItem.LogicalIndex = uploadBuffer.GetByte();
					tempDataItem = this.FlowChart.Project.GetDataItem(Expression.ResultDataItem);
					Expression.ResultDataItem.DiSubType = (tempDataItem.SubType);
					break;

				case DITypes.DITMRCNTR:
				case DITypes.DIHSC:
					throw new Exception("MathBlock.UnCompile: DITMRCNTR or DIHSC not allowed in Math Block.");

				case DITypes.DIACCUM:
				case DITypes.DIDCACCUM:
				case DITypes.DIPRESET:
				case DITypes.DIDCPRESET:
					Cmplr.SetTCField(Expression.ResultDataItem);
					Expression.ResultDataItem.LogicalIndex = uploadBuffer.GetByte();
					tempDataItem = this.FlowChart.Project.GetDataItem(Expression.ResultDataItem);
					Expression.ResultDataItem.DiSubType = (tempDataItem.SubType);
					break;

				case DITypes.DIDIGIN:
					Expression.ResultDataItem.LogicalIndex = uploadBuffer.GetByte();
					Expression.ResultDataItem.DiSubType = (DISubTypes.DDTimer);
					// Same rebasing as for the operands: an index of DIAOUTOffset + 3 becomes
					// DIDIGMM with index 3.
					if (Expression.ResultDataItem.LogicalIndex >= Cmplr.DIAOUTOffset)
					{
						Expression.ResultDataItem.DiType = (DITypes.DIDIGMM);       // save time: fix inline */
						Expression.ResultDataItem.LogicalIndex -= Cmplr.DIAOUTOffset;
					}
					break;

				default:
					throw new Exception("CompareBlock.UnCompile: Invalid First Operand Type!");
			}//end switch

			// send options back to caller to be applied
			return FinishUnCompile(uploadBuffer, blockLength, destinations);
		}//end UnCompile
	}//end of Class MathBlock
}//end of namespace
