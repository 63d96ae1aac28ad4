using System;
using AppUtilities;

namespace BusinessObjects
{
	/// <summary>
	/// One operand of a decision expression, with its test condition and the operator that joins it
	/// to the next item. The token strings are kept in step with the enum values by the property
	/// setters.
	/// </summary>
	public class DecisionItem
	{
		#region Const

		/// <summary>
		/// ON is written as no token at all. That is why an empty condition token parses as ON.
		/// </summary>
		private const string TOKEN_ON = "";
		private const string TOKEN_OFF = "not";
		private const string TOKEN_RISING = "rising";
		private const string TOKEN_FALING = "falling";

		private const string TOKEN_AND = "and";
		private const string TOKEN_OR = "or";

		#endregion // Const

		#region Nested Enums

		/// <summary>
		/// Represents conditional comparison.
		/// </summary>
		public enum TestCondition
		{
			None,
			ON,
			OFF,
			RISING,
			FALLING,
			/// <summary>
			/// The Enable values share their text tokens with the plain values. They are told apart
			/// only by the operand's TCField.
			/// </summary>
			EnableON,
			EnableOFF,
			EnableRISING,
			EnableFALLING
		}

		/// <summary>
		/// Represents an expression operator.
		/// </summary>
		public enum OpTypes
		{
			None,
			And,
			Or,
		}

		#endregion // Nested Enums

		#region Data Members

		BlockBase _Block;
		AppUtilities.ErrorList _Errors;
		ExpressionOperand _Operand;
		TestCondition _Condition;
		string _ConditionToken;
		OpTypes _Operator;
		string _OperatorToken;

		#endregion // Data Members

		#region Public Properties

		/// <summary>
		/// Gets or sets the operand.
		/// </summary>
		/// <value>The operand.</value>
		public ExpressionOperand Operand
		{
			get { return _Operand; }
			set { _Operand = value; }
		}

		/// <summary>
		/// Gets or sets the condition.
		/// </summary>
		/// <value>The condition.</value>
		public TestCondition Condition
		{
			get { return _Condition; }
			// The token is derived here, so ConditionToken is only current after the property is
			// assigned. The fields set directly in the constructor leave it null.
			set
			{
				switch( value )
				{
					case TestCondition.None:
						_ConditionToken = string.Empty;
						break;
					case TestCondition.ON:
					case TestCondition.EnableON:
						_ConditionToken = TOKEN_ON;
						break;
					case TestCondition.OFF:
					case TestCondition.EnableOFF:
						_ConditionToken = TOKEN_OFF;
						break;
					case TestCondition.RISING: 
					case TestCondition.EnableRISING: 
						_ConditionToken = TOKEN_RISING;
						break;
					case TestCondition.FALLING: 
					case TestCondition.EnableFALLING: 
						_ConditionToken = TOKEN_FALING;
						break;

					default:
						throw new Exception("Internal Error - Decision Test Condition set to invalid OpTypes.");
				}

				_Condition = value;
			}
		}

		/// <summary>
		/// Gets the condition token.
		/// </summary>
		/// <value>The condition token.</value>
		public string ConditionToken { get { return _ConditionToken; } }

		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		/// <value>The operator.</value>
		public OpTypes Operator
		{
			get { return _Operator; }
			// The token is derived here, so OperatorToken is only current after the property is
			// assigned. The fields set directly in the constructor leave it null.
			set
			{
				switch( value )
				{
					case OpTypes.None:
						_OperatorToken = string.Empty;
						break;
					case OpTypes.And:
						_OperatorToken = TOKEN_AND;
						break;
					case OpTypes.Or:
						_OperatorToken = TOKEN_OR;
						break;

					default:
						throw new Exception("Internal Error - Decision Operator set to invalid OpTypes.");
				 }

				_Operator = value;
			}
		}

		/// <summary>
		/// Gets the operator token.
		/// </summary>
		/// <value>The operator token.</value>
		public string OperatorToken { get { return _OperatorToken; } }

		#endregion // Public Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DecisionItem"/> class.
		/// </summary>
		public DecisionItem( BlockBase block, AppUtilities.ErrorList errors )
		{
			_Block = block;
			_Errors = errors;
			_Operand = new ExpressionOperand( block.FlowChart.Project, _Errors );
			_Condition = _Condition = TestCondition.None;
			_Operator = OpTypes.None;
		}

