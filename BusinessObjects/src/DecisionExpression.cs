/*
 * Holds the operands of a decision block in a fixed array of DecisionItem slots. It converts them
 * to and from a text expression that starts with "=" and gives each item as an optional condition
 * word, an operand token and an optional "and"/"or" joiner. StringToExpression clears the slots
 * and fills them in order. ExpressionToString, IsValid and IsEmpty treat a slot as used only when
 * its operand type is not None. The Get...DataTable methods build reusable selection-list tables,
 * which Dispose releases.
 */
using DataAccessLayer;
using System;
using System.Text;
using AppUtilities;

namespace BusinessObjects
{
	public class DecisionExpression : ExpressionBase
	{
		#region Const

		/// <summary>
		/// StringToExpression rejects any non-empty string whose first token differs from this, and
		/// ExpressionToString writes it first.
		/// </summary>
		private const string DECISION_EXPRESSION_TOKEN = "=";

		#endregion // Const

		#region Public Properties

		/// <summary>
		/// Maximum allowed operands in a Decision Block expression.
		/// </summary>
		public static int MaxNumberOfItems;
		/// <summary>
		/// Sized from MaxNumberOfItems when the expression is built and never replaced. Clearing or
		/// reparsing reuses the same slots.
		/// </summary>
		readonly DecisionItem[] _DecisionItems;
		/// <summary>
		/// These three stay null until the matching Get...DataTable method first runs. Dispose
		/// releases whichever exist.
		/// </summary>
		System.Data.DataTable _OperandTypeDataTable;
		/// <summary>
		/// One table per item slot, indexed the same way as _DecisionItems.
		/// </summary>
		System.Data.DataTable[] _TestConditionDataTables;
		System.Data.DataTable _OperatorDataTable;

		public DecisionItem[] DecisionItems { get { return _DecisionItems; } }
		public System.Data.DataTable OperandTypeDataTable { get { return _OperandTypeDataTable; } }
		public System.Data.DataTable[] OperandConditionDataTable { get { return _TestConditionDataTables; } }
		public System.Data.DataTable OperatorDataTable { get { return _OperatorDataTable; } }

		#endregion // Public Properties

		#region Constructor (Static)

		static DecisionExpression()
		{
			// With two slots, an expression holds at most two operands joined by one operator.
			MaxNumberOfItems = 2;
		}

		#endregion // Constructor (Static)

		#region Constructor (Instance)

		/// <summary>
		/// Initializes a new instance of the <see cref="DecisionExpression"/> class.
		/// </summary>
		public DecisionExpression( BlockBase block )
			: base(block)
		{
			// Every slot shares this block and the base error list, so item and operand validation
			// errors land in _Errors.
			_DecisionItems = new DecisionItem[ MaxNumberOfItems ];
			for( int i = 0; i < MaxNumberOfItems; i++ )
				_DecisionItems[i] = new DecisionItem( _Block, _Errors );
		}

		#endregion // Constructor (Instance)

		#region ExpressionBase Overrides

		/// <summary>
		/// Clears the expression.
		/// </summary>
		public override void Clear()
		{
			// Condition is not reset here. StringToExpression sets it on each slot it fills.
			foreach( DecisionItem di in _DecisionItems )
			{
				di.Operand.Clear();
				di.Operator = DecisionItem.OpTypes.None;
			}
		}

