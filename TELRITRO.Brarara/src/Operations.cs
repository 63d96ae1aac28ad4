using System;
using System.Collections.Generic;
using System.Diagnostics;

using TELRITRO.Brarara;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// A recorder operation is a moment in time where the user performed an
    /// action that is added into a queue.  Queued operations are used for
    /// enabling Undo and redo operations.
    /// </summary>
    internal sealed class RecorderOperation
    {
        private static int _NextItemID;
        private int _ItemID;
        private RecorderOperationTypes _Type;
        private String _Description;
        private List<RecorderStep> _Steps;

        internal String Description { get { return _Description; } }
        internal RecorderOperationTypes Type { get { return _Type; } }
        internal List<RecorderStep> Steps { get { return _Steps; } }

        internal RecorderOperation(RecorderOperationTypes type, String name)
        {
            // IDs come from one static counter shared by all operations, so each operation gets
            // the next number, starting at 0 in a process; the counter has no lock, so operations
            // are expected to be created on one thread.
            _ItemID = _NextItemID++;
            _Steps = new List<RecorderStep>();
            _Type = type;
            _Description = name;
        }

        /// <summary>
        /// Inserts a recorder step for the current operation
        /// </summary>
        /// <param name="step">The step to add to thecurrent operation</param>
        public void AddOperation(RecorderStep step)
        {
            // Steps stay in the order they were added, and Dump numbers them from 0 in that order.
            _Steps.Add(step);
        }

        public override String ToString()
        {
            return String.Format("{0}<ID:{1}>", _Description, _ItemID);
        }

        /// <summary>
        /// Writes the operation and its numbered steps to debug output, indented under a heading
        /// line.
        /// </summary>
        public void Dump()
        {
            Debug.WriteLine("Recorded Operation");
            Debug.Indent();
            for (int i = 0; i < _Steps.Count; i++)
            {
                // Each step is written through its ToString, so a plain RecorderStep shows only
                // its index, since its ToString returns an empty string.
                Debug.WriteLine(String.Format("{0}, {1}", i, _Steps[i].ToString()));
            }
            Debug.Unindent();
        }
    }

    internal class RecorderStep
    {
        private FlowChartObjectTypes _ObjectType;
        private RecorderStepActions _Action;

        internal FlowChartObjectTypes ObjectType {
            [DebuggerStepThrough]
            get { return _ObjectType; }
        }
        internal RecorderStepActions Action {
            [DebuggerStepThrough]
            get { return _Action; }
        }

        public RecorderStep(FlowChartObjectTypes objectType, RecorderStepActions operation)
        {
            _ObjectType = objectType;
            _Action = operation;
        }

        public override String ToString()
        {
            // The base step has no object data to show, so subclasses override this to describe
            // what they recorded.
            return String.Empty;
        }

        public virtual void Dump()
        {
        }
    }

    /// <summary>
    /// A step that changes no flowchart object and only carries a comment, marked with NoObject and
    /// NoOp.
    /// </summary>
    internal class NoOpStep : RecorderStep
    {
        private String _Comment;

        public NoOpStep (string comment)
            : base (FlowChartObjectTypes.None, RecorderStepActions.NoOp)
        {
            _Comment = comment;
        }

        public override string ToString()
        {
            return _Comment;
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }
    }
    /// <summary>
    /// The BlockOperation class is a holder for an individual Block operation activity
    /// This holder contains a deep copy of the block so changes to the block do not affect the
    /// recorded value. Each block instance is snapped in time with UBID assignment and cannot be the same
    /// after any editing operation. I use a BlockBase for holding all the block forms. BlockBase to BlockBase
    /// deep copy is the simple way.
    /// </summary>
    internal sealed class BlockStep : RecorderStep
    {
        private long _Orginal_UBID;
        private BlockBase _RecordedBlock;

        internal long Orginal_UBID {
            [DebuggerStepThrough]
            get { return _Orginal_UBID; }
        }
        internal BlockBase RecordedBlock {
            [DebuggerStepThrough]
            get { return _RecordedBlock; }
        }

        internal BlockStep(RecorderStepActions operation, BlockBase block)
            : base(FlowChartObjectTypes.Block, operation)
        {
            _Orginal_UBID = block.UBID;
            // The snapshot is a deep copy taken at record time, so later edits to the live block
            // do not reach the recorded value; the UBID is read first from the live block rather
            // than from the copy.
            _RecordedBlock = block.DeepCopy();
        }

        /// <summary>
        /// This method should be used when replacing a single operation on a step the is a single block operation
        /// </summary>
        internal void SwapOperation(BlockStep newBlockStep)
        {
            // The step keeps the other step's block snapshot itself, not a fresh copy, so both
            // steps then share one BlockBase instance; the original UBID is taken along so the
            // description stays paired with that snapshot.
            _Orginal_UBID = newBlockStep._Orginal_UBID;
            _RecordedBlock = newBlockStep._RecordedBlock;
        }

        public override String ToString()
        {
            return String.Format("Block.{0}: {1} <UBID={2}>",
                Action.ToString(),
                _RecordedBlock.ToString(),
                _Orginal_UBID);
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }
    }

    /// <summary>
    /// The ConnectionOpertation class is a holder for an individual Connection operation activity
    /// NOTE: Unlike the BlockOpertation and NoteOperations this stores the nessesary data needed
    /// to perform the Undo and redo operations rather than a copy of the connection.
    /// </summary>
    internal sealed class ConnectionStep : RecorderStep
    {
        private ConnectionTypes _ConnectionType;
        private BlockAddress _SourceAddress;
        private BlockAddress _DestAddress;
        private Anchors _SourceAnchor;
        private Anchors _DestAnchor;
        private bool _OneScanWait;
        private BlockTypes _SourceType;
        private BlockTypes _DestType;

        internal ConnectionTypes ConnectionType { [DebuggerStepThrough] get { return _ConnectionType; } }
        internal BlockAddress SourceAddress { [DebuggerStepThrough] get { return _SourceAddress; } }
        internal BlockAddress DestAddress { [DebuggerStepThrough] get { return _DestAddress; } }
        internal Anchors SourceAnchor { [DebuggerStepThrough] get { return _SourceAnchor; } }
        internal Anchors DestAnchor { [DebuggerStepThrough] get { return _DestAnchor; } }
        internal bool OneScanWait { [DebuggerStepThrough] get { return _OneScanWait; } }
        internal BlockTypes SourceType { [DebuggerStepThrough] get { return _SourceType; } }
        internal BlockTypes DestType { [DebuggerStepThrough] get { return _DestType; } }

        public ConnectionStep(RecorderStepActions operation, BlockBase sourceBlock, Connection connection)
            : base(FlowChartObjectTypes.Connection, operation)
        {
            _ConnectionType = connection.Type;
            _SourceType = sourceBlock.Type;
            _SourceAddress = sourceBlock.Address;

            // A connection with no destination block is recorded with BlockAddress.None and a
            // GridStart destination type, so ToString shows its destination as "null" instead of
            // reading a missing block.
            if (connection.DestBlock == null)
            {
                _DestAddress = BlockAddress.None;
                _DestType = BlockTypes.None;
            }
            else
            {
                _DestAddress = connection.DestBlock.Address;
                _DestType = connection.DestBlock.Type;
            }

            _SourceAnchor = connection.SourceAnchor;
            _DestAnchor = connection.DestAnchor;
            _OneScanWait = connection.OneScanWait;
        }

        /// <summary>
        /// This method should be used when replacing a single operation on a step that is a single connection operation
        /// </summary>
        public void SwapOperation(ConnectionStep newConnectionStep)
        {
            // Every recorded field is replaced, so after the swap this step describes only the new
            // connection and keeps nothing from the old one.
            _ConnectionType = newConnectionStep.ConnectionType;
            _SourceAddress = newConnectionStep._SourceAddress;
            _DestAddress = newConnectionStep._DestAddress;
            _SourceAnchor = newConnectionStep._SourceAnchor;
            _DestAnchor = newConnectionStep._DestAnchor;
            _OneScanWait = newConnectionStep._OneScanWait;
            _SourceType = newConnectionStep._SourceType;
            _DestType = newConnectionStep._DestType;
        }

        public override String ToString()
        {
            String destAddress;
            String addressSource;

            // The None check comes before the type check, because a connection with no destination
            // carries GridStart as its type and must print as "null".
            if (_DestAddress == BlockAddress.None)
                destAddress = "null";
            else
                destAddress = (_DestType == BlockTypes.OutputsStop) ?
                    String.Format("RungEnd@{0}", _DestAddress.ToString()) :
                    String.Format("{0}", _DestAddress.ToString());

            addressSource = (_SourceType == BlockTypes.OutputsStop) ?
                String.Format("RungEnd@{0}", _SourceAddress.ToString()) :
                String.Format("{0}", _SourceAddress.ToString());

            return String.Format("Connection.{0}: <SrcBlk={1}, Type='{2}',SrcA={3},DstA={4},DstBlk={5}>",
                this.Action,
                addressSource,
                _ConnectionType.ToString(),
                App.DbgAnchorNames[_SourceAnchor],
                App.DbgAnchorNames[_DestAnchor],
                destAddress);
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }

    }

    /// <summary>
    /// The ConnectorOperation class is a holder for an individual Connector operation activity
    /// This holder contains a deep copy of the connector so changes to the connector do not affect the
    /// recorded value
    /// </summary>
    internal sealed class ConnectorStep : RecorderStep
    {
        private int _ConnectorID;
        private FCEConnector _Connector;

        internal int ConnectorID {
            [DebuggerStepThrough]
            get { return _ConnectorID; }
        }
        internal FCEConnector Connector {
            [DebuggerStepThrough]
            get { return _Connector; }
            [DebuggerStepThrough]
            set { _Connector = value; }
        }

        internal ConnectorStep(RecorderStepActions operation, int connectorID, FCEConnector connector)
            : base(FlowChartObjectTypes.Connector, operation)
        {
            _ConnectorID = connectorID;
            // The connector is deep copied so edits to the live connector do not change what undo
            // restores; the ID is kept beside it as given.
            _Connector = connector.DeepCopy();
        }

        public override String ToString()
        {
            return String.Format("Connector.{0}: #{1} <{2}>",
                Action.ToString(), _ConnectorID, _Connector.ToString());
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }
    }

    /// <summary>
    /// Records a grid row change by its index alone; no row content is kept.
    /// </summary>
    internal sealed class RowStep : RecorderStep
    {
        private int _RowIndex;

        internal int RowIndex {
            [DebuggerStepThrough]
            get { return _RowIndex; }
        }

        public RowStep(RecorderStepActions operation, int rowIndex)
            : base(FlowChartObjectTypes.Row, operation)
        {
            _RowIndex = rowIndex;
        }

        public override String ToString()
        {
            return String.Format("Row.{0}: Row# {1}",
                Action.ToString(), _RowIndex);
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }
    }

    /// <summary>
    /// Records a rung by its first row and height, plus whether rows were inserted along with it.
    /// </summary>
    internal sealed class RungStep : RecorderStep
    {
        private int _Row;
        private int _Height;
        private bool _RowsInserted;

        internal int Row {
            [DebuggerStepThrough]
            get { return _Row; }
        }
        public bool RowsInserted {
            [DebuggerStepThrough]
            get { return _RowsInserted; }
        }
        internal int Height { [DebuggerStepThrough]
            get { return _Height; }
        }


        public RungStep(RecorderStepActions operation, Rung rung)
            : base(FlowChartObjectTypes.Rung, operation)
        {
            // Rung steps built from a rung never mark rows as inserted; only the explicit
            // constructor can set that flag.
            _Row = rung.FirstRow;
            _Height = rung.Height;
            _RowsInserted = false;
        }

        /// <summary>
        /// This is used for inserting new rungs and when row insertion is explicit
        /// </summary>
        public RungStep(RecorderStepActions operation, int row, int height, bool insertRow)
            : base(FlowChartObjectTypes.Rung, operation)
        {
            _Row = row;
            _Height = height;
            _RowsInserted = insertRow;
        }

        public override String ToString()
        {
            return String.Format("Rung.{0}: Row# {1}",
                Action.ToString(), _Row);
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }

    }

    /// <summary>
    /// The NoteOperation class is a holder for an individual Note operation activity
    /// This holder contains a copy of the note so changes to the note do not affect the
    /// recorded value
    /// </summary>
    internal sealed class NoteStep : RecorderStep
    {
        private int _NoteID;
        private Note _RecordedNote;

        internal int NoteID {
            [DebuggerStepThrough]
            get { return _NoteID; }
        }
        internal Note RecordedNote {
            [DebuggerStepThrough]
            get { return _RecordedNote; }
        }

        public NoteStep(RecorderStepActions operation, int notenumber, Note note)
            : base(FlowChartObjectTypes.Note, operation)
        {
            _NoteID = notenumber;
            // The Note copy constructor is used so the recorded note is separate from the live one
            // and later edits to it do not reach this step.
            _RecordedNote = new Note(note);
        }

        public void SwapOperation(NoteStep newNoteOp)
        {
            _NoteID = newNoteOp.NoteID;
            // The other step's note copy is kept as is, not copied again, so both steps then share
            // one Note instance.
            _RecordedNote = newNoteOp.RecordedNote;
        }

        public override String ToString()
        {
            return String.Format("Note.{0}: {1}",
                Action.ToString(), _RecordedNote.ToString());
        }

        public override void Dump()
        {
            Debug.WriteLine(ToString());
        }
    }
}
