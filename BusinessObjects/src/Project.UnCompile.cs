/*
 * Converts between a Project's data items and the controller's binary image, in both directions.
 * CompilePresets appends the preset section to _CompileBuffer. That section holds output and
 * timer/counter types and start values, plus high speed counter values on UMK38, laid out
 * according to Cmplr.Schema. UnCompile rebuilds the project from an uploaded image. It checks the
 * schema byte, parses the header (which can also reconfigure modules) and calls
 * ParseAndSetSectionStarts to locate each section. It then reads initial values, retentive masks,
 * presets, messages and flowcharts in turn, checking CRCs along the way. Cmplr.Schema is shared
 * state that most steps branch on, so UnCompile sets it from byte 0 before anything else reads the
 * image.
 */
using AppUtilities;
using System;
using System.Data;
using System.Diagnostics;

namespace BusinessObjects
{
    public sealed partial class Project : ProjectPropertyType, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Compile I/O presets into the _CompileBuffer.
        /// </summary>
        private void CompilePresets()
        {
            DataView diView;
            int deLoop;
            // start marks where this section begins in _CompileBuffer. The two placeholder size
            // bytes appended next can then be patched once the section's final length is known, at
            // the end of the method.
            int start = _CompileBuffer.Count;

            // 2 Bytes = per section size
            switch (Cmplr.Schema)
            {
                // Only these four schemas carry a size prefix. Two zero bytes are reserved here
                // and overwritten with the real length at the end of the method.
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    _CompileBuffer.Add(0x00);
                    _CompileBuffer.Add(0x00);
                    break;
            }

            // Outputs
            switch (Cmplr.Schema)
            {
                // Older output layout. Each output gets three little-endian bytes of its initial
                // value, then a fourth byte with bits 24 to 27 of the value in its low nibble and
                // the subtype in its top two bits. For example, 0x01234567 on an AutoReset output
                // is written as 67 45 23 41.
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID: // fall through
                case Cmplr.MRC2GUID:
                    // Intitial value
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.DO), "Logical_ID", DataViewRowState.CurrentRows);
                    // Debug.Assert only fires in debug builds. The loop below also stops at
                    // Max_Outputs, so any outputs beyond that are not written in either build.
                    Debug.Assert(diView.Count <= App.Max_Outputs, "diView.Count <= App.Max_Outputs");

