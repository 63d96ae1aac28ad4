using System;
using System.Collections.Generic;

namespace BusinessObjects
{
    /// <summary>
    /// One rung of a ladder chart: the rows FirstRow to LastRow, closed by a RungEnd block. The
    /// FlowChart builds its rungs from the RungEnd blocks and hands them out through GetRung,
    /// LastRung and FindRungEnd; the undo recorder adds and removes blocks and moves LastRow.
    /// </summary>
    public class Rung
    {
        private int _FirstRow;
        private int _LastRow;
        private RungEndBlock _RungEnd;
        private List<BlockBase> _Blocks;

        internal Rung(int firstRow, int lastRow, RungEndBlock rungEnd)
        {
            _FirstRow = firstRow;
            _LastRow = lastRow;
            _RungEnd = rungEnd;
            _Blocks = new List<BlockBase>();
            if (rungEnd != null)
                rungEnd.Rung = this;
        }

        /// <summary>First row of the rung.</summary>
        public int FirstRow
        {
            get { return _FirstRow; }
        }

        /// <summary>Last row of the rung; expanding or contracting the rung moves it by one.</summary>
        public int LastRow
        {
            get { return _LastRow; }
            set { _LastRow = value; }
        }

        /// <summary>Number of rows in the rung.</summary>
        public int Height
        {
            get { return _LastRow - _FirstRow + 1; }
        }

        /// <summary>The block that closes the rung. It has an address but no cell.</summary>
        public BlockBase RungEnd
        {
            get { return _RungEnd; }
        }

        /// <summary>The blocks placed in this rung, the RungEnd block not included.</summary>
        internal List<BlockBase> Blocks
        {
            get { return _Blocks; }
        }

        public void AddBlock(BlockBase block)
        {
            if (!_Blocks.Contains(block))
                _Blocks.Add(block);
            block.Rung = this;
        }

        public void DeleteBlock(BlockBase block)
        {
            _Blocks.Remove(block);
            block.Rung = null;
        }

        public override string ToString()
        {
            return string.Format("Rung rows {0}-{1}, {2} blocks", _FirstRow, _LastRow, _Blocks.Count);
        }
    }
}
