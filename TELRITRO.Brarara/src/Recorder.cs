/*
 * Keeps the flowchart editor's undo and redo history as two stacks of recorded operations, each
 * one a list of steps collected between Start and Stop. While the state is Recording, the Record
 * methods append block, connection, connector, row, rung and note steps to the open buffer. Stop
 * pushes that buffer onto the undo stack and clears the redo stack, and Rewind discards it. UnDo
 * pops an operation, moves it to the redo stack and replays its steps from last to first with each
 * action reversed; ReDo replays them from first to last as recorded. Both hold the state at
 * Unrecording while they replay, so any Record call made during the replay is ignored, and both
 * pass the event on to the editor's FrmRecorder when one exists.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Recorder handles all of the flowchart undo/redo capabilities.  Editor should
    /// call the record[object type] methods to Record and operation on the Undo stack.
    ///  Undo takes the top operation off the Undo stack, reverses it, gets the results
    /// of the reversed action, and pushes it on the Redo stack.  Redo takes the top
    /// operation off the Redo stack, reverses it, gets the results of the reversed 
    /// action, and pushes it on the Undo stack.
    /// </summary>
    internal sealed class Recorder
    {
        #region Member Vars

        /// <summary>
        /// Gates every Record method, which adds a step only while this is Recording. Start moves
        /// Stopped to Recording, Pause and ReStart switch between Recording and Paused, Stop and
        /// Rewind return to Stopped, and UnDo and ReDo hold Unrecording while they replay.
        /// </summary>
        private RecorderStates _RecorderState;
        /// <summary>
        /// Operation being built between Start and Stop. Stop, Rewind, UnDo and ReDo set it back to
        /// null. The Record methods use it without a null check and rely on the Recording state to
        /// show that Start has created it.
        /// </summary>
        private RecorderOperation _RecorderBuffer;

        /// <summary>
        /// Committed operations, with the most recent on top. UnDo pops from here and ReDo pushes
        /// back here. Its count drives the Undo menu item through RecorderMenuEnable.
        /// </summary>
        private Stack<RecorderOperation> _UnDoStack;
        /// <summary>
        /// Operations that have been undone, with the most recent undo on top. Stop clears this
        /// stack whenever it commits a new operation.
        /// </summary>
        private Stack<RecorderOperation> _ReDoStack;

        // Associated editor for this Undo/Redo Recorder
        private Brarara.FrmMain _Host;
        /// <summary>
        /// Editor whose flowchart, cells, connector list and edit menu this recorder reads and
        /// changes. Every replay helper below works through it.
        /// </summary>
        private Brarara.FrmLogicEditorBase _Editor;

        #endregion

        #region CTOR

        /// <summary>
        /// Starts Stopped, with no buffer and two empty stacks. Nothing is recorded until Start is
        /// called.
        /// </summary>
        public Recorder(FrmMain host, Brarara.FrmLogicEditorBase editor)
        {
            _Host = host;
            _Editor = editor;

            _RecorderState = RecorderStates.Stopped;
            _RecorderBuffer = null;

            _UnDoStack = new Stack<RecorderOperation>();
            _ReDoStack = new Stack<RecorderOperation>();
        }
        #endregion
        #region Properties

        /// <summary>
        /// Reads through to the editor on every access instead of caching, so it always reflects
        /// the editor's current chart and cells.
        /// </summary>
        private FlowChart _Flowchart
        {
            get { return _Editor.FlowChart; }
        }

        private Cells _Cells
        {
            get { return _Editor.Cells; }
        }

        #endregion

        #region Public Property Accessors

        /// <summary>
        /// Writing State directly skips the state checks that Start, Pause, ReStart and Stop make
        /// before they change it.
        /// </summary>
        public RecorderStates State
        {
            get { return _RecorderState; }
            set { _RecorderState = value; }
        }

        /// <summary>
        /// Returns the live stacks, not copies. A caller that pushes or pops here changes the
        /// history that UnDo and ReDo act on.
        /// </summary>
        public Stack<RecorderOperation> UnDoStack
        {
            get { return _UnDoStack; }
        }
        public Stack<RecorderOperation> ReDoStack
        {
            get { return _ReDoStack; }
        }

        #endregion
        #region Public Methods: Record Interface

        /// <summary>
        /// Record a no-operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded
        /// </param>
        /// <param name="comment">
        /// Comment to be recorded
        /// </param>
        public void RecordNoOpStep(RecorderStepActions action, string comment)
        {
            // Like every Record method, this returns silently unless the state is Recording. Edits
            // made while Stopped, Paused or replaying therefore leave no step.
            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer.AddOperation(new NoOpStep(comment));
        }
        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Delete, Create, Change, SwapExStart, SwapYesNo
        /// </param>
        /// <param name="block">
        /// Block block to be recorded
        /// </param>
        public void RecordBlockStep(RecorderStepActions action, BlockBase block)
        {
            #region Asserts

            // The asserts fire only in debug builds. In release, an unlisted action is still
            // recorded, and when it is replayed it reaches the default branch of the Block switch
            // in UnDo and ReDo, which only asserts.
            Debug.Assert(action == RecorderStepActions.Delete ||
                         action == RecorderStepActions.Create ||
                         action == RecorderStepActions.Change ||
                         action == RecorderStepActions.SwapExStart ||
                         action == RecorderStepActions.SwapYesNo, "Valid Recorder Step for a Block");

            // SwapYesNo is checked against TwoDestinationBlock because the replay swaps the
            // block's two destinations through the editor, using its address.
            if (action == RecorderStepActions.SwapYesNo)
                Debug.Assert(block is TwoDestinationBlock, "Valid Block Type for SwapYesNo Action");

            #endregion

            // For Change, UnDo writes the recorded block's fields back onto the live block. The
            // block must therefore be recorded while it still holds the state that undo should
            // return to.
            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer.AddOperation(new BlockStep(action, block));
        }
        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Delete, Create, Change
        /// </param>
        /// <param name="connection">
        /// Connection connection to be recorded
        /// </param>
        public void RecordConnectionStep(RecorderStepActions action, BlockBase sourceBlock, Connection connection)
        {
            #region Asserts

            // Replay does not use the connection by reference. It finds the connection again from
            // the step's source address and connection type, so the source block has to be at that
            // address when the step is replayed.
            Debug.Assert(action == RecorderStepActions.Delete ||
                         action == RecorderStepActions.Create ||
                         action == RecorderStepActions.Change, "Valid Recorder Step for a Connection");

            #endregion

            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer.AddOperation(new ConnectionStep(action, sourceBlock, connection));
        }
        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Delete, Create, Restore, Remove
        /// </param>
        /// <param name="connectorID">
        /// Connector index to be recorded
        /// </param>
        public void RecordConnectorStep(RecorderStepActions action, int connectorID, bool saveBlockState)
        {
            #region Asserts

            Debug.Assert(action == RecorderStepActions.Delete ||
                         action == RecorderStepActions.Create ||
                         action == RecorderStepActions.Restore ||
                         action == RecorderStepActions.Remove, "Valid Recorder Step for a Connector");

            #endregion

            if (_RecorderState != RecorderStates.Recording)
                return;

            // The connector is looked up by ID in the editor's own list. The overload below takes
            // the list from the caller instead and never records block state.
            FCEConnector fceConnector = _Editor.FCEConnectors[connectorID];
            Debug.Assert(fceConnector != null, "fceConnector != null");

            // When saveBlockState is set, a Change step for the block at the start of the first
            // segment is added before the connector step. UnDo walks the steps backwards, so it
            // reverses the connector first and restores the block's state afterwards; ReDo applies
            // them in the recorded order.
            if (saveBlockState) {
                // Save current block state at start of connector
                this._RecorderBuffer.AddOperation(
                                    new BlockStep(RecorderStepActions.Change,
                                                  this._Editor.Cells[fceConnector[0].Start.Address].Block));
            }

            _RecorderBuffer.AddOperation(new ConnectorStep(action, connectorID, fceConnector));
        }
        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Delete, Create, Restore, Remove
        /// </param>
        /// <param name="connectorID">
        /// Connector index to be recorded
        /// </param>
        public void RecordConnectorStep(RecorderStepActions action, FCEConnectorList fceConnectors, int connectorID)
        {
            #region Asserts

            Debug.Assert(action == RecorderStepActions.Delete ||
                         action == RecorderStepActions.Create ||
                         action == RecorderStepActions.Restore ||
                         action == RecorderStepActions.Remove, "Valid Recorder Step for a Connector");

            #endregion

            if (_RecorderState != RecorderStates.Recording)
                return;

            // Reads the connector from the fceConnectors argument instead of the editor's list,
            // and adds no block step.
            FCEConnector fceConnector = fceConnectors[connectorID];
            Debug.Assert(fceConnector != null, "fceConnector != null");

            _RecorderBuffer.AddOperation(new ConnectorStep(action, connectorID, fceConnector));
        }


        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Delete, Insert
        /// </param>
        /// <param name="rowIndex">
        /// Row index to be recorded
        /// </param>
        public void RecordRowStep(RecorderStepActions action, int rowIndex)
        {
            #region Asserts

            Debug.Assert(action == RecorderStepActions.Delete ||
                         action == RecorderStepActions.Insert, "Valid Recorder Step for a Row");

            #endregion

            // Row steps store only the index. Undoing a Delete calls the editor's row insert at
            // that index, and undoing an Insert deletes the row there again.
            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer.AddOperation(new RowStep(action, rowIndex));
        }
        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Expand, Remove, Insert
        /// </param>
        /// <param name="rung">
        /// Rung rung to be recorded
        /// </param>
        public void RecordRungStep(RecorderStepActions action, Rung rung)
        {
            #region Asserts

            // UnDo reverses Expand with ContractRung, Remove with CreateRung and Insert with
            // DeleteRung; ReDo uses ExpandRung, RemoveRung and InsertRung.
            Debug.Assert(action == RecorderStepActions.Expand ||
                         action == RecorderStepActions.Remove ||
                         action == RecorderStepActions.Insert, "Valid Recorder Step for a Rung");

            #endregion

            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer.AddOperation(
                new RungStep(action, rung));
        }
        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Insert
        /// </param>
        /// <param name="row">
        /// Rung row to be recorded
        /// </param>
        /// <param name="height">
        /// Height to be recorded
        /// </param>
        public void RecordRungStep(RecorderStepActions action, int row, int height,
                                   bool insertRow)
        {
            #region Asserts

            // Only Insert is accepted by this overload, which records a row position and height
            // instead of a Rung object.
            Debug.Assert(action == RecorderStepActions.Insert, "Valid Recorder Step for a Rung");

            #endregion

            if (_RecorderState != RecorderStates.Recording)
                return;

            // On undo, DeleteRung passes this step's Row and RowsInserted to the editor.
            _RecorderBuffer.AddOperation(
                new RungStep(action, row, height, insertRow));
        }


        /// <summary>
        /// Record an operation step in the current recording buffer
        /// </summary>
        /// 
        /// <param name="action">
        /// Action to be recorded:
        ///     Delete, Create, Change
        /// </param>
        /// <param name="noteNumber">
        /// Note identifieer to be recorded
        /// </param>
        /// <param name="note">
        /// Note to be recorded
        /// </param>
        public void RecordNoteStep(RecorderStepActions action, int noteNumber,
                                    Note note)
        {
            #region Asserts

            // Note steps are keyed by noteNumber. Replay finds the note in the chart's Notes by
            // this ID, so the ID must stay the same across delete and re-create.
            Debug.Assert(action == RecorderStepActions.Delete ||
                         action == RecorderStepActions.Create ||
                         action == RecorderStepActions.Change, "Valid Recorder Step for a Connection");

            #endregion

            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer.AddOperation(new NoteStep(action, noteNumber, note));
        }


        #endregion
        #region Public Methods: UnDo/ReDo Interface

        /// <summary>
        /// Precondition: the undo stack is not empty, because Stack.Pop throws
        /// InvalidOperationException otherwise. RecorderMenuEnable disables the Undo menu item
        /// whenever that stack is empty.
        /// </summary>
        public void UnDo()
        {
            // Unrecording makes every Record call that the helpers trigger return without adding a
            // step, so reversing an operation never records a new one.
            _RecorderState = RecorderStates.Unrecording;

            RecorderOperation recorderOperation = null;

            // The operation moves to the redo stack before its steps run. ReDo later replays this
            // same object, including any Change steps that were swapped in place during the undo.
            recorderOperation = _UnDoStack.Pop();
            _ReDoStack.Push(recorderOperation);

            // Undo steps in reverse order
            for (int stepIndex = recorderOperation.Steps.Count - 1; stepIndex >= 0; stepIndex--)
            {
                // Example: an operation recorded as [Create block, Create connection] is undone by
                // deleting the connection (index 1) and then the block (index 0). ReDo then
                // creates the block first and the connection second.
                RecorderStep recorderStep = recorderOperation.Steps[stepIndex];
                switch (recorderStep.ObjectType)
                {
                    // Steps of Unknown type are skipped in both directions.
                    case FlowChartObjectTypes.Unknown:
                        break;

                    case FlowChartObjectTypes.Block:
                        BlockStep blockStep = recorderStep as BlockStep;
                        switch (blockStep.Action)
                        {
                            // Each Create is undone by a delete and each Delete by a create.
                            // Change, SwapYesNo and SwapExStart call the same method in UnDo and
                            // ReDo, because applying them again returns to the other state.
                            case RecorderStepActions.Create:
                                DeleteBlock(blockStep);
                                break;

                            case RecorderStepActions.Delete:
                                CreateBlock(blockStep);
                                break;

                            case RecorderStepActions.Change:
                                ChangeBlock(blockStep);
                                break;

                            case RecorderStepActions.SwapYesNo:
                                SwapYesNo(blockStep);
                                break;

                            case RecorderStepActions.SwapExStart:
                                SwapExStart(blockStep);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Block Step");
                                break;
                        }
                        break;

                    // Connection steps reverse the same way as blocks. ChangeConnection swaps the
                    // stored state so that the next replay in either direction restores the other
                    // side.
                    case FlowChartObjectTypes.Connection:
                        ConnectionStep connectionAction = recorderStep as ConnectionStep;
                        switch (connectionAction.Action)
                        {
                            case RecorderStepActions.Create:
                                DeleteConnection(connectionAction);
                                break;

                            case RecorderStepActions.Delete:
                                CreateConnection(connectionAction);
                                break;

                            case RecorderStepActions.Change:
                                ChangeConnection(connectionAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Connection Step");
                                break;
                        }
                        break;

                    // Besides Create and Delete, connectors have Remove and Restore, which mirror
                    // each other: undoing a Remove restores the connector, and undoing a Restore
                    // removes it.
                    case FlowChartObjectTypes.Connector:
                        ConnectorStep connectorStep = recorderStep as ConnectorStep;
                        switch (connectorStep.Action)
                        {
                            case RecorderStepActions.Create:
                                DeleteConnector(connectorStep);
                                break;

                            case RecorderStepActions.Delete:
                                CreateConnector(connectorStep);
                                break;

                            case RecorderStepActions.Change:
                                ChangeConnector(connectorStep);
                                break;

                            case RecorderStepActions.Remove:
                                RestoreConnector(connectorStep);
                                break;

                            case RecorderStepActions.Restore:
                                RemoveConnector(connectorStep);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Connector Step");
                                break;
                        }
                        break;

                    // Row Delete and Insert reverse each other using only the stored row index.
                    case FlowChartObjectTypes.Row:
                        RowStep rowAction = recorderStep as RowStep;
                        switch (rowAction.Action)
                        {
                            case RecorderStepActions.Delete:
                                InsertRow(rowAction);
                                break;

                            case RecorderStepActions.Insert:
                                DeleteRow(rowAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Row Step");
                                break;
                        }
                        break;

                    // Rung actions each have a distinct reverse method, unlike the symmetric
                    // Change actions above.
                    case FlowChartObjectTypes.Rung:
                        RungStep rungAction = recorderStep as RungStep;
                        switch (rungAction.Action)
                        {
                            case RecorderStepActions.Expand:
                                ContractRung(rungAction);
                                break;

                            case RecorderStepActions.Remove:
                                CreateRung(rungAction);
                                break;

                            case RecorderStepActions.Insert:
                                DeleteRung(rungAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Rung Step");
                                break;
                        }
                        break;

                    // Note steps follow the block pattern: Create and Delete are inverted, and
                    // Change swaps state through ChangeNote.
                    case FlowChartObjectTypes.Note:
                        NoteStep noteAction = recorderStep as NoteStep;
                        switch (noteAction.Action)
                        {
                            case RecorderStepActions.Create:
                                DeleteNote(noteAction);
                                break;

                            case RecorderStepActions.Delete:
                                CreateNote(noteAction);
                                break;

                            case RecorderStepActions.Change:
                                ChangeNote(noteAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Note Step");
                                break;
                        }
                        break;
                    // An unrecognized object type throws here. By then the operation is already on
                    // the redo stack, the steps after it have been applied, and the state is left
                    // at Unrecording.
                    default:
                        throw new Exception("Recorder.Undo: Invalid RecorderOperation type.");
                }
            }
            // Clears any buffer, so a recording that was open when UnDo ran is dropped rather than
            // committed.
            this._RecorderBuffer = null;

            // Keeps the editor's recorder window, when it exists, in step with the stacks.
            if (this._Editor.FrmRecorder != null)
                this._Editor.FrmRecorder.UnDo();

            // Returns to Stopped so that the next Start, which requires Stopped, is accepted.
            _RecorderState = RecorderStates.Stopped;
        }
        /// <summary>
        /// Mirror of UnDo. The redo stack must not be empty. The popped operation goes back onto
        /// the undo stack, and its steps are applied from first to last with their recorded
        /// actions.
        /// </summary>
        public void ReDo()
        {
            this._RecorderState = RecorderStates.Unrecording;

            RecorderOperation recorderOperation = null;

            recorderOperation = _ReDoStack.Pop();
            this._UnDoStack.Push(recorderOperation);

            // ReDo steps in correct order
            for (int stepIndex = 0; stepIndex < recorderOperation.Steps.Count; stepIndex++)
            {
                RecorderStep recorderStep = recorderOperation.Steps[stepIndex];
                switch (recorderStep.ObjectType)
                {
                    case FlowChartObjectTypes.Unknown:
                        break;

                    case FlowChartObjectTypes.Block:
                        BlockStep blockStep = recorderStep as BlockStep;
                        switch (blockStep.Action)
                        {
                            case RecorderStepActions.Create:
                                CreateBlock(blockStep);
                                break;

                            case RecorderStepActions.Delete:
                                DeleteBlock(blockStep);
                                break;

                            case RecorderStepActions.Change:
                                ChangeBlock(blockStep);
                                break;

                            case RecorderStepActions.SwapYesNo:
                                SwapYesNo(blockStep);
                                break;

                            case RecorderStepActions.SwapExStart:
                                SwapExStart(blockStep);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Block Step");
                                break;
                        }
                        break;

                    case FlowChartObjectTypes.Connection:
                        ConnectionStep connectionAction = recorderStep as ConnectionStep;
                        switch (connectionAction.Action)
                        {
                            case RecorderStepActions.Create:
                                CreateConnection(connectionAction);
                                break;

                            case RecorderStepActions.Delete:
                                DeleteConnection(connectionAction);
                                break;

                            case RecorderStepActions.Change:
                                ChangeConnection(connectionAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Connection Step");
                                break;
                        }
                        break;

                    // Connector Remove and Restore are applied forward here, so RemoveConnector
                    // and RestoreConnector swap places compared with UnDo.
                    case FlowChartObjectTypes.Connector:
                        ConnectorStep connectorStep = recorderStep as ConnectorStep;
                        switch (connectorStep.Action)
                        {
                            case RecorderStepActions.Create:
                                CreateConnector(connectorStep);
                                break;

                            case RecorderStepActions.Delete:
                                DeleteConnector(connectorStep);
                                break;

                            case RecorderStepActions.Change:
                                ChangeConnector(connectorStep);
                                break;

                            case RecorderStepActions.Remove:
                                RemoveConnector(connectorStep);
                                break;

                            case RecorderStepActions.Restore:
                                RestoreConnector(connectorStep);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Connector Step");
                                break;
                        }
                        break;

                    case FlowChartObjectTypes.Row:
                        RowStep rowAction = recorderStep as RowStep;
                        switch (rowAction.Action)
                        {
                            case RecorderStepActions.Delete:
                                DeleteRow(rowAction);
                                break;

                            case RecorderStepActions.Insert:
                                InsertRow(rowAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Row Step");
                                break;
                        }
                        break;

                    // ReDo uses the forward counterparts of the rung methods that UnDo calls.
                    case FlowChartObjectTypes.Rung:
                        RungStep rungAction = recorderStep as RungStep;
                        switch (rungAction.Action)
                        {
                            case RecorderStepActions.Expand:
                                ExpandRung(rungAction);
                                break;

                            case RecorderStepActions.Remove:
                                RemoveRung(rungAction);
                                break;

                            case RecorderStepActions.Insert:
                                InsertRung(rungAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Rung Step");
                                break;
                        }
                        break;

                    case FlowChartObjectTypes.Note:
                        NoteStep noteAction = recorderStep as NoteStep;
                        switch (noteAction.Action)
                        {
                            case RecorderStepActions.Create:
                                CreateNote(noteAction);
                                break;

                            case RecorderStepActions.Delete:
                                DeleteNote(noteAction);
                                break;

                            case RecorderStepActions.Change:
                                ChangeNote(noteAction);
                                break;

                            default:
                                Debug.Assert(false, "Unimplemented Note Step");
                                break;
                        }
                        break;
                    // An unrecognized object type throws here as in UnDo, after the operation has
                    // already moved back to the undo stack.
                    default:
                        throw new Exception("Recorder.Redo: Invalid RecorderOperation type.");
                }
            }
            // As in UnDo, this discards any open buffer and notifies FrmRecorder before returning
            // to Stopped.
            this._RecorderBuffer = null;

            if (this._Editor.FrmRecorder != null)
                this._Editor.FrmRecorder.ReDo();

            this._RecorderState = RecorderStates.Stopped;
        }

        #endregion
        #region Public Methods: Recording States

        /// <summary>
        /// Opens a new buffer and is valid only from Stopped. A Start while Recording, Paused or
        /// Unrecording asserts in debug builds and is ignored, which leaves the current buffer in
        /// place.
        /// </summary>
        public void Start(RecorderOperationTypes opType, string itemStr)
        {
            Debug.Assert(_RecorderState == RecorderStates.Stopped,
                "_RecorderState == RecorderStates.Stopped");

            if (_RecorderState != RecorderStates.Stopped)
                return;

            // The description is the localized operation name, a space, then itemStr. An opType
            // with no resource case makes LocalizedOperationName throw before the buffer or the
            // state changes.
            _RecorderBuffer = new RecorderOperation(
                                    opType,
                                    string.Format("{0} {1}", LocalizedOperationName(opType), itemStr));
            // From here until Stop, Rewind, UnDo or ReDo, each Record call appends to this buffer.
            _RecorderState = RecorderStates.Recording;

            RecorderMenuEnable();
        }

        /// <summary>
        /// While Paused, Record calls are ignored but the buffer is kept. ReStart resumes appending
        /// to that same buffer.
        /// </summary>
        public void Pause()
        {
            Debug.Assert(_RecorderState == RecorderStates.Recording,
                "_RecorderState == RecorderStates.Recording");

            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderState = RecorderStates.Paused;
        }

        /// <summary>
        /// Resumes only from Paused and refreshes the Undo and Redo menu items.
        /// </summary>
        public void ReStart()
        {
            Debug.Assert(_RecorderState == RecorderStates.Paused,
                "_RecorderState == RecorderStates.Paused");

            if (_RecorderState != RecorderStates.Paused)
                return;

            _RecorderState = RecorderStates.Recording;

            RecorderMenuEnable();
        }

        /// <summary>
        /// Commits the buffer only while Recording. From Paused it does nothing, so a paused
        /// operation must be ReStarted before Stop can keep it.
        /// </summary>
        public void Stop()
        {
            if (_RecorderState != RecorderStates.Recording)
                return;

            // The buffer is pushed even if it holds no steps; undoing such an operation changes
            // only the stacks.
            _UnDoStack.Push(_RecorderBuffer);
            // A newly committed edit clears the redo history, so ReDo can only follow an UnDo with
            // no recorded operation in between.
            this._ReDoStack.Clear();

            this._RecorderBuffer = null;
            this._RecorderState = RecorderStates.Stopped;

            if (this._Editor.FrmRecorder != null)
                this._Editor.FrmRecorder.Stop();

            RecorderMenuEnable();
        }

        /// <summary>
        /// Abandons the open buffer without pushing it. Chart changes already made during the
        /// recording are not reversed here.
        /// </summary>
        public void Rewind()
        {
            if (_RecorderState != RecorderStates.Recording)
                return;

            _RecorderBuffer = null;
            _RecorderState = RecorderStates.Stopped;

            if (this._Editor.FrmRecorder != null)
                this._Editor.FrmRecorder.Rewind();

            RecorderMenuEnable();
        }

        /// <summary>
        /// Stop runs first, so a recording in progress is committed and then cleared along with
        /// everything else.
        /// </summary>
        public void EraseAll()
        {
            this.Stop();    // Just In Case
            _UnDoStack.Clear();
            _ReDoStack.Clear();

            if (this._Editor.FrmRecorder != null)
                this._Editor.FrmRecorder.EraseAll();

            RecorderMenuEnable();
        }

        /// <summary>
        /// Drops the most recent committed operation without reversing it, and only from Stopped.
        /// The undo stack must not be empty, since Stack.Pop throws on an empty stack. The redo
        /// stack is left as it is.
        /// </summary>
        public void EraseLastItem()
        {
            Debug.Assert(_RecorderState == RecorderStates.Stopped,
                "_RecorderState == RecorderStates.Running");

            if (_RecorderState != RecorderStates.Stopped)
                return;

            _UnDoStack.Pop();

            if (this._Editor.FrmRecorder != null)
                this._Editor.FrmRecorder.EraseLastItem();

            RecorderMenuEnable();
        }

        #endregion

        #region Public Methods: Name Formatting

        /// <summary>
        /// Only Create, Delete and Change have names; any other step action throws.
        /// </summary>
        public string LocalizedStepName(RecorderStepActions action)
        {
            switch (action)
            {
                case RecorderStepActions.Create:
                    return FlowChart_Resources.UnDo_StepAction_Create;
                case RecorderStepActions.Delete:
                    return FlowChart_Resources.UnDo_StepAction_Delete;
                case RecorderStepActions.Change:
                    return FlowChart_Resources.UnDo_StepAction_Change;
                default:
                    throw new Exception("FlowChartEditor.OperationTypeName: Undefined Op Type Passed");
            }
        }

        /// <summary>
        /// Maps each operation type that Start accepts to its resource string. An unmapped type
        /// throws, which stops Start before any buffer is created.
        /// </summary>
        public string LocalizedOperationName(RecorderOperationTypes operation)
        {
            switch (operation)
            {
                case RecorderOperationTypes.Create:
                    return FlowChart_Resources.UnDo_Operation_Create;
                case RecorderOperationTypes.Cut:
                    return FlowChart_Resources.UnDo_Operation_Cut;
                case RecorderOperationTypes.Delete:
                    return FlowChart_Resources.UnDo_Operation_Delete;
                case RecorderOperationTypes.Edit:
                    return FlowChart_Resources.UnDo_Operation_Edit;
                case RecorderOperationTypes.Insert:
                    return FlowChart_Resources.UnDo_Operation_Insert;
                case RecorderOperationTypes.Move:
                    return FlowChart_Resources.UnDo_Operation_Move;
                case RecorderOperationTypes.Paste:
                    return FlowChart_Resources.UnDo_Operation_Paste;
                case RecorderOperationTypes.Resize:
                    return FlowChart_Resources.UnDo_Operation_Resize;

                case RecorderOperationTypes.DropRung:
                    return FlowChart_Resources.UnDo_Operation_DropRung;
                case RecorderOperationTypes.DeleteRung:
                    return FlowChart_Resources.UnDo_Operation_DeleteRung;
                case RecorderOperationTypes.DropElement:
                    return FlowChart_Resources.UnDo_Operation_DropElement;
                case RecorderOperationTypes.DeleteElement:
                    return FlowChart_Resources.UnDo_Operation_DeleteElement;
                case RecorderOperationTypes.ReplaceElement:
                    return FlowChart_Resources.UnDo_Operation_ReplaceElement;

                default:
                    throw new Exception("FlowChartEditor.OperationTypeName: Undefined Op Type Passed");
            }
        }
        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Each item is enabled exactly when its stack holds at least one operation. For example,
        /// after a Stop that cleared the redo stack, Undo is on and Redo is off.
        /// </summary>
        private void RecorderMenuEnable()
        {
            // Disable Undo/Redo if buffer is empty
            _Editor.EditMenuItemEnable(_UnDoStack.Count > 0,
                                        EditMenuItems.UnDo);
            // Disable Undo/Redo if buffer is empty
            _Editor.EditMenuItemEnable(_ReDoStack.Count > 0,
                                        EditMenuItems.ReDo);
        }
        #endregion
        #region ReDo Helper Methods:  Blocks

        /// <summary>
        /// The block, associated cell, and all associated connections are deleted
        /// in the flowchart 
        /// </summary>
        /// 
        /// <param name="blockStep">
        /// Recorded block step
        /// </param>
        public void DeleteBlock(BlockStep blockStep)
        {
            // Removes the live block from its rung (in a ladder chart), from the chart and from
            // its cells. It is used to undo a Create and to redo a Delete.
            BlockBase targetBlock = null;

            // RungEnd blocks are not looked up through a cell; they are found on the chart by the
            // recorded address. Every other block is the one in the cell at the recorded address.
            if (blockStep.RecordedBlock.Type != BlockTypes.RungEnd)
                targetBlock = _Editor.Cells[blockStep.RecordedBlock.Address].Block;
            else
                targetBlock = _Editor.FlowChart.FindRungEnd(blockStep.RecordedBlock.Address);

            // In a ladder chart the block leaves its rung before it leaves the chart. The rung is
            // found from the live block's row.
            if (_Editor.FlowChart.Type == ChartTypes.LadderChart)
            {
                Rung rung = _Editor.FlowChart.GetRung(targetBlock.Row);

                Debug.Assert(rung != null, "rung != null");

                rung.DeleteBlock(targetBlock);
            }

            _Editor.FlowChart.DeleteBlock(targetBlock);

            // RungEnd blocks have no cell to clear.
            if (targetBlock.Type != BlockTypes.RungEnd)
            {
                _Editor.DeleteCellBlock(targetBlock.Address);
            }

            // Finally asks the editor to collapse the last rung, passing the deleted block's row.
            if (_Editor.FlowChart.Type == ChartTypes.LadderChart)
            {
                _Editor.Recorder_CollapseLastRung(targetBlock.Row);
            }
        }

        /// <summary>
        /// Puts a recorded block back into the chart, into its rung when the chart is a ladder
        /// chart, and into every cell it spans. It is used to undo a Delete and to redo a Create.
        /// </summary>
        public void CreateBlock(BlockStep blockStep)
        {
            // The step's RecordedBlock is not inserted itself; the DeepCopy result is, with its
            // text rebuilt and Deleted cleared.
            BlockBase restoreBlock = blockStep.RecordedBlock.DeepCopy();
            restoreBlock.UpdateBlockText();
            restoreBlock.Deleted = false;

            if (_Editor.FlowChart.Type == ChartTypes.LadderChart)
            {
                // A row past the last rung's LastRow falls back to the last rung. For example,
                // with LastRow 7 a block at row 9 goes to the last rung, while a block at row 5
                // uses GetRung(5).
                Rung rung = restoreBlock.Row > _Flowchart.LastRung.LastRow
                    ? _Editor.FlowChart.LastRung : _Editor.FlowChart.GetRung(restoreBlock.Row);
                    

                Debug.Assert(rung != null, "rung != null");

                rung.AddBlock(restoreBlock);
                _Editor.FlowChart.AddBlock(restoreBlock, false);
 

            }
            else
            {
                _Editor.FlowChart.AddBlock(restoreBlock, false);
            }

            Cell restoreCell = null;

            // A block spans Height rows in a single column: Height 3 at row 4 fills rows 4, 5 and
            // 6. Each of those cells must already exist and be empty, as the asserts check.
            for (int rowOfs = 0; rowOfs < restoreBlock.Height; rowOfs++)
            {
                restoreCell = _Editor.Cells.GetCell(restoreBlock.Row + rowOfs,
                                                    restoreBlock.Col);
                Debug.Assert(restoreCell != null);
                Debug.Assert(restoreCell.Block == null, "restoreCell.Block == null");

                restoreCell.Block = restoreBlock;

                // The cell at offset 0 becomes the root cell; every lower cell points back to it
                // through RootCell.
                if (rowOfs == 0)
                {
                    restoreCell.RootCell = null;
                    restoreCell.IsRootCell = true;
                }
                else
                {
                    restoreCell.RootCell = _Editor.Cells.GetCell(restoreBlock.Address);
                    restoreCell.IsRootCell = false;
                }
            }

            // Text layout is redone only on the root cell.
            _Editor.Layout_CellText(_Editor.Cells.GetCell(restoreBlock.Address));
        }

        /// <summary>
        /// Writes the recorded number, comments, position, height, expression and Misc_Storage onto
        /// the live block found at the recorded address, then refreshes its text, layout and cross
        /// references. RungEnd blocks are not handled here, as the assert states.
        /// </summary>
        public void ChangeBlock(BlockStep blockStep)
        {
            BlockBase restoreBlock = blockStep.RecordedBlock;
            BlockBase targetBlock = _Editor.Cells[blockStep.RecordedBlock.Address].Block;

            Debug.Assert(targetBlock != null, "targetBlock != null");
            Debug.Assert(targetBlock.Type != BlockTypes.RungEnd,
                        "targetBlock.Type != BlockTypes.RungEnd");

            // Captures the block's state before it is overwritten. Passing this to SwapOperation
            // lets the step be applied again in the opposite direction, which is why UnDo and ReDo
            // both send Change here.
            BlockStep changeStep = new BlockStep(RecorderStepActions.Change, targetBlock);

            targetBlock.Number = restoreBlock.Number;
            targetBlock.Comments = restoreBlock.Comments;
            targetBlock.Row = restoreBlock.Row;
            targetBlock.Col = restoreBlock.Col;
            targetBlock.Height = restoreBlock.Height;
            targetBlock.ExpressionStr = restoreBlock.ExpressionStr;
            targetBlock.Misc_Storage = restoreBlock.Misc_Storage;
            targetBlock.UpdateBlockText();

            _Editor.Layout_CellText(_Editor.Cells[targetBlock.Address]);
            targetBlock.UpdateXRef();

            blockStep.SwapOperation(changeStep);
        }

        /// <summary>
        /// Swapping is its own inverse, so the step needs only the block address and the same call
        /// serves both undo and redo.
        /// </summary>
        public void SwapYesNo(BlockStep blockStep)
        {
            _Editor.SwapBlockYesNo(blockStep.RecordedBlock.Address);
        }

        public void SwapExStart(BlockStep blockStep)
        {
            _Editor.SwapBlockExStart(blockStep.RecordedBlock.Address);
        }
        #endregion
        #region ReDo Helper Methods:  Connections

        /// <summary>
        /// The connection object stays on the source block; only its destination is cleared. The
        /// destination anchor, destination block and one-scan wait are reset, and the source anchor
        /// is set to the recorded one.
        /// </summary>
        public void DeleteConnection(ConnectionStep connectionStep)
        {
            // Find the source block and target connection
            Debug.Assert(_Editor.Cells[connectionStep.SourceAddress] != null,
                         "_FCE.Cells[connectionAction.SourceAddress] != null");
            Debug.Assert(_Editor.Cells[connectionStep.SourceAddress].Block != null,
                         "_FCE.Cells[connectionAction.SourceAddress].Block != null");

            BlockBase sourceBlock = _Editor.Cells[connectionStep.SourceAddress].Block;
            // The connection is looked up by type on the block in the cell at the recorded source
            // address.
            Connection targetConnection = sourceBlock.Connections.FindConnection(connectionStep.ConnectionType);

            Debug.Assert(targetConnection != null, "connection != null");

            // Unlink the connection
            targetConnection.SourceAnchor = connectionStep.SourceAnchor;
            targetConnection.DestAnchor = Anchors.None;
            targetConnection.DestBlock = null;
            targetConnection.OneScanWait = false;
        }

        /// <summary>
        /// Relinks the existing connection on the source block to the recorded destination block,
        /// anchors and one-scan wait.
        /// </summary>
        public void CreateConnection(ConnectionStep connectionStep)
        {
            // Find the source block and target connection
            Debug.Assert(_Editor.Cells[connectionStep.SourceAddress] != null,
                         "_FCE.Cells[connectionAction.SourceAddress] != null");
            Debug.Assert(_Editor.Cells[connectionStep.SourceAddress].Block != null,
                         "_FCE.Cells[connectionAction.SourceAddress].Block != null");

            BlockBase sourceBlock = _Editor.Cells[connectionStep.SourceAddress].Block;
            // Stays null when DestAddress is BlockAddress.None, which leaves the connection with
            // no destination block.
            BlockBase restoreBlock = null;

            // Find the target block if it is not a NoWhereBlock
            if (connectionStep.DestAddress != BlockAddress.None)
            {
                Debug.Assert(_Editor.Cells[connectionStep.DestAddress] != null,
                    "_FCE.Cells[connectionAction.DestAddress] != null");
                Debug.Assert(_Editor.Cells[connectionStep.DestAddress].Block != null,
                    "_FCE.Cells[connectionAction.DestAddress].Block != null");

                restoreBlock = _Editor.Cells[connectionStep.DestAddress].Block;
            }

            Connection targetConnection = sourceBlock.Connections.FindConnection(connectionStep.ConnectionType);

            Debug.Assert(targetConnection != null, "connection != null");

            // Relink the connection
            targetConnection.SourceAnchor = connectionStep.SourceAnchor;
            targetConnection.DestAnchor = connectionStep.DestAnchor;
            targetConnection.DestBlock = restoreBlock;
            targetConnection.OneScanWait = connectionStep.OneScanWait;
        }

        /// <summary>
        /// Unlike Create and Delete, this handles RungEnd at either end and leaves the source
        /// anchor as it is, changing only the destination side.
        /// </summary>
        public void ChangeConnection(ConnectionStep connectionStep)
        {
            BlockBase sourceBlock = null;

            // A RungEnd source is found on the chart by address, because it is not reached through
            // a cell.
            if (connectionStep.SourceType != BlockTypes.RungEnd)
            {
                // Find the source block and target connection
                Debug.Assert(_Editor.Cells[connectionStep.SourceAddress] != null,
                             "_FCE.Cells[connectionStep.SourceAddress] != null");
                Debug.Assert(_Editor.Cells[connectionStep.SourceAddress].Block != null,
                             "_FCE.Cells[connectionStep.SourceAddress].Block != null");

                sourceBlock = _Editor.Cells[connectionStep.SourceAddress].Block;
            }
            else
            {
                sourceBlock = _Editor.FlowChart.FindRungEnd(connectionStep.SourceAddress);
            }
            Debug.Assert(sourceBlock != null, "sourceBlock != null");

            Connection targetConnection = sourceBlock.Connections.FindConnection(connectionStep.ConnectionType);
            Debug.Assert(targetConnection != null, "targetConnection != null");

            // RecordedAction contains the state of the connection before the
            // new changes.  We use the current action to record the state for
            // the ReDo operation.
            ConnectionStep changeStep = new ConnectionStep(RecorderStepActions.Change, sourceBlock, targetConnection);

            targetConnection.DestAnchor = connectionStep.DestAnchor;
            targetConnection.OneScanWait = connectionStep.OneScanWait;

            // A recorded DestAddress of BlockAddress.None clears the destination block; the anchor
            // and wait flag set above still apply.
            if (connectionStep.DestAddress == BlockAddress.None)
            {
                targetConnection.DestBlock = null;
            }
            else
            {
                BlockBase destBlock = null;

                if (connectionStep.DestType == BlockTypes.RungEnd)
                {
                    // A RungEnd destination is taken from the rung that holds the source block's
                    // row, not from a cell at the recorded destination address.
                    Rung rung = _Editor.FlowChart.GetRung(sourceBlock.Row);
                    Debug.Assert(rung != null, "rung != null");
                    destBlock = rung.RungEnd;
                }
                else
                {
                    Debug.Assert(_Editor.Cells[connectionStep.DestAddress] != null,
                                 "_FCE.Cells[connectionStep.DestAddress] != null");
                    destBlock = _Editor.Cells[connectionStep.DestAddress].Block;
                }

                Debug.Assert(destBlock != null, "destBlock != null");

                targetConnection.DestBlock = destBlock;
            }

            // The current action records the state for the ReDo operation.
            connectionStep.SwapOperation(changeStep);
        }
        #endregion
        #region ReDo Helper Methods:  Connectors

        public void DeleteConnector(ConnectorStep connectorStep)
        {
            // The connector is located by its first segment point, not by the recorded
            // ConnectorID. If no connector in the list starts there, the lookup gives -1 and
            // nothing is deleted.
            int index = _Editor.FCEConnectors.GetConnectorID(connectorStep.Connector.FirstSegmentPoint);
            if (index == -1) 
                return;
            _Editor.FCEConnectors.DeleteConnector(_Editor.Cells, index);
        }

        /// <summary>
        /// Puts a recorded connector back: its segments into the cells, the source block's
        /// connection to its destination, and the connector into the list under the recorded ID.
        /// </summary>
        public void CreateConnector(ConnectorStep connectorStep)
        {
            FCEConnector fceConnector = connectorStep.Connector;

            // Link the Segments to their appropriate Cells via the cell SegmentsArray
            foreach (Segment seg in fceConnector)
            {
                // Each segment is listed in its start cell and, when it ends in another cell, in
                // that end cell too. A missing end cell is created at that address first.
                _Editor.Cells[seg.Start.Address].Segments.Add(seg);
                if (seg.Start.Address != seg.End.Address)
                {
                    if (_Editor.Cells[seg.End.Address] == null)
                        _Editor.Cells[seg.End.Address] = new Cell(seg.End.Address.Row, seg.End.Address.Col);

                    _Editor.Cells[seg.End.Address].Segments.Add(seg);
                }
            }

            // Set destination info in the restore block connection
            BlockBase sourceBlock = _Editor.Cells[fceConnector.StartCellAddress].Block;

            // The source connection is chosen by the anchor of the first segment point. Its
            // destination anchor comes from the last segment point, and its destination block from
            // the cell at EndCellAddress.
            AppUtilities.Anchors sourceAnchor = fceConnector.FirstSegmentPoint.Anchor;
            Connection sourceConnection = sourceBlock.Connections.FindConnection(sourceAnchor);
            Debug.Assert(sourceConnection != null, "sourceConnection != null");
            sourceConnection.DestAnchor = fceConnector.LastSegmentPoint.Anchor;

            BlockBase destBlock = _Editor.Cells[fceConnector.EndCellAddress].Block;
            Debug.Assert(destBlock != null, "destBlock != null");

            sourceConnection.DestBlock = destBlock;

            // Unlike RestoreConnector, this passes the recorded connector itself, not a DeepCopy.
            _Editor.FCEConnectors.RestoreConnector(fceConnector, connectorStep.ConnectorID);
        }

        /// <summary>
        /// Change is not supported for connectors; this asserts and makes no change.
        /// </summary>
        public void ChangeConnector(ConnectorStep connectorStep)
        {
            Debug.Assert(false, "ChangeConnector Not Implemented");
        }

        /// <summary>
        /// Puts a DeepCopy of the recorded connector back under its ID and links its segments to
        /// the cells, leaving block connections untouched. RemoveConnector is its reverse.
        /// </summary>
        public void RestoreConnector(ConnectorStep connectorStep)
        {
            _Editor.FCEConnectors.RestoreConnector(connectorStep.Connector.DeepCopy(),
                                                    connectorStep.ConnectorID);
            _Editor.FCEConnectors.LinkSegmentsToCells(_Editor.Cells, connectorStep.ConnectorID);
        }

        public void RemoveConnector(ConnectorStep connectorStep)
        {
            // Segments are unlinked from the cells while the connector is still in the list under
            // its ID; only then is the connector removed.
            _Editor.FCEConnectors.UnlinkSegmentsFromCells(_Editor.Cells, connectorStep.ConnectorID);
            _Editor.FCEConnectors.RemoveConnector(connectorStep.ConnectorID);
        }
        #endregion
        #region ReDo Helper Methods:  Rows/Rungs

        /// <summary>
        /// Each row and rung helper asserts a ladder chart and passes the recorded row values to
        /// the matching editor method.
        /// </summary>
        public void DeleteRow(RowStep rowStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            _Editor.Recorder_RowDelete(rowStep.RowIndex);
        }

        public void InsertRow(RowStep rowStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            _Editor.Recorder_RowInsert(rowStep.RowIndex);
        }

        public void RemoveRung(RungStep rungStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            _Editor.Recorder_RungRemove(rungStep.Row);
        }

        public void DeleteRung(RungStep rungStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            // Reverses a recorded Insert, using both the row and the RowsInserted value stored in
            // the step.
            _Editor.Recorder_RungDelete(rungStep.Row, rungStep.RowsInserted);
        }

        public void InsertRung(RungStep rungStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            _Editor.Recorder_RungInsert(rungStep.Row);
        }


        public void CreateRung(RungStep rungStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            // Reverses a recorded Remove by recreating the rung from the stored row and height.
            _Editor.Recorder_RungCreate(rungStep.Row, rungStep.Height);
        }

        public void ExpandRung(RungStep rungStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            Rung targetRung = _Editor.FlowChart.GetRung(rungStep.Row);
            Debug.Assert(targetRung != null, "rung != null");
            // Grows the rung that holds the recorded row by one row, so a LastRow of 5 becomes 6.
            // ContractRung lowers it by one again.
            targetRung.LastRow = targetRung.LastRow + 1;
        }

        public void ContractRung(RungStep rungStep)
        {
            Debug.Assert(_Editor.FlowChart.Type == ChartTypes.LadderChart, "_Editor.FlowChart.Type == ChartTypes.LadderChart");

            Rung targetRung = _Editor.FlowChart.GetRung(rungStep.Row);
            Debug.Assert(targetRung != null, "rung != null");
            targetRung.LastRow = targetRung.LastRow - 1;
        }
        #endregion
        #region ReDo Helper Methods:  Notes

        public void DeleteNote(NoteStep noteStep)
        {
            // The note is read before it is deleted, because its Address is needed afterwards to
            // find the cell it must leave.
            Note restoreNote = _Editor.FlowChart.Notes[noteStep.NoteID];
            Debug.Assert(restoreNote != null, "note != null");

            // Delete the note from the flowchart and the cell
            _Editor.FlowChart.DeleteNote(noteStep.NoteID);

            Cell restoreCell = _Editor.Cells[restoreNote.Address];
            Debug.Assert(restoreCell != null, "noteCell != null");
            restoreCell.Notes.Remove(noteStep.NoteID);
        }

        public void CreateNote(NoteStep noteStep)
        {
            // Requires NoteID to already be a key in the chart's Notes; the recorded note then
            // replaces that entry.
            int noteIndex = _Editor.FlowChart.Notes.IndexOfKey(noteStep.NoteID);
            Debug.Assert(noteIndex != -1, "noteIndex != -1");

            // Deleted is cleared on the recorded note itself, which is the object placed back in
            // the chart.
            noteStep.RecordedNote.Deleted = false;

            // Record note in the flowchart
            _Editor.FlowChart.Notes[noteStep.NoteID] = noteStep.RecordedNote;

            // Record note in the cell
            Cell restoreCell = _Editor.Cells.GetCell(noteStep.RecordedNote.Address.Row, noteStep.RecordedNote.Address.Col);
            Debug.Assert(restoreCell != null, "noteCell != null");

            // The cell entry is keyed by RecordedNote.ID while the chart entry uses NoteID, so the
            // two are expected to match.
            restoreCell.Notes.Add(noteStep.RecordedNote.ID,
                                        _Editor.Layout_Note(noteStep.RecordedNote));
        }

        public void ChangeNote(NoteStep noteStep)
        {
            Note targetNote = _Editor.FlowChart.Notes[noteStep.NoteID];

            // Same swap approach as ChangeBlock: changeStep holds the current note state, and
            // SwapOperation hands it to the opposite direction.
            NoteStep changeStep = new NoteStep(RecorderStepActions.Change, noteStep.NoteID, targetNote);

            // NoteID is static between changes so no need to record changes.

            // Change the address
            if (targetNote.Address != noteStep.RecordedNote.Address)
            {
                // When the note moves, it is removed from its old cell before Address changes,
                // because after the change that cell can no longer be found through the note.
                _Editor.Cells[targetNote.Address].Notes.Remove(noteStep.NoteID);
                targetNote.Address = new BlockAddress(noteStep.RecordedNote.Address.Row,
                                                      noteStep.RecordedNote.Address.Col);
            }
            // Change the rect
            if (targetNote.LayoutRect != noteStep.RecordedNote.LayoutRect)
            {
                targetNote.LayoutRect = new RectangleF(noteStep.RecordedNote.LayoutRect.X,
                                                        noteStep.RecordedNote.LayoutRect.Y,
                                                        noteStep.RecordedNote.LayoutRect.Width,
                                                        noteStep.RecordedNote.LayoutRect.Height);
            }
            // Change the font
            if (targetNote.Font != noteStep.RecordedNote.Font)
                targetNote.Font = noteStep.RecordedNote.Font;

            // Change the alignment
            if (targetNote.NoteAlignment != noteStep.RecordedNote.NoteAlignment)
                targetNote.NoteAlignment = noteStep.RecordedNote.NoteAlignment;

            // Change the border
            if (targetNote.Border != noteStep.RecordedNote.Border)
                targetNote.Border = noteStep.RecordedNote.Border;

            // Change the text
            if (targetNote.Text != noteStep.RecordedNote.Text)
                targetNote.Text = noteStep.RecordedNote.Text;

            // Update the cell visual states
            _Editor.Cells[targetNote.Address].Notes.Remove(noteStep.NoteID);
            // Remove then Add on the note's current cell replaces its layout entry with one built
            // from the updated note. After a move, this is the new cell.
            _Editor.Cells[targetNote.Address].Notes.Add(noteStep.NoteID,
                                                        _Editor.Layout_Note(targetNote));

            noteStep.SwapOperation(changeStep);
        }

        #endregion

        #region Recorder Debugging

        /// <summary>
        /// Writes the state, the open buffer and both stacks to debug output. Stack.ToArray lists
        /// items from the top, so Op# 0 is the most recent operation on each stack.
        /// </summary>
        private void Dump()
        {
            Debug.WriteLine(string.Format("Undo/Redo Recorder State:{0}",
                this._RecorderState.ToString()));

            if (_RecorderBuffer != null)
            {
                Debug.WriteLine("Current Record Buffer");
                Debug.Indent();
                foreach (RecorderStep rstep in _RecorderBuffer.Steps)
                    rstep.Dump();
                Debug.Unindent();
            }
            Debug.WriteLine(string.Format("{0} Operation(s) on Undo stack", _UnDoStack.Count));
            Debug.Indent();
            RecorderOperation[] UnDoArray = _UnDoStack.ToArray();
            for (int undoIndex = 0; undoIndex < UnDoArray.Length; undoIndex++)
            {
                Debug.WriteLine(String.Format("Op# {0}: {1} ", undoIndex, UnDoArray[undoIndex].Description));
                Debug.Indent();
                for (int i = 0; i < UnDoArray[undoIndex].Steps.Count; i++)
                {
                    Debug.WriteLine(String.Format("{0,2} {1}", i, UnDoArray[undoIndex].Steps[i].ToString()));
                }
                Debug.Unindent();
            }
            Debug.Unindent();
            Debug.WriteLine(String.Format("{0} Operation(s) on Redo stack", _ReDoStack.Count));
            Debug.Indent();
            RecorderOperation[] ReDoArray = _ReDoStack.ToArray();
            for (int redoIndex = 0; redoIndex < ReDoArray.Length; redoIndex++)
            {
                Debug.WriteLine(String.Format("Op# {0}: {1} ", redoIndex, ReDoArray[redoIndex].Description));
                Debug.Indent();
                for (int i = 0; i < ReDoArray[redoIndex].Steps.Count; i++)
                {
                    Debug.WriteLine(String.Format("{0,2} {1}", i, ReDoArray[redoIndex].Steps[i].ToString()));
                }
                Debug.Unindent();
            }
            Debug.Unindent();
            Debug.WriteLine(String.Empty);
        }

        #endregion

    }
}
