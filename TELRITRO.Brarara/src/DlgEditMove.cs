/*
 * Edits the expression of a move block in a modal form: Setup binds the block and builds a
 * MoveExpression from it, the Load handler parses the block's stored string into that expression
 * and restores the radio buttons, type combos and entry controls, and the event handlers then
 * enable the source group and afterwards the destination group as the user fills them in. The
 * MoveExpression in _Expression is the working copy shared by every handler, and the block's
 * ExpressionStr is written only when OK succeeds or when the user answers Yes on closing. Setup
 * has to run before the form loads, because Load, the handlers and Dispose all read fields that
 * only Setup assigns. Hosted entry controls call back through IDataItemValidation, so their leave
 * events reach the dialog only after they have finished their own validation.
 */
#region Using Directives

using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using BusinessObjects;
using AppUtilities;

#endregion

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Implements IDataItemValidation so that the four DIEntryControl instances and the constant
	/// panel can ask whether an unvalidated leave is allowed, forward an OK click, and report when
	/// a validated leave has finished.
	/// </summary>
	internal sealed class DlgEditMove : Form, IDataItemValidation
	{
		#region Constructor

		/// <summary>
		/// Runs before Setup, so these flags are only starting values; later handlers overwrite
		/// them whenever the source or destination type changes.
		/// </summary>
		public DlgEditMove()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			//
			// Initial configuration of controls.
			//
			diEntryFromStart.IgnoreSubType             = true;
			// Source entries ignore subtype and accept unconfigured items and items with no
			// subtype, because any stored item can be read.
			diEntryFromStart.IncludeSubtypeUnconfigured = true;
			diEntryFromStart.IncludeSubtypeNone         = true;

			// The end of a source range accepts items with no subtype but not unconfigured ones,
			// unlike the start entry.
			diEntryFromEnd.IgnoreSubType              = true;
			diEntryFromEnd.IncludeSubtypeUnconfigured = false;
			diEntryFromEnd.IncludeSubtypeNone         = true;
			
			// Destination entries do not ignore subtype, so the subtype compatibility check in
			// DIEntryToStartLeave applies to them, and items with no subtype are excluded.
			diEntryToStart.IgnoreSubType              = false;
			diEntryToStart.IncludeSubtypeUnconfigured = true;
			diEntryToStart.IncludeSubtypeNone         = false;

			diEntryToEnd.IgnoreSubType                = false;
			diEntryToEnd.IncludeSubtypeUnconfigured   = false;
			diEntryToEnd.IncludeSubtypeNone           = false;

			// The constant panel appears only when the source type is Constant; Setup later places
			// it over diEntryFromStart, and the code shows one or the other.
			pnlConstantEntry.Visible = false;

			// RadioMoveTypeCheckedChanged unboxes each Tag back into a MoveTypes value, so any new
			// move-type radio needs a Tag set here or that cast fails.
			rbMove   .Tag = MoveExpression.MoveTypes.Move;
			rbShiftUp.Tag = MoveExpression.MoveTypes.ShiftUp;
			rbShiftDown.Tag = MoveExpression.MoveTypes.ShiftDown;
			rbRotateUp.Tag = MoveExpression.MoveTypes.RotateUp;
			rbRotateDown.Tag = MoveExpression.MoveTypes.RotateDown;

			// Used by DIEntryToStartLeave, where a Timer destination counts as compatible when its
			// subtype is in this list.
			_IntegerSubTypes = new List<DISubTypes> { 
				DISubTypes.INTEGER32, 
				DISubTypes.INTEGER16 
			};
		}

		/// <summary>
		/// Throws for a null block or any block that is not a MoveBlock. It stores the host, editor
		/// and block, creates the working expression, and snapshots ExpressionStr so
		/// HasExpressionChanges can compare against it later.
		/// </summary>
		public void Setup(
			FrmMain                 host            ,
			FrmFlowChartEditor      editor          ,
			BlockBase               block           ,
			AppUtilities.EditDialogTab initialTab)
		{
			if ( ( block == null ) || ! ( block is MoveBlock ) )
			{
				throw new Exception( "DlgEditMove.Setup - Incorrect block type passed to dialog.");
			}

			_Host                  = host;
			_FlowChartEditor       = editor;
			_Block                 = block;
			// Built from the block here; EditDialogLoad then parses the stored string into this
			// same object.
			_Expression            = new MoveExpression( _Block );
			// Snapshot compared against _Block.ExpressionStr in HasExpressionChanges; the block
			// changes only when OK or a Yes at closing writes the new string.
			_StartingExpressionStr = block.ExpressionStr;

			// Each entry receives its operand object from _Expression and this dialog as the
			// IDataItemValidation target that its leave callbacks go to.
			diEntryFromStart.Setup ( host, this, _Expression.OperandFromStart, true );
			diEntryFromStart.ShowReadOnly = true;

			diEntryFromEnd  .Setup ( host, this, _Expression.OperandFromEnd  , true );
			diEntryFromEnd.ShowReadOnly = true;

			diEntryToStart .Setup ( host, this, _Expression.OperandToStart   , true );
			diEntryToStart.ShowReadOnly = false;

			diEntryToEnd   .Setup ( host, this, _Expression.OperandToEnd     , true );
			diEntryToEnd.ShowReadOnly = false;

			userPropertiesUI.Setup( host, block, _FlowChartEditor, this);

			// Tab names are looked up as strings, so they must match the Name values set in
			// InitializeComponent.
			tabControl.SelectTab( initialTab == AppUtilities.EditDialogTab.Expression ? "tabExpression" : "tabProperties" );
			// Shares the position of diEntryFromStart; the Load handler and the source-type
			// handler make the two visible alternately.
			pnlConstantEntry.Location = diEntryFromStart.Location;
			pnlConstantEntry.BackColor = System.Drawing.Color.Transparent;
			pnlConstantEntry.Setup(host, _Expression.OperandFromStart, this);

			// When online, OK is disabled and Cancel becomes Close; Load and the handlers also
			// disable the operand groups and combos when App.OnLine is set.
			if ( App.OnLine )
			{
				btnOK   .Enabled = false;
				btnCancel.Text   = Nano_Resources.Close;
			}

			// The subtype table is filled once here, and setting SelectedIndex to 0 needs at least
			// one row. Programmatic selection does not raise SelectionChangeCommitted, so the
			// operand's subtype stays unchanged.
			_Expression.GetFromDISubTypeDataTable();
			cboFromSubType.DataSource     = _Expression.FromDISubTypeDataTable;
			cboFromSubType.ValueMember = "FormattedValue";
			cboFromSubType.DisplayMember  = "Display";
			cboFromSubType.SelectedIndex  = 0;
		}

		/// <summary>
		/// Defaults Result to Cancel, parses the block's string, and throws if parsing fails. For
		/// an empty string it stops early, leaving the designer and constructor state in place;
		/// otherwise it restores the move type, the source type and its entry controls, and for
		/// moves the destination.
		/// </summary>
		private void EditDialogLoad(object sender, EventArgs e)
		{
			Text   = "Move Data Block" ;
			Result = DialogResult.Cancel ;
			_Expression.GetFromTypeDITable ( ) ;
			if ( _Expression.StringToExpression ( _Block.ExpressionStr ) == false )
			{
				throw new Exception ( "DlgEditMove.EditDialogLoad: Invalid Compare Expression String Encountered!" ) ;
			}
			// BtnOKClick skips validation when the expression started empty and is still empty, so
			// this is captured straight after parsing.
			_ExpressionStartedEmpty = _Expression.IsEmpty ( ) ;
			// Set before the early return, so a new block also gets the integer range on its
			// source operand.
			_Expression.OperandFromStart.SetIntegerRange ( App.Min_IntValue, App.Max_IntValue ) ;
			if ( _Block.ExpressionStr.Length == 0 ) return ;

			// rbMove is already checked by the designer, so for the four Move variants no
			// CheckedChanged fires and MoveType keeps its exact variant. Checking a shift or
			// rotate radio does raise RadioMoveTypeCheckedChanged, which stores that radio's Tag
			// as the MoveType.
			switch ( _Expression.MoveType )
			{
				case MoveExpression.MoveTypes.Move           :
				case MoveExpression.MoveTypes.MoveManyToOne  :
				case MoveExpression.MoveTypes.MoveOneToMany  :
				case MoveExpression.MoveTypes.MoveManyToMany :
				{
					rbMove.Checked = true ;
					break ;
				}
				case MoveExpression.MoveTypes.ShiftUp :
				{
					rbShiftUp.Checked = true ;
					break ;
				}
				case MoveExpression.MoveTypes.ShiftDown :
				{
					rbShiftDown.Checked = true ;
					break ;
				}
				case MoveExpression.MoveTypes.RotateUp :
				{
					rbRotateUp.Checked = true ;
					break ;
				}
				case MoveExpression.MoveTypes.RotateDown :
				{
					rbRotateDown.Checked = true ;
					break ;
				}
			}

			// select the source type
			CboFromTypeDropDown ( null, null ) ;
			// The combo must be bound before selecting, so the DropDown handler is called
			// directly. The filter from GetComboSelectString finds the row for the operand's type,
			// and that row's Index column gives the combo position.
			DataRow[] rows = _Expression.FromTypeDITable.Select ( GetComboSelectString ( _Expression.OperandFromStart ) ) ;
			Debug.Assert ( rows.Length == 0 || rows.Length == 1, "rows.Length == 0 || rows.Length == 1" ) ;
			switch ( rows.Length )
			{
				// No row is expected only for an operand whose data item was deleted; the first
				// entry is shown instead.
				case 0 :
				{
					Debug.Assert ( _Expression.OperandFromStart.IsDeleted, "_Expression.OperandFromStart.IsDeleted" ) ;
					cboFromType.SelectedIndex = 0 ;
					break ;
				}
				case 1 :
				{
					cboFromType.SelectedIndex = (int) rows [ 0 ] [ "Index" ] ;
					break ;
				}
			}

			// Decides whether the source is edited through the constant panel with its subtype
			// combo, a disabled entry for the current date and time sources, or an enabled data
			// item entry.
			switch ( _Expression.OperandFromStart.DiType )
			{
				case DITypes.Constant :
				{
					diEntryFromStart.Visible = false ;
					pnlFromSubType  .Visible = true  ;
					// Finds the subtype row by its integer value; for example a subtype whose enum
					// value is 3 gives the filter "FormattedValue = 3". Indexing rows[0] fails if
					// no row matches.
					string selectStr = string.Format ( "FormattedValue = {0}", (int) _Expression.OperandFromStart.DiSubType ) ;
					rows = _Expression.FromDISubTypeDataTable.Select ( selectStr ) ;
					Debug.Assert ( rows.Length == 1, "rows.Length == 1" ) ;
					cboFromSubType  .SelectedIndex = (int) rows [ 0 ] [ "Index" ] ;
					cboFromSubType  .Enabled       = ! App.OnLine ;
					pnlConstantEntry.Visible       = true ;
					_Expression.OperandFromStart.SetIntegerRange ( App.Min_IntValue, App.Max_IntValue ) ;
					pnlConstantEntry.ResetValue ( ) ;
					break ;
				}

				case DITypes.DICURRENTDATE :
				case DITypes.DICURRENTTIME :
				case DITypes.DICURRENTDOW  :
				case DITypes.DICURRENTDOM  :
				case DITypes.DICURRENTDOY  :
				{
					diEntryFromStart.Enabled   = false ;
					diEntryFromStart.Visible   = true  ;
					diEntryFromStart.ResetText ( )     ;
					pnlFromSubType  .Visible   = false ;
					pnlConstantEntry.Visible   = false ;
					break ;
				}

				// A move accepts any DoubleINTEGER subtype, while shift and rotate treat the
				// source as INTEGER32 and write that subtype onto the operand.
				case DITypes.DoubleINTEGER :
				{
					if ( _Expression.IsMove )
					{
						diEntryFromStart.IgnoreSubType = true  ;
						diEntryFromStart.SubTypeList   = null  ;
					}
					else // it's a Shift or Rotate, so pretend to be INTEGER32
					{
						diEntryFromStart.IgnoreSubType = false ;
						diEntryFromStart.ShowReadOnly  = false ;
						diEntryFromStart.SubTypeList   = null  ;
						_Expression.OperandFromStart.DiSubType = DISubTypes.INTEGER32 ;
					}
					diEntryFromStart.Visible   = true  ;
					diEntryFromStart.Enabled   = true  ;
					diEntryFromStart.ResetText ( )     ;
					pnlFromSubType  .Visible   = false ;
					pnlConstantEntry.Visible   = false ;
					break ;
				}

				// These types can form a range, so moves label the two entries as most and least
				// significant items.
				case DITypes.BOOLEAN   :
				case DITypes.INTEGER32 :
				case DITypes.FLOAT     :
				{
					if ( _Expression.IsMove )
					{
						diEntryFromStart.LabelText = "Data Item (msb)" ;
						diEntryFromEnd  .LabelText = "Data Item (lsb)" ;
					}
					diEntryFromStart.ShowSubTypeLabel = _Expression.OperandFromStart.IsBooleanDI ( ) ;
					diEntryFromStart.Visible          = true  ;
					diEntryFromStart.Enabled          = true  ;
					pnlFromSubType  .Visible          = false ;
					pnlConstantEntry.Visible          = false ;
					break ;
				}

				default :
				{
					diEntryFromStart.Visible   = true  ;
					diEntryFromStart.Enabled   = true  ;
					diEntryFromStart.ResetText ( )     ;
					pnlFromSubType  .Visible   = false ;
					pnlConstantEntry.Visible   = false ;
					break ;
				}
			}
			// Refreshes both source entries from their operands after the switch has set
			// visibility and flags.
			diEntryFromStart.ResetText ( ) ;
			diEntryFromEnd  .ResetText ( ) ;
			grpOperandFrom.Enabled = ! App.OnLine ;

			// The range end is shown for many-to-one and many-to-many moves and for boolean shift
			// or rotate ranges; otherwise it keeps its earlier state.
			if ( ( _Expression.MoveType == MoveExpression.MoveTypes.MoveManyToOne  ) ||
			     ( _Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany ) ||
			     ( _Expression.IsShiftOrRotate && _Expression.OperandFromStart.IsBooleanDI ( ) ) )
			{
				diEntryFromEnd.Enabled   = true ;
				diEntryFromEnd.Visible   = true ;
				diEntryFromEnd.ResetText ( )    ;
			}

			// select the destination type
			if ( _Expression.IsMove )
			{
				diEntryToStart.ShowSubTypeLabel = true ;
				_Expression.GetToDITypeDataTable ( ) ;
				CboToTypeDropDown ( null, null ) ;
				// The destination is expected to match exactly one row, and rows[0] fails if none
				// does.
				rows = _Expression.ToDITypeDataTable.Select ( GetComboSelectString ( _Expression.OperandToStart ) ) ;
				Debug.Assert ( rows.Length == 1, "rows.Length == 1" ) ;
				cboToType.SelectedIndex = (int) rows [ 0 ] [ "Index" ] ;
				_Expression.GetToDISubTypeList ( ) ;
				if ( _Expression.OperandToStart.IsBooleanDI ( ) )
				{
					diEntryToStart.LabelText        = "Data Item (msb)" ;
					diEntryToEnd  .LabelText        = "Data Item (lsb)" ;
					diEntryToStart.ShowSubTypeLabel = false ;
				}
				diEntryToStart.SubTypeList = _Expression.ToDISubTypeList ;
				diEntryToStart.Enabled     = true ;
				diEntryToStart.Visible     = true ;
				// The destination range end is used only when a move writes to many items.
				if ( ( _Expression.MoveType == MoveExpression.MoveTypes.MoveOneToMany  ) ||
				     ( _Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany ) )
				{
					diEntryToEnd.Enabled = true ;
					diEntryToEnd.Visible = true ;
				}
				grpOperandTo.Enabled = ! App.OnLine ;
			}
			else diEntryToStart.ShowSubTypeLabel = false ;
			diEntryToStart.ResetText ( ) ;
			diEntryToEnd  .ResetText ( ) ;
		}
		#endregion
		#region IDataItemValidation Implementation

		/// <summary>
		/// Returns true, letting focus leave an entry without validating, when focus went to
		/// Cancel, to a move-type radio, or to a type combo that resets that entry's group.
		/// Destination entries also allow cboFromType, and the constant panel allows cboFromType or
		/// cboFromSubType.
		/// </summary>
		bool IDataItemValidation.IsUnValidatedLeaveOK( Control sender)
		{
			if    (    ActiveControl == btnCancel                    ) return true  ;
			if    ( IsMoveTypeRadioButtonActive( )                   ) return true  ;
			if    ( sender == diEntryFromStart && ActiveControl == cboFromType ) return true  ;
			if    ( sender == diEntryFromEnd   && ActiveControl == cboFromType ) return true  ;
			if ( ( sender == diEntryToStart ) &&
				( ( ActiveControl   == cboToType ) ||
				( ActiveControl   == cboFromType ) ) ) return true  ;
			if ( ( sender == diEntryToEnd   ) &&
				( ( ActiveControl   == cboToType ) ||
				( ActiveControl   == cboFromType ) ) ) return true  ;
			if ( sender == pnlConstantEntry && ( ( ActiveControl == cboFromType ) || ( ActiveControl == cboFromSubType ) ) ) return true  ;
			return false                                                           ;
		}

		/// <summary>
		/// True when any of the five move-type radio buttons is the active control.
		/// </summary>
		private bool IsMoveTypeRadioButtonActive( )
		{
			if ( ( ActiveControl != rbMove    ) &&
				( ActiveControl != rbShiftUp ) &&
				( ActiveControl != rbShiftDown ) &&
				( ActiveControl != rbRotateUp )  && 
				(ActiveControl !=rbRotateDown ) ) return false ;
			return true                                                       ;
		}

		/// <summary>
		/// Lets an entry control trigger the same path as clicking OK.
		/// </summary>
		void IDataItemValidation.OK_Click_Callback            ( object sender, EventArgs e    )
		{
			BtnOKClick(sender, e);
		}

		/// <summary>
		/// Senders other than the five hosted controls are ignored.
		/// </summary>
		void IDataItemValidation.ValidatedLeave_Callback ( object sender                  )
		{
			// Hosted Data Item Entry Panels have finished their validation.
			// Do leave events on related controls.
			if      ( sender == diEntryFromStart ) DIEntryFromStartLeave( ) ;
			else if ( sender == diEntryFromEnd   ) DIEntryFromEndLeave( )   ;
			else if ( sender == diEntryToStart   ) DIEntryToStartLeave( )   ;
			else if ( sender == diEntryToEnd     ) DIEntryToEndLeave( )     ;
			else if ( sender == pnlConstantEntry ) PnlConstantDataEntryLeave( );
		}
		#endregion

		#region Public Properties and Methods

		/// <summary>
		/// Read by the caller after the form closes; Load sets Cancel first, and the OK, Cancel and
		/// closing handlers overwrite it.
		/// </summary>
		public DialogResult Result
		{
			get;
			private set;
		}
		#endregion
		#region Local Methods

		#region Expression Editing

		/// <summary>
		/// Builds a DataTable.Select filter for the type combos. Plain operands match on DiType,
		/// while timer or counter fields map to pseudo types; for example a counter operand with
		/// TCPre selects the CPRE32 row and a timer with TCCurr selects TCCURR32. Any other TCField
		/// raises Debug.Fail and returns the empty string, for which Select returns every row.
		/// </summary>
		private static string GetComboSelectString(ExpressionOperand operand )
		{
			// This method returns a string used to select rows in the type DataTables.
			string selectStr = string.Empty;
			switch ( operand.TCField )
			{
				case TCFields.None:
				{
					selectStr = string.Format ("FormattedValue = {0}", (int) operand.DiType);
					break;
				}
				case TCFields.TCCurr:
				{
					if (operand.DiType == DITypes.Timer) 
						selectStr = string.Format ("FormattedValue = {0}", (int) DITypes.TCCURR32 );
					else 
						selectStr = string.Format ("FormattedValue = {0}", (int) DITypes.CCURR32 );
					break;
				}
				case TCFields.TCPre:
				{
					if (operand.DiType == DITypes.Timer) 
						selectStr = string.Format ("FormattedValue = {0}", (int) DITypes.TCPRE32 );
					else 
						selectStr = string.Format ("FormattedValue = {0}", (int) DITypes.CPRE32 );
					break;
				}
				default:
					Debug.Fail ("Invalid TCField for Move Expression!");
					break;
			}
			return selectStr;
		}

		private bool HasConnectionChanges()
		{
			return userPropertiesUI.HasConnectorChanges;
		}

		private bool HasCommentChanges()
		{
			return userPropertiesUI.HasBlockChanges;
		}

		/// <summary>
		/// ExpressionStr changes only after BtnOKClick or a Yes in EditBlockDialogFormClosing, so
		/// before that this returns false.
		/// </summary>
		private bool HasExpressionChanges() 
		{
			// see if the expression has changed...
			return _Block.ExpressionStr != _StartingExpressionStr;
		}

		/// <summary>
		/// True when the saved expression differs from the Setup snapshot or the properties tab
		/// reports changes.
		/// </summary>
		public bool HasChanges()
		{
			return HasExpressionChanges() ||  userPropertiesUI.HasChanges;
		}

		/// <summary>
		/// True only for a Timer operand whose subtype is INTEGER32 or INTEGER16.
		/// </summary>
		private bool IsIntegerTimerCounter (ExpressionOperand operand )
		{
			bool isIntegerTC;

			isIntegerTC = operand.DiType == DITypes.Timer &&
				(operand.DiSubType == DISubTypes.INTEGER32 || operand.DiSubType == DISubTypes.INTEGER16);
			return isIntegerTC;
		}

		/// <summary>
		/// Clears the source operands and sets the combo's DataSource to null, so the next
		/// CboFromTypeDropDown call rebinds a fresh table.
		/// </summary>
		private void ResetFromGroup()
		{
			_Expression.OperandFromStart.DiType       = DITypes.UNSPECIFIED;
			_Expression.OperandFromStart.LogicalIndex = -1;
			_Expression.OperandFromEnd.LogicalIndex   = -1;
			cboFromType                                .SelectedItem = null;
			cboFromType                                .DataSource   = null;
			diEntryFromStart           .ResetText   ( );
			diEntryFromStart           .Enabled      = false;
			diEntryFromStart           .Visible      = true;
			cboFromSubType             .Visible      = false;
			pnlConstantEntry          .Visible      = false;
			diEntryFromEnd             .ResetText   ( );
			diEntryFromEnd             .Visible      = false;
		}

		/// <summary>
		/// Same reset for the destination; clearing DataSource makes CboToTypeDropDown rebuild the
		/// list on its next call.
		/// </summary>
		private void ResetToGroup()
		{
			_Expression.OperandToStart.DiType = DITypes.UNSPECIFIED;
			_Expression.OperandToStart.LogicalIndex = -1;
			_Expression.OperandToEnd.LogicalIndex = -1;
			cboToType                 .SelectedItem = null ;
			cboToType                 .DataSource   = null ;
			diEntryToStart            .ResetText  ( ) ;
			diEntryToStart            .Enabled      = false ;
			diEntryToStart            .Visible      = true ;
			diEntryToEnd              .ResetText  ( ) ;
			diEntryToEnd              .Visible      = false ;
		}
		#endregion
		#endregion

		#region Event Handlers

		#region Top Box Controls

		/// <summary>
		/// CheckedChanged fires for the radio being unchecked as well as the one being checked, so
		/// unchecked senders return at once. Switching between Move and a shift or rotate resets
		/// both groups, sets the count to 1 and disables the destination until a source is chosen;
		/// for example ShiftUp to RotateDown keeps the operands and only changes MoveType.
		/// </summary>
		private void RadioMoveTypeCheckedChanged(object sender, EventArgs e)
		{
			RadioButton rb = (RadioButton) sender ;
			if ( rb.Checked == false ) return ;
			MoveExpression.MoveTypes thisMoveType = (MoveExpression.MoveTypes) rb.Tag ;
			if ( ( ( thisMoveType != MoveExpression.MoveTypes.Move ) && ( _Expression.IsMove == true ) ) ||
			     ( ( thisMoveType == MoveExpression.MoveTypes.Move ) && ( _Expression.IsShiftOrRotate == true ) ) )
			{
				ResetFromGroup ( ) ;
				_Expression.ShiftRotateCount = 1 ;
				ResetToGroup ( ) ;
				grpOperandTo.Enabled = false ;
			}
			_Expression.MoveType = thisMoveType ;
		}
		#endregion

		#region Operand From Controls
		/// <summary>
		/// Binds only when DataSource is null, so repeated drop-downs reuse the table until
		/// ResetFromGroup clears it. Load and the leave handlers also call this directly with null
		/// arguments.
		/// </summary>
		private void CboFromTypeDropDown(object sender, EventArgs e)
		{
			if ( cboFromType.DataSource != null ) return ;
			_Expression.GetFromTypeDITable () ;					
			cboFromType.ValueMember   = "FormattedValue" ;			
			cboFromType.DisplayMember = "Display"      ;
			cboFromType.DataSource    = _Expression.FromTypeDITable ;
			// Under Mono binding selects the first row without committing it; no row is shown
			// until the user picks one, so the pick is always committed.
			cboFromType.SelectedIndex = -1 ;
		}

		/// <summary>
		/// Handles a user-committed source type. A change in root type clears the chosen data item,
		/// and pseudo types become Timer or Counter with a TCField. Range-capable types switch the
		/// source to many items, Constant shows the subtype combo, and current date and time
		/// sources prepare the destination at once. Unknown types throw.
		/// </summary>
		private void CboFromTypeSelectionChangeCommitted (object sender, EventArgs e)
		{
			// store current values
			DITypes oldDiType = _Expression.OperandFromStart.DiType ;
			// The selected item is the bound DataRowView, and its FormattedValue column holds the
			// DITypes value.
			DITypes newDiType = (DITypes)((DataRowView)cboFromType.SelectedItem)["FormattedValue"] ;
			bool    configureDataItemEntry = false ;
			// test for root type change versus real change
			if ( DataItem.RootType ( oldDiType ) != DataItem.RootType ( newDiType ) )
			{
				_Expression.OperandFromStart.DiType       = newDiType ;
				_Expression.OperandFromStart.LogicalIndex = -1 ;
			}
			diEntryFromStart.ShowSubTypeLabel = true ;

			switch (newDiType)
			{
				case DITypes.TCCURR32:
				{
					// Already on right part of move - no work to do from here
					_Expression.OperandFromStart.DiType  = DITypes.Timer ;
					_Expression.OperandFromStart.TCField = TCFields.TCCurr ;
					configureDataItemEntry = true ;
					break ;
				}

				case DITypes.TCPRE32 :
				{
					// Already on right part of move - no work to do from here
					_Expression.OperandFromStart.DiType  = DITypes.Timer ;
					_Expression.OperandFromStart.TCField = TCFields.TCPre ;
					configureDataItemEntry = true ;
					break ;
				}

				case DITypes.CCURR32:
				{
					// Already on right part of move - no work to do from here
					_Expression.OperandFromStart.DiType  = DITypes.Counter;
					_Expression.OperandFromStart.TCField = TCFields.TCCurr ;
					configureDataItemEntry = true ;
					break ;
				}

				case DITypes.CPRE32 :
				{
					// Already on right part of move - no work to do from here
					_Expression.OperandFromStart.DiType  = DITypes.Counter;
					_Expression.OperandFromStart.TCField = TCFields.TCPre ;
					configureDataItemEntry = true ;
					break ;
				}

				case DITypes.BYTE          :
				case DITypes.WORD          :
				case DITypes.Counter       :
				case DITypes.DoubleINTEGER :
				case DITypes.Timer         :
				case DITypes.Step          :
				{
					configureDataItemEntry = true ;
					break ;
				}

				case DITypes.BOOLEAN   :
				case DITypes.INTEGER32 :
				case DITypes.FLOAT     :
				{
					// Range source: the end entry stays disabled and unspecified until
					// DIEntryFromStartLeave seeds it from the start operand.
					_Expression.ChangeSourceToMany ( ) ;
					if ( _Expression.IsMove )
					{
						diEntryFromStart.LabelText = FlowChart_Resources.BlockText_DataItem_msb ;
						diEntryFromEnd  .LabelText = FlowChart_Resources.BlockText_DataItem_lsb ;
					}
					else // it's a Shift or Rotate, so set text to thru
					{
						diEntryFromStart.LabelText = FlowChart_Resources.BlockText_DataItem       ;
						diEntryFromEnd  .LabelText = FlowChart_Resources.BlockText_DataItem_Thru  ;
					}
					diEntryFromStart.Visible          = true  ;
					diEntryFromStart.ShowSubTypeLabel = false ;
					diEntryFromEnd  .Visible          = true  ;
					pnlFromSubType  .Visible          = false ;
					pnlConstantEntry   .Visible          = false ;

					diEntryFromStart.IncludeSubtypeUnconfigured = true  ;
					diEntryFromStart.IncludeSubtypeNone         = true  ;
					diEntryFromStart.IgnoreSubType              = true  ;
					diEntryFromStart.SubTypeList                = null  ;
					diEntryFromStart.Enabled                    = true  ;
					diEntryFromStart.Focus                      ( )     ;

					// Clearing the end type makes the start entry's leave handler see a mismatch
					// and copy the start operand into the end.
					_Expression.OperandFromEnd.DiType         = DITypes.UNSPECIFIED ;
					_Expression.OperandFromEnd.LogicalIndex   = -1 ;
					diEntryFromEnd  .Enabled                    = false ;
						
					break ;
				}

				case DITypes.Constant :
				{
					_Expression.ChangeSourceToOne ( ) ;
					diEntryFromStart.LabelText       = FlowChart_Resources.BlockText_DataItem ;
					diEntryFromEnd  .LabelText       = FlowChart_Resources.BlockText_DataItem ;
					pnlFromSubType  .Visible         = true  ;
					cboFromSubType  .SelectedItem    = null  ;
					cboFromSubType  .Visible         = true  ;
					pnlConstantEntry   .Visible         = false ;
					diEntryFromStart.Visible         = false ;
					diEntryFromEnd  .Visible         = false ;
					cboFromSubType  .SelectedItem    = null  ;
					cboFromSubType  .Enabled         = true  ;
					_Expression.OperandFromStart.SetIntegerRange ( App.Min_IntValue, App.Max_IntValue ) ;

					break ;
				}

				// These sources need no data item, so the destination combo is bound, set to its
				// first entry and committed right away.
				case DITypes.DICURRENTDATE :
				case DITypes.DICURRENTTIME :
				case DITypes.DICURRENTDOW  :
				case DITypes.DICURRENTDOM  :
				case DITypes.DICURRENTDOY  :
				{
					_Expression.ChangeSourceToOne ( ) ;
					diEntryFromStart.LabelText = FlowChart_Resources.BlockText_DataItem ;
					diEntryFromEnd  .LabelText = FlowChart_Resources.BlockText_DataItem ;
					diEntryFromStart.Visible   = false ;
					diEntryFromEnd  .Visible   = false ;
					pnlFromSubType  .Visible   = false ;
					pnlConstantEntry   .Visible   = false ;
					grpOperandTo     .Enabled   = true  ;
					diEntryToStart  .Enabled   = !App.OnLine;
					
					_Expression.GetToDITypeDataTable ( ) ;
					CboToTypeDropDown ( null, null ) ;
					cboToType.SelectedIndex  = 0 ;
					// Called with a null sender so the handler does not focus diEntryToStart;
					// focus goes to cboToType instead.
					CboToTypeSelectionChangeCommitted ( null, null ) ;
					cboToType.Focus ( ) ;
					break ;
				}

				default :
				{
					throw new Exception ("Internal Error: DlgEditMove.cboFromType_SelectionIndexChanged- Unsupported DiType in cboFromType.");
				}
			}
			//
			// Configure the Data Item entry for a single source operand.
			//
			if ( configureDataItemEntry )
			{
				// Returning here also skips the text reset and the From/To validity check below,
				// so an unchanged root type leaves the entries and the destination as they are.
				if ( DataItem.RootType ( oldDiType ) == DataItem.RootType ( newDiType ) ) return ;
				_Expression.ChangeSourceToOne ( ) ;
				diEntryFromStart .LabelText = FlowChart_Resources.BlockText_DataItem  ;
				diEntryFromEnd   .LabelText = FlowChart_Resources.BlockText_DataItem  ;
				diEntryFromStart .Visible   = true  ;
				pnlFromSubType   .Visible   = false ;
				pnlConstantEntry    .Visible   = false ;
				diEntryFromEnd   .Visible   = false ;
				diEntryFromStart .IncludeSubtypeUnconfigured = true  ;
				diEntryFromStart .IncludeSubtypeNone         = true  ;
				diEntryFromStart .IgnoreSubType              = true  ;
				diEntryFromStart .SubTypeList                = null  ;
				// Step sources must have a configured subtype, so unconfigured items and items
				// with no subtype are excluded.
				switch ( newDiType )
				{
					case DITypes.Step    :
						{
							diEntryFromStart .IncludeSubtypeUnconfigured = false ;
							diEntryFromStart .IncludeSubtypeNone         = false ;
							break                  ;
						}
					case DITypes.DoubleINTEGER :
						{
							if ( _Expression.IsMove )
							{
								diEntryFromStart.IgnoreSubType = true  ;
								diEntryFromStart.SubTypeList   = null  ;
							}
							else // it's a Shift or Rotate, so pretend to be INTEGER32
							{
								diEntryFromStart.IgnoreSubType = false ;
								diEntryFromStart.ShowReadOnly  = false ;
								diEntryFromStart.SubTypeList   = null  ;
								_Expression.OperandFromStart.DiSubType = DISubTypes.INTEGER32 ;
							}
							break ;
						}
						
				}
				diEntryFromStart.Enabled = true  ;
				diEntryFromStart.Focus   ( )     ;
			}
			diEntryFromStart.ResetText ( )   ;
			diEntryFromEnd  .ResetText ( )   ;
			// If the new source no longer fits the current destination, the destination is cleared
			// and locked until the source is complete.
			if ( _Expression.IsFromToValid ( ) == false )
			{
				ResetToGroup ( ) ;
				grpOperandTo.Enabled = false ;
			}
		}
		/// <summary>
		/// Runs after the source start entry has validated. Range types seed the end operand from
		/// the start, DoubleINTEGER and Timer items without a subtype ask the user for one, and
		/// Step items without a subtype are rejected. The destination or the shift range end is
		/// then prepared.
		/// </summary>
		private void DIEntryFromStartLeave()
		{
			switch ( _Expression.OperandFromStart.DiType )
			{
				case DITypes.BOOLEAN    :
				case DITypes.INTEGER32  :
				case DITypes.FLOAT      :
				{
					diEntryFromEnd.Enabled = true ;
					if ( _Expression.OperandFromEnd.DiType != _Expression.OperandFromStart.DiType )
					{
						_Expression.OperandFromEnd.DiType       = _Expression.OperandFromStart.DiType ;
						_Expression.OperandFromEnd.DiSubType    = _Expression.OperandFromStart.DiSubType ;
						_Expression.OperandFromEnd.LogicalIndex = _Expression.OperandFromStart.LogicalIndex ;
						diEntryFromEnd.ResetText ( )    ;
						diEntryFromEnd.Focus ( )        ;
					}
					break ;
				}
				case DITypes.DoubleINTEGER :
				case DITypes.Timer         :
				{
					// Selection of SubType will determine if we edit operand.

					if ( _Expression.OperandFromStart.DiSubType == DISubTypes.UNSPECIFIED )
					{
						// Shift and rotate of a DoubleINTEGER offer only integer subtypes,
						// matching the INTEGER32 treatment used elsewhere for that case.
						DlgSelectSubType.SubTypeOptions options = DlgSelectSubType.SubTypeOptions.All ;
						if ( ( _Expression.IsShiftOrRotate ) &&
							( _Expression.OperandFromStart.DiType == DITypes.DoubleINTEGER ) ) options = DlgSelectSubType.SubTypeOptions.IntegerOnly ;
						using ( DlgSelectSubType dlgSubType = new DlgSelectSubType ( _Host, _Block.FlowChart.Project , _Expression.OperandFromStart, options ) )
						{
							dlgSubType.ShowDialog ( ) ;
							// A NONE result means no subtype was chosen, so the source item and
							// the destination operand are cleared.
							if ( dlgSubType.SelectedSubType == DISubTypes.NONE )
							{
								_Expression.OperandFromStart.LogicalIndex = -1 ;
								diEntryFromStart.ResetText ( ) ;
								diEntryFromStart.Focus ( ) ;
								_Expression.OperandToStart.Clear ( ) ;
								diEntryToStart.ResetText ( )              ;
								dlgSubType.Dispose ( ) ;
								return ;
							}
							diEntryFromStart.ResetText ( ) ;
						}
					}
					break ;
				}
				case DITypes.DICURRENTDATE :
				case DITypes.DICURRENTTIME :
				case DITypes.DICURRENTDOW  :
				case DITypes.DICURRENTDOM  :
				case DITypes.DICURRENTDOY  :
				case DITypes.Step  :
				{
					// A Step with no subtype cannot supply a value, so the entry is emptied and
					// keeps focus.
					if ( _Expression.OperandFromStart.DiType == DITypes.Step &&
						( _Expression.OperandFromStart.DiSubType == DISubTypes.UNSPECIFIED ||
						_Expression.OperandFromStart.DiSubType == DISubTypes.NONE )
						)
					{
						MessageBox.Show (
							FlowChart_Resources.BlockEdit_NoReturnTypeMessage,
							FlowChart_Resources.MsgBox_EditMove,
							MessageBoxButtons.OK,
							MessageBoxIcon.Information 
							) ;
						diEntryFromStart.Text = string.Empty ;
						diEntryFromStart.Focus ( ) ;
						return ;
					}

					break;
				}
			}

			// special handling for shift/rotate - at this point, From End is equal From Start, and
			// the user has specified a count, it's ready to move
			if ( ( _Expression.IsShiftOrRotate ) && ( _Expression.OperandFromEnd.DiType == DITypes.UNSPECIFIED ) )
			{
				_Expression.OperandFromEnd.Copy (_Expression.OperandFromStart ) ;
				diEntryFromEnd.ResetText ( )     ;
				diEntryFromEnd.Focus ( )         ;
			}

				// otherwise, it's a move, or a valid shift/rotate
			else if ( _Expression.IsFromToValid ( ) == false )
			{
				grpOperandTo.Enabled = true ;
				ResetToGroup ( )          ;
				_Expression.GetToDITypeDataTable ( )  ;
				cboToType.DataSource = null ;
				CboToTypeDropDown ( null, null ) ;
				cboToType.SelectedItem = null  ;
				diEntryToStart.Focus ( )       ;
			}
		}

		/// <summary>
		/// The range end needs no follow-up, so focus moves to the destination type.
		/// </summary>
		private void DIEntryFromEndLeave()
		{
			// this is a need to disregard the entry here
			cboToType.Focus ( ) ;
		}

		/// <summary>
		/// Stores the constant's subtype, resets its value to that subtype's default and shows the
		/// panel; a null sender skips focusing it. The destination list is then reloaded for the
		/// new constant and enabled.
		/// </summary>
		private void CboFromSubTypeSelectionChangeCommitted (object sender, EventArgs e)
		{
			DISubTypes newValue = (DISubTypes ) ((DataRowView)cboFromSubType.SelectedItem) [ "FormattedValue" ] ;
			_Expression.OperandFromStart.DiSubType = newValue ;
			_Expression.OperandFromStart.SetDefaultValue ( ) ;
			pnlConstantEntry.ResetValue ( ) ;
			pnlConstantEntry.Visible = true ;
			if ( sender != null ) pnlConstantEntry.SetFocus ( ) ;
			// configure the To Group
			if  (_Expression.IsFromToValid ( ) == false ) ResetToGroup ( ) ;
			_Expression.GetToDITypeDataTable ( ) ;
			grpOperandTo.Enabled = true ;
		}

		/// <summary>
		/// A bound destination that still fits the constant is kept; otherwise the list is rebuilt
		/// for the constant and its first entry selected and taken.
		/// </summary>
		private void PnlConstantDataEntryLeave()
		{
			// The return is nested, so it happens only when the combo is already bound and the
			// destination still fits; otherwise the list is rebuilt.
			if ( cboToType.DataSource != null )
				// already have configured data
				if ( _Expression.IsFromToValid ( ) ) 
					return ;
			_Expression.GetToDITypeDataTable () ;
			cboToType.DataSource   = null;
			CboToTypeDropDown ( null, null ) ;
			cboToType.Enabled      = !App.OnLine;
			// Index 0 needs a non-empty destination table.
			cboToType.SelectedIndex = 0 ;
			// The destination takes the entry it shows (Mono commits no pick of the shown entry).
			CboToTypeSelectionChangeCommitted ( null, null ) ;
			grpOperandTo.Enabled   = !App.OnLine;
		}
		#endregion
		#region Operand To Controls

		/// <summary>
		/// Lazy binding as for the source combo; DataSource is set before the members here, and
		/// SelectedIndex -1 clears the row that binding selects.
		/// </summary>
		private void CboToTypeDropDown (object sender, EventArgs e) 
		{
			if ( cboToType.DataSource == null )
			{
				_Expression.GetToDITypeDataTable () ;
				cboToType.DataSource    = _Expression.ToDITypeDataTable ;
				cboToType.ValueMember   = "FormattedValue" ;			
				cboToType.DisplayMember = "Display"      ;
				cboToType.SelectedIndex = -1 ;
			}
		}

		/// <summary>
		/// Applies a destination type, either committed by the user or called directly with a null
		/// sender. Pseudo types become Timer or Counter with a TCField. Range types switch the
		/// destination to many items, DoubleINTEGER and Timer take a subtype derived from the
		/// source, and others get NONE. The data item is cleared only when the root type changes.
		/// </summary>
		private void CboToTypeSelectionChangeCommitted (
			object         sender ,
			EventArgs e    )
		{
			// store the current values
			DITypes oldDiType  = _Expression.OperandToStart.DiType ;
			DITypes newDiType  = (DITypes)((DataRowView)cboToType.SelectedItem)["FormattedValue"] ;

			diEntryFromStart.ShowSubTypeLabel = true ;

			switch ( newDiType )
			{
				case DITypes.TCCURR32 :
					{
						// Already on right part of move - no CB to configuration from here
						_Expression.OperandToStart.DiType  = DITypes.Timer ;
						_Expression.OperandToStart.TCField = TCFields.TCCurr ;
						break ;
					}
					
				case DITypes.TCPRE32 :
					{
						// Already on right part of move - no CB to configuration from here
						_Expression.OperandToStart.DiType  = DITypes.Timer ;
						_Expression.OperandToStart.TCField = TCFields.TCPre ;
						break ;
					}

				case DITypes.CCURR32 :
					{
						// Already on right part of move - no CB to configuration from here
						_Expression.OperandToStart.DiType  = DITypes.Counter;
						_Expression.OperandToStart.TCField = TCFields.TCCurr ;
						break ;
					}

				case DITypes.CPRE32 :
					{
						// Already on right part of move - no work to do from here
						_Expression.OperandToStart.DiType  = DITypes.Counter ;
						_Expression.OperandToStart.TCField = TCFields.TCPre ;
						break ;
					}
					
				default :
					{
						_Expression.OperandToStart.DiType = newDiType ;
						_Expression.OperandToEnd  .DiType = DITypes.UNSPECIFIED ;
						_Expression.OperandToEnd  .LogicalIndex = -1 ;
						break ;
					}
			}
			_Expression.GetToDISubTypeList ( ) ;
			diEntryToStart.SubTypeList = _Expression.ToDISubTypeList ;
			diEntryToStart.IgnoreSubType              = false ;
			diEntryToStart.ShowReadOnly               = false ;
			diEntryToStart.IncludeSubtypeNone         = false ;
			diEntryToStart.IncludeSubtypeUnconfigured = true  ;

			diEntryToEnd.SubTypeList = null  ;
			diEntryToEnd.Visible    = false ;
			// Switches on the mapped type, so TCCURR32 and TCPRE32 land in the Timer case and the
			// counter pseudo types in the default case.
			switch ( _Expression.OperandToStart.DiType )
			{
				case DITypes.BOOLEAN    :
				case DITypes.INTEGER32  :
				case DITypes.FLOAT      :
					{
						_Expression.ChangeDestToMany ( ) ;
						diEntryToStart.LabelText        = FlowChart_Resources.BlockText_DataItem_msb ;
						diEntryToEnd  .LabelText        = FlowChart_Resources.BlockText_DataItem_lsb ;
						diEntryToEnd  .Visible          = true  ;
						diEntryToEnd  .Enabled          = false ;
						_Expression.OperandToEnd.DiType       = DITypes.UNSPECIFIED ;
						diEntryToEnd.ResetText          ( )     ;
						diEntryToStart.ShowSubTypeLabel = false ;
						diEntryToStart.IgnoreSubType    = true  ;
						diEntryToStart.IncludeSubtypeNone      = true  ;
						diEntryToStart.ResetText        ( )     ;
						diEntryToStart.Focus            ( )     ;
						break ;
					}

				// For example a Counter source gives INTEGER32, while a Timer source passes its
				// own subtype through.
				case DITypes.DoubleINTEGER:
				{
					_Expression.ChangeDestToOne ( ) ;
					diEntryToStart.LabelText = FlowChart_Resources.BlockText_DataItem ;
					diEntryToEnd  .LabelText = FlowChart_Resources.BlockText_DataItem ;

					switch ( _Expression.OperandFromStart.DiType )
					{
						case DITypes.Timer        : 
						{
							_Expression.OperandToStart.DiSubType  = _Expression.OperandFromStart.DiSubType ;
							break ;
						}
						case DITypes.BOOLEAN      :
						case DITypes.INTEGER32    :
						case DITypes.FLOAT        :
						case DITypes.BYTE         :
						case DITypes.WORD         :
						case DITypes.Counter      :
						{
							_Expression.OperandToStart.DiSubType  = DISubTypes.INTEGER32 ;
							break ;
						}
						default                   :
						{
							_Expression.OperandToStart.DiSubType  = _Expression.OperandFromStart.DiSubType ;
							break ;
						}
					}
					break ;
				}
				
				case DITypes.Timer :
				{
					_Expression.ChangeDestToOne ( ) ;
					diEntryToStart.LabelText = FlowChart_Resources.BlockText_DataItem ;
					diEntryToEnd  .LabelText = FlowChart_Resources.BlockText_DataItem ;

					// For example a WORD source gives the timer INTEGER32, while a DoubleINTEGER
					// or Constant source passes its subtype through.
					switch ( _Expression.OperandFromStart.DiType )
					{
						case DITypes.DoubleINTEGER:
						case DITypes.Constant     :
						case DITypes.Step         :
						case DITypes.Timer        :
						{
							_Expression.OperandToStart.DiSubType  = _Expression.OperandFromStart.DiSubType ;
							break ;
						}
						case DITypes.BYTE         :
						case DITypes.WORD         :
						case DITypes.Counter      :
						{
							_Expression.OperandToStart.DiSubType  = DISubTypes.INTEGER32 ;
							break ;
						}
						default                   :
						{
							_Expression.OperandToStart.DiSubType  = _Expression.OperandFromStart.DiSubType ;
							break ;
						}
					}
					break ;
				}

				default :
				{
					_Expression.ChangeDestToOne ( ) ;
					diEntryToStart.LabelText = FlowChart_Resources.BlockText_DataItem ;
					diEntryToEnd.LabelText = FlowChart_Resources.BlockText_DataItem ;
					_Expression.OperandToStart.DiSubType  = DISubTypes.NONE ;
					break ;
				}
			}
			//
			// Reset Logical if necessary
			//
			if ( DataItem.RootType ( newDiType ) != DataItem.RootType ( oldDiType ) )
			{
				_Expression.OperandToStart.LogicalIndex = -1 ;
				diEntryToStart.Visible    = true ;
				diEntryToStart.Enabled    = true ;
				diEntryToStart.ResetText() ;
			}
			// Only user commits move focus into the destination entry.
			if ( sender != null ) diEntryToStart.Focus ( ) ;
		}
		/// <summary>
		/// Runs after the destination start entry has validated. A range destination seeds its end
		/// once and returns. Otherwise it works out the subtype the source implies, offers to
		/// assign it when the destination item has none, and rejects an item whose subtype does not
		/// fit.
		/// </summary>
		private void DIEntryToStartLeave()
		{
			// Fetched before the checks because the OK branch below writes the subtype onto this
			// data item itself, not only onto the operand.
			DataItem dataItemToStart = _Block.GetDataItem (_Expression.OperandToStart) ;
			DISubTypes applicableSubType ;
			bool isSameSubType ;

			switch ( _Expression.OperandToStart.DiType )
			{
				case DITypes.BOOLEAN   :
				case DITypes.INTEGER32 :
				case DITypes.FLOAT     :
				{
					if ( _Expression.OperandToEnd.DiType == DITypes.UNSPECIFIED )
					{
						_Expression.OperandToEnd.Copy ( _Expression.OperandToStart ) ;
						diEntryToEnd.IgnoreSubType              = true  ;
						diEntryToEnd.IncludeSubtypeNone         = true  ;
						diEntryToEnd.Enabled                    = true  ;
						diEntryToEnd.ResetText ( ) ;
						diEntryToEnd.Focus     ( ) ;
					}

					return ;
				}
				default               :
				{
					break ;
				}
			}

			// see if the SubType is changing...
			applicableSubType = _Expression.OperandFromStart.DiSubType ;
			// For example a Counter source falls to the default branch, which gives INTEGER32 for
			// a DoubleINTEGER destination; a Constant source with a BYTE destination gives NONE,
			// and a Timer source keeps its own subtype.
			switch ( DataItem.RootType ( _Expression.OperandFromStart.DiType ) )
			{
				case DITypes.DICURRENTDATE :
				case DITypes.DICURRENTTIME :
				case DITypes.DICURRENTDOW  :
				case DITypes.DICURRENTDOM  :
				case DITypes.DICURRENTDOY  :
				case DITypes.Timer  :
				{
					applicableSubType = _Expression.OperandFromStart.DiSubType ;
					break;
				}
					
				case DITypes.DoubleINTEGER :
				case DITypes.Constant      :
				case DITypes.Step          :
				{
					switch ( DataItem.RootType ( _Expression.OperandToStart.DiType ) )
					{
						case DITypes.DoubleINTEGER :
						{
							applicableSubType       = _Expression.OperandFromStart.DiSubType ;
							break                   ;
						}
						case DITypes.Timer         :
						{
							applicableSubType       = _Expression.OperandFromStart.DiSubType ;
							break                   ;
						}
						default                   :
						{
							applicableSubType       = DISubTypes.NONE               ;
							break                   ;
						}
					}
					break ;
				}
				default:
				{
					if ( _Expression.OperandToStart.DiType == DITypes.DoubleINTEGER ) applicableSubType  = DISubTypes.INTEGER32                                    ;
					else                                          applicableSubType  = _Expression.OperandFromStart.DiSubType ;
					break ;
				}
			}

			// validate the type and subtype that have been entered

			if ( _Expression.OperandToStart.DiSubType == DISubTypes.UNSPECIFIED )
			{
				DialogResult result = MessageBox.Show (
					string.Format ( FlowChart_Resources.BlockEdit_ChangeSubType, 
						App.DINameLocalized [ DataItem.RootType ( _Expression.OperandToStart.DiType ) ] ,
						_Expression.OperandToStart.LogicalID                                                      ,
						App.SubTypeNameLocalized [ applicableSubType ]                                            ),
					FlowChart_Resources.MsgBox_EditMove                                                               ,
					MessageBoxButtons.OKCancel                                                                    ,
					MessageBoxIcon.Question                                                                       ) ;
				// OK assigns the subtype to both the operand and the data item; Cancel clears the
				// chosen item and leaves the handler.
				if (result == DialogResult.OK)
				{
					_Expression.OperandToStart.DiSubType = applicableSubType ;
					dataItemToStart.SubType                     = applicableSubType ;
					diEntryToStart.ResetText ( )                      ;
					diEntryToStart.Focus     ( )                      ;
				}
				else
				{
					_Expression.OperandToStart.DiSubType       = applicableSubType ;
					_Expression.OperandToStart.LogicalIndex = -1  ;
					diEntryToStart.ResetText ( ) ;
					diEntryToStart.Focus     ( ) ;
					return ;
				}
			}
			// Without a subtype list the subtypes must be equal; with one, membership in the list
			// is enough.
			if ( _Expression.ToDISubTypeList == null ) isSameSubType = _Expression.OperandToStart.DiSubType == applicableSubType ;
			else isSameSubType = _Expression.ToDISubTypeList.Contains ( _Expression.OperandToStart.DiSubType ) ;

			// A Timer destination also accepts INTEGER32 and INTEGER16, so a timer with INTEGER16
			// passes even when the list lacks it.
			if ( _Expression.OperandToStart.DiType == DITypes.Timer ) isSameSubType |= _IntegerSubTypes.Contains (_Expression.OperandToStart.DiSubType)  ;

			// Entries set to ignore subtype skip this check, for example the range destinations
			// configured in CboToTypeSelectionChangeCommitted.
			if  ( ( diEntryToStart.IgnoreSubType == false ) && ( isSameSubType == false) )
			{
				MessageBox.Show (
					string.Format ( FlowChart_Resources.Error_BlockEdit_ImproperType                          ,
					AppUtilities.App.DINameLocalized [ _Expression.OperandToStart.DiType ]                    ,
					App.SubTypeNameLocalized [ applicableSubType ]                                            , 
					dataItemToStart.Logical_ID                                                                ,
					App.SubTypeNameLocalized [ dataItemToStart.SubType ]                                      ),
					FlowChart_Resources.MsgBox_EditMove                                                       ,
					MessageBoxButtons.OK                                                                      ,
					MessageBoxIcon.Warning                                                                    ) ;
				_Expression.OperandToStart.DiSubType       = applicableSubType ;
				_Expression.OperandToStart.LogicalIndex = -1  ;
				diEntryToStart.ResetText ( ) ;
				diEntryToStart.Focus     ( ) ;
			}
		}

		private void DIEntryToEndLeave()
		{
			// send focus to btnOK
			btnOK.Focus() ;
		}
		/// <summary>
		/// Clearing the flag makes EditBlockDialogFormClosing return at once, so edits are
		/// discarded without a prompt.
		/// </summary>
		private void BtnCancelClick(object sender, EventArgs e)
		{
			_CheckSaveOnCancel = false ;
			Result             = DialogResult.Cancel ;
			Close();
		}
		/// <summary>
		/// Validation runs unless the expression both started and stayed empty; for example a new
		/// block left empty closes with OK, leaves ExpressionStr untouched and still saves the
		/// properties tab. An invalid expression shows its errors and keeps the dialog open.
		/// </summary>
		private void BtnOKClick(object sender, EventArgs e)
		{
			if ( ( _ExpressionStartedEmpty == false ) || ( _Expression.IsEmpty() == false ) )
			{
				_Expression.Errors.ResetErrors ( ) ;
				if ( _Expression.IsValid() == false )
				{
					MessageBox.Show (
						AppUtilities.App.ErrorListToMsgBox (_Expression.Errors ), 
						FlowChart_Resources.MsgBox_EditMove                                   , 
						MessageBoxButtons.OK                                   , 
						MessageBoxIcon.Warning                                 ) ;
					return ;
				}
				_Block.ExpressionStr = _Expression.ExpressionToString ( ) ;
			}
			userPropertiesUI.SaveChanges ( ) ;
			_CheckSaveOnCancel = false ;
			Result             = DialogResult.OK ;
			Close();
		}

		/// <summary>
		/// Acts only when OK or Cancel did not clear the flag, such as when the window is closed
		/// directly. An invalid expression closes as Cancel with no prompt; pending changes prompt,
		/// where Yes saves and returns OK and No falls through to Cancel. The close itself is not
		/// cancelled.
		/// </summary>
		private void EditBlockDialogFormClosing(object sender, FormClosingEventArgs e)
		{
			if ( ! _CheckSaveOnCancel ) return  ;
			if ( _Expression.IsValid () == false )
			{
				Result = DialogResult.Cancel ;
				return ;
			}
			if ( ( _Block.ExpressionStr != _Expression.ExpressionToString () ) ||
				userPropertiesUI.HasChanges )
			{
				DialogResult dr = MessageBox.Show (
					FlowChart_Resources.DialogClose_OKToClose                                           ,
					FlowChart_Resources.MsgBox_EditMove                                                 ,
					MessageBoxButtons.YesNo                                                             ,
					MessageBoxIcon.Warning                                                              ) ;
				if ( dr == DialogResult.Yes )
				{
					_Block.ExpressionStr = _Expression.ExpressionToString () ;
					userPropertiesUI.SaveChanges () ;
					Result = DialogResult.OK ;
					return ;
				}
			}
			Result = DialogResult.Cancel ;
		}
		/// <summary>
		/// The title-bar help button and a help request (HelpRequested) open the same topic.
		/// </summary>
		private void DlgEditMoveHelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Help.ShowHelp( _Host , App.HelpFile , HelpNavigator.TopicId, App.HelpKeywords [HelpID.Dialog_MoveBlock] ) ;
		}

		private void DlgEditMoveHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			Help.ShowHelp( _Host , App.HelpFile , HelpNavigator.TopicId, App.HelpKeywords [HelpID.Dialog_MoveBlock] ) ;
		}
		#endregion

		#endregion
		#region Private Fields and Properties

		/// <summary>
		/// Subtypes that a Timer destination accepts regardless of its subtype list.
		/// </summary>
		private readonly List<DISubTypes> _IntegerSubTypes ;

		FrmMain _Host;
		FrmFlowChartEditor _FlowChartEditor;
		BlockBase  _Block                     ;
		MoveExpression _Expression            ;
		string     _StartingExpressionStr     ;
		/// <summary>
		/// Starts true so that closing the window prompts about unsaved changes; the OK and Cancel
		/// handlers clear it before calling Close.
		/// </summary>
		bool _CheckSaveOnCancel = true        ;
		/// <summary>
		/// Set in Load from the parsed expression and read only by BtnOKClick.
		/// </summary>
		bool       _ExpressionStartedEmpty    ;

		#endregion
		#region Implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// _Expression is assigned only in Setup, so Setup must have run before the form is
			// disposed.
			_Expression.Dispose ( ) ;
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Forms Designer generated code

		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabExpression;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox grpOperandFrom;
		private System.Windows.Forms.ComboBox cboFromType;
		private System.Windows.Forms.Label lbFromType;
		private System.Windows.Forms.GroupBox grpOperandTo;
		private System.Windows.Forms.ComboBox cboToType;
		private System.Windows.Forms.Label lblToType;
		/// <summary>
		/// Placed at runtime over diEntryFromStart in Setup, which also makes its background
		/// transparent.
		/// </summary>
		private ConstantEntryPanel pnlConstantEntry;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabPage tabProperties;
		private PropertiesUI userPropertiesUI;
		private DIEntryControl diEntryFromStart;
		private DIEntryControl diEntryFromEnd;
		private DIEntryControl diEntryToEnd;
		private DIEntryControl diEntryToStart;

		private System.Windows.Forms.Panel pnlFromSubType;
		private System.Windows.Forms.Label lblFromSubTypeCombo;
		private System.Windows.Forms.ComboBox cboFromSubType;
		private System.Windows.Forms.GroupBox grpMoveTypeRB;
		private System.Windows.Forms.RadioButton rbMove;
		private System.Windows.Forms.RadioButton rbShiftUp;
		private System.Windows.Forms.RadioButton rbRotateDown;
		private System.Windows.Forms.RadioButton rbRotateUp;
		private System.Windows.Forms.RadioButton rbShiftDown;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TELRITRO.Brarara.DlgEditMove));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabExpression = new System.Windows.Forms.TabPage();
            this.grpMoveTypeRB = new System.Windows.Forms.GroupBox();
            this.rbRotateDown = new System.Windows.Forms.RadioButton();
            this.rbRotateUp = new System.Windows.Forms.RadioButton();
            this.rbShiftDown = new System.Windows.Forms.RadioButton();
            this.rbShiftUp = new System.Windows.Forms.RadioButton();
            this.rbMove = new System.Windows.Forms.RadioButton();
            this.grpOperandFrom = new System.Windows.Forms.GroupBox();
            this.pnlConstantEntry = new TELRITRO.Brarara.ConstantEntryPanel();
            this.pnlFromSubType = new System.Windows.Forms.Panel();
            this.cboFromSubType = new System.Windows.Forms.ComboBox();
            this.lblFromSubTypeCombo = new System.Windows.Forms.Label();
            this.diEntryFromEnd = new TELRITRO.Brarara.DIEntryControl();
            this.diEntryFromStart = new TELRITRO.Brarara.DIEntryControl();
            this.cboFromType = new System.Windows.Forms.ComboBox();
            this.lbFromType = new System.Windows.Forms.Label();
            this.grpOperandTo = new System.Windows.Forms.GroupBox();
            this.diEntryToEnd = new TELRITRO.Brarara.DIEntryControl();
            this.diEntryToStart = new TELRITRO.Brarara.DIEntryControl();
            this.cboToType = new System.Windows.Forms.ComboBox();
            this.lblToType = new System.Windows.Forms.Label();
            this.tabProperties = new System.Windows.Forms.TabPage();
            this.userPropertiesUI = new Brarara.PropertiesUI();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tabExpression.SuspendLayout();
            this.grpMoveTypeRB.SuspendLayout();
            this.grpOperandFrom.SuspendLayout();
            this.pnlFromSubType.SuspendLayout();
            this.grpOperandTo.SuspendLayout();
            this.tabProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabExpression);
            this.tabControl.Controls.Add(this.tabProperties);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabExpression
            // 
            this.tabExpression.BackColor = System.Drawing.Color.Transparent;
            this.tabExpression.Controls.Add(this.grpMoveTypeRB);
            this.tabExpression.Controls.Add(this.grpOperandFrom);
            this.tabExpression.Controls.Add(this.grpOperandTo);
            resources.ApplyResources(this.tabExpression, "tabExpression");
            this.tabExpression.Name = "tabExpression";
            this.tabExpression.UseVisualStyleBackColor = true;
            // 
            // grpMoveTypeRB
            // 
            this.grpMoveTypeRB.Controls.Add(this.rbRotateDown);
            this.grpMoveTypeRB.Controls.Add(this.rbRotateUp);
            this.grpMoveTypeRB.Controls.Add(this.rbShiftDown);
            this.grpMoveTypeRB.Controls.Add(this.rbShiftUp);
            this.grpMoveTypeRB.Controls.Add(this.rbMove);
            resources.ApplyResources(this.grpMoveTypeRB, "grpMoveTypeRB");
            this.grpMoveTypeRB.Name = "grpMoveTypeRB";
            this.grpMoveTypeRB.TabStop = false;
            // 
            // rbRotateDown
            // 
            resources.ApplyResources(this.rbRotateDown, "rbRotateDown");
            this.rbRotateDown.Name = "rbRotateDown";
            this.rbRotateDown.UseVisualStyleBackColor = true;
            this.rbRotateDown.CheckedChanged += new System.EventHandler(this.RadioMoveTypeCheckedChanged);
            // 
            // rbRotateUp
            // 
            resources.ApplyResources(this.rbRotateUp, "rbRotateUp");
            this.rbRotateUp.Name = "rbRotateUp";
            this.rbRotateUp.UseVisualStyleBackColor = true;
            this.rbRotateUp.CheckedChanged += new System.EventHandler(this.RadioMoveTypeCheckedChanged);
            // 
            // rbShiftDown
            // 
            resources.ApplyResources(this.rbShiftDown, "rbShiftDown");
            this.rbShiftDown.Name = "rbShiftDown";
            this.rbShiftDown.UseVisualStyleBackColor = true;
            this.rbShiftDown.CheckedChanged += new System.EventHandler(this.RadioMoveTypeCheckedChanged);
            // 
            // rbShiftUp
            // 
            resources.ApplyResources(this.rbShiftUp, "rbShiftUp");
            this.rbShiftUp.Name = "rbShiftUp";
            this.rbShiftUp.UseVisualStyleBackColor = true;
            this.rbShiftUp.CheckedChanged += new System.EventHandler(this.RadioMoveTypeCheckedChanged);
            // 
            // rbMove
            // 
            resources.ApplyResources(this.rbMove, "rbMove");
            this.rbMove.Checked = true;
            this.rbMove.Name = "rbMove";
            this.rbMove.TabStop = true;
            this.rbMove.UseVisualStyleBackColor = true;
            this.rbMove.CheckedChanged += new System.EventHandler(this.RadioMoveTypeCheckedChanged);
            // 
            // grpOperandFrom
            // 
            this.grpOperandFrom.Controls.Add(this.pnlConstantEntry);
            this.grpOperandFrom.Controls.Add(this.pnlFromSubType);
            this.grpOperandFrom.Controls.Add(this.diEntryFromEnd);
            this.grpOperandFrom.Controls.Add(this.diEntryFromStart);
            this.grpOperandFrom.Controls.Add(this.cboFromType);
            this.grpOperandFrom.Controls.Add(this.lbFromType);
            resources.ApplyResources(this.grpOperandFrom, "grpOperandFrom");
            this.grpOperandFrom.Name = "grpOperandFrom";
            this.grpOperandFrom.TabStop = false;
            // 
            // pnlConstantEntry
            // 
            this.pnlConstantEntry.BackColor = System.Drawing.Color.DarkSeaGreen;
            resources.ApplyResources(this.pnlConstantEntry, "pnlConstantEntry");
            this.pnlConstantEntry.Name = "pnlConstantEntry";
            // 
            // pnlFromSubType
            // 
            this.pnlFromSubType.Controls.Add(this.cboFromSubType);
            this.pnlFromSubType.Controls.Add(this.lblFromSubTypeCombo);
            resources.ApplyResources(this.pnlFromSubType, "pnlFromSubType");
            this.pnlFromSubType.Name = "pnlFromSubType";
            // 
            // cboFromSubType
            // 
            this.cboFromSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFromSubType.FormattingEnabled = true;
            resources.ApplyResources(this.cboFromSubType, "cboFromSubType");
            this.cboFromSubType.Name = "cboFromSubType";
            this.cboFromSubType.SelectionChangeCommitted += new System.EventHandler(this.CboFromSubTypeSelectionChangeCommitted);
            // 
            // lblFromSubTypeCombo
            // 
            resources.ApplyResources(this.lblFromSubTypeCombo, "lblFromSubTypeCombo");
            this.lblFromSubTypeCombo.Name = "lblFromSubTypeCombo";
            // 
            // diEntryFromEnd
            // 
            this.diEntryFromEnd.DIEOperand = null;
            this.diEntryFromEnd.IgnoreSubType = false;
            this.diEntryFromEnd.IncludeSubtypeNone = true;
            this.diEntryFromEnd.IncludeSubtypeUnconfigured = true;
            this.diEntryFromEnd.LabelText = "Thru";
            resources.ApplyResources(this.diEntryFromEnd, "diEntryFromEnd");
            this.diEntryFromEnd.Name = "diEntryFromEnd";
            this.diEntryFromEnd.ShowReadOnly = true;
            this.diEntryFromEnd.ShowSubTypeInFind = false;
            this.diEntryFromEnd.ShowSubTypeLabel = false;
            this.diEntryFromEnd.SubTypeList = null;
            // 
            // diEntryFromStart
            // 
            this.diEntryFromStart.DIEOperand = null;
            resources.ApplyResources(this.diEntryFromStart, "diEntryFromStart");
            this.diEntryFromStart.IgnoreSubType = false;
            this.diEntryFromStart.IncludeSubtypeNone = true;
            this.diEntryFromStart.IncludeSubtypeUnconfigured = true;
            this.diEntryFromStart.LabelText = "Data Item";
            this.diEntryFromStart.Name = "diEntryFromStart";
            this.diEntryFromStart.ShowReadOnly = true;
            this.diEntryFromStart.ShowSubTypeInFind = true;
            this.diEntryFromStart.ShowSubTypeLabel = false;
            this.diEntryFromStart.SubTypeList = null;
            // 
            // cboFromType
            // 
            this.cboFromType.DropDownHeight = 190;
            this.cboFromType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFromType.FormattingEnabled = true;
            resources.ApplyResources(this.cboFromType, "cboFromType");
            this.cboFromType.Name = "cboFromType";
            this.cboFromType.SelectionChangeCommitted += new System.EventHandler(this.CboFromTypeSelectionChangeCommitted);
            this.cboFromType.DropDown += new System.EventHandler(this.CboFromTypeDropDown);
            // 
            // lbFromType
            // 
            resources.ApplyResources(this.lbFromType, "lbFromType");
            this.lbFromType.Name = "lbFromType";
            // 
            // grpOperandTo
            // 
            this.grpOperandTo.Controls.Add(this.diEntryToEnd);
            this.grpOperandTo.Controls.Add(this.diEntryToStart);
            this.grpOperandTo.Controls.Add(this.cboToType);
            this.grpOperandTo.Controls.Add(this.lblToType);
            resources.ApplyResources(this.grpOperandTo, "grpOperandTo");
            this.grpOperandTo.Name = "grpOperandTo";
            this.grpOperandTo.TabStop = false;
            // 
            // diEntryToEnd
            // 
            this.diEntryToEnd.DIEOperand = null;
            this.diEntryToEnd.IgnoreSubType = true;
            this.diEntryToEnd.IncludeSubtypeNone = true;
            this.diEntryToEnd.IncludeSubtypeUnconfigured = true;
            this.diEntryToEnd.LabelText = "Thru";
            resources.ApplyResources(this.diEntryToEnd, "diEntryToEnd");
            this.diEntryToEnd.Name = "diEntryToEnd";
            this.diEntryToEnd.ShowReadOnly = false;
            this.diEntryToEnd.ShowSubTypeInFind = false;
            this.diEntryToEnd.ShowSubTypeLabel = false;
            this.diEntryToEnd.SubTypeList = null;
            // 
            // diEntryToStart
            // 
            this.diEntryToStart.DIEOperand = null;
            this.diEntryToStart.IgnoreSubType = false;
            this.diEntryToStart.IncludeSubtypeNone = true;
            this.diEntryToStart.IncludeSubtypeUnconfigured = true;
            this.diEntryToStart.LabelText = "Data Item";
            resources.ApplyResources(this.diEntryToStart, "diEntryToStart");
            this.diEntryToStart.Name = "diEntryToStart";
            this.diEntryToStart.ShowReadOnly = true;
            this.diEntryToStart.ShowSubTypeInFind = true;
            this.diEntryToStart.ShowSubTypeLabel = false;
            this.diEntryToStart.SubTypeList = null;
            // 
            // cboToType
            // 
            this.cboToType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboToType.FormattingEnabled = true;
            resources.ApplyResources(this.cboToType, "cboToType");
            this.cboToType.Name = "cboToType";
            this.cboToType.SelectionChangeCommitted += new System.EventHandler(this.CboToTypeSelectionChangeCommitted);
            this.cboToType.DropDown += new System.EventHandler(this.CboToTypeDropDown);
            // 
            // lblToType
            // 
            resources.ApplyResources(this.lblToType, "lblToType");
            this.lblToType.Name = "lblToType";
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.userPropertiesUI);
            resources.ApplyResources(this.tabProperties, "tabProperties");
            this.tabProperties.Name = "tabProperties";
            this.tabProperties.UseVisualStyleBackColor = true;
            // 
            // userPropertiesUI
            // 
            resources.ApplyResources(this.userPropertiesUI, "userPropertiesUI");
            this.userPropertiesUI.Name = "userPropertiesUI";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOKClick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEditMove";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.EditDialogLoad);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditMoveHelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlockDialogFormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgEditMoveHelpRequested);
            this.tabControl.ResumeLayout(false);
            this.tabExpression.ResumeLayout(false);
            this.grpMoveTypeRB.ResumeLayout(false);
            this.grpMoveTypeRB.PerformLayout();
            this.grpOperandFrom.ResumeLayout(false);
            this.grpOperandFrom.PerformLayout();
            this.pnlFromSubType.ResumeLayout(false);
            this.pnlFromSubType.PerformLayout();
            this.grpOperandTo.ResumeLayout(false);
            this.grpOperandTo.PerformLayout();
            this.tabProperties.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
