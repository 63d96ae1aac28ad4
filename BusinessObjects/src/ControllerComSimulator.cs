/*
 * Adapts the project's in-memory simulator to the controller contract that ControllerComBase
 * defines, so the rest of the program can drive it like a connected device. Connect links the
 * simulator, loads project info, configuration, schema and hash from the compiled image through
 * Refresh, then reads the run status. Query methods copy simulator state into the base class
 * fields (_DeviceStatus, _FlowchartStatus, _ActiveEasyTrac, _ForceList), while set methods write
 * straight into the simulator. EasyTrac slots are kept twice, in _ActiveEasyTrac and in the
 * simulator's ActiveEasyTracFlowchart, and the add and remove methods write both at the same
 * index. Passwords, lock mode, date, clear and debug options return true without acting.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using AppUtilities;

#endregion

namespace BusinessObjects
{
    /// <summary>
    /// The controller contract served by the project's own NanoSimulator, so that run, stop,
    /// status, monitor values, forces and set-values work with no hardware. The simulator must
    /// be initialized (Project.Simulator.Initialize) before Connect.
    /// </summary>
    public class ControllerComSimulator : ControllerComBase
    {
        // A free EasyTrac slot holds this execution order, as ControllerComBase.ClearEasyTracStatus sets it.
        private const int NoChart = (int)UI.EasyTracChart.Off;

        /// <summary>
        /// Every call reaches the simulator, compiled image, configuration and data items through
        /// this project.
        /// </summary>
        private readonly Project _Project;

        public ControllerComSimulator(Project project, DeviceType deviceType)
            : base(deviceType)
        {
            _Project = project;
            _ConnectedDevice = DeviceType.None;
            _ProjectHash = new MD5Hash();
            // A configured value of zero or less still gives one EasyTrac slot.
            _MaxEasyTracSessions = Math.Max(1, App.Config_MaxEasyTracSessions);
            _ActiveEasyTrac = new ControllerEasyTracStatus[_MaxEasyTracSessions];
            for (int i = 0; i < _ActiveEasyTrac.Length; i++)
                _ActiveEasyTrac[i] = new ControllerEasyTracStatus();
        }

        /// <summary>
        /// Read on each use, so a simulator the project replaces is picked up on the next call.
        /// </summary>
        private NanoSimulator Simulator
        {
            get { return _Project.Simulator; }
        }

        public override int EasyTracSamplePeriod
        {
            // Returned as configured, with no fallback, unlike DataItemUpdatePeriod below.
            get { return App.Config_EasyTracUpdateInterval; }
        }

        public override int DataItemUpdatePeriod
        {
            // A configured value of zero or less falls back to 500.
            get { return App.Config_DataItemUpdateInterval > 0 ? App.Config_DataItemUpdateInterval : 500; }
        }

        public override bool Connect(string connectionString, ConnectMethod connectMethod)
        {
            // The base connect runs first, then the simulator is linked before the connected flags
            // are set.
            base.Connect(connectionString, connectMethod);
            Simulator.Connect();
            _Connected = true;
            _ConnectedDevice = _DeviceType;
            _ConnectTickCount = Environment.TickCount;
            // Refresh must come before QueryStatus so project info and hash are loaded by the time
            // the caller sees the connection.
            Refresh();
            // The status starts as the simulator's (stopped), as a controller's is read on connect.
            QueryStatus();
            return true;
        }

        public override void Disconnect()
        {
            // The simulator is stopped and unlinked only when connected; a second call just resets
            // the flags.
            if (_Connected)
            {
                Simulator.Stop();
                Simulator.Disconnect();
            }
            _Connected = false;
            _ConnectedDevice = DeviceType.None;
        }

        /// <summary>
        /// Project info, configuration, schema and hash come from the project's compiled image.
        /// </summary>
        private void Refresh()
        {
            CompileBuffer image = _Project.CompileBuffer;
            // Without a ProjectInfo section, _ProjectInfo keeps its earlier value and the schema
            // lines below read from that.
            if (image.SeekSection(CompileBuffer.Sections.ProjectInfo))
            {
                DeviceProjectInfo info = new DeviceProjectInfo();
                info.FromCompileBuf(image);
                // Leading and trailing whitespace is removed from the name read out of the image.
                info.Name = info.Name.Trim();
                _ProjectInfo = info;
            }
            _Configuration = new DeviceConfig(_Project.Configuration);
            // Minimum and maximum are both set to the image's schema, so the reported range is a
            // single value.
            _DeviceRevision.SchemaMinimum = _ProjectInfo.BinarySchema;
            _DeviceRevision.SchemaMaximum = _ProjectInfo.BinarySchema;
            // An image with no hash gives an empty MD5Hash.
            _ProjectHash = image.Hash != null ? new MD5Hash(image.Hash) : new MD5Hash();
        }

        public override bool QueryConfig()
        {
            // QueryConfig, QueryRevision and QueryHashValue all run the same full Refresh.
            Refresh();
            return true;
        }

        public override bool QueryRevision()
        {
            Refresh();
            return true;
        }

        public override bool QueryHashValue()
        {
            Refresh();
            return true;
        }

        public override bool QueryStatus()
        {
            DeviceStatus status = new DeviceStatus();
            // Any scan mode other than Running is reported as Stopped.
            status.Mode = (Simulator.ScanMode == NanoSimulator.ScanModes.Running) ? DeviceModes.Running : DeviceModes.Stopped;
            // Integer division truncates: an interval of 500 gives 5, and 250 gives 2.
            status.ScanTime = (byte)(App.Config_SimulatorScanInterval / 100);
            _DeviceStatus = status;
            return true;
        }

        public override bool SetRunMode(DeviceModes requestedMode)
        {
            // Any mode other than Running stops the simulator; _DeviceStatus changes only on the
            // next QueryStatus.
            if (requestedMode == DeviceModes.Running)
                Simulator.Start();
            else
                Simulator.Stop();
            return true;
        }

        public override bool SetPasswords(int password)
        {
            return true;
        }

        public override bool SetLockMode(int lockCode1, int lockCode2, DeviceStatus.LockMode lockMode)
        {
            return true;
        }

        public override bool QueryDateTime()
        {
            _ControllerDateTime = DateTime.Now;
            return true;
        }

        public override bool SetDateTime(DateTime dateTime)
        {
            return true;
        }

        public override bool ClearProject()
        {
            return true;
        }

        public override bool SetDebugOptions(UInt32 debugOptions)
        {
            return true;
        }

        public override bool SetBootLoadMode()
        {
            // Boot-load mode is refused: an error is recorded and false is returned.
            _Errors.Add(Project_Resources.nanoLC_ComErrorOnSetMode);
            return false;
        }

        public override bool UploadProject(CompileBuffer compileBuf)
        {
            // The caller's buffer is filled with the project's own image and then handed to the
            // project's ParseAndSetSectionStarts.
            compileBuf.AddRange(_Project.CompileBuffer);
            _Project.ParseAndSetSectionStarts(compileBuf);
            return true;
        }

        /// <summary>
        /// The simulator rebuilds its state from the project.
        /// </summary>
        public override bool DownloadProject(CompileBuffer compileBuf)
        {
            // The buffer passed in is not used; the simulator is reinitialized at the configured
            // scan interval, then Refresh reloads the image data.
            Simulator.Initialize(App.Config_SimulatorScanInterval);
            Refresh();
            return true;
        }

        private static FlowchartModes Mode(NanoSimulator.FlowChartState state)
        {
            // Disabled wins over waiting: a chart whose LastEnableState is false reports Disabled
            // even with a wait block active.
            if (!state.LastEnableState)
                return FlowchartModes.Disabled;
            return state.WaitBlockActive ? FlowchartModes.Waiting : FlowchartModes.Enabled;
        }

        public override bool QueryFlowchartStatus()
        {
            List<NanoSimulator.FlowChartState> states = Simulator.FlowchartStates;
            // Bounded by both lengths: extra simulator charts are ignored, and extra status
            // entries keep their earlier values.
            for (int i = 0; i < states.Count && i < _FlowchartStatus.Length; i++)
            {
                _FlowchartStatus[i].Mode = Mode(states[i]);
                _FlowchartStatus[i].Row = states[i].NextBlockRow;
                _FlowchartStatus[i].Col = states[i].NextBlockCol;
            }
            return true;
        }

        public override bool AddEasyTracFlowchart(int flowchartNumber)
        {
            // A slot already tracing this chart is reused, so adding the same chart twice takes
            // one slot; otherwise the first free slot is taken.
            int slot = FindEasyTracStatus(flowchartNumber);
            if (slot < 0)
                slot = FindEasyTracStatus(NoChart);
            if (slot < 0)
            {
                // With no matching and no free slot, a data-size error is recorded and false is
                // returned.
                _Errors.Add(Project_Resources.nanoLC_CommError_DataSize);
                return false;
            }
            // Both arrays are written at the same index so the slot's status and the simulator's
            // slot stay in step.
            _ActiveEasyTrac[slot].FlowchartExecutionOrder = flowchartNumber;
            Simulator.ActiveEasyTracFlowchart[slot] = flowchartNumber;
            return true;
        }

        /// <summary>
        /// -1 removes every chart.
        /// </summary>
        public override bool RemoveEasyTracFlowchart(int flowchartNumber)
        {
            for (int slot = 0; slot < _ActiveEasyTrac.Length; slot++)
            {
                // Every slot holding the number is freed, not only the first.
                if (flowchartNumber == -1 || _ActiveEasyTrac[slot].FlowchartExecutionOrder == flowchartNumber)
                {
                    _ActiveEasyTrac[slot].FlowchartExecutionOrder = NoChart;
                    Simulator.ActiveEasyTracFlowchart[slot] = NoChart;
                }
            }
            return true;
        }

        /// <summary>
        /// Mode and position of each traced chart. Block states are not reported: the main window
        /// does not poll EasyTrac while the simulator is connected.
        /// </summary>
        public override bool QueryEasyTracStatus(bool resetHistory)
        {
            List<NanoSimulator.FlowChartState> states = Simulator.FlowchartStates;
            foreach (ControllerEasyTracStatus status in _ActiveEasyTrac)
            {
                int order = status.FlowchartExecutionOrder;
                // An order outside the simulator's chart list is skipped, and that slot keeps its
                // old mode and position.
                if (order < 0 || order >= states.Count)
                    continue;
                status.Mode = Mode(states[order]);
                status.Row = states[order].NextBlockRow;
                status.Col = states[order].NextBlockCol;
                // History is reset after the mode and position have been read.
                if (resetHistory)
                    states[order].ResetEasyTracStates();
            }
            return true;
        }

        /// <summary>
        /// Nothing to select: QueryActiveDataItems reads every row of the table it is given.
        /// </summary>
        public override bool SelectActiveDataItems(DataTable itemsDT)
        {
            return true;
        }

        public override bool QueryActiveDataItems(DataTable itemsDT)
        {
            foreach (DataRow row in itemsDT.Rows)
            {
                string logicalID = (string)row[(int)DebugTableColumns.LogicalID];
                DITypes type = (DITypes)row[(int)DebugTableColumns.DIType];
                // The value column gets the simulator's formatted value for every row, whatever
                // its type.
                row[(int)DebugTableColumns.Value] = Simulator.GetFormattedRunTimeValue(logicalID);
                // Timer/counter rows also get their preset, read as a number and converted back to
                // display text with the row's sub-type.
                if (type == DITypes.DITMRCNTR)
                {
                    int preset = Simulator.GetRunTimeValue(type, DataItem.GetLogicalIndex(logicalID), NanoSimulator.ValueFields.Preset);
                    row[(int)DebugTableColumns.Preset] = DataItem.ConvertInt32ToDataItemValueString(type,
                        (DISubTypes)row[(int)DebugTableColumns.DISubType], preset, true, true);
                }
            }
            return true;
        }

        private static bool IsOn(string value)
        {
            // Ordinal, case-insensitive match with the ON text; any other text, null included,
            // counts as off.
            return string.Compare(value, Project_Resources.DataItem_BitText_ON, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Forced false removes the force; the item then keeps its forced value.
        /// </summary>
        public override bool ForceDataItems(ControllerDataItemStatus[] forces)
        {
            foreach (ControllerDataItemStatus force in forces)
            {
                // The force value is written only for a force being applied, and before the Forced
                // bit is set.
                if (force.Forced)
                    Simulator.SetRunTimeBit(force.Type, force.Index, NanoSimulator.BitFields.ForceVal, IsOn(force.Value));
                Simulator.SetRunTimeBit(force.Type, force.Index, NanoSimulator.BitFields.Forced, force.Forced);
            }
            return true;
        }

        public override bool RemoveAllForces()
        {
            Simulator.RemoveAllForces();
            return true;
        }

        /// <summary>
        /// Forced bits of every data item, by type then index.
        /// </summary>
        public override bool QueryForces()
        {
            // Cleared first so the list holds only the forces present now.
            _ForceList.Clear();
            foreach (KeyValuePair<DITypes, NanoSimulator.DataItemState> items in Simulator.DIList)
            {
                for (int i = 0; i < items.Value.Count; i++)
                {
                    // Each forced item is reported as forced, with ON or OFF text taken from its
                    // ForceVal bit.
                    if (items.Value.TestBit(i, NanoSimulator.BitFields.Forced))
                        _ForceList.Add(new ControllerDataItemStatus(items.Key, i, true,
                            items.Value.TestBit(i, NanoSimulator.BitFields.ForceVal) ? Project_Resources.DataItem_BitText_ON : Project_Resources.DataItem_BitText_OFF));
                }
            }
            return true;
        }

        public override bool SetBitDataItems(ControllerDataItemStatus[] bitItems)
        {
            foreach (ControllerDataItemStatus item in bitItems)
                Simulator.SetRunTimeBit(item.Type, item.Index, NanoSimulator.BitFields.BitVal, IsOn(item.Value));
            return true;
        }

        /// <summary>
        /// Values are display strings, parsed with the item's sub-type from the project. TCField
        /// picks a timer/counter's accumulator or preset.
        /// </summary>
        public override bool SetValueDataItems(ControllerDataItemStatus[] valueItems)
        {
            foreach (ControllerDataItemStatus item in valueItems)
            {
                // The sub-type comes from the project's data item, not from the status passed in.
                DISubTypes subType = _Project.GetDataItem(item.Type, item.Index).SubType;
                // Any TCField other than Accumulator or Preset writes the plain value field.
                NanoSimulator.ValueFields field = item.TCField == TCFields.Accumulator ? NanoSimulator.ValueFields.Accumulator :
                                                  item.TCField == TCFields.Preset ? NanoSimulator.ValueFields.Preset :
                                                  NanoSimulator.ValueFields.NumVal;
                // The display string is converted to an integer with that sub-type before it is
                // written.
                Simulator.SetRunTimeValue(item.Type, subType, item.Index, field,
                    DataItem.ConvertDataItemValueStringToInt32(item.Type, subType, item.Value));
            }
            return true;
        }
    }
}
