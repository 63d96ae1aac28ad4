using System;
using System.Data;
using System.Timers;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Security.Principal;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// This object simulates the program execution of a .
    /// program.
    /// </summary>
    public class NanoSimulator
    {
		// Public items
        public enum ScanModes { Stopped, Running, Paused, SingleScan, SingleStep,
            // Other names callers use for the members above (same values).
            smRunning = Running, smInactive = Stopped, smScanPause = Paused };

		// VB26 Direct Commed interface
		// Constants
		private const byte NUL = 0;
		private const byte ACK = 6;
		private const byte NAK = 21;

		private Project _Project;

        // Scan Data
        //-------------
        private int _ScanCount;						// Number of executed scans.
        private ScanModes _ScanMode;				// Scan mode.
		private QueryPerfCounter _PerformanceTimer;	// Performance Counter.
        private MMTimer _ScanTimer;					// Simulator scan timer.
        private int _ScanTimerInterval;				// Scan interval timer.
        private long _TickCount;

        // Input/Output Data
        //------------------
        private IOExchangeData _IOExchange;

        // Timer Data
        //-------------
        private long _TimeAtStart;					// Time at simulator start.
        private long _TimeAtLastScan;				// Time at last scan.
        private int _MSecFromStart;					// Time since start.
        private int _MSecFromLastScan;				// Time sincle last scan.

        // Scan Control
        //-------------
        private bool _ScanInProcess;				// True if scan in process.
		private bool _BrararaConnected;
		private List<FlowChartState> _FlowchartStates;	// List of flowchart states.

        // Data item states
        //-------------
        private DataItemState _Inputs;
        private DataItemState _Outputs;
        private DataItemState _Flags;
        private DataItemState _FKeys;
        private DataItemState _AnalogIns;
        private DataItemState _AnalogOuts;
        private DataItemState _Registers;
        private DataItemState _TmrCntrs;
        private DataItemState _HSCs;

        public int ScanCount { get { return _ScanCount; } }
        public ScanModes ScanMode { get { return _ScanMode; } }
        public IOExchangeData IOExchange { get { return _IOExchange; } }
        public List<FlowChartState> FlowchartStates { get { return _FlowchartStates; } }

		// User Test Mode
		private int[] _ActiveEasyTracFlowchart;
		public int[] ActiveEasyTracFlowchart
		{
			get { return _ActiveEasyTracFlowchart; }	// Only first one supported.
			set { _ActiveEasyTracFlowchart = value; }
		}

		// Called at the end of each scan and when the simulator stops.
		public delegate void EndOfScanDelegate();
		public EndOfScanDelegate EndOfScan_Event;
        
		// Define the simulator state change event and it's handlers.
		public delegate void StateChangeEventHandler(object sender, StateChangeEventArgs e);
		public event StateChangeEventHandler StateChangeEvent;
		/// <summary>
		/// Carries the new scan mode name as its message.
		/// </summary>
		public class StateChangeEventArgs : EventArgs
		{
			private string _Message = "";

			// The default constructor.
			public StateChangeEventArgs() {}
			// The preferred constructor.
			public StateChangeEventArgs(string message) { _Message = message; }
			// Accessor for the '_message' field.
			public string Message
			{
				get { return _Message; }
				set { _Message = value; }
			}
		}

		/// <summary>
		/// Handlers run on the caller's thread, which for the timer path may be the timer's thread.
		/// </summary>
		private void RaiseStateChangeEvent()
		{
			StateChangeEventHandler handler = StateChangeEvent;
			StateChangeEventArgs args = new StateChangeEventArgs(_ScanMode.ToString());
			if (handler != null)
			{
				// A delegate is actually a multicaster delegate.  
				// It's possible that more than one client will be 
				// registered as receiving event notifications from the sender.
				// So, the sender enumerates over its list of clients and 
				// invokes each client's delegate. 
				handler(this, args);
			}
		}
		// Give the NanoSimulator a public list of DataItemState objects
		// for access by other visual components.
		private SortedList<DITypes, DataItemState> _DIList;
		public SortedList<DITypes, DataItemState> DIList { get { return _DIList; } }

		// Hold a public list of DIItem masks that are OR'ed with the regular masks.
		private SortedList<DITypes, BitArray> _TransientForceList;
		public SortedList<DITypes, BitArray> TransientForceList { get { return _TransientForceList; } }

        // Declare supporting simple classes.
        //------------------------------------------------------------
        public class DataItemState
        {
            private DITypes _Type;
            private int _Count;
            private BitFields[] _CurState;
            private BitFields[] _PrevState;
            private int[] _Values;
            private int[] _Presets;
            private DISubTypes[] _SubType;
            private bool[] _Retentive;

            public int Count { get { return _Count; } }
            public DISubTypes[] SubType
            {
                get { return _SubType; }
                set { _SubType = value; }
            }
            public bool[] Retentive { get { return _Retentive; } }

            public DataItemState(DITypes type, int count)
            {
                _Type = type;
                _Count = count;
                _CurState = new BitFields[count];
                _PrevState = new BitFields[count];
                _SubType = new DISubTypes[count];
                _Retentive = new bool[count];
                switch (_Type)
                {
                    case DITypes.DIINPUT:
                    case DITypes.DIFLAG:
                        break;

                    case DITypes.DIOUTPUT:
                    case DITypes.DIFKEY:
                    case DITypes.DIANALOGIN:
                    case DITypes.DIANALOGOUT:
                    case DITypes.DIHSC:
                    case DITypes.DIREGISTER:
                    case DITypes.DITMRCNTR:
                        _Values = new int[count];
                        _Presets = new int[count];
                        break;

                    default:			// Programming Error
                        Debug.Assert(false, "Invalid Type");
                        break;
                }
                for (int i = 0; i < count; i++)
                {
                    _CurState[i] = BitFields.None;
                    _PrevState[i] = BitFields.None;
                    // Only value-type items have value and preset arrays. Inputs and flags hold
                    // state bits only.
                    if (IsValueDataItem)
                    {
                        _Values[i] = 0;
                        _Presets[i] = 0;
                    }
                    _SubType[i] = DISubTypes.None;
                }
            }

            /// <summary>
            /// Value arrays exist only for the types in the second switch group above, so this is
            /// false for inputs and flags.
            /// </summary>
            public bool IsValueDataItem { get { return _Values != null; } }

            // Test for one or more bits turned ON.
            public bool IsForced(BitFields bitState)
            {
                return ((bitState & BitFields.Forced) == BitFields.Forced);
            }

            // Copy the requested state (minus forces) into a bit array.
            //-------------------------------------------------------------------
            public void CopyBitsToArray(NanoSimulator.BitArray bitArray, BitFields field)
            {
                // The destination must have at least Count bits. Extra bits are left untouched.
                Debug.Assert(bitArray.Length >= _Count, "bitArray.Length >= _Count");
                for (int i = 0; i < _Count; i++)
                    bitArray[i] = TestBit(i, field);
            }


            // Copy the state from a bit array.
            //-------------------------------------------------------------------
            public void CopyBitsFromArray(NanoSimulator.BitArray bitArray, BitFields field)
            {
                Debug.Assert(bitArray.Length >= _Count, "bitArray.Length >= _Count");
                for (int i = 0; i < _Count; i++)
                    SetBitValue(i, field, bitArray[i]);
            }


            // Copy the values to an array
            //-------------------------------------------------------------------
            public void CopyValuesToArray(int[] valueArray)
            {
                Debug.Assert(valueArray.Length >= _Count, "bitArray.Length >= _Count");
                for (int i = 0; i < _Count; i++)
                    valueArray[i] = _Values[i];
            }


            // Copy the values from an array.
            //-------------------------------------------------------------------
            public void CopyValuesFromArray(int[] valueArray)
            {
                Debug.Assert(valueArray.Length >= _Count, "bitArray.Length >= _Count");
                for (int i = 0; i < _Count; i++)
                    _Values[i] = valueArray[i];
            }


            // Test for one or more bits turned ON.
            public bool TestBit(int index, BitFields field)
            {
                if (field == BitFields.ForceOrBitVal)
                {
                    // Return the Forcing field if it is active.  Otherwise,
                    // return the data value.
                    if ((_CurState[index] & BitFields.Forced) == BitFields.Forced)
                        return ((_CurState[index] & BitFields.ForceVal) == BitFields.ForceVal);
                    else
                        return ((_CurState[index] & BitFields.BitVal) == BitFields.BitVal);
                }
                else
                {
                    return ((_CurState[index] & field) == field);
                }
            }
            public bool TestBit(int index, DecisionItem.TestCondition condition)
            {
                // XIO and XIC lines behave differently.  They have 8 different tests.

                if (_Type == DITypes.DITMRCNTR || _Type == DITypes.DIHSC)
                {
                    // For timers/counters and HSCs, ON/OFF/edges test the Done bit, and the
                    // Enable* conditions test the Enabled bit. An edge is true only in the scan
                    // where the bit differs from the saved previous state.
                    switch (condition)
                    {
                        case DecisionItem.TestCondition.ON:			// Timer/Counter Done
                            return ((_CurState[index] & BitFields.Done) != 0);
                        case DecisionItem.TestCondition.OFF:		// !Timer/Counter Done
                            return ((_CurState[index] & BitFields.Done) == 0);
                        case DecisionItem.TestCondition.RISING:		// +Timer/Counter Done
                            return ((_CurState[index] & BitFields.Done) != 0 &&
                                    (_PrevState[index] & BitFields.Done) == 0);
                        case DecisionItem.TestCondition.FALLING:	// -Timer/Counter Done
                            return ((_CurState[index] & BitFields.Done) == 0 &&
                                    (_PrevState[index] & BitFields.Done) != 0);

                        case DecisionItem.TestCondition.EnableON:	// Timer/Counter Enabled
                            return ((_CurState[index] & BitFields.Enabled) != 0);
                        case DecisionItem.TestCondition.EnableOFF:	// !Timer/Counter Enabled
                            return ((_CurState[index] & BitFields.Enabled) == 0);
                        case DecisionItem.TestCondition.EnableRISING:	// +Timer/Counter Enabled
                            return ((_CurState[index] & BitFields.Enabled) != 0 &&
                                    (_PrevState[index] & BitFields.Enabled) == 0);
                        case DecisionItem.TestCondition.EnableFALLING:	// -Timer/Counter Enabled
                            return ((_CurState[index] & BitFields.Enabled) == 0 &&
                                    (_PrevState[index] & BitFields.Enabled) != 0);
                    }
                }
                else
                {
                    switch (condition)
                    {
                        case DecisionItem.TestCondition.ON:			// XIC_ON
                            return TestBit(index, BitFields.ForceOrBitVal);
                        case DecisionItem.TestCondition.OFF:			// XIC_OFF
                            return !TestBit(index, BitFields.ForceOrBitVal);

                        // Edge tests compare the raw BitVal of this scan with the last scan and
                        // ignore forcing. ON/OFF go through ForceOrBitVal and do respect forcing.
                        case DecisionItem.TestCondition.RISING:		// XIC_RIS
                            return ((_CurState[index] & BitFields.BitVal) != 0
                                    && (_PrevState[index] & BitFields.BitVal) == 0);
                        case DecisionItem.TestCondition.FALLING:		// XIC_FALL
                            return ((_CurState[index] & BitFields.BitVal) == 0
                                    && (_PrevState[index] & BitFields.BitVal) != 0);
                    }
                }
                System.Diagnostics.Debug.Assert(false, "Invalid Test Condition");
                return false;
            }

            // Set one or more bits.
            public void SetBit(int index, BitFields field)
            {
                _CurState[index] |= field;
            }


            // Get one or more bits.
            public bool GetBit(int index, BitFields field)
            {
                return ((_CurState[index] & field) == field);
            }

			// Clear one or more bits.
			//------------------------------------------------------------
			public void ClearBit(int index, BitFields field)
			{
				// Keeps every bit of the current state except those in field. The expression works
				// out to cur & ~field, so clearing a bit that is already off changes nothing.
				_CurState[index] &= (BitFields) ((byte)_CurState[index] & ~(byte)field);
			}


			// Toggle one or more bits
			//------------------------------------------------------------
			public void ToggleBit(int index, BitFields field)
			{
				_CurState[index] ^= field;
			}


            // Set one or more bits to the specified value.
            public void SetBitValue(int index, BitFields field, bool value)
            {
                if (value)
                {
                    SetBit(index, field);
                }
                else
                {
                    ClearBit(index, field);
                    // On unforcing, the forced value becomes the real value, so the point keeps
                    // the state it was forced to instead of jumping back to a stale BitVal.
                    // ForceVal is then cleared.
                    if (field == BitFields.Forced)
                    {
                        // Copy FORCE_VAL to BIT_VAL when unforcing.
                        SetBitValue(index, BitFields.BitVal, GetBit(index, BitFields.ForceVal));
                        ClearBit(index, BitFields.ForceVal);
                    }
                }
            }

            // Save the current state before starting a new scan.
            //------------------------------------------------------------
            public virtual void SaveState()
            {
                // Called at the start of each scan. Edge tests compare against this copy.
                for (int i = 0; i < _CurState.Length; i++)
                    _PrevState[i] = _CurState[i];
            }


            // Get the specified value.
            public int GetValue(int index, ValueFields field)
            {
                Debug.Assert(IsValueDataItem, "IsValueDataItem");
                switch (field)
                {
                    case ValueFields.NumVal:
                        return _Values[index];

                    case ValueFields.Accumulator:
                        // Time-subtype values are stored in milliseconds, while Accumulator and
                        // Preset are read and written in packed h/m/s. NumVal always gives the raw
                        // milliseconds.
                        if (_SubType[index] == DISubTypes.dsTime)
                            return ConvertMSec2HMS(_Values[index]);
                        else
                            return _Values[index];

                    case ValueFields.Preset:
                        if (_SubType[index] == DISubTypes.dsTime)
                            return ConvertMSec2HMS(_Presets[index]);
                        else
                            return _Presets[index];

                    default:
                        // ValueFields outside the three cases throw here, while SetValue ignores
                        // them.
                        throw new Exception("ValueItem.GetValue: invalid value type.");
                }
            }


            // Set the specified values.
            public void SetValue(int index, ValueFields field, int value)
            {
                Debug.Assert(IsValueDataItem, "IsValueDataItem");
                switch (field)
                {
                    case ValueFields.NumVal:
                        _Values[index] = value;
                        break;

                    case ValueFields.Accumulator:
                        if (_SubType[index] == DISubTypes.dsTime)
                            _Values[index] = ConvertHMS2MSec(value);
                        else
                            _Values[index] = value;
                        break;

                    case ValueFields.Preset:
                        if (_SubType[index] == DISubTypes.dsTime)
                            _Presets[index] = ConvertHMS2MSec(value);
                        else
                            _Presets[index] = value;
                        break;
                }
            }


            // Update counter accumulator by 1 count.
            public void IncrementValue(int index)
            {
                Debug.Assert(_Type == DITypes.DITMRCNTR, "Type == DITypes.DITMRCNTR");
                Debug.Assert(index >= 0, "index >= 0");
                Debug.Assert(index < _Count, "index < _Count");
                // The counter stops at 99,999,999, and DecrementValue stops at 0, so the
                // accumulator stays within 0..99,999,999.
                if (_Values[index] < 99999999) _Values[index]++;
            }


            // Update counter accumulator by 1 count.
            public void DecrementValue(int index)
            {
                Debug.Assert(_Type == DITypes.DITMRCNTR, "Type == DITypes.DITMRCNTR");
                Debug.Assert(index >= 0, "index >= 0");
                Debug.Assert(index < _Count, "index < _Count");
                if (_Values[index] > 0) _Values[index]--;
            }


            // Update all timer/counter accumulators.
            public void ProcessTmrCntrs(int deltaTime)
            {
                Debug.Assert(_Type == DITypes.DITMRCNTR, "_DIType == DITypes.DITMRCNTR");
                for (int i = 0; i < _Count; i++)
                {
                    // For counters, Done is only set here when the accumulator reaches the preset.
                    // It is never cleared here, and Increment/DecrementValue do not touch it.
                    if (_SubType[i] == DISubTypes.Integer)
                    {
                        if (_Values[i] >= _Presets[i])
                        {
                            this.SetBit(i, BitFields.Done);
                        }
                    }
                    else
                    {
                        if (this.TestBit(i, BitFields.Enabled))
                        {
                            // A timer counts only while Enabled. When it reaches the preset, the
                            // accumulator is clamped to the preset, Enabled is cleared and Done is
                            // set, so it stops until something enables it again. For example, with
                            // preset 1000 and 995 + 20 ms, the accumulator becomes 1000.
                            _Values[i] += deltaTime;
                            if (_Values[i] >= _Presets[i])
                            {
                                // Clamp timmer accumulator at preset.
                                _Values[i] = _Presets[i];
                                // Stop the timer.
                                this.ClearBit(i, BitFields.Enabled);
                                // Turn the done bit on.
                                this.SetBit(i, BitFields.Done);
                            }
                        }
                    }
                }
            }


            // Update all out pulse generators.
            public void ProcessOutputs(int deltaTime)
            {
                Debug.Assert(_Type == DITypes.DIOUTPUT, "_DIType == DITypes.DIOUTPUT");
                for (int i = 0; i < _Values.Length; i++)
                {
                    if (TestBit(i, BitFields.PulseOn))
                    {
                        _Values[i] += deltaTime;
                        if (_Values[i] >= _Presets[i])
                        {
                            // The output bit is cleared before PulseOn, so once the pulse time is
                            // reached the output always ends off.
                            this.ClearBit(i, BitFields.BitVal);		// Always off first.
                            this.ClearBit(i, BitFields.PulseOn);
                        }
                    }
                    else if (TestBit(i, BitFields.FlashOn))
                    {
                        _Values[i] += deltaTime;
                        if (_Values[i] >= _Presets[i])
                        {
                            // The preset is subtracted instead of zeroing the accumulator, so the
                            // overshoot carries into the next half-period. For example, with
                            // preset 500 and a 530 ms total, the accumulator restarts at 30 and
                            // the average flash rate holds even when scans are late.
                            _Values[i] -= _Presets[i];		// Adjust clock to maintain actual flash rate.
                            this.ToggleBit(i, BitFields.BitVal);
                        }
                    }
                }
            }


            // The reset all state, value, and preset fields.
            //------------------------------------------------------------
            public void ResetAll()
            {
                // Clears state, values and presets, but not the Retentive flags or subtypes, which
                // Initialize loads afterwards.
                for (int i = 0; i < Count; i++)
                {
                    _CurState[i] = BitFields.None;
                    _PrevState[i] = BitFields.None;
                    if (_Values != null)
                    {
                        _Values[i] = 0;
                        _Presets[i] = 0;
                    }
                }
            }


            // Clear all bits that are forced.
            //------------------------------------------------------------
            public void ClearAllForces()
            {
                for (int i = 0; i < Count; i++)
                {
                    // Only the Forced bit is removed. ForceVal stays set but is ignored while
                    // Forced is off.
                    _CurState[i] = (_CurState[i] & ~(BitFields.Forced));
                }
            }
			
            // Zero all non-retentive items, keeping their forcing bits.
            //------------------------------------------------------------
            public void ZeroAllNonRetentiveItems()
            {
                for (int i = 0; i < Count; i++)
                {
                    if (!_Retentive[i])
                    {
                        // Non-retentive items keep only their forcing bits (Forced and ForceVal).
                        // All other state is dropped and values go to 0. Presets are always kept.
                        _CurState[i] = _CurState[i] & BitFields.ForcingBits;
                        if (IsValueDataItem)
                            _Values[i] = 0;
                    }
                }
            }

            private int ConvertHMS2MSec(int hmsVal)
            {
                // The packed value holds seconds in bits 0-7, minutes in bits 8-15 and hours in
                // bits 16-23. For example, 0x010203 is 1 h 2 m 3 s, which is 3723 s or 3,723,000
                // ms.
                int msVal = ((hmsVal & 0xFF) + (((hmsVal >> 8) & 0xFF) * 60) + (((hmsVal >> 16) & 0xFF) * 3600)) * 1000;
                return msVal;
            }


            private int ConvertMSec2HMS(int msVal)
            {
                // Milliseconds below one second are dropped. For example, 3,723,999 ms becomes
                // 3723 s, then 3 s + (2 << 8) + (1 << 16) = 0x010203. Hours are not masked, so
                // they take all the bits above 16.
                msVal /= 1000;
                int hmsVal = (msVal % 60);
                hmsVal += (((msVal / 60) % 60) << 8);
                hmsVal += ((msVal / 3600) << 16);
                return hmsVal;
            }
        }




        //==============================
        // Bit operations
        //==============================
        // Bit field for Data Items
        //==============================
        [System.Flags]
        public enum BitFields : byte
        {
            None		    = 0x00,
            BitVal		    = 0x01,		// Primary State
			Enabled		    = 0x02,		// Enabled (Timers/Counters)
			Done		    = 0x04,		// Done    (Timers/Counters/HSC)
            Forced          = 0x08,		//+Forced
            ForceVal        = 0x10,		// Forced Value
            PulseOn         = 0x20,		// One Time Pulse Generator Enabled.
            FlashOn         = 0x40,		// Flash Generator Enabled.

			/// <summary>
			/// As a plain mask this would test BitVal and ForceVal together. TestBit gives it a
			/// separate meaning.
			/// </summary>
			ForceOrBitVal	= 0x11,		// Composite BitFields for convenience.
			/// <summary>
			/// Bitwise composite values. ForceOrBitVal is handled specially by TestBit, while
			/// ForcingBits is used as a mask.
			/// </summary>
			ForcingBits		= 0x18,		// Composite of ForceBit and ForceVal.
        }

        //==============================
        // Bit field for Data Values
        //==============================
        [System.Flags]
        public enum ValueFields : byte
        {
            NumVal		= 0x00,		// Default
            Accumulator	= 0x01,		// Value is Accumulator  (converts to NumVal for INT type)
			Preset      = 0x02,		// Value is Preset (convert to NumVal for INT type).
        }




        // Declare scan state information.
        public class BlockState
        {
            public BlockBase Block;
            public int BlockTracking;
            public bool YesBranchActive;
            public bool NoBranchActive;

            public BlockState(BlockBase block)
            {
                this.Block = block;
            }

            public void ResetState()
            {
                // 3 is the value given to a block evaluated on the current scan. The end-of-scan
                // cleanup counts it down.
                BlockTracking = 3; 
                YesBranchActive = false;
                NoBranchActive = false;
            }

            public override string ToString()
            {
                return string.Format("{0} state(Blk# {1}) = {2}:{3}{4}",
                                        Block.ToString(), Block.Number,
                                        BlockTracking,
                                        YesBranchActive ? "T" : "F",
                                        NoBranchActive ? "T" : "F");
            }
        }

        /// <summary>
        /// Per-flowchart execution state. NextBlock is the waypoint where the next scan resumes.
        /// </summary>
        public class FlowChartState
        {
            public FlowChart Flowchart;
            public List<BlockState> BlockStates;
            public bool LastEnableState;
            public BlockBase NextBlock;
            public int NextBlockRow;
            public int NextBlockCol;
            public bool WaitBlockActive;
            public long WaitBlockAccumulator;
            public long WaitBlockPreset;
			public bool FirstScanAfterEasyTracReset;
			public int ScansFromLastReset;

            public FlowChartState(FlowChart flowchart)
            {
                this.Flowchart = flowchart;

                // Create an entry for each block in the flowchart.
                BlockStates = new List<BlockState>(Flowchart.Blocks.Count);
                int lastBlockNumber = -1;
                foreach (BlockBase block in Flowchart.Blocks)
                {
                    // Evaluation depends on block numbers rising through the list. The scan loop
                    // stops at the first non-increasing jump, and BlockStates is indexed by block
                    // number. Out-of-order numbers therefore throw here rather than letting a
                    // flowchart loop or hit the wrong state entry.
                    if (block.Number < lastBlockNumber) throw new Exception("FlowChartState.FlowChartState: Blocks numbers are out of order.");
                    BlockState blockState = new BlockState(block);
                    BlockStates.Add(blockState);
                }

                // Flush all pending blocks on restart.
                LastEnableState = false;
                NextBlock = null;
                WaitBlockAccumulator = 0;
				FirstScanAfterEasyTracReset = true;
			}

            public void ResetState()
            {
                // After a reset each flowchart resumes at its enable block. LastEnableState false
                // makes the next enabled scan restart at block 1.
                NextBlock = BlockStates[0].Block; // Always Enable GX2
                LastEnableState = false;

                // Flush all pending blocks on restart.
                foreach (BlockState blockState in BlockStates)
                    blockState.ResetState();
            }

            public override string ToString()
            {
                return string.Format("'{0}' State (Order={1}, Enable={2}, Block={3}, ScanCount={4}",
                                        Flowchart.Name,
                                        Flowchart.ExecutionOrder,
                                        LastEnableState.ToString(),
										NextBlock.Number,
										ScansFromLastReset);
            }

			/// <summary>
			/// Clears all block tracking so a test scan or step shows only the blocks reached from
			/// this point on.
			/// </summary>
			public void ResetEasyTracStates()
			{
				foreach (BlockState blockState in BlockStates)
					blockState.BlockTracking = 0;
				FirstScanAfterEasyTracReset = true;
				ScansFromLastReset = 0;
			}
		}


        // The default constructor.
        public NanoSimulator(Project project)
        {
            _Project = project;
        }


        // Initialize the simulator.
        public void Initialize(int interval)
        {
            if (TraceTest(TraceFlags.Control))
            {
                App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, "Initialize Simulator");
            }


            _Flags = new DataItemState(DITypes.DIFLAG, _Project.DataItemView(DITypes.DIFLAG).Count);
            _Registers = new DataItemState(DITypes.DIREGISTER, _Project.DataItemView(DITypes.DIREGISTER).Count);
            _TmrCntrs = new DataItemState(DITypes.DITMRCNTR, _Project.DataItemView(DITypes.DITMRCNTR).Count);
            _FKeys = new DataItemState(DITypes.DIFKEY, _Project.DataItemView(DITypes.DIFKEY).Count);
            _Inputs = new DataItemState(DITypes.DIINPUT, App.Max_Inputs);
            _Outputs = new DataItemState(DITypes.DIOUTPUT, App.Max_Outputs);
            _AnalogIns = new DataItemState(DITypes.DIANALOGIN, App.Max_AnalogIns);
            _AnalogOuts = new DataItemState(DITypes.DIANALOGOUT, App.Max_AnalogOuts);
            _HSCs = new DataItemState(DITypes.DIHSC, App.Max_HSCs);

            _DIList = new SortedList<DITypes, DataItemState>();

            _DIList.Add(DITypes.DIINPUT, _Inputs);
            _DIList.Add(DITypes.DIOUTPUT, _Outputs);
            _DIList.Add(DITypes.DIFLAG, _Flags);
            _DIList.Add(DITypes.DIFKEY, _FKeys);
            _DIList.Add(DITypes.DIANALOGIN, _AnalogIns);
            _DIList.Add(DITypes.DIANALOGOUT, _AnalogOuts);
            _DIList.Add(DITypes.DIREGISTER, _Registers);
            _DIList.Add(DITypes.DITMRCNTR, _TmrCntrs);
            _DIList.Add(DITypes.DIHSC, _HSCs);


			// Initialize the active EasyTrac flowcharts.

			_ActiveEasyTracFlowchart = new int[4];
			for (int i = 0; i < 4; i++)
			{
				_ActiveEasyTracFlowchart[i] = -1;
			}

			// Clear all state and value fields, but NOT retention status.
			// Take from master state after transfer.
            foreach (DataItemState diState in _DIList.Values)
            {
                diState.ResetAll();
            }

            // Create the I/O exchange data structures.
            _IOExchange = new IOExchangeData(_Flags.Count,
                                             _Inputs.Count,
                                             _Outputs.Count,
                                             _AnalogIns.Count,
                                             _AnalogOuts.Count,
                                             _HSCs.Count,
                                             _FKeys.Count,
                                             _Project.Configuration.GetMaxDICount(DITypes.DIDISPLAY),
                                             8,
                                             4,
                                             20);

            // The simulator keeps its own FKey state in step with the data-entry availability. The
            // exchange object keeps its copy the same way.
            _IOExchange.OperatorDisplay.DataEntryAvailableChangedEvent += DataEntryAvailable_ChangedEvent;
            

            // Share the force bits between the I/O exchange and the simulator internal state.
            // No need to copy forces from one storage to another later.

			// This is not enough.  Forces are actually driven from the state.  _IOExchange.Forces
			// are from the programmer panel and only take effect when an App.Read/Write is done.

            _TransientForceList = new SortedList<DITypes, BitArray>();
            _TransientForceList.Add(DITypes.DIINPUT, _IOExchange.InputForces);
            _TransientForceList.Add(DITypes.DIOUTPUT, _IOExchange.OutputForces);
            _TransientForceList.Add(DITypes.DIFLAG, _IOExchange.FlagForces);
            _TransientForceList.Add(DITypes.DIANALOGIN, _IOExchange.AnalogInputForces);
            _TransientForceList.Add(DITypes.DIANALOGOUT, _IOExchange.AnalogOutputForces);




            // Initialize the flowchart states.
            _FlowchartStates = new List<FlowChartState>(_Project.FlowCharts.Count);
            // States are built in execution order, so the scan runs flowcharts in that order.
            for (int i = 0; i < _Project.FlowCharts.Count; i++)
            {
                FlowChart _Flowchart = _Project.FlowchartRefForExecutionOrder(i);
                Debug.Assert(_Flowchart != null, "flowchart != null");

                FlowChartState _FlowchartState = new FlowChartState(_Flowchart);
                _FlowchartStates.Add(_FlowchartState);
            }


            // Initialize the scan communication, performance timer and timer.
            _ScanMode = ScanModes.Stopped;
            _ScanCount = 0;
            _ScanInProcess = false;

            _TickCount = 0;
            _TimeAtStart = DateTime.Now.Ticks / 10;
            _TimeAtLastScan = _TimeAtStart;
            _MSecFromStart = 0;
            _MSecFromLastScan = 0;


			// Set the retentive flags for the bits.

			// Flags are all bits.
			for (int i = 0; i < _Flags.Count; i++)
			{
				DataRowView ditem = _Project.DataItemView(DITypes.DIFLAG)[i];
				DataItem dataItem = new DataItem(ditem);
				_Flags.Retentive[i] = dataItem.Retentive;
			}

			// Registers are all 32-bit numbers.
			for (int i = 0; i < _Registers.Count; i++)
			{
				DataRowView ditem = _Project.DataItemView(DITypes.DIREGISTER)[i];
				DataItem dataItem = new DataItem(ditem);
				_Registers.Retentive[i] = dataItem.Retentive;
			}

            // Timers/Counters are all 32-bit numbers.
            for (int i = 0; i < _TmrCntrs.Count; i++)
            {
                DataRowView ditem = _Project.DataItemView(DITypes.DITMRCNTR)[i];
                DataItem dataItem = new DataItem(ditem);
                _TmrCntrs.Retentive[i] = dataItem.Retentive;
                _TmrCntrs.SubType[i] = dataItem.SubType;

                // Set the default presets.
                int presetVal = dataItem.ConvertDataItemValueStringToInt32();
                _TmrCntrs.SetValue(i, ValueFields.Preset, presetVal);
            }

            // Outputs are all bits and 32-bit pulse values.
            for (int i = 0; i < _Project.DataItemView(DITypes.DIOUTPUT).Count; i++)
            {
                DataRowView ditem = _Project.DataItemView(DITypes.DIOUTPUT)[i];
                DataItem dataItem = new DataItem(ditem);
                _Outputs.Retentive[i] = dataItem.Retentive;
                _Outputs.SubType[i] = dataItem.SubType;

                // Set the default presets.
                int presetVal = dataItem.ConvertDataItemValueStringToInt32();
                _Outputs.SetValue(i, ValueFields.Preset, presetVal);
            }

            // Initialize the real-time performance timer and the scan timer.
            _ScanTimerInterval = interval;
            // The timer objects are created only once. A later Initialize changes the interval
            // field but not the running timer's period.
            if (_PerformanceTimer == null)
            {
                _PerformanceTimer = new QueryPerfCounter();
            }
            if (_ScanTimer == null)
            {
                _ScanTimer = new MMTimer();
                _ScanTimer.Tick += new EventHandler(TimerTick);
                _ScanTimer.Mode = MMTimerMode.Periodic;
                _ScanTimer.Period = _ScanTimerInterval;
                _ScanTimer.Start();
            }
        }


        // Define event handler to enable entering numerical values on the FKEYs for data entry.
        private void DataEntryAvailable_ChangedEvent(object obj, DataEntryAvailableChangedEventArgs e)
        {
            // FKEY 17 enabled for NumericEntry.
            _FKeys.SetBitValue(15, BitFields.BitVal, e.DataEntryAvailable);
        }


        // Terminate the simulator.
        public void Terminate()
        {
            if (TraceTest(TraceFlags.Control))
            {
                App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, "Terminate Simulator");
            }
            if (_ScanTimer != null)
            {
                // Disposing stops further TimerTick calls. A scan already in progress may still
                // finish.
                _ScanTimer.Dispose();
                _ScanTimer = null;
            }
        }


		// Connect Flowchart Pro to this nanosim instance.
		//----------------------------------------
		public void Connect()
		{
			_BrararaConnected = true;
		}

		// Disconnect Flowchart Pro from this nanosim instance.
		//----------------------------------------
		public void Disconnect()
		{
			_BrararaConnected = false;
		}
		
		// Start processing input and output communications.
        public void Start()
        {
            if (_ScanMode == ScanModes.Stopped)
            {
                // Init simulator state.
                this._ScanCount = 0;

                // Zero all non-retentive items and reset them.
                _Outputs.ZeroAllNonRetentiveItems();
                _Flags.ZeroAllNonRetentiveItems();
                _TmrCntrs.ZeroAllNonRetentiveItems();
                _Registers.ZeroAllNonRetentiveItems();

                // Always locate time zero on the first time GX2 is started.
                if (_TimeAtStart == 0)
                    _TimeAtStart = DateTime.Now.Ticks / 10;

                if (TraceTest(TraceFlags.Control))
                    App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, string.Format("{0,8}: Start Simulator", MSecFromStart()));
				_TimeAtLastScan = DateTime.Now.Ticks / 10;
				_ScanMode = ScanModes.Running;
                RaiseStateChangeEvent();
            }
            else if (_ScanMode == ScanModes.Paused)
            {
                _TimeAtLastScan = DateTime.Now.Ticks / 10;
                _ScanMode = ScanModes.Running;
                RaiseStateChangeEvent();
            }
        }


		// Stop processing input and output communications.
        public void Stop()
        {
            if (TraceTest(TraceFlags.Control))
                App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, string.Format("{0,8}: Stop Simulator", MSecFromStart()));
			if (_ScanMode != ScanModes.Stopped)
            {
                _ScanMode = ScanModes.Stopped;
                RaiseStateChangeEvent();
            }

            // Reset the linkage between FlowBlocks.
            foreach (FlowChartState flowchartState in _FlowchartStates)
            {
                // Stopping moves every flowchart back to its enable block, so the next start
                // begins at the top.
                flowchartState.ResetState();
            }

            // The end-of-scan callback also runs on stop so listeners can refresh the final state.
            if (EndOfScan_Event != null)
                EndOfScan_Event();
        }


		// Pause processing of input and output communications.
        public void Pause()
        {
            if (TraceTest(TraceFlags.Control))
                App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, string.Format("{0,8}: Pause Simulator", MSecFromStart()));
			if (_ScanMode != ScanModes.Paused)
            {
                _ScanMode = ScanModes.Paused;
                RaiseStateChangeEvent();
            }
        }


		// Complete one simulation scan.
        public void SingleScan()
        {
            if (TraceTest(TraceFlags.Control))
                App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, string.Format("{0,8} Single Scan Simulator", MSecFromStart()));

			// For GX2 test run, start all FlowChart blocks from the beginning.
			foreach (FlowChartState flowchartState in _FlowchartStates)
				flowchartState.ResetEasyTracStates();
			// The mode is set to SingleScan only while Scan runs. The timer scans only in Running,
			// so it does not add scans afterwards. The mode ends as Paused without raising a
			// state-change event.
			_ScanMode = ScanModes.SingleScan;
			Scan();
            _ScanMode = ScanModes.Paused;
        }


		// Complete one simulation test step.
		public void SingleStep()
		{
            if (TraceTest(TraceFlags.Control))
                App.SimulatorTrace.TraceEvent(TraceEventType.Information, 1, string.Format("{0,8} Single Scan Simulator", MSecFromStart()));

			// For GX2 test run, start all FlowChart blocks from the beginning.
			foreach (FlowChartState flowchartState in _FlowchartStates)
				flowchartState.ResetEasyTracStates();
			// SingleStep mode makes the active test flowchart evaluate one block per call.
			_ScanMode = ScanModes.SingleStep;
			Scan();
            _ScanMode = ScanModes.Paused;
        }


        // Process functions (main)
        //------------------------------------------------------------
        private void TimerTick(object sender, EventArgs e)
        {
            // The periodic timer is stopped while a tick is handled and restarted afterwards, so a
            // long scan cannot stack further ticks behind it.
            _ScanTimer.Stop();
            _TickCount++;
            
            if (TraceTest(TraceFlags.Ticks))
                if ((_TickCount % 10) == 0)
                    App.SimulatorTrace.TraceEvent(TraceEventType.Information, 2, string.Format("Simulator Timer Tick [{0,7}]", _TickCount));

            // Ticks in any mode other than Running only count. No scan is run.
            if (_ScanMode == ScanModes.Running)
                Scan();

            _ScanTimer.Start();
        }


		// Perform the scan.
		//----------------------------------
		public void Scan()
		{
			// Guards against a second scan starting while one is in progress, for example a
			// SingleScan call overlapping a timer-driven scan.
			if (_ScanInProcess) return;

			_ScanInProcess = true;

			// Start the performance timer.
			_PerformanceTimer.Start();

			long timeNow = 0;
			// Get the current time.
			timeNow = DateTime.Now.Ticks / 10;

			// DateTime ticks are 100 ns, so Ticks/10 gives microseconds and /1000 gives
			// milliseconds. For example, a difference of 25,000 µs is 25 ms.
			_MSecFromStart = (int)((timeNow - _TimeAtStart) / 1000);
			_MSecFromLastScan = (int)((timeNow - _TimeAtLastScan) / 1000);

			lock (this)
			{
				// Scan Inputs.
				//----------------------------------
				// Save the last state on all data items.
				_Inputs.SaveState();
				_Outputs.SaveState();
				_Flags.SaveState();
				_FKeys.SaveState();
				_TmrCntrs.SaveState();

				// Process special data items.
				_TmrCntrs.ProcessTmrCntrs(_MSecFromLastScan);		// Timmers/Counters
				_Outputs.ProcessOutputs(_MSecFromLastScan);			// Timed Outputs

				// Transfer exchange data to local state.
				lock (_IOExchange)
				{
					// Transfer inputs from GX4.
					_Inputs.CopyBitsFromArray(_IOExchange.Inputs, BitFields.BitVal);
					_FKeys.CopyBitsFromArray(_IOExchange.FKeys, BitFields.BitVal);
					_AnalogIns.CopyValuesFromArray(_IOExchange.AnalogInputs);

				}

				// Scan Program
				//----------------------------------
				// Scan each flowchart.
				foreach (FlowChartState flowchartState in _FlowchartStates)
				{
					// Evaluate the flowchart from the last waypoint.
					EvaluateFlowchart(flowchartState);
				}


				_ScanCount++;

				// Scang Outputs
				//----------------------------------
				// Transfer exchange data from local state.
				lock (_IOExchange)
				{
					// Outputs are exported with forcing applied, so a forced output reaches the
					// exchange area at its forced value.
					_Outputs.CopyBitsToArray(_IOExchange.Outputs, BitFields.ForceOrBitVal);

					_AnalogOuts.CopyValuesToArray(_IOExchange.AnalogOutputs);
				}
			}


			// Trace Scan Information
			//----------------------------------
			if (TraceTest(TraceFlags.Scan))
			{
				_PerformanceTimer.Stop();
				double PortionOfSecond = (double)_PerformanceTimer.Duration(1) / 1000000.0;
				double scanTime = (double)((timeNow - _TimeAtLastScan) / 1000);
				App.SimulatorTrace.TraceEvent(TraceEventType.Information, 3,
					string.Format("Scan # {0,5} @ {1,08} (Delta: {2:f2}, Duration:{3:f3}",
									_ScanCount,
									_MSecFromStart,
									scanTime,
									PortionOfSecond));
			}

			// Update time elapsed since last scan.
			_TimeAtLastScan = timeNow;

			if (EndOfScan_Event != null)
			{
				EndOfScan_Event();
			}

			// Done
			_ScanInProcess = false;

		}



		// Evaluate the Flowchart starting at the saved wayPoint.
		//----------------------------------
		private void EvaluateFlowchart(FlowChartState fcState)
		{
			bool easyTracMode = false;
			// Only element 0 of the active list is compared, so just one flowchart can be
			// single-stepped.
			if (fcState.Flowchart.ExecutionOrder == _ActiveEasyTracFlowchart[0])
			{
				easyTracMode = (_ScanMode == ScanModes.SingleStep);

				// Always evaluate at the enable block at the beginning of each test scan.
				if (easyTracMode) fcState.ResetEasyTracStates();
			}

			// Always evaluate the enable block.
			// Track enable block.
			fcState.BlockStates[0].BlockTracking = 3;
			fcState.BlockStates[0].NoBranchActive = false;
			// Block 0 is the enable block and is evaluated on every scan. When it is false, the
			// waypoint is pulled back to it and any wait in progress is abandoned, so re-enabling
			// always starts fresh.
			if (!fcState.BlockStates[0].Block.Evaluate(this))
			{
				// Block Disabled
				fcState.BlockStates[0].YesBranchActive = false;
				fcState.NextBlock = fcState.BlockStates[0].Block;	// Haul on enable
				fcState.LastEnableState = false;
				fcState.WaitBlockActive = false;					// Abort result of last wait.
			}
			else
			{
				// Transition from disabled to enabled forces last waypoint to entry after enable.
				if (!fcState.LastEnableState)
				{
					// Only on a false-to-true change of the enable block does execution restart at
					// block 1, the first block after enable. While it stays enabled, execution
					// resumes at the saved waypoint.
					fcState.NextBlock = fcState.BlockStates[1].Block;
					fcState.LastEnableState = true;
				}

				fcState.BlockStates[0].YesBranchActive = true;

				// Evaluate the logic from the saved waypoint.
				bool continueEvaluation;
				do
				{
					// Save where evaluation started (new or at last wait point).
					BlockBase startAtBlock = fcState.NextBlock;

					// Update state in single scan mode.
					if (fcState.FirstScanAfterEasyTracReset)
					{
						// BlockStates is indexed directly by Block.Number, so a block's number
						// must equal its position in Flowchart.Blocks.
						fcState.BlockStates[startAtBlock.Number].ResetState();
					}
					else
					{
						// Update tracking state to T2.
						fcState.BlockStates[startAtBlock.Number].BlockTracking++;
					}

					Connection exitConnection;
					if (startAtBlock.Type == BlockTypes.Wait)
					{
						WaitBlock wb = (WaitBlock)startAtBlock;
						bool preDecision = false;

						// On the first visit a wait block only arms itself and loads its preset.
						// Because NextBlock still points at the wait block, the loop ends and the
						// wait is timed on later scans.
						if (!fcState.WaitBlockActive)
						{
							// Process the pretest block evaluation only
							if (TraceTest(TraceFlags.Blocks))
							{
								App.SimulatorTrace.TraceEvent(TraceEventType.Information, 11,
									string.Format("Scan={0,3}, Wait Block @{1} ({2})",
										_ScanCount,
										wb.Address.ToString(),
										wb.ExpressionStr));
							}

							fcState.WaitBlockActive = true;
							fcState.WaitBlockAccumulator = 0;
							preDecision = false;

							// Initial delay from decision item.
							ExpressionOperand wdo = wb.Expression.WaitTimeOperand;
							switch (wdo.DiType)
							{
								case DITypes.DICONSTANT:			// Constant
									switch (wdo.DiSubType)
									{
										case DISubTypes.dsTime:		// Constant
											int hours, mins, secs;
											// A time constant is read as "HH:MM:SS" from fixed
											// positions 0, 3 and 6. For example, "00:01:30" gives
											// 1000 * (0 + 60 + 30) = 90,000 ms. If any field fails
											// to parse, the preset is 0 and the wait finishes on
											// the next scan.
											if (int.TryParse((string)wdo.Value.Substring(0, 2), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out hours) &&
												int.TryParse((string)wdo.Value.Substring(3, 2), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out mins) &&
												int.TryParse((string)wdo.Value.Substring(6, 2), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out secs))
											{
												fcState.WaitBlockPreset = 1000 * ((hours * 3600) + (mins * 60) + secs);
											}
											else
											{
												fcState.WaitBlockPreset = 0;
											}
											break;

										case DISubTypes.dsMsec:		// Constant
											fcState.WaitBlockPreset = wdo.GetMSecValue();
											break;
									}
									break;

								case DITypes.DIREGISTER:			// Register
									switch (wdo.DiSubType)
									{
										case DISubTypes.dsTime:		// Constant
											int hmmsVal = GetRunTimeValue(wdo.DiType, wdo.LogicalIndex, ValueFields.NumVal);
											// The register holds packed time with hours in bits
											// 16-23, minutes in bits 8-15 and seconds in bits 0-7.
											// For example, 0x00010A is 1 min 10 s, which is 70,000
											// ms.
											int hours = ((hmmsVal >> 16) & 0xFF);
											int mins = ((hmmsVal >> 8) & 0xFF);
											int secs = ((hmmsVal) & 0xFF);
											fcState.WaitBlockPreset = 1000 * ((hours * 3600) + (mins * 60) + secs);
											break;

										case DISubTypes.dsMsec:		// Constant
											fcState.WaitBlockPreset = GetRunTimeValue(wdo.DiType, wdo.LogicalIndex, ValueFields.NumVal);
											break;
									}
									break;
							}
						}
						else
						{
							// The accumulator grows by the real time between scans, so the wait
							// ends on the first scan at or after the preset. It can overshoot by
							// up to one scan interval.
							fcState.WaitBlockAccumulator += _MSecFromLastScan;

							// Process the post test wait block evaluation only
							if (fcState.WaitBlockAccumulator >= fcState.WaitBlockPreset)
							{
								preDecision = true;
								fcState.WaitBlockActive = false;

								// Route waypoint on path when block is done.
								exitConnection = wb.Connections.Find(Connections.OutConnection);
								Debug.Assert(exitConnection != null, "connection != null");
								fcState.NextBlock = exitConnection._DestBlock;		// Next block to evaluate on next scan.
								Debug.Assert(fcState.NextBlock != null, "fcState.NextBlock != null");
							}
						}

						// Propagate the block results.
						if (preDecision)
						{
							fcState.BlockStates[startAtBlock.Number].YesBranchActive = true;
						}
						else
						{
							fcState.BlockStates[startAtBlock.Number].NoBranchActive = true;
						}
					}
					else
					{
						// Evaluate the block.  It will propagate its own value to 
						// the connections alone.

						// Evaluate the block and find the exit connection.
						if (startAtBlock.Evaluate(this))
						{
							fcState.BlockStates[startAtBlock.Number].YesBranchActive = true;

							// Two-destination blocks leave by their Yes connection when true. All
							// other blocks leave by their single Out connection.
							exitConnection = (startAtBlock is TwoDestinationBlock) ? startAtBlock.Connections.Find(Connections.YesConnection) : startAtBlock.Connections.Find(Connections.OutConnection);

							Debug.Assert(exitConnection != null, "connection != null");

							// Look ahead for special "off branch" decision item.
							if (fcState.Flowchart.Type == ChartTypes.LadderChart &&
								exitConnection.Type == ConnectionTypes.Out &&
								exitConnection.DestBlock.Type == BlockTypes.Decision)
							{
								// Look ahead to the decision item to test "in off branch".
								exitConnection = exitConnection.DestBlock.Connections.Find(Connections.OutConnection);
								Debug.Assert(exitConnection != null, "connection != null");
								fcState.NextBlock = exitConnection.DestBlock;
							}
							else
							{
								fcState.NextBlock = exitConnection.DestBlock;
							}

							Debug.Assert(fcState.NextBlock != null, "fcState.NextBlock != null");
						}
						else
						{
							fcState.BlockStates[startAtBlock.Number].NoBranchActive = true;

							// Block Conditions FALSE
							exitConnection = startAtBlock.Connections.Find(Connections.NoConnection);
							Debug.Assert(exitConnection != null, "connection != null");
							fcState.NextBlock = exitConnection._DestBlock;
							Debug.Assert(fcState.NextBlock != null, "fcState.NextBlock != null");
						}
					}


					///////////////////////////////////////////
					// Update state for next set of blocks.
					if (easyTracMode)
					{
						// In single-step mode only the block just left and the next block are
						// marked, so the display shows where the next step will run.
						fcState.BlockStates[startAtBlock.Number].BlockTracking = 0;
						fcState.BlockStates[fcState.NextBlock.Number].BlockTracking = 1;
					}

					// The loop runs on only while control moves to a higher-numbered block. A jump
					// back, or a stay on the same block (such as an armed wait block), ends this
					// flowchart's scan, and NextBlock becomes the waypoint for the next scan. In
					// single-step mode exactly one block is evaluated per scan.
					continueEvaluation = fcState.NextBlock.Number > startAtBlock.Number && !easyTracMode;
				} while (continueEvaluation);

				// Cleanup T3 states.
				foreach (BlockState blockState in fcState.BlockStates)
				{
					// Tracking values of 2 or more fall by one after each scan. Blocks passed in
					// this scan fade over the following scans instead of staying marked.
					if (blockState.BlockTracking >= 2)
						blockState.BlockTracking--;
				}
				fcState.FirstScanAfterEasyTracReset = false;
				fcState.ScansFromLastReset++;
			}
		}

		// Return the simulator's state data for a logical ID.
        public int GetOperandValue(ExpressionOperand operand)
        {
            switch (operand.DiType)
            {
                case DITypes.DICONSTANT:		// Convert to int32 from text.
                    // Constants are converted from their text on each read. Other types come from
                    // the live simulator state.
                    return DataItem.ConvertDataItemValueStringToInt32(operand.DiType, operand.DiSubType, operand.Value);

				case DITypes.DIHSC:			// Register current accumulator value.
                case DITypes.DITMRCNTR:		// Register current accumulator value.
					// Timers/counters and HSCs are read through Accumulator, so a time subtype
					// comes back in packed h/m/s form, not milliseconds.
					return GetRunTimeValue(operand.DiType, operand.LogicalIndex, ValueFields.Accumulator);

				default:					// Work just like numerical values.
					return GetRunTimeValue(operand.DiType, operand.LogicalIndex, ValueFields.NumVal);
            }
        }

        public bool GetRunTimeBit(DITypes diType, int index, BitFields field)
        {
            return _DIList[diType].TestBit(index, field);
        }
		
		// Return the simulator's state data for a DiType and index.
        public int GetRunTimeValue(DITypes diType, int index, ValueFields field)
        {
            int value = 0;
            switch (diType)
            {
				// Registers, Timers, and Counters.
				//---------------------------------------------------
				case DITypes.DIREGISTER:
					value = _Registers.GetValue(index, field);
					break;
				case DITypes.DITMRCNTR:
					value = _TmrCntrs.GetValue(index, field);
					break;


				// I/O Points
				//---------------------------------------------------
				case DITypes.DIANALOGIN:
					value = _AnalogIns.GetValue(index, field);
					break;
				case DITypes.DIANALOGOUT:
					value = _AnalogOuts.GetValue(index, field);
					break;
                case DITypes.DIHSC:									// HSCs
                    value = _HSCs.GetValue(index, field);
                    break;
				case DITypes.DIDISPLAY:
                    value = _IOExchange.OperatorDisplay.GetDataEntryValue(index);
                    break;

                // Calendar.
                //---------------------------------------------------
                case DITypes.DIDATE:
                    DateTime tdy = DateTime.Today;
                    // Packs the date as (year - 2000) << 16 | month << 8 | day, in the same byte
                    // layout as time values.
                    value = ((tdy.Year - 2000) << 16) + (tdy.Month << 8) + (tdy.Day);
                    break;
                case DITypes.DITIME:
                    DateTime now = DateTime.Now;
                    // Packs the wall-clock time as hour << 16 | minute << 8 | second, which
                    // matches the packed form read by wait blocks and ConvertHMS2MSec.
                    value = (now.Hour << 16) + (now.Minute << 8) + (now.Second);
                    break;
                case DITypes.DICURRENTDOW:
                    DateTime tod = DateTime.Today;
                    // Sunday is 0 through Saturday 6, following DayOfWeek.
                    value = (int)tod.DayOfWeek;
                    break;
                case DITypes.DICURRENTDOM:
                    DateTime toxd = DateTime.Today;
                    value = toxd.Day;
                    break;
                case DITypes.DICURRENTDOY:
                    DateTime tody = DateTime.Today;
                    value = tody.DayOfYear;
                    break;

				case DITypes.DICONSTANT:			// Constant
					// ** Should be handled internally by the block evaluator.
					break;
            }
            return value;
        }

		// Return the simulator's state data for a DiType and index.
		public string GetFormattedRunTimeValue(DITypes diType, int index)
		{
			DataItem di = _Project.GetDataItem(diType, index);
			Debug.Assert(di != null);

			return GetFormattedRunTimeValue(di);
		}

		// Return the simulator's state data for a DataItem
		public string GetFormattedRunTimeValue(string logicalID)
		{
			DataItem di = _Project.GetDataItem(logicalID);
			Debug.Assert(di != null);
			
			return GetFormattedRunTimeValue(di);
		}

        public void SetRunTimeValue(DITypes diType, DISubTypes subType, int index, ValueFields field, int value)
        {
            // subType is not used here. The item's own stored subtype decides whether a time
            // conversion is applied.
            _DIList[diType].SetValue(index, field, value);
        }

		public void SetRunTimeBit(DITypes diType, int index, BitFields field, bool bVal)
		{
			_DIList[diType].SetBitValue(index, field, bVal);
			if (field == BitFields.Forced)
			{
				// A force is also mirrored into the transient force list. diType must be one of
				// the types that list holds (inputs, outputs, flags, analog in/out).
				_TransientForceList[diType][index] = bVal;
			}
		}

		// Remove test forces from all items.
		//------------------------------------------------------------
		public void RemoveAllForces()
		{
			_Inputs.ClearAllForces();
			_Outputs.ClearAllForces();
			_Flags.ClearAllForces();
			_AnalogIns.ClearAllForces();
			_AnalogOuts.ClearAllForces();
			_IOExchange.ClearAllForces();
		}
		
		// Calculate Scan state.
		//-----------------------------
		private int MSecFromStart()
        {
            return (int)((DateTime.Now.Ticks / 10 - _TimeAtStart) / 1000);
        }

		// Get formatted DataItem state.
		//--------------------------------------------
		private string GetFormattedRunTimeValue(DataItem di)
		{
			int diVal;
			string diFormatVal = string.Empty;

			switch (di.Type)
			{
				case DITypes.DIINPUT:
				case DITypes.DIOUTPUT:
				case DITypes.DIFLAG:
					diFormatVal = _DIList[di.Type].TestBit(di.LogicalIndex, BitFields.ForceOrBitVal) ? "On  " : "Off ";
					break;

				case DITypes.DIANALOGIN:
				case DITypes.DIANALOGOUT:
				case DITypes.DIREGISTER:					// Underlying intergers.
					diVal = _DIList[di.Type].GetValue(di.LogicalIndex, ValueFields.NumVal);
					diFormatVal = DataItem.ConvertInt32ToDataItemValueString(di.Type, di.SubType, diVal, false, true);
					break;

				case DITypes.DIHSC:
				case DITypes.DITMRCNTR:						// Underlying counters.
					diVal = _DIList[di.Type].GetValue(di.LogicalIndex, ValueFields.Accumulator);
					diFormatVal = DataItem.ConvertInt32ToDataItemValueString(di.Type, di.SubType, diVal, false, true);
					break;
			}

			return diFormatVal;
		}
		
		// Manage Tracing.
		//------------------------------------------------------------
		[System.Flags]
		public enum TraceFlags : int
		{
			None = 0x00,
			Control = 0x01,
            CommCalls = 0x02,
            Ticks = 0x04,
			Scan = 0x10,			// Trace VB26 Scan DLL Port calls.
			Flowchart = 0x20,
			Blocks = 0x40,
			/// <summary>
			/// Verbose sets every flag up to bit 15, so it enables all the traces defined here.
			/// </summary>
			Verbose = ushort.MaxValue
		}
		public static TraceFlags TraceLevel = TraceFlags.Scan;
		public static bool TraceTest(TraceFlags filter)
		{
			// TraceLevel is a global setting shared by every simulator instance.
			return (filter & (TraceFlags)TraceLevel) != 0;
		}
	

		// Manage Data Entry.
		//------------------------------------------------------------
		public class DataEntryAvailableChangedEventArgs : EventArgs
		{
			// The state variable controlling display of the DataEntry hints.
			public bool DataEntryAvailable = false;

			// The constructor.
			public DataEntryAvailableChangedEventArgs(bool state) { DataEntryAvailable = state; }
		}

		// The display centric support class. Use a second copies of data structures to maintain
		// the data displayed on the LCDDisplay control exactly like the Nano -NET does with
		// double buffering.
		//------------------------------------------------------------
		public class OperatorPanel
		{
			// OperatorPanel fields.
			private char[,] _Display;		// Matrix of output display messages (lets us build an
											// array easily).
			private int _NumberOfMessages;
			private int _LinesPerDisplay;
			private int _CharsPerLine;

			private byte _LineChangedFlags;

			private DISubTypes _DataEntryType;
			private int _DataEntryMsgIndex;
			private int _DataEntryLine;
			private int _DataEntryColumn;
			private bool _DataEntryValueAvailable;
			private int[] _DataEntryValues;
			private bool _DataEntryActive;
			private bool _CancelPriorRequest;
			private bool _RequestPending;	// Connected to panel User Data Entry request.
											// _DataEntryActive is connected the GX2.

			// Accessors for the _Display field.
			public char[,] Display
			{
				get { return _Display; }
				set { _Display = value; }
			}
			// Accessors for the _LineChangedFlags field.
			public byte LineChangedFlags
			{
				get { return _LineChangedFlags; }
				set { _LineChangedFlags = value; }
			}

			public event EventHandler<DataEntryAvailableChangedEventArgs> DataEntryAvailableChangedEvent;

			// The Initialize constructor.
			public OperatorPanel(int numberOfMessages, int linesPerDisplay, int charPerLine)
			{
				_NumberOfMessages = numberOfMessages;
				_LinesPerDisplay = linesPerDisplay;
				_CharsPerLine = charPerLine;
				_Display = new char[_LinesPerDisplay, _CharsPerLine];
				_DataEntryValues = new int[_NumberOfMessages];
				// Cells start as NUL characters, while ClearLine writes spaces. The two are
				// different values in the change comparison.
				for (int lineIndex = 0; lineIndex < _LinesPerDisplay; lineIndex++)
				{
					for (int columnIndex = 0; columnIndex < _CharsPerLine; columnIndex++)
						_Display[lineIndex, columnIndex] = (char)0;
				}

				// Initialize data values in the operator panel.
				_DataEntryActive = false;

				// Force event io net.
				_DataEntryValueAvailable = false;
				// Runs in the constructor before anyone can subscribe, so it has no effect unless
				// a handler is already attached.
				DataEntryValueChanged(new DataEntryAvailableChangedEventArgs(_DataEntryValueAvailable));
			}


			// Methods
			//------------------------------------------------------------
			// Clear an entire line of the display.
			public void ClearLine(int lineIndex)
			{
				Debug.Assert(lineIndex < _LinesPerDisplay, "lineIndex < _LinesPerDisplay");
				lock (this)
				{
					for (int i = 0;  i < _CharsPerLine; i++)
					{
						_Display[lineIndex, i] = ' ';
					}
					// An active RequestDataEntry will be cancelled and
					// Set DataEntryValueAvailable to False in AcknowlegDataEntryCancel.
					if (_DataEntryActive && lineIndex == _DataEntryLine)
					{
						_CancelPriorRequest = true;
					}
				}
			}

			// Write text into the display starting at the given cell.
			public void AddFieldText(string text, int cell)
			{
				Debug.Assert(cell < _LinesPerDisplay * _CharsPerLine, "cell < _LinesPerDisplay * _CharsPerLine");
				Debug.Assert(cell + text.Length <= _LinesPerDisplay * _CharsPerLine, "cell + text.Length <= _LinesPerDisplay * _CharsPerLine");
				lock (this)
				{
					int lineIndex;
					int columnIndex;
					int charsWritten = 0;
					while (charsWritten < text.Length)
					{
						// A linear cell maps to a row and column. For example, with 20 chars per
						// line, cell 25 is line 1, column 5. Text longer than the rest of a line
						// wraps onto the next line.
						lineIndex = (cell + charsWritten) / _CharsPerLine;
						columnIndex = (cell + charsWritten) % _CharsPerLine;
						_Display[lineIndex, columnIndex] = text[charsWritten];
						// An active RequestDataEntry will be cancelled and
						// Set DataEntryValueAvailable to False in AcknowlegDataEntryCancel.
						if (_DataEntryActive && lineIndex == _DataEntryLine && columnIndex == _DataEntryColumn)
						{
							_CancelPriorRequest = true;
						}

						charsWritten++;
					}
				}
			}

			// Update the copy of the UI display matrix with the data from the working copy
			// of the UI display matrix.
			public byte UpdateUIDisplayData(NanoSimulator.OperatorPanel displayCopy)
			{
				byte lineChangedFlags = 0;
				lock (this)
				{
					for (int rowIndex = 0; rowIndex < _LinesPerDisplay; rowIndex++)
					{
						for (int columnIndex = 0; columnIndex < _CharsPerLine; columnIndex++)
						{
							if (_Display[rowIndex, columnIndex] != displayCopy.Display[rowIndex, columnIndex])
							{
								// Bit n marks row n as changed. This fits a byte only for up to 8
								// lines, and the display here has 4.
								lineChangedFlags |= (byte)(1 << rowIndex);
								displayCopy.Display[rowIndex, columnIndex] = _Display[rowIndex, columnIndex];
							}
						}
					}
				}
				return lineChangedFlags;
			}

			// Data Entry Methods
			//------------------------------------------------------------
			public bool DataEntryActive { get { return _DataEntryActive; } }
			public bool PriorDataEntryCanceled { get { return _CancelPriorRequest; } }
			public DISubTypes DataEntryType { get { return _DataEntryType; } }
			public int DataEntryLine { get { return _DataEntryLine; } }
			public int DataEntryColumn { get { return _DataEntryColumn; } }
			public bool DataEntryValueAvailable { get { return _DataEntryValueAvailable; } }

			private void DataEntryValueChanged(DataEntryAvailableChangedEventArgs e)
			{
				EventHandler<DataEntryAvailableChangedEventArgs> handler = DataEntryAvailableChangedEvent;
				if (handler != null)
					handler(this, e);
			}

			// Method called by user to request a data entry at the display.
			public void RequestDataEntry(int messageIndex, DISubTypes type, int startCell)
			{
				Debug.Assert(messageIndex >= 0 && messageIndex < _NumberOfMessages,
						"messageIndex >= 0 && messageIndex < _NumberOfMessages");

				_DataEntryMsgIndex = messageIndex;
				_DataEntryType = type;
				// The cell is split using a fixed width of 20, which matches the 20 characters per
				// line the display is built with.
				_DataEntryLine = startCell / 20;
				_DataEntryColumn = startCell % 20;

				// Prepare for a new request.
				_DataEntryValueAvailable = false;
				DataEntryValueChanged(new DataEntryAvailableChangedEventArgs(_DataEntryValueAvailable));

				// Short-time fields are 4 placeholder characters and all other types are 8.
				// Writing them goes through AddFieldText, so it can flag a cancel on a field that
				// is still active.
				if (_DataEntryType == DISubTypes.DayOfWeek)
				{
					AddFieldText("____", startCell);
				}
				else
				{
					AddFieldText("________", startCell);
				}


				// Request FKEY 17 activation, but only one request can be active at a time.
				if (_DataEntryActive)
				{
					_CancelPriorRequest = true;		// Prior request will be cancelled.
					_RequestPending = true;			// Flag that another request is waiting to be processed.
				}
				else
				{
					_DataEntryActive = true;
					_DataEntryValueAvailable = false;
					DataEntryValueChanged(new DataEntryAvailableChangedEventArgs(_DataEntryValueAvailable));
				}
			}

			// Method called by owning code to report the results of the last data entry.
			// Calls back to the caller thru the DataEntryValueHandler suppled in the constructor.
            //------------------------------------------------------------
            public void AcknowledgeDataEntryRequest(int iVal)
			{
				// The value is stored under the message index of the latest request, so a queued
				// request overwrites the earlier index.
				_DataEntryValues[_DataEntryMsgIndex] = iVal;

				// Set the state so display attributes can be set as required.
                _DataEntryValueAvailable = true;
                DataEntryValueChanged(new DataEntryAvailableChangedEventArgs(_DataEntryValueAvailable));
 
				// FKEY 17 reset by event handler, leave here for clarity.
				_DataEntryActive = false;
			}

			// Method called by owning code to acknowlege a cancel data entry request.
			public void AcknowledgeDataEntryCancel()
			{
				// With a request queued, the panel stays active for it. Otherwise the cancel ends
				// data entry.
				if (!_RequestPending)
				{
					_DataEntryActive = false;
				}
				_RequestPending = false;
				_CancelPriorRequest = false;
			}
		
			// Clear the current data entry request if the value wasn't picked up.
			public void ClearDataEntryRequest()
			{
				// FKEY 17 reset by event handler, leave here for clarity.
				_DataEntryActive = false;

				// Reset the state so display attributes can be set as required.
				_DataEntryValueAvailable = false;
				DataEntryValueChanged(new DataEntryAvailableChangedEventArgs(_DataEntryValueAvailable));
			}

			// Method called by owning code to retrieve the result of the last data entry.
			public int GetDataEntryValue(int messageIndex)
			{
				Debug.Assert(messageIndex >= 0 && messageIndex < _NumberOfMessages,
						"messageIndex > = && messageIndex <_NumberOfMessages");
				// Returns the last value acknowledged for this message, or 0 if none has been
				// acknowledged yet.
				return _DataEntryValues[messageIndex];
			}
		}


		// Simulate updates to the HSCs simulator state from the GX2 IO exchanges.
		// IOExchangeData object is the "common" area accessed from GX4 and GX2.
		//------------------------------------------------------------
		public class IOExchangeData
		{
			// Input/Output Data
			//------------------
			// I/O's are simulated as a single array of bools.
			private BitArray _InputArray;
			private BitArray _OutputArray;

			// Analog values are simulated as arrays of signed integers.
			private int[] _AnalogInArray;
			private int[] _AnalogOutArray;

			// HSCs are simulated as a single array of signed integers.
			private int[] _HSC_Array;
			
			// Four our keys used in the current implementation.
			private BitArray _FKeyArray;

			// Operator displayMatrix for VB6/GX4 exchange data.
			private OperatorPanel _OperatorDisplay;

			// VB6 force data for inputs and outputs
			private BitArray _TransientForces_Inputs;
			private BitArray _TransientForces_Outputs;
			private BitArray _TransientForces_Flags;
			private BitArray _TransientForces_AINs;
			private BitArray _TransientForces_AOUTs;


			public BitArray Inputs { get { return _InputArray; } }
			public BitArray Outputs { get { return _OutputArray; } }
			public int[] AnalogInputs { get { return _AnalogInArray; } }
			public int[] AnalogOutputs { get { return _AnalogOutArray; } }
			public int[] HSCs { get { return _HSC_Array; } }
			public BitArray FKeys { get { return _FKeyArray; } }
			public OperatorPanel OperatorDisplay { get { return _OperatorDisplay; } }
			public BitArray InputForces { get { return _TransientForces_Inputs; } }
			public BitArray OutputForces { get { return _TransientForces_Outputs; } }
			public BitArray FlagForces { get { return _TransientForces_Flags; } }
			public BitArray AnalogInputForces { get { return _TransientForces_AINs; } }
			public BitArray AnalogOutputForces { get { return _TransientForces_AOUTs; } }
            

			public IOExchangeData(
				int flagCount,						// Count of Flags in the program.
                int inputCount,						// Count of Inputs in the program.
                int outputCount,					// Count of Outputs in the program.
                int analogInCount,					// Count of AINs in the program.
                int analogOutCount,					// Count of AOUTs in the program.
                int hscCount,						// Count of HSCs in the program.
                int fkeyCount,						// Count of FKeys in the program.
                int displayMessageCount,			// Count of Display messages in the program.
				int displayInCharCount,				// Count of characters in a display message.
				int displayLineCount,				// Count of lines in the display.
				int charPerLineCount)				// Count of characters in one display line.
			{
				_InputArray = new BitArray(inputCount);
				_OutputArray = new BitArray(outputCount);
				_AnalogInArray = new int[analogInCount];
				_AnalogOutArray = new int[analogOutCount];
                _HSC_Array = new int[hscCount];
                _FKeyArray = new BitArray(fkeyCount);
				_OperatorDisplay = new OperatorPanel(
					displayMessageCount,
					displayLineCount,
					charPerLineCount);

				_TransientForces_Inputs = new BitArray(inputCount);
				_TransientForces_Outputs = new BitArray(outputCount);
				_TransientForces_Flags = new BitArray(flagCount);
				_TransientForces_AINs = new BitArray(analogInCount);
				_TransientForces_AOUTs = new BitArray(analogOutCount);

				_OperatorDisplay.DataEntryAvailableChangedEvent += new EventHandler<DataEntryAvailableChangedEventArgs>(DataEntryAvailable_ChangedEvent);
			}

			public void ClearAllForces()
			{
				_TransientForces_Inputs.ClearAll();
				_TransientForces_Outputs.ClearAll();
				_TransientForces_Flags.ClearAll();
				_TransientForces_AINs.ClearAll();
				_TransientForces_AOUTs.ClearAll();
			}


            private void DataEntryAvailable_ChangedEvent(object obj, DataEntryAvailableChangedEventArgs e)
            {
                // FKEY 16 enabled for NumericEntry.
                _FKeyArray[15] = e.DataEntryAvailable;
            }

		}
		

		/// <summary>
		/// Packed bit store. Single-bit reads and writes lock the instance.
		/// </summary>
		public class BitArray
		{
			private byte[] _ByteArray;
			private int _NumberOfBits;

			public int Length { get { return _NumberOfBits; } }
			public int ByteCount { get { return _ByteArray.Length; } }
			public byte[] ByteArray { get { return _ByteArray; } }

			// Constructor
			public BitArray(int numberOfBits)
			{
				// A BitArray needs at least one bit, so counts passed to IOExchangeData must be
				// positive.
				Debug.Assert(numberOfBits > 0, "_NumberOfBits > 0");
				
				_NumberOfBits = numberOfBits;
				// Rounds up to whole bytes. For example, 20 bits need (20 + 7) / 8 = 3 bytes.
				_ByteArray = new byte[(_NumberOfBits + 7) / 8];
			}

			// Methods
			public bool this[int bitNumber]
			{
				get
				{
					Debug.Assert(bitNumber >= 0, "bitNumber >= 0");
					Debug.Assert(bitNumber < _NumberOfBits, "bitNumber < _NumberOfBits");
					
					bool bitResult = false;
					lock (this)
					{
						// Bit n is held in byte n / 8 at bit position n % 8. For example, bit 10
						// is byte 1, mask 0x04.
						bitResult = (_ByteArray[bitNumber / 8] & 1 << (bitNumber % 8)) != 0;
					}
					return bitResult;
				}

				set
				{
					Debug.Assert(bitNumber >= 0, "bitNumber >= 0");
					Debug.Assert(bitNumber < _NumberOfBits, "bitNumber < _NumberOfBits");
					
					lock (this)
					{
						if (value)
							_ByteArray[bitNumber / 8] = (byte)(_ByteArray[bitNumber / 8] | 1 << (bitNumber % 8));
						else
                            _ByteArray[bitNumber / 8] = (byte)(_ByteArray[bitNumber / 8] & ~(1 << (bitNumber % 8)));
						
					}
				}
			}

			// Reset all the bits.
			public void ClearAll()
			{
				// Clearing all bits does not take the lock that the indexer uses.
				for (int i = 0; i < _ByteArray.Length; i++)
				{
					_ByteArray[i] = 0;
				}
			}
		}
    }
}