		/// <summary>
		/// Loads the specified expression string.
		/// </summary>
		/// <param name="str">The string token.</param>
		public override bool StringToExpression( string str )
		{
			// Clearing first means a reparse keeps nothing from earlier content. An empty or
			// whitespace-only string leaves the expression empty and counts as success.
			Clear();
			str = str.Trim();
			if( str.Length == 0 )
				return true;

			int index = 0;

			// GetToken advances index past each token it returns. A string that does not start
			// with "=" returns false after the slots have already been cleared.
			if( GetToken( str, ref index ) != DecisionExpression.DECISION_EXPRESSION_TOKEN )
				return false;

			string token = GetToken( str, ref index );

			int x = 0;
			// Each pass fills one slot. For the tokens "=", "not", operand, "and", operand, slot 0
			// gets OFF and And, and slot 1 gets ON and no operator.
			while( token.Length != 0 )
			{
				// Input with more items than slots throws rather than returning false.
				if( x >= DecisionExpression.MaxNumberOfItems )
					throw new Exception("DecisionExpression.StringToExpression: Too many decision items in the expression string!");

				// ON is the default because the condition word is optional. A token starting with
				// "$" is taken directly as the operand.
				_DecisionItems[x].Condition = DecisionItem.TestCondition.ON;
				if( !token.StartsWith( "$" ) )
				{
					// TryConditionParse accepts only "not", "rising", "falling" or an empty token,
					// so any other word throws. Enable conditions are never read from text; they
					// are derived below from the operand's field.
					if( !_DecisionItems[x].TryConditionParse( token ) )
						throw new Exception("Internal Error - Invalid TestCondition token in Decision Expression!");

					token = GetToken( str, ref index );
				}

				_DecisionItems[x].Operand.ParseToken( token );

				// For Transitions and ChartTransitions, the field comes from the condition. The
				// four combined types carry the field in the type itself and are rewritten to the
				// base type plus field.
				switch( _DecisionItems[x].Operand.DiType )
				{
					case DITypes.Transitions: // fall through
					case DITypes.ChartTransitions:
						switch( _DecisionItems[x].Condition )
						{
							case DecisionItem.TestCondition.ON: // fall through
							case DecisionItem.TestCondition.OFF: // fall through
							case DecisionItem.TestCondition.RISING: // fall through
							case DecisionItem.TestCondition.FALLING:
								_DecisionItems[x].Operand.TCField = TCFields.Done;
								break;

							case DecisionItem.TestCondition.EnableON: // fall through
							case DecisionItem.TestCondition.EnableOFF: // fall through
							case DecisionItem.TestCondition.EnableRISING: // fall through
							case DecisionItem.TestCondition.EnableFALLING:
								_DecisionItems[x].Operand.TCField = TCFields.Enabled;
								break;

							default:
								System.Diagnostics.Debug.Fail("Invalid Action for T/C or HSC");
								break;
						}
						break;

					case DITypes.DITCDONE:
						_DecisionItems[x].Operand.DiType = DITypes.ChartTransitions;
						_DecisionItems[x].Operand.TCField = TCFields.Done;
						break;

					case DITypes.DITCENABLE:
						_DecisionItems[x].Operand.DiType = DITypes.ChartTransitions;
						_DecisionItems[x].Operand.TCField = TCFields.Enabled;
						break;

					case DITypes.DITIMERDONE:
						_DecisionItems[x].Operand.DiType = DITypes.Transitions;
						_DecisionItems[x].Operand.TCField = TCFields.Done;
						break;

					case DITypes.DITIMERENABLE:
						_DecisionItems[x].Operand.DiType = DITypes.Transitions;
						_DecisionItems[x].Operand.TCField = TCFields.Enabled;
						break;

					// These types only trigger a debug assertion. Without the debugger, they pass
					// through unchanged.
					case DITypes.DIHSCACCUMLATOR: // fall through
					case DITypes.DIHSCPRESET: // fall through
					case DITypes.DIHSCDONE:
						System.Diagnostics.Debug.Fail("Invalid DIType");
						break;
				}

				// Moves the condition into the Enable family so Condition records which field is
				// tested. The text does not change, because the Condition setter maps ON and
				// EnableON, and each other pair, to the same word. For example, DITIMERENABLE with
				// "rising" becomes Transitions, Enabled, EnableRISING.
				if( _DecisionItems[x].Operand.TCField == TCFields.Enabled )
				{
					switch( _DecisionItems[x].Condition )
					{
						case DecisionItem.TestCondition.ON:
							_DecisionItems[x].Condition = DecisionItem.TestCondition.EnableON;
							break;

						case DecisionItem.TestCondition.OFF:
							_DecisionItems[x].Condition = DecisionItem.TestCondition.EnableOFF;
							break;

						case DecisionItem.TestCondition.RISING:
							_DecisionItems[x].Condition = DecisionItem.TestCondition.EnableRISING;
							break;

						case DecisionItem.TestCondition.FALLING:
							_DecisionItems[x].Condition = DecisionItem.TestCondition.EnableFALLING;
							break;
					}
				}

				token = GetToken( str, ref index );
				
				// The joiner is optional only after the last item. Any non-empty token after an
				// operand must be "and" or "or", or ParseOperatorToken throws, so two operands
				// without a joiner fail.
				if( token.Length != 0 )
				{				
					_DecisionItems[x].ParseOperatorToken( token );
					token = GetToken( str, ref index );
				}
				x++;
			}

			return true;
		}