                    // deLoop counts the outputs written so the padding loop below can fill the
                    // remaining slots.
                    deLoop = 0;
                    foreach (DataRowView dvr in diView)
                    {
                        if (deLoop >= App.Max_Outputs) break;

                        DataItem di = new DataItem(dvr);
                        // ConvertDataItemValueStringToInt32 turns the stored initial value text
                        // into the 32-bit number that is split into bytes below.
                        Int32 initValue = di.ConvertDataItemValueStringToInt32();

                        _CompileBuffer.Add((byte) (initValue & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 8) & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 16) & 0xff));

                        byte bitfield = (byte) ((initValue >> 24) & 0x0F);
                        // 0x40 marks AutoReset and 0x80 marks TOFF access-only. Any other subtype
                        // leaves both top bits clear, and the else means the two flags never
                        // combine.
                        if (DataItem.GetSubType(dvr) == DISubTypes.DO_AutoReset)
                        {
                            bitfield |= 0x40;
                        }
                        else if (DataItem.GetSubType(dvr) == DISubTypes.DO_TOFF_AccessOnly)
                        {
                            bitfield |= 0x80;
                        }
                        _CompileBuffer.Add(bitfield);

                        ++deLoop;
                    }

                    // Four zero bytes per missing output make this block always Max_Outputs * 4
                    // bytes long, however many outputs the project defines.
                    for (; deLoop < App.Max_Outputs; deLoop++)
                    {
                        _CompileBuffer.Add(0);
                        _CompileBuffer.Add(0);
                        _CompileBuffer.Add(0);
                        _CompileBuffer.Add(0);
                    }

                    // Tmrs
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.Tmr_Cntr), "Logical_ID", DataViewRowState.CurrentRows);
                    // Timer/counter entries use the same four-byte shape, but with no cap and no
                    // padding, so this block's length follows the project's timer/counter count.
                    foreach (DataRowView dvr in diView)
                    {
                        DataItem di = new DataItem(dvr);
                        Int32 initValue = di.ConvertDataItemValueStringToInt32();

                        _CompileBuffer.Add((byte) (initValue & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 8) & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 16) & 0xff));

                        byte bitfield = (byte) ((initValue >> 24) & 0x0F);
                        // Subtype codes in the top two bits: 0x40 timer, 0x80 counter, 0xC0 master
                        // counter. Any other subtype leaves them clear.
                        if (DataItem.GetSubType(dvr) == DISubTypes.Timer)
                        {
                            bitfield |= 0x40;
                        }
                        else if (DataItem.GetSubType(dvr) == DISubTypes.Counter)
                        {
                            bitfield |= 0x80;
                        }
                        else if (DataItem.GetSubType(dvr) == DISubTypes.Master_Cntr)
                        {
                            bitfield |= 0xC0;
                        }
                        _CompileBuffer.Add(bitfield);
                    }
                    break;

                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID: // fall through
                // Newer layout. First comes a packed table of output types, two bits per slot and
                // four slots per byte, then a full four-byte little-endian initial value per
                // output. Timers/counters follow with the same two-part pattern.
                case Cmplr.UMC800_v3GUID:
                {
                    // Intitial value
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int) DITypes.DO), "Logical_ID", DataViewRowState.CurrentRows);
                    Debug.Assert(diView.Count <= App.Max_Outputs, "diView.Count <= App.Max_Outputs");

                    int logicalIndex = 0;
                    byte bitfield = 0;
                    // Each pass shifts bitfield right by two and sets the current slot's code in
                    // bits 6 and 7. After four passes, slot 0 sits in bits 0 and 1 and slot 3 in
                    // bits 6 and 7. Example: slot 0 AutoReset (01), slot 1 none, slot 2 TOFF (10),
                    // slot 3 none gives 0x40, 0x10, 0x84 and finally 0x21.
                    for (; logicalIndex < App.Max_Outputs; logicalIndex++)
                    {
                        // 4 outputs per byte
                        bitfield >>= 2;

                        // Slots past the last defined output contribute code 00, so the table
                        // always covers Max_Outputs slots.
                        if (logicalIndex >= diView.Count)
                        {
                            bitfield |= (0 << 6);
                        }
                        else
                        {
                            // A subtype code is written only when the cross-reference table has a
                            // row for this data item whose Description is Pulse! or Flash!.
                            // Otherwise the slot stays 00, even for an AutoReset or TOFF output.
                            DataItem di = GetDataItem(DITypes.DO, logicalIndex);
                            DataRow[] drArr = _XRef.DataItemDT.Select(
                                string.Format("DataItem_ID='{0}' AND (Description='Pulse!' OR Description='Flash!')", di.ID));

                            if (drArr.Length != 0)
                            {
                                // The subtype is taken from the row at the same position in the
                                // Logical_ID-sorted view.
                                switch (DataItem.GetSubType(diView[logicalIndex]))
                                {
                                    case DISubTypes.DO_AutoReset:
                                        bitfield |= 0x40;
                                        break;
                                    case DISubTypes.DO_TOFF_AccessOnly:
                                        bitfield |= 0x80;
                                        break;
                                }
                            }
                        }

                        // A byte is appended only after the fourth slot of each group (indices 3,
                        // 7, 11 and so on), and bitfield is then cleared for the next group.
                        if (logicalIndex % 4 != 3) continue;
                        // output bytes are sent 'backwards'
                        _CompileBuffer.Add(bitfield);
                        bitfield = 0;
                    }

                    // Unlike the older layout, all 32 bits of each value go out as four
                    // little-endian bytes. The block is still capped and padded to Max_Outputs
                    // entries.
                    deLoop = 0;
                    foreach (DataRowView dvr in diView)
                    {
                        if (deLoop >= App.Max_Outputs)
                        {
                            break;
                        }
                        DataItem di = new DataItem(dvr);
                        Int32 initValue = di.ConvertDataItemValueStringToInt32();

                        _CompileBuffer.Add((byte) (initValue & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 8) & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 16) & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 24) & 0xff));

                        ++deLoop;
                    }

                    for (; deLoop < App.Max_Outputs; deLoop++)
                    {
                        _CompileBuffer.Add(0);
                        _CompileBuffer.Add(0);
                        _CompileBuffer.Add(0);
                        _CompileBuffer.Add(0);
                    }

                    // TmrCntrs
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.Tmr_Cntr), "Logical_ID", DataViewRowState.CurrentRows);
                    // Same packed two-bit table, over Max_TmrCntrs slots: 01 timer, 10 counter, 11
                    // master counter, 00 for an empty slot or any other subtype.
                    Debug.Assert(diView.Count <= App.Max_TmrCntrs, "diView.Count <= App.Max_TmrCntrs");

                    logicalIndex = 0;
                    bitfield = 0;
                    for (; logicalIndex < App.Max_TmrCntrs; logicalIndex++)
                    {
                        // 4 outputs per byte
                        bitfield >>= 2;

                        if (logicalIndex >= diView.Count)
                        {
                            bitfield |= (0 << 6);
                        }
                        else if (DataItem.GetSubType(diView[logicalIndex]) == DISubTypes.Timer)
                        {
                            bitfield |= 0x40;
                        }
                        else if (DataItem.GetSubType(diView[logicalIndex]) == DISubTypes.Counter)
                        {
                            bitfield |= 0x80;
                        }
                        else if (DataItem.GetSubType(diView[logicalIndex]) == DISubTypes.Master_Cntr)
                        {
                            bitfield |= 0xC0;
                        }

                        // output bytes are sent 'backwards'
                        if (logicalIndex % 4 != 3) continue;

                        // As with outputs, a finished group of four slots is emitted and bitfield
                        // is cleared.
                        _CompileBuffer.Add(bitfield);
                        bitfield = 0x00;
                    }

                    // Start and Restart values
                    foreach (DataRowView dvr in diView)
                    {
                        // One four-byte little-endian value per timer/counter in view order,
                        // without padding, so this part's length depends on how many exist.
                        DataItem di = new DataItem(dvr);
                        Int32 initValue = di.ConvertDataItemValueStringToInt32();

                        _CompileBuffer.Add((byte) (initValue & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 8) & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 16) & 0xff));
                        _CompileBuffer.Add((byte) ((initValue >> 24) & 0xff));
                    }
                    break;
                }
            }

            // Only the UMK38 supports high speed counters
            if (Cmplr.Schema == Cmplr.UMK38GUID)
            {
                // Count and Accum values
                diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int) DITypes.HSC), "Logical_ID", DataViewRowState.CurrentRows);
                // Each high speed counter value goes out as four little-endian bytes, followed by
                // zero entries up to Max_HSCs.
                Debug.Assert(diView.Count <= App.Max_Outputs, "diView.Count <= App.Max_HSCs");

                deLoop = 0;
                foreach (DataRowView dvr in diView)
                {
                    DataItem di = new DataItem(dvr);
                    Int32 initValue = di.ConvertDataItemValueStringToInt32();

                    _CompileBuffer.Add((byte) (initValue & 0xff));
                    _CompileBuffer.Add((byte) ((initValue >> 8) & 0xff));
                    _CompileBuffer.Add((byte) ((initValue >> 16) & 0xff));
                    _CompileBuffer.Add((byte) ((initValue >> 24) & 0xff));

                    ++deLoop;
                }

                // fill empty spots
                for (; deLoop < App.Max_HSCs; deLoop++)
                {
                    _CompileBuffer.Add(0);
                    _CompileBuffer.Add(0);
                    _CompileBuffer.Add(0);
                    _CompileBuffer.Add(0);
                }
            }

            // Patches the placeholder. The length is measured from start, so it includes the two
            // size bytes themselves. For example, 40 bytes of data after the prefix records 42.
            // The value is cast to 16 bits and written through App.lsb and App.msb into the two
            // reserved bytes.
            switch (Cmplr.Schema)
            {
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    // Update the length of the preset data
                    UInt16 presetLength = (UInt16) (_CompileBuffer.Count - start);
                    _CompileBuffer[start] = App.lsb(presetLength);
                    _CompileBuffer[start + 1] = App.msb(presetLength);
                    break;
            }
        }
        
        /// <summary>
        /// Recreate project from uploaded binary image.
        /// </summary>
        /// <param name="compileBuffer">Byte buffer holding compiled image.</param>
        /// <param name="newProject">True if thsi is a new project being initialized from the compileBuffer</param>
        /// <returns>True on Success</returns>
        public bool UnCompile(CompileBuffer compileBuffer, bool newProject)
        {
            // Set by the header through ref for schemas that store it there; otherwise read from
            // the flowchart section further down.
            int flowchartCount = 0;

            // validate schema
            if (!IsBinarySchemaValid(compileBuffer[0]))
            {
                _ErrorList.Add(Project_Resources.UploadError_InvalidSchema);
                return false;
            }

            // Need to set this here because this will control if we reset the config or not.
            Cmplr.Schema = compileBuffer[0];
            BinarySchema = Cmplr.Schema;

            // Calculate the offsets so we can change these independantly
            compileBuffer.ResetReadIndex();

            // Header
            if (!UnCompileProjectHeader(compileBuffer, newProject, ref flowchartCount))
            {
                // The header adds its own error where it detects one, such as an unknown module,
                // so none is added here.
                return false;
            }

            // The CRC is checked from the header's start, offset 0, after the header has been
            // consumed. Each later section follows the same order: seek, parse, then check from
            // its own start.
            if (!compileBuffer.IsCRCValid(0))
            {
                _ErrorList.Add(Project_Resources.UploadError_CRCHeader);
                return false;
            }

            // Data item column-change events are off while initial values, retentive masks and
            // presets are written into the data item rows, and come back on after the presets.
            DataItemColumnEventsEnable = false;
            // Limits come from the configuration the header just loaded. ParseAndSetSectionStarts
            // sizes MRC1 sections from Cmplr.MaxDataItems, and the message count check uses it
            // too, so this call must come before both.
            Cmplr.SetCompilerLimits(_Configuration);

            // Rewinds before section starts are computed. The sections themselves are later
            // reached through SeekSection rather than by continuing from the current position.
            compileBuffer.ResetReadIndex();

            // ParseAndSetSectionStarts records its own error when a flowchart or message CRC
            // fails.
            if (!ParseAndSetSectionStarts(compileBuffer)) return false;

            // DataItems (initial values)
            compileBuffer.SeekSection(CompileBuffer.Sections.InitialData);
            // Seeking to each recorded section start, rather than continuing from where the
            // previous read stopped, keeps a misread section from shifting the next one.
            if (!UnCompileInitialValues(this, compileBuffer))
            {
                return false;
            }
            // The initial value CRC is checked from that section's recorded start.
            if (!compileBuffer.IsCRCValid(compileBuffer.GetSectionStart(CompileBuffer.Sections.InitialData)))
            {
                _ErrorList.Add(Project_Resources.UploadError_CRCInitValues);
                return false;
            }

            // Retentive masks
            compileBuffer.SeekSection(CompileBuffer.Sections.RetentiveMasks);
            // Retentive masks are read next; UnCompileRetentiveMasks returns false when the
            // section does not have the expected shape.
            if (!UnCompileRetentiveMasks(this, compileBuffer))
            {
                return false;
            }
            if (!compileBuffer.IsCRCValid(compileBuffer.GetSectionStart(CompileBuffer.Sections.RetentiveMasks)))
            {
                _ErrorList.Add(Project_Resources.UploadError_CRCRetentive);
                return false;
            }

            // Presets
            compileBuffer.SeekSection(CompileBuffer.Sections.DataItemPresets);
            // Presets are read and CRC-checked in the same pattern.
            if (!UnCompilePresets(this, compileBuffer))
            {
                return false;
            }
            if (!compileBuffer.IsCRCValid(compileBuffer.GetSectionStart(CompileBuffer.Sections.DataItemPresets)))
            {
                _ErrorList.Add(Project_Resources.UploadError_CRCPresets);
                return false;
            }
            // Re-enabled only after both initial values and presets are in, as the note below
            // says.
            DataItemColumnEventsEnable = true;
            // Don't update initial history cells until DataItem init values uploaded

            // Messages
            compileBuffer.SeekSection(CompileBuffer.Sections.Messages);
            // Older schemas have no message count in the image and always hold the configured
            // maximum. Newer ones store a little-endian 16-bit count at the section start. C#
            // evaluates operands left to right, so the first byte read is the low one: 0x0A 0x00
            // gives 10.
            int max = 0;
            switch (Cmplr.Schema)
            {
                case Cmplr.UMC800_v1GUID: // fall through
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID:
                    max = Cmplr.MaxDataItems[DITypes.Message];
                    break;
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    max = compileBuffer.GetByte() + (compileBuffer.GetByte() << 8);
                    break;
            }

            // A count above the configured maximum is rejected before Messages is indexed, so the
            // loop stays within Cmplr.MaxDataItems[DITypes.Message] entries.
            if (max > Cmplr.MaxDataItems[DITypes.Message])
            {
                _ErrorList.Add(Project_Resources.UploadError_CRCMessages);
                return false;
            }

            // Existing message slots are overwritten in order, each UnCompile call advancing the
            // read index. The first failure ends the upload.
            for (int messageId = 0; messageId < max; ++messageId)
            {
                if (!Messages[messageId].UnCompile(compileBuffer))
                {
                    return false;
                }
            }

            // Only these three schemas check a CRC over the whole message section here.
            switch (Cmplr.Schema)
            {
                case Cmplr.UMC800_v1GUID: // fall through
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID:
                    if (!compileBuffer.IsCRCValid(compileBuffer.GetSectionStart(CompileBuffer.Sections.Messages)))
                    {
                        _ErrorList.Add(Project_Resources.UploadError_CRCMessages);
                        return false;
                    }
                    break;
            }

            // Flowcharts are reached by seeking to their recorded start, independent of where
            // message parsing ended.
            compileBuffer.SeekSection(CompileBuffer.Sections.Flowcharts);

            switch (Cmplr.Schema)
            {
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    // The four variable-length schemas store a little-endian 16-bit flowchart
                    // count at the start of the section.
                    flowchartCount = compileBuffer.GetByte() + (compileBuffer.GetByte() << 8);
                    break;
            }

            // Flowcharts are parsed into a local array and added to _FlowCharts only after all of
            // them have parsed and passed their CRCs. A bad flowchart therefore returns before any
            // is added to the project.
            FlowChart[] FlowChartArr = new FlowChart[flowchartCount];
            for (int flowchartId = 0; flowchartId < flowchartCount; ++flowchartId)
            {
                // Each flowchart carries its own CRC, checked from where its bytes began.
                int CRCIndex = compileBuffer.ReadIndex;
                FlowChart subFC = new FlowChart(string.Empty, ChartTypes.SubChart, this);
                subFC.New(false);
                // ExecutionOrder is the flowchart's position in the image.
                subFC.ExecutionOrder = flowchartId;
                subFC.AutoRouteOnOpen = true;
                if (false == subFC.UnCompile(compileBuffer)) {
                    return false;
                }

                if (!compileBuffer.IsCRCValid(CRCIndex))
                {
                    _ErrorList.Add(Project_Resources.UploadError_CRCFlowchart);
                    return false;
                }

                FlowChartArr[flowchartId] = subFC;
            }

            // Once a chart is in the project, it regenerates its cross-references and each of its
            // blocks refreshes its text.
            foreach (FlowChart fc in FlowChartArr)
            {
                _FlowCharts.Add(fc);

                fc.RegenerateXRef();

                foreach (BlockBase block in fc.Blocks)
                {
                    block.UpdateBlockText();
                }
            }

            // Only the module config record count is read, and it is asserted to be zero in debug
            // builds; nothing after it is parsed.
            compileBuffer.SeekSection(CompileBuffer.Sections.ModuleConfigData);
            int configRecordCount = compileBuffer.GetByte();
            System.Diagnostics.Debug.Assert(configRecordCount == 0, "configRecordCount == 0");

            return true;
        }

        /// <summary>
        /// Do absurd parsing of version 3 upload image to determine which sections start where.
        /// </summary>
        /// <param name="compileBuffer">Upload image buffer.</param>
        /// <returns></returns>
        public bool ParseAndSetSectionStarts(CompileBuffer compileBuffer)
        {
            // Earlier starts are cleared first. The starts set below are the absolute offsets that
            // SeekSection and GetSectionStart use in UnCompile.
            compileBuffer.ClearSections();

            // Branches on byte 0 of the buffer directly rather than on Cmplr.Schema.
            switch (compileBuffer[0])
            {
                // fixed length images
                case Cmplr.UMC800_v2GUID: // fall through
                // Fixed-layout images. The first four sections sit at constant offsets, but
                // flowcharts and messages vary in length. They are parsed once here with throwaway
                // objects, only to find where each following section begins.
                case Cmplr.UMC800_v1GUID:
                    // project info
                    compileBuffer.SetSectionStart(0, CompileBuffer.Sections.ProjectInfo);

                    // initial and retentive
                    compileBuffer.SetSectionStart(120, CompileBuffer.Sections.InitialData);
                    compileBuffer.SetSectionStart(154, CompileBuffer.Sections.RetentiveMasks);

                    // presets
                    compileBuffer.SetSectionStart(177, CompileBuffer.Sections.DataItemPresets);

                    // flowcharts
                    compileBuffer.SetSectionStart(451, CompileBuffer.Sections.Flowcharts);
                    // Flowcharts begin at 451, and their count is the byte at offset 32. Each one
                    // is parsed with a null project and CRC-checked from its first byte.
                    compileBuffer.SetReadIndex(451);
                    for (int flowchartId = 0; flowchartId < compileBuffer[32]; ++flowchartId)
                    {
                        int startCRCIndex = compileBuffer.ReadIndex;
                        FlowChart subFC = new FlowChart(string.Empty, ChartTypes.SubChart, null);

                        if (false == subFC.UnCompile(compileBuffer))
                        {
                            return false;
                        }
                        if (!compileBuffer.IsCRCValid(startCRCIndex))
                        {
                            _ErrorList.Add(Project_Resources.UploadError_CRCFlowchart);
                            return false;
                        }
                    }

                    // messages
                    compileBuffer.SetSectionStart(compileBuffer.ReadIndex, CompileBuffer.Sections.Messages);
                    // Exactly 32 messages follow in these images. Their CRC is checked from the
                    // message section start before the module config start is recorded.
                    for (int messageId = 0; messageId < 32; ++messageId)
                    {
                        Message message = new Message();
                        if (!message.UnCompile(compileBuffer)) return false;
                    }

                    if (!compileBuffer.IsCRCValid(compileBuffer.GetSectionStart(CompileBuffer.Sections.Messages)))
                    {
                        _ErrorList.Add(Project_Resources.UploadError_CRCMessages);
                        return false;
                    }

                    // module config
                    compileBuffer.SetSectionStart(compileBuffer.ReadIndex, CompileBuffer.Sections.ModuleConfigData);
                    break;

                case Cmplr.MRC1GUID:
                {
                    // MRC1 offsets derive from Cmplr.MaxDataItems, so SetCompilerLimits must have
                    // run first. Initial data takes one byte per register plus two.
                    int initialOffset = Cmplr.MaxDataItems[DITypes.Register] + 2;
                    // Retentive masks take one bit per item for five data types, plus two. With 16
                    // outputs, 8 analog outputs, 64 flags, 16 timers/counters and 64 registers
                    // this is 2+1+8+2+8+2 = 23 bytes.
                    int retentiveOffset = Cmplr.MaxDataItems[DITypes.DO]/8 + Cmplr.MaxDataItems[DITypes.AO]/8 +
                                          Cmplr.MaxDataItems[DITypes.Flag]/8 + Cmplr.MaxDataItems[DITypes.Tmr_Cntr]/8 +
                                          Cmplr.MaxDataItems[DITypes.Register]/8 + 2;
                    // Presets take four bytes per output, timer/counter and HSC, plus two. For
                    // example, 16 outputs, 16 timers/counters and no HSCs give 64+64+0+2 = 130.
                    int presetLength = Cmplr.MaxDataItems[DITypes.DO]*4 + Cmplr.MaxDataItems[DITypes.Tmr_Cntr]*4 +
                                       Cmplr.MaxDataItems[DITypes.HSC]*4 + 2;
                    int startingIndex = 0;

                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.ProjectInfo);
                    // The header occupies 160 bytes in this schema.
                    startingIndex += 160;

                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.InitialData);
                    startingIndex += initialOffset;

                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.RetentiveMasks);
                    startingIndex += retentiveOffset;

                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.DataItemPresets);
                    startingIndex += presetLength;

                    // flowcharts
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.Flowcharts);
                    // Flowcharts are walked the same way as in the fixed-layout case, starting
                    // from the computed offset, with the count again taken from byte 32.
                    compileBuffer.SetReadIndex(startingIndex);
                    for (int flowchartId = 0; flowchartId < compileBuffer[32]; ++flowchartId)
                    {
                        int startCRCIndex = compileBuffer.ReadIndex;
                        FlowChart subFC = new FlowChart(string.Empty, ChartTypes.SubChart, null);

                        if (false == subFC.UnCompile(compileBuffer))
                        {
                            return false;
                        }
                        if (!compileBuffer.IsCRCValid(startCRCIndex))
                        {
                            _ErrorList.Add(Project_Resources.UploadError_CRCFlowchart);
                            return false;
                        }
                    }

                    // messages
                    compileBuffer.SetSectionStart(compileBuffer.ReadIndex, CompileBuffer.Sections.Messages);

                    // Here the message count comes from the configuration's maximum rather than a
                    // constant.
                    for (int messageId = 0;
                         messageId < _Configuration.GetMaxDICount(DITypes.Message);
                         ++messageId)
                    {
                        Message message = new Message();
                        if (!message.UnCompile(compileBuffer)) return false;
                    }

                    if (!compileBuffer.IsCRCValid(compileBuffer.GetSectionStart(CompileBuffer.Sections.Messages)))
                    {
                        _ErrorList.Add(Project_Resources.UploadError_CRCMessages);
                        return false;
                    }

                    // module config
                    compileBuffer.SetSectionStart(compileBuffer.ReadIndex, CompileBuffer.Sections.ModuleConfigData);
                    break;
                }
                // variable length images
                case Cmplr.MRC2GUID:
                case Cmplr.UMC800_v3GUID:
                case Cmplr.UMK33GUID:
                case Cmplr.UMK38GUID:
                {
                    // Variable-length images. Each section starts with a little-endian 16-bit
                    // size, so section starts are found by hopping without touching the read
                    // index. The size counts its own two bytes, which UnCompileInitialValues
                    // subtracts, and the extra two step over the two bytes that close each
                    // section.
                    int startingIndex = 0;

                    // project info - skip to presets
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.ProjectInfo);
                    startingIndex += 50;
                    // Here the size is read at offsets 50 and 51, and the index moves past them
                    // before the skip. A size of 16 moves the start from 52 to 70.
                    int sectionSize = compileBuffer[startingIndex++] + (compileBuffer[startingIndex++] << 8);
                    startingIndex += sectionSize + 2;

                    // initial values - skip to retentives
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.InitialData);
                    // Unlike the header, the size is read in place without advancing. A section
                    // starting at 70 with size 34 puts the next one at 106.
                    sectionSize = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                    startingIndex += sectionSize + 2;

                    // retentives - skip to presets
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.RetentiveMasks);
                    sectionSize = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                    startingIndex += sectionSize + 2;

                    // presets - skip to flowcharts
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.DataItemPresets);
                    sectionSize = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                    startingIndex += sectionSize + 2;

                    // flowcharts - skip each individually to messages
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.Flowcharts);
                    // The flowchart section holds a 16-bit count, then each flowchart as its own
                    // size-prefixed block, skipped one at a time.
                    int flowchartCount = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                    startingIndex += 2;
                    for (int flowchartIndex = 0; flowchartIndex < flowchartCount; ++flowchartIndex)
                    {
                        sectionSize = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                        startingIndex += sectionSize + 2;
                    }

                    // messages - skip each individually to config data
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.Messages);
                    // Messages use the same count-then-blocks shape. The module config starts
                    // right after the last message block.
                    int messageCount = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                    startingIndex += 2;
                    for (int messageIndex = 0; messageIndex < messageCount; ++messageIndex)
                    {
                        sectionSize = compileBuffer[startingIndex] + (compileBuffer[startingIndex + 1] << 8);
                        startingIndex += sectionSize + 2;
                    }

                    // config data
                    compileBuffer.SetSectionStart(startingIndex, CompileBuffer.Sections.ModuleConfigData);
                    break;
                }
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Decompiles the binary file header record.
        /// </summary>
        /// <param name="compileBuffer">The buffer.</param>
        /// <param name="creatingNewProject">if set to <c>true</c> [creating new project].</param>
        /// <param name="flowchartCount">The flowchart count.</param>
        /// <returns></returns>
        private bool UnCompileProjectHeader(CompileBuffer compileBuffer, bool creatingNewProject, ref int flowchartCount)
        {
            // UnCompile has just reset the read index, so this consumes the schema byte and leaves
            // the read index at the GUID.
            BinarySchema = compileBuffer.GetByte();

            // The next 16 bytes go through the Guid(byte[]) constructor, in the byte order that
            // constructor defines. The GUID's text is stored in row 0 of the project table.
            byte[] guidBuffer = new byte[16];
            for (int i = 0; i < guidBuffer.Length; i++)
            {
                guidBuffer[i] = compileBuffer.GetByte();
            }
            _ProjectGUID = new Guid(guidBuffer);

            ((DataTable)_ProjectDS.Project).Rows[0]["GUID"] = _ProjectGUID.ToString();

            // ProjectNameLength bytes are consumed here, with control characters below 32 replaced
            // by spaces.
            byte[] projectNameBuffer = new byte[Cmplr.ProjectNameLength];
            for (int i = 0; i < projectNameBuffer.Length; i++)
            {
                projectNameBuffer[i] = compileBuffer.GetByte();
                if (projectNameBuffer[i] < 32)
                {
                    projectNameBuffer[i] = 32;
                }
            }

            // The minor version is a little-endian 16-bit value (bytes 0x05 0x01 give 261) and the
            // major version is a single byte. Both are stored as strings.
            int minorVersion = compileBuffer.GetByte() + (compileBuffer.GetByte() << 8);
            MinorVersion = minorVersion.ToString();

            int majorVersion = compileBuffer.GetByte();
            MajorVersion = majorVersion.ToString();

            // Only UMC800_v2 and MRC1 carry the flowchart count in the header. For other schemas
            // the caller's value is left unchanged.
            switch (Cmplr.Schema)
            {
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID:
                    flowchartCount = compileBuffer.GetByte();
                    break;
            }

            // Setup the configuration object from dip switches of the current binary
            _Configuration.FromCompileBuffer(compileBuffer, Cmplr.Schema);
            // The base module's hardware ID is taken from BaseID, which the configuration has just
            // read from the image.
            _Configuration.ModuleConfigList[ModuleTypes.BaseType].HardwareID = _Configuration.BaseID;

            // Only for a new project is the module configuration rebuilt from the hardware IDs in
            // the image. Analog, HSC and local DIO settings are set aside and replaced with
            // defaults while modules are applied, then put back afterwards.
            if (creatingNewProject)
            {
                // save analog io config
                DeviceConfig.HSC_Config[] hscConfig = _Configuration.HSC;
                _Configuration.HSC = new DeviceConfig.HSC_Config[App.Max_HSCs];
                for (int i = 0; i < App.Max_HSCs; i++)
                {
                    _Configuration.HSC[i] = new DeviceConfig.HSC_Config();
                }

                DeviceConfig.AnalogConfig[] analogIn = _Configuration.AnalogIn;
                _Configuration.AnalogIn = new DeviceConfig.AnalogConfig[App.Max_AnalogIns];
                for (int i = 0; i < App.Max_AnalogIns; i++)
                {
                    _Configuration.AnalogIn[i] = new DeviceConfig.AnalogConfig();
                    _Configuration.AnalogIn[i].Mode = DeviceConfig.AnalogModes.Current_4_20;
                }
                DeviceConfig.AnalogConfig[] analogOut = _Configuration.AnalogOut;
                _Configuration.AnalogOut = new DeviceConfig.AnalogConfig[App.Max_AnalogOuts];
                for (int i = 0; i < App.Max_AnalogOuts; i++)
                {
                    _Configuration.AnalogOut[i] = new DeviceConfig.AnalogConfig();
                    _Configuration.AnalogOut[i].Mode = DeviceConfig.AnalogModes.Current_4_20;
                }

                DeviceConfig.LocalDioConfig localDio = _Configuration.LocalDIO;
                _Configuration.LocalDIO = new DeviceConfig.LocalDioConfig();
                _Configuration.LocalDIO.Count = 0;
                // Count 0 and a Direction with all 64 bits set are the defaults in place while
                // modules are applied.
                _Configuration.LocalDIO.Direction = 0xFFFFFFFFFFFFFFFF;

                // Modules with hardware ID 0 are skipped. Every other type must match exactly one
                // module table row by TypeID and HardwareID: no match fails the upload with an
                // invalid-module error, and more than one throws.
                for (int moduleTypeIndex = 0;
                     moduleTypeIndex < DeviceConfig.ModuleTypeList.Length;
                     moduleTypeIndex++)
                {
                    ModuleTypes type = DeviceConfig.ModuleTypeList[moduleTypeIndex];
                    DeviceConfig.ModuleConfig cfg = new DeviceConfig.ModuleConfig(type);
                    cfg.HardwareID = _Configuration.ModuleConfigList[type].HardwareID;
                    if (0 == cfg.HardwareID) continue;

                    // Look up the various counts from the module type and hardware ID
                    string filter = string.Format("TypeID={0} AND HardwareID={1}",
                                                  DeviceConfig.ModuleTypeID[cfg.Type], // enum value for type
                                                  cfg.HardwareID); // hardware ID setting from device
                    DataRow[] drs = ConfigurationDS.Tables["BrararaModule"].Select(filter);
                    if (0 == drs.Length)
                    {
                        _ErrorList.Add(Project_Resources.UploadError_InvalidModule);
                        return false;
                    }
                    if (drs.Length > 1)
                    {
                        throw new Exception("FrmMain.Load(NewProject): Duplicate modules found in NanoModule table!");
                    }
                    // The base unit loads its own configuration first; per the note below, its
                    // counts are actually set there.
                    if (ModuleTypes.NanoBase == type)
                    {
                        LoadBaseUnitConfiguration(true);
                    }

                    // Set the configuration with as much as possible!
                    // ChangeModuleConfigWithVerify also does the compatibility chack as well as update the cfg.Count
                    // For the base unit, the count is actually set on the call to LoadBaseUnitConfiguration
                    cfg.Count[DITypes.DIINPUT] = Convert.ToInt32(drs[0]["DINCount"]);
                    // Each count comes from the matching column of the module row and is handed to
                    // ChangeModuleConfig together with the hardware ID.
                    cfg.Count[DITypes.DO] = Convert.ToInt32(drs[0]["DOUTCount"]);
                    cfg.Count[DITypes.DIAIN] = Convert.ToInt32(drs[0]["AINCount"]);
                    cfg.Count[DITypes.AO] = Convert.ToInt32(drs[0]["AOUTCount"]);
                    cfg.Count[DITypes.HSC] = Convert.ToInt32(drs[0]["HSCCount"]);
                    cfg.Count[DITypes.Flag] = Convert.ToInt32(drs[0]["FlagCount"]);
                    cfg.Count[DITypes.Register] = Convert.ToInt32(drs[0]["RegisterCount"]);
                    cfg.Count[DITypes.Tmr_Cntr] = Convert.ToInt32(drs[0]["TmrCntrCount"]);
                    cfg.Count[DITypes.SystemFlag] = Convert.ToInt32(drs[0]["SystemFlagCount"]);
                    cfg.Count[DITypes.DISYSREGISTER] = Convert.ToInt32(drs[0]["SystemRegCount"]);
                    ChangeModuleConfig(cfg, true);
                }

                // The DataItems generated when the configuration is changed
                // Will not have the proper initial value/presets until this is called
                _Configuration.InitializeIOStats(ConfigurationDS);

                // Restore saved config (the base unit's local DIO keeps its availability and count)
                _Configuration.AnalogIn = analogIn;
                // The saved analog, HSC and local DIO settings replace the defaults. For local DIO
                // only SpiType and Direction are restored, and Count keeps whatever value it has
                // after the modules were applied.
                _Configuration.AnalogOut = analogOut;
                _Configuration.HSC = hscConfig;
                _Configuration.LocalDIO.SpiType = localDio.SpiType;
                _Configuration.LocalDIO.Direction = localDio.Direction;
            }

            return true;
        }

        /// <summary>
        /// Unpacks the compiled binary image with initial values.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="uploadBuffer">The upload buffer.</param>
        /// <returns></returns>
        private bool UnCompileInitialValues(Project project, CompileBuffer uploadBuffer)
        {
            int length = 0;

            // Register data is read with GetByte, so the newer schemas' size prefix must be
            // consumed first. The older schemas have none.
            switch (Cmplr.Schema)
            {
                case Cmplr.UMC800_v1GUID: // fall through
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID:
                    length = 32;
                    break;
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.MRC2GUID:
                    // get rid of the the size bytes (2)
                    length = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) - 2;
                    break;
            }

            // First pass: one byte per user register, in Logical_ID order, becomes its SubType_ID.
            // The loop stops at the first register at or above _FirstSystemRegisterIndex and
            // relies on the sort to put every user register before it.
            DataView diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.Register), "Logical_ID", DataViewRowState.CurrentRows);
            foreach (DataRowView dvr in diView)
            {
                DataItem di = new DataItem(dvr);

                if (di.LogicalIndex >= _FirstSystemRegisterIndex)
                {
                    break;
                }

                // reset the subtype
                dvr["SubType_ID"] = uploadBuffer.GetByte();
            }

            // Newer schemas then carry a four-byte little-endian initial value per user register,
            // in the same order; 0x10 0x27 0x00 0x00 is 10000. The view is rebuilt, and each value
            // is converted using the subtype just written.
            switch (Cmplr.Schema)
            {
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    diView = new DataView(_ProjectDS.DataItem, "DataType_ID=" + Convert.ToString((int)DITypes.Register), "Logical_ID", DataViewRowState.CurrentRows);
                    foreach (DataRowView dvr in diView)
                    {
                        DataItem di = new DataItem(dvr);

                        if (di.LogicalIndex >= _FirstSystemRegisterIndex)
                        {
                            break;
                        }

                        // Bytes are combined low first, relying on left-to-right operand
                        // evaluation.
                        int value = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8) + (uploadBuffer.GetByte() << 16) + (uploadBuffer.GetByte() << 24);

                        // Hack to ensure CompileBuffer.GetStringCRC returns the same since we have memset to 0x00 earlier.
                        if (value != 0)
                            dvr["Initial_Value"] = DataItem.ConvertInt32ToDataItemValueString(di.Type, di.SubType, value, false, false);
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Unpacks the compiled binary image with retentive masks.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="uploadBuffer">The upload buffer.</param>
        /// <returns></returns>
        private bool UnCompileRetentiveMasks(Project project, CompileBuffer uploadBuffer)
        {
            int length = 0;

            switch (Cmplr.Schema)
            {
                // For these schemas no mask data is applied to the project; the read index is only
                // moved.
                case Cmplr.UMC800_v1GUID: // fall through
                case Cmplr.UMC800_v2GUID: // fall through
                case Cmplr.MRC1GUID:
                    // These schemas have no size prefix: the masks fill the section up to its CRC.
                    uploadBuffer.SetReadIndex(uploadBuffer.GetSectionStart(CompileBuffer.Sections.DataItemPresets) - 2);
                    return true;
                // In newer schemas the section must hold only its two-byte size, with value 2,
                // meaning no mask bytes. Any other size fails, and Debug.Assert also flags it in
                // debug builds.
                case Cmplr.MRC2GUID: // fall through
                case Cmplr.UMC800_v3GUID: // fall through
                case Cmplr.UMK33GUID: // fall through
                case Cmplr.UMK38GUID:
                    // get rid of the the size bytes (2)
                    length = uploadBuffer.GetByte() + (uploadBuffer.GetByte() << 8);
                    break;
            }
            Debug.Assert(length == 2, "retentiveMasksLength == 2");
            return (length == 2);
        }

        #endregion
    }
}
