using System;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// The EasyTrac trace state of one block in monitor mode. The editor writes the block's status
    /// byte from the controller into FCEState, which decodes it into the block state and the
    /// states of the block's Out, Yes and No lines. The byte carries the block's execution
    /// tracking in bits 0-1 (0 = not executed, 1 = the chart waits at this block, 2 = executed in
    /// earlier scans, 3 = executed in the last scan, as NanoSimulator.BlockState.BlockTracking),
    /// bit 2 = the Out (or Yes) line was taken and bit 3 = the No line was taken.
    /// </summary>
    public class EasyTracBlockState
    {
        private const byte TrackingMask = 0x03;
        private const byte YesTakenBit = 0x04;
        private const byte NoTakenBit = 0x08;

        private byte _FCEState;
        private EasyTracStates _BlockState;
        private EasyTracStates _OutState;
        private EasyTracStates _YesState;
        private EasyTracStates _NoState;
        private EasyTracStates _FlowchartState;

        public EasyTracBlockState()
        {
            Clear();
        }

        /// <summary>
        /// Raw status byte of the block. Setting it decodes the block and line states.
        /// </summary>
        public byte FCEState
        {
            get { return _FCEState; }
            set
            {
                _FCEState = value;
                switch (value & TrackingMask)
                {
                    case 0:
                        _BlockState = EasyTracStates.Never;
                        break;
                    case 1:
                        _BlockState = EasyTracStates.Executing;
                        break;
                    case 2:
                        _BlockState = EasyTracStates.Sometimes;
                        break;
                    default:
                        _BlockState = EasyTracStates.Always;
                        break;
                }
                // A line shows the state of its block when it was taken, and Never otherwise.
                _OutState = ((value & YesTakenBit) != 0) ? _BlockState : EasyTracStates.Never;
                _YesState = _OutState;
                _NoState = ((value & NoTakenBit) != 0) ? _BlockState : EasyTracStates.Never;
            }
        }

        /// <summary>How often the block executed.</summary>
        public EasyTracStates BlockState
        {
            get { return _BlockState; }
        }

        /// <summary>State of the Out line of a one-destination block.</summary>
        public EasyTracStates OutState
        {
            get { return _OutState; }
        }

        /// <summary>State of the Yes line of a two-destination block.</summary>
        public EasyTracStates YesState
        {
            get { return _YesState; }
        }

        /// <summary>State of the No line of a two-destination block.</summary>
        public EasyTracStates NoState
        {
            get { return _NoState; }
        }

        /// <summary>Mode of the whole chart, shown on its Begin and Return blocks.</summary>
        public EasyTracStates FlowchartState
        {
            get { return _FlowchartState; }
        }

        public void SetFlowchartState(EasyTracStates state)
        {
            _FlowchartState = state;
        }

        /// <summary>Overrides the decoded block state (e.g. the entry block of a waiting chart).</summary>
        public void SetBlockState(EasyTracStates state)
        {
            _BlockState = state;
        }

        /// <summary>Resets the block to "not traced": every state Disabled and FCEState 0.</summary>
        public void Clear()
        {
            _FCEState = 0;
            _BlockState = EasyTracStates.Disabled;
            _OutState = EasyTracStates.Disabled;
            _YesState = EasyTracStates.Disabled;
            _NoState = EasyTracStates.Disabled;
            _FlowchartState = EasyTracStates.Disabled;
        }

        public override string ToString()
        {
            return string.Format("0x{0:x2} Block={1} Out={2} Yes={3} No={4} Chart={5}",
                _FCEState, _BlockState, _OutState, _YesState, _NoState, _FlowchartState);
        }
    }
}