		#endregion // Constructors

		#region Object Overrides

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </returns>
		public override string ToString() // debug use only
		{
			if( _Operand.DiType == DITypes.None )
				return "-empty-";

			if( _Operator == OpTypes.None )
			{
				// Logical indexes of 32768 or more are shown as deleted, with the offset removed.
				// For example, 32773 displays as item 5.
				if( _Operand.LogicalIndex >= 32768 )
				{
					return string.Format( "**Deleted** {0}-{1} {2}",
						App.DIPrefixLocalized[ _Operand.DiType ],
						_Operand.LogicalIndex - 32768,
						_Condition.ToString() );
				}
				else
					return string.Format( "{0} {1}", _Operand.LogicalID, _ConditionToken );
			}
			else
			{
				if( _Operand.LogicalIndex >= 32768 )
				{
					return string.Format( "**Deleted** {0}-{1} {2}, {3}",
						App.DIPrefixLocalized[ _Operand.DiType ],
						_Operand.LogicalIndex - 32768,
						_Condition, 
						_OperatorToken );
				}
				else
					return string.Format( "{0} {1}, {2}", _Operand.LogicalID, _ConditionToken, _OperatorToken );
			}
		}

		#endregion // Object Overrides

		#region DecisionBlock Implementation

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns>True is item is valid.</returns>
		public bool IsValid( bool lastItem, int itemNumber )
		{
			// Compares error counts before and after, because the error list is shared with the
			// other items and the expression.
			int errorCount = _Errors.Count;

			if( Operand.DiType != DITypes.None )
			{
				if( _Operand.IsValid() == false )
					_Errors.Add( string.Format( FlowChart_Resources.BlockErrorDecision_InvalidOperand, itemNumber ) );

				if( _Condition == TestCondition.None )
					_Errors.Add( string.Format( FlowChart_Resources.BlockErrorDecision_MissingCondition, itemNumber ) );

				if( lastItem == false )
				{
					if( _Operator == OpTypes.None )
						_Errors.Add( string.Format( FlowChart_Resources.BlockErrorDecision_MissingOperator, itemNumber ) );
				}
				else
				{
					// A trailing operator on the last item is removed here instead of being
					// reported. This means validation can change the item.
					if( _Operator != OpTypes.None )
						Operator = OpTypes.None; // automatically clears any extra operator
				}
			}

			return errorCount == _Errors.Count;
		}

		/// <summary>
		/// Determines whether this instance uses any transition conditions.
		/// </summary>
		/// <returns>True if this method uses transition conditions.</returns>
		public bool IsTransitionCondition()
		{
			return  _Condition == TestCondition.EnableFALLING || _Condition == TestCondition.EnableRISING || _Condition == TestCondition.RISING || _Condition == TestCondition.FALLING;
		}

		/// <summary>
		/// Determines whether this instance uses any enable conditions.
		/// </summary>
		/// <returns>True if this method uses enable conditions.</returns>
		public bool IsEnableCondition()
		{
			return _Condition == TestCondition.EnableON || _Condition == TestCondition.EnableOFF || _Condition == TestCondition.EnableRISING || _Condition == TestCondition.EnableFALLING;
		}

		/// <summary>
		/// Converts a string token to its equivalent DecisionOperand.Conditions enumeration value.
		/// </summary>
		/// <param name="token">The string token.</param>
		public bool TryConditionParse( string token )
		{
			// An empty token means ON, to match its empty text form.
			if( token.Length == 0 )
			{
				Condition = TestCondition.ON;
				return true;
			}

			// The match is exact and case-sensitive. Unknown words return false so that the caller
			// can decide to throw.
			switch( token )
			{
				case TOKEN_OFF:
					Condition = TestCondition.OFF;
					return true;

				case TOKEN_RISING:
					Condition = TestCondition.RISING;
					return true;

				case TOKEN_FALING:
					Condition = TestCondition.FALLING;
					return true;
			}

			return false;
		}