		/// <summary>
		/// Converts the expression object to a string token.
		/// </summary>
		/// <returns>The string token.</returns>
		public override string ExpressionToString()
		{
			// An empty expression writes an empty string, which StringToExpression reads back as
			// empty.
			if( IsEmpty() == true )
				return string.Empty;

			StringBuilder sb = new System.Text.StringBuilder(255);

			sb.Append( DecisionExpression.DECISION_EXPRESSION_TOKEN );

			foreach( DecisionItem di in _DecisionItems )
			{
				// Empty condition or operator words still emit their separating space. An ON item
				// with no operator therefore writes just its operand token between spaces.
				if( di.Operand.DiType != DITypes.None )
				{						
						sb.AppendFormat( " {0} {1} {2}", di.ConditionToken, di.Operand.GetToken(), di.OperatorToken );
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns>True is expression is valid.</returns>
		public override bool IsValid()
		{
			// An empty expression passes only on an EnableBlock. Other blocks get an error.
			if( IsEmpty() == true )
			{
				if( _Block is EnableBlock )
					return true;

				_Errors.Add( FlowChart_Resources.BlockErrorDecision_EmptyExpression );
			}
			else
			{
				for( int i = 0; i < DecisionExpression.MaxNumberOfItems; i++ )
				{
					// An item is last when it sits in the final slot or the next slot has no
					// operand. The first test short-circuits, so slot i+1 is never read past the
					// end.
					bool lastItem = ( 
						i == ( DecisionExpression.MaxNumberOfItems - 1 ) || 
						_DecisionItems[i+1].Operand.DiType == DITypes.None
						);

					// The returned flag is ignored; errors accumulate in the shared _Errors list
					// instead. A non-last item without an operator adds an error, while a last
					// item's stray operator is silently cleared.
					_DecisionItems[i].IsValid( lastItem, i + 1 );
				}
			}

			// Errors already in the list before this call also make the result false.
			return _Errors.Count == 0;
		}

		/// <summary>
		/// Determines whether this instance is empty.
		/// </summary>
		/// <returns>True is expression is empty.</returns>
		public override bool IsEmpty()
		{
			// True only when every slot has operand type None. A zero-length array would also give
			// true.
			bool isEmpty = true;
			for( int i = 0; i < _DecisionItems.Length; i ++ )
				isEmpty = isEmpty && ( _DecisionItems[i].Operand.DiType == DITypes.None );
			return isEmpty;
		}

		/// <summary>
		/// Offsets the data items.
		/// </summary>
		/// <param name="dioo">The DataItemOffsetObject.</param>
		public override void OffsetDataItems( DataItemOffsetObject dioo )
		{
			// Each item forwards the offset to its operand.
			foreach( DecisionItem di in _DecisionItems )
				di.OffsetDataItem( dioo );
		}

		/// <summary>
		/// Remaps the data item references; a decision expression leaves them unchanged.
		/// </summary>
		/// <param name="paramMap">ParamMap.</param>
		public override void ReMapDataItems( ParamMapping paramMap )
		{
		}

		#endregion // ExpressionBase Overrides

		#region Helper Methods

		/// <summary>
		/// Fills the operand type data table with the available DI operand types.
		/// </summary>
		public void GetOperandTypeDataTable()
		{
			// The table and its Index, FormattedValue and Display columns are created once. Its
			// rows are rebuilt on every call.
			if( _OperandTypeDataTable == null )
			{
				_OperandTypeDataTable = new System.Data.DataTable();
				_OperandTypeDataTable.Columns.Add( "Index", typeof( int ) );
				_OperandTypeDataTable.Columns.Add( "FormattedValue", typeof( DITypes ) );
				_OperandTypeDataTable.Columns.Add( "Display", typeof( string ) );
			}

			int index = 0;
			System.Data.DataRowCollection rows = _OperandTypeDataTable.Rows;
			
			rows.Clear();
			// Index numbers rows from 0 in list order. DIINPUT, Bit and Long are always listed.
			rows.Add( new object[] { index++, DITypes.DIINPUT, App.DINameLocalized[ DITypes.DIINPUT ] } );
			rows.Add( new object[] { index++, DITypes.Bit, App.DINameLocalized[ DITypes.Bit ] } );
			rows.Add( new object[] { index++, DITypes.Long, App.DINameLocalized[ DITypes.Long ] } );

			// for Batch Menu Blocks, Recipe Selection to:
			// Disable/RESET the selected stage/transition
			// ON when a stage is COMPLETE
			// OFF when a stage is not COMPLETE
			// ON when a transition is True
			// OFF when a transition is False
			if( _Block.Type == BlockTypes.MenuBatch )
			{
				// On a MenuBatch block, Stage and Transitions are offered only when the project
				// has items of that type. ChartTransitions is offered on a MenuBatch block without
				// that check.
				if( _Block.FlowChart.Project.DataItemView( DITypes.Stage ).Count > 0 )
					rows.Add( new object[] { index++, DITypes.Stage, App.DINameLocalized[ DITypes.Stage ] } );

				rows.Add( new object[] { index++, DITypes.ChartTransitions, App.DINameLocalized[ DITypes.ChartTransitions ] } );

				if( _Block.FlowChart.Project.DataItemView( DITypes.Transitions ).Count > 0 )
					rows.Add( new object[] { index++, DITypes.Transitions, App.DINameLocalized[ DITypes.Transitions ] } );
			}

			// Commits the rebuilt rows so the table holds no pending row changes.
			_OperandTypeDataTable.AcceptChanges(); // this is important!
		}

		/// <summary>
		/// Fills the test condition data table with the available condition types.
		/// </summary>
		public void GetTestConditionDataTable( int index, ExpressionOperand operand, bool includeTransitions )
		{
			// index must lie from 0 to MaxNumberOfItems - 1, because each slot keeps its own
			// table.
			if( _TestConditionDataTables == null )
				_TestConditionDataTables = new System.Data.DataTable[ DecisionExpression.MaxNumberOfItems ];

			if( _TestConditionDataTables[index] == null )
			{
				_TestConditionDataTables[index] = new System.Data.DataTable();
				_TestConditionDataTables[index].Columns.Add( "Index", typeof( int ) );
				_TestConditionDataTables[index].Columns.Add( "FormattedValue", typeof( DecisionItem.TestCondition ) );
				_TestConditionDataTables[index].Columns.Add( "Display", typeof( string ) );
				// Rows for Bit, DIINPUT, Long and Stage supply only three values, so this column
				// stays empty for them.
				_TestConditionDataTables[index].Columns.Add( "TCFields", typeof( DITypes ) );
			}

			int i = 0;
			System.Data.DataRowCollection rows = _TestConditionDataTables[index].Rows;
			rows.Clear();
			// An operand type not listed here leaves the table with no rows.
			switch( operand.DiType )
			{
				case DITypes.Bit:
				case DITypes.DIINPUT:
				case DITypes.Long:
				case DITypes.Stage:
					rows.Add( new object[] { i++, DecisionItem.TestCondition.ON, FlowChart_Resources.BlockText_ON } );
					rows.Add( new object[] { i++, DecisionItem.TestCondition.OFF, FlowChart_Resources.BlockText_OFF } );

					// For these types, rising and falling need both includeTransitions and a
					// MenuBatch block. The transition types below need only includeTransitions.
					if( includeTransitions == true && _Block.Type == BlockTypes.MenuBatch )
					{
						rows.Add( new object[] { i++, DecisionItem.TestCondition.RISING, FlowChart_Resources.BlockText_OnRising } );
						rows.Add( new object[] { i++, DecisionItem.TestCondition.FALLING, FlowChart_Resources.BlockText_OnFalling } );
					}
					break;

				case DITypes.ChartTransitions:

					rows.Add( new object[] { i++, DecisionItem.TestCondition.ON, FlowChart_Resources.BlockText_Done, TCFields.Done } );
					rows.Add( new object[] { i++, DecisionItem.TestCondition.OFF, FlowChart_Resources.BlockText_DoneNot, TCFields.Done } );

					if( includeTransitions == true )
					{
						rows.Add( new object[] { i++, DecisionItem.TestCondition.RISING, FlowChart_Resources.BlockText_DoneRising, TCFields.Done } );
						rows.Add( new object[] { i++, DecisionItem.TestCondition.FALLING, FlowChart_Resources.BlockText_DoneFalling, TCFields.Done } );
					}

					// Enable-field rows are labelled Enabled for a parallel subtype and Running
					// for normal or all. Other subtypes get only the Done rows. For example,
					// ChartTransitionNormal with includeTransitions yields eight rows indexed 0 to
					// 7.
					switch( operand.DiSubType )
					{
						case DISubTypes.ChartTransitionParallel: // parallel
							rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableON, FlowChart_Resources.BlockText_Enabled, TCFields.Enabled } );
							rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableOFF, FlowChart_Resources.BlockText_EnabledNot, TCFields.Enabled } );
							
							if( includeTransitions == true )
							{
								rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableRISING, FlowChart_Resources.BlockText_EnabledRising, TCFields.Enabled } );
								rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableFALLING, FlowChart_Resources.BlockText_EnabledFalling, TCFields.Enabled } );
							}
							break;

						case DISubTypes.ChartTransitionNormal:
						case DISubTypes.ChartTransitionAll:	// normal or all
							rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableON, FlowChart_Resources.BlockText_Running, TCFields.Enabled } );
							rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableOFF, FlowChart_Resources.BlockText_RunningNot, TCFields.Enabled } );
							
							if( includeTransitions == true )
							{
								rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableRISING, FlowChart_Resources.BlockText_RunningRising, TCFields.Enabled } );
								rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableFALLING, FlowChart_Resources.BlockText_RunningFalling, TCFields.Enabled } );
							}
							break;
					}
					break;

				// Transitions always offer both the Done and Enabled rows, with the same labels as
				// a parallel chart transition.
				case DITypes.Transitions:
					rows.Add( new object[] { i++, DecisionItem.TestCondition.ON, FlowChart_Resources.BlockText_Done, TCFields.Done } );
					rows.Add( new object[] { i++, DecisionItem.TestCondition.OFF, FlowChart_Resources.BlockText_DoneNot, TCFields.Done } );

					if( includeTransitions == true )
					{
						rows.Add( new object[] { i++, DecisionItem.TestCondition.RISING, FlowChart_Resources.BlockText_DoneRising, TCFields.Done } );
						rows.Add( new object[] { i++, DecisionItem.TestCondition.FALLING, FlowChart_Resources.BlockText_DoneFalling, TCFields.Done } );
					}
					rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableON, FlowChart_Resources.BlockText_Enabled, TCFields.Enabled } );
					rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableOFF, FlowChart_Resources.BlockText_EnabledNot, TCFields.Enabled } );

					if( includeTransitions == true )
					{
						rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableRISING, FlowChart_Resources.BlockText_EnabledRising, TCFields.Enabled } );
						rows.Add( new object[] { i++, DecisionItem.TestCondition.EnableFALLING, FlowChart_Resources.BlockText_EnabledFalling, TCFields.Enabled } );
					}
					break;
			}

			_TestConditionDataTables[index].AcceptChanges(); // this is important!
		}

		/// <summary>
		/// Fills the operator data table with the available operator types.
		/// </summary>
		public void GetOperatorDataTable()
		{
			// Unlike the other tables, this list is fixed: None, And and Or at indexes 0, 1 and 2.
			if( _OperatorDataTable == null )
			{
				_OperatorDataTable = new System.Data.DataTable();
				_OperatorDataTable.Columns.Add( "Index", typeof( int ) );
				_OperatorDataTable.Columns.Add( "FormattedValue", typeof( DecisionItem.OpTypes ) );
				_OperatorDataTable.Columns.Add( "Display", typeof( string ) );
			}

			int index = 0;
			System.Data.DataRowCollection rows = _OperatorDataTable.Rows;

			rows.Clear();
			rows.Add( new object[] { index++, DecisionItem.OpTypes.None, FlowChart_Resources.BlockText_None } );
			rows.Add( new object[] { index++, DecisionItem.OpTypes.And, FlowChart_Resources.BlockText_AND } );
			rows.Add( new object[] { index++, DecisionItem.OpTypes.Or, FlowChart_Resources.BlockText_OR } );

			_OperatorDataTable.AcceptChanges(); // this is important!
		}

		/// <summary>
		/// Disposes of this instance.
		/// </summary>
		public override void Dispose()
		{
			// Only the tables that some Get...DataTable call created are disposed, before the base
			// cleanup runs.
			if( _OperandTypeDataTable != null )
				_OperandTypeDataTable.Dispose();

			if( _TestConditionDataTables != null )
			{
				for( int i = 0; i < DecisionExpression.MaxNumberOfItems; i++ )
				{
					if( _TestConditionDataTables[ i ] != null )
						_TestConditionDataTables[ i ].Dispose();
				}
			}

			if( _OperatorDataTable != null )
				_OperatorDataTable.Dispose();

			base.Dispose();
		}
		#endregion // Helper Methods
	}
}