		/// <summary>
		/// Converts a string token to its equivalent DecisionOperand.Operators enumeration value.
		/// </summary>
		/// <param name="token">The string token.</param>
		public void ParseOperatorToken( string token )
		{
			switch( token )
			{
				case TOKEN_AND:
					Operator = DecisionItem.OpTypes.And;
					return;

				case TOKEN_OR:
					Operator = DecisionItem.OpTypes.Or;
					return;
			}

			// Any token that is not exactly "and" or "or" throws. A stray word after an operand
			// therefore aborts parsing.
			throw new Exception( "DecisionItem.ParseOperatorToken: Invalid Decision Item Operator!" );
		}

		/// <summary>
		/// Gets display text for condition.
		/// </summary>
		public string ConditionDisplayText
		{
			get
			{
				// Compares the root type, so derived operand types share the labels of their base
				// type.
				switch( DataItem.RootType( _Operand.DiType ) )
				{
					case DITypes.Bit: // fall through
					case DITypes.DIINPUT: // fall through
					case DITypes.Long: // fall through
					case DITypes.Stage:
						switch( _Condition )
						{
							case DecisionItem.TestCondition.ON:
								return FlowChart_Resources.BlockText_ON;

							case DecisionItem.TestCondition.OFF:
								return FlowChart_Resources.BlockText_OFF;

							case DecisionItem.TestCondition.RISING:
								return FlowChart_Resources.BlockText_OnRising;

							case DecisionItem.TestCondition.FALLING:
								return FlowChart_Resources.BlockText_OnFalling;
						}
						break;

					case DITypes.ChartTransitions:
						switch( _Condition )
						{
							case DecisionItem.TestCondition.ON:
								return FlowChart_Resources.BlockText_Done;

							case DecisionItem.TestCondition.OFF:
								return FlowChart_Resources.BlockText_DoneNot;

							case DecisionItem.TestCondition.RISING:
								return FlowChart_Resources.BlockText_DoneRising;

							case DecisionItem.TestCondition.FALLING:
								return FlowChart_Resources.BlockText_DoneFalling;

							case DecisionItem.TestCondition.EnableON:
								return FlowChart_Resources.BlockText_Running;

							case DecisionItem.TestCondition.EnableOFF:
								return FlowChart_Resources.BlockText_RunningNot;

							case DecisionItem.TestCondition.EnableRISING:
								return FlowChart_Resources.BlockText_RunningRising;

							case DecisionItem.TestCondition.EnableFALLING:
								return FlowChart_Resources.BlockText_RunningFalling;
						}
						break;

					case DITypes.Transitions:
						switch( _Condition )
						{
							case DecisionItem.TestCondition.ON:
								return FlowChart_Resources.BlockText_Done;

							case DecisionItem.TestCondition.OFF:
								return FlowChart_Resources.BlockText_DoneNot;

							case DecisionItem.TestCondition.RISING:
								return FlowChart_Resources.BlockText_DoneRising;

							case DecisionItem.TestCondition.FALLING:
								return FlowChart_Resources.BlockText_DoneFalling;

							case DecisionItem.TestCondition.EnableON:
								return FlowChart_Resources.BlockText_Enabled;

							case DecisionItem.TestCondition.EnableOFF:
								return FlowChart_Resources.BlockText_EnabledNot;

							case DecisionItem.TestCondition.EnableRISING:
								return FlowChart_Resources.BlockText_EnabledRising;

							case DecisionItem.TestCondition.EnableFALLING:
								return FlowChart_Resources.BlockText_EnabledFalling;
						}
						break;

					default:
						return string.Empty;
				}
			
				// Reached when the condition does not fit the operand type, for example an Enable
				// condition on a Bit operand.
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets display text for operator.
		/// </summary>
		public string OperatorDisplayText
		{
			get
			{
				switch( _Operator )
				{
					case OpTypes.And:
						return FlowChart_Resources.BlockText_AND;

					case OpTypes.Or:
						return FlowChart_Resources.BlockText_OR;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Offsets the data item.
		/// </summary>
		/// <param name="dioo">The DataItemOffsetObject.</param>
		public void OffsetDataItem( DataItemOffsetObject dioo )
		{
			_Operand.OffsetDataItem( dioo );
		}

		#endregion
	}
}
