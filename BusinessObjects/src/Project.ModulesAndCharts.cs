using System;
using System.Collections.Generic;
using DataAccessLayer;
using AppUtilities;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
namespace BusinessObjects
{
    public sealed partial class Project : ProjectPropertyType, IDisposable
    {
        /// <summary>
        /// Reconciles the project with a new layout for one module: for each data item type it
        /// compares the new count with the old, shifts or deletes data items and hardware settings
        /// that follow the module, then renumbers every module's first index and notifies
        /// subscribers. Column events stay disabled for the whole run, so all renames and deletes
        /// happen without per-column notifications.
        /// </summary>
        public void ChangeModuleConfig( DeviceConfig.ModuleConfig newModuleConfig, bool newProjectFlag )
        {
            DataItemOffsetObject offsetObject = new DataItemOffsetObject();
            // The eight slots follow module order, Main first and then Expansion1 to Expansion7,
            // and the code relies on that order: each module's first index is the previous
            // module's first index plus its count.
            DeviceConfig.ModuleConfig[] modules = new DeviceConfig.ModuleConfig[8] {
                _Configuration.ModuleConfigList[ModuleTypes.Main],
                _Configuration.ModuleConfigList[ModuleTypes.Expansion1],
                _Configuration.ModuleConfigList[ModuleTypes.IOSlot2],
                _Configuration.ModuleConfigList[ModuleTypes.IOSlot3],
                _Configuration.ModuleConfigList[ModuleTypes.BaseSlot1],
                _Configuration.ModuleConfigList[ModuleTypes.BaseSlot2],
                _Configuration.ModuleConfigList[ModuleTypes.ComSlot],
                _Configuration.ModuleConfigList[ModuleTypes.Display]
            };
            // The module type's numeric value is used as the position in the modules array, so the
            // enum values must match the array order.
            int modIndex = (int)newModuleConfig.Type;
            DataItemColumnEventsEnable = false;
            // For all DI types, find the count difference (which could be 0) that is new counts 
            // minus old, and offset all downstream modules by some amount before making the actual 
            // hardware changes.
            DeviceConfig.ModuleConfig moduleCfg = modules[modIndex];
            // The hardware ID is copied before any type is processed, so it changes even when no
            // counts differ.
            moduleCfg.HardwareID = newModuleConfig.HardwareID;
            foreach( AppUtilities.DITypes diType in DeviceConfig.ModuleConfig.DITypeList )
            {
                // Only these types are set up for the main module of a brand new controller.
                bool isModuleType = diType == DITypes.Expander ||
                    diType == DITypes.AnalogDINoUI ||
                    diType == DITypes.AnalogDI ||
                    diType == DITypes.AnalogDO ||
                    diType == DITypes.HSC ||
                    diType == DITypes.SeqMessage ||
                    diType == DITypes.PtpRegister;
                // On a new project's main module only the listed types are reconciled; the other
                // types are skipped completely, so they get no new rows and their counts are not
                // updated here.
                if( newProjectFlag &&
                    newModuleConfig.Type == ModuleTypes.Main &&
                    !isModuleType )
                    continue;
                // Before changing the actual configuration, find the modules following the current one and update the
                // first indexes for DI types.
                for( int i = 1; i < modules.Length; i++ )
                {
                    // First indexes are recomputed from the current counts before each type is
                    // handled. Example: Main first 0 with count 8 gives Expansion1 a first index
                    // of 8. This means the end of the changed module, used below, reflects counts
                    // that have already been updated.
                    modules[i].FirstIndex[diType] = modules[i - 1].FirstIndex[diType] + modules[i - 1].Count[diType];
                }
                // A positive delta adds items after the module's current last item, and a negative
                // delta removes items from the end of this module's range. Example: old count 8
                // and new count 12 gives a delta of 4.
                int deltaCount = newModuleConfig.Count[diType] - moduleCfg.Count[diType];
                // Nothing has to change for this type if the count is the same
                if( deltaCount == 0 )
                    continue;
                // Increment the system reserved indexes if sys type and if needed
                if( diType == DITypes.Flag )
                    _FirstSystemFlagIndex += deltaCount;
                else if( diType == DITypes.Register )
                    _FirstSystemRegisterIndex += deltaCount;
                // Growing: the items that follow are renamed first, the new rows are inserted
                // after that, and the hardware tables are rotated last. Renaming first keeps the
                // new indexes free before rows are added at them.
                if( deltaCount > 0 )
                {
                    // If the DI Type was in a module that had some existing DI Types after it, then move them before 
                    // adjusting the new configuration....assume that although DI Type order is different, the types are 
                    // sequentially numbered by index.
                    if( modIndex != modules.Length - 1 )
                    {
                        // The offset item keeps only the most recent change for this type. It is
                        // applied to every chart and message once the loop ends.
                        DataItemOffsetObject.OffsetItem diItem = offsetObject.OffsetItems[ diType ];
                        // Shifting starts at the first index past the module's current end.
                        // Example: first 16 with count 8 gives 24, so items at 24 and above move
                        // up by the delta.
                        diItem.FirstItemIndex = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType];
                        // This acts as an upper bound above any real index, so every item after
                        // the module is shifted.
                        diItem.LastItemIndex = 0xFFFFFF;
                        diItem.Offset = deltaCount;
                        // When growing, nothing overlaps the shifted range, so no references are
                        // deleted.
                        diItem.DeleteOverlap = false;
                        // Adjust the existing references
                        #region Version 2.4.1.1 
                        RenameDefaultDataItems( diItem );
                        #endregion

                    }
                    // Add new DIs
                    for( int i = 0; i < deltaCount; i++ )
                    {
                        // New items take the indexes right after the old end of the module, and
                        // those indexes were freed by the rename above.
                        int index = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType] + i;
                        ProjectDataSet.DataItemRow pdiRow = _ProjectDS.DataItem.NewDataItemRow();
                        switch( diType )
                        {
                            // Sequence messages are stored as system flags. Their configuration
                            // lookup index is taken relative to the first system flag index.
                            case DITypes.SeqMessage:
                                SetDefaultOrOverrideProperties( pdiRow, DITypes.Flag, index, true, _FirstSystemFlagIndex );
                                break;
                            // Peer-to-peer registers are looked up as system Register entries
                            // relative to the first system register index. The row's DataType_ID
                            // becomes Register.
                            case DITypes.PtpRegister:
                                SetDefaultOrOverrideProperties( pdiRow, DITypes.Register, index, true, _FirstSystemRegisterIndex );
                                break;
                            default:
                                SetDefaultOrOverrideProperties( pdiRow, diType, index, false, 0 );
                                break;
                        }


                        // Except for the new ones, none of these values are overridable via the configuration defaults
                        pdiRow.Initial_Value = String.Empty;
                        // This resets any default value the configuration override may have set
                        // for boolean items.
                        pdiRow.Initial_Bool_Value = false;
                        pdiRow.Retentive = false;
                        // Set subtype
                        switch( diType )
                        {
                            // Each of these SubType lookups throws if the subtype row is missing
                            // from the project dataset, because the indexer is called on a null
                            // row.
                            // Outputs take the subtype a base unit's outputs get
                            // (LoadBaseUnitConfiguration), which the output list and presets read.
                            case DITypes.AnalogDINoUI:
                                pdiRow.SubType_ID = Convert.ToInt64( _ProjectDS.SubType.FindByID( Convert.ToInt64( DISubTypes.MiscCrossUnitTransmit ) )["ID"] );
                                break;
                            case DITypes.Register:
                            case DITypes.DITMRCNTR:
                                pdiRow.SubType_ID = Convert.ToInt64( _ProjectDS.SubType.FindByID( Convert.ToInt64( DISubTypes.Normal ) )["ID"] );
                                break;
                            // High speed counters take the counter subtype, which their presets read.
                            case DITypes.HSC:
                                pdiRow.SubType_ID = Convert.ToInt64( _ProjectDS.SubType.FindByID( Convert.ToInt64( DISubTypes.Counter ) )["ID"] );
                                break;
                            // The PtpRegister case is never reached: the row's type was already
                            // set to Register above, and diType is still PtpRegister here. The
                            // subtype comes from the configuration override, or from the row's
                            // default if no override exists.
                            case DITypes.PtpRegister:
                                // Already overwritten with default config values
                                break;
                            default:
                                pdiRow.SubType_ID = Convert.ToInt64( _ProjectDS.SubType.FindByID( Convert.ToInt64( DISubTypes.BooleanUnused ) )["ID"] );
                                break;
                        }
                        // Truncate the tag name if it is too long
                        if( pdiRow.Tag_Name.Length > 30 )
                        {
                            String trace = String.Format( @"TagName for item {0} ({1}) '{2}'is too long and will be truncated.", i, pdiRow.Logical_ID, pdiRow.Tag_Name);
                            // Names longer than 30 characters are truncated to 30. In debug builds
                            // the assert shows the trace first.
                            Debug.Assert( pdiRow.Tag_Name.Length <= 30, "pdiRow.Tag_Name.Length <= 30", trace );
                           pdiRow.Tag_Name = pdiRow.Tag_Name.Substring( 0, 30 );
                        }
                        _ProjectDS.DataItem.Rows.Add( pdiRow );
                    }
                    // For Analog and HSC modules, clone the parameters in order to 'rotate the 
                    // module tables to the right'.  If not newly creating the project from
                    // XML or from scratch, do the rotation.  If a new project, use the default
                    // instantiated values.
                    if( !newProjectFlag )
                    {
                        // The hardware parameter tables are shifted right by the delta from the
                        // module's old end, working from the top down so no entry is overwritten
                        // before it is copied. The freed slots are then given defaults. Entries
                        // pushed past the end of the array are dropped.
                        switch( diType )
                        {
                            case DITypes.AnalogDI:
                            {
                                // Assuming that all configurations of DI types are adjacent and sequential.
                                int endIndex = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType];
                                for( int i = _Configuration.AnalogIn.Length - 1; i >= endIndex + deltaCount; i-- )
                                {
                                    // For AnalogIn and AnalogOut, plain assignment is used where
                                    // HSC uses CopyTo. If these entries are reference objects, two
                                    // slots end up sharing one object, and the default writes
                                    // below then change both.
                                    _Configuration.AnalogIn[i] = _Configuration.AnalogIn[i - deltaCount];
                                }
                                // Set the rest of the current ones to the default values.
                                for( int i = 0; i < deltaCount; i++ )
                                {
                                    // Defaults used when growing: 0 to 10 V with a scale of 0 to
                                    // 4096. When shrinking, the code uses 4095 instead.
                                    _Configuration.AnalogIn[ endIndex + i].Mode = DeviceConfig.AnalogModes.Voltage_0_10;
                                    _Configuration.AnalogIn[ endIndex + i].LowerScaleFactor = 0;
                                    _Configuration.AnalogIn[ endIndex + i].UpperScaleFactor = 4096;
                                }
                            }
                            break;
                            case DITypes.AnalogDO:
                            {
                                int endIndex = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType];
                                for( int i = _Configuration.AnalogOut.Length - 1; i >= endIndex + deltaCount; i-- )
                                {
                                    _Configuration.AnalogOut[i] = _Configuration.AnalogOut[i - deltaCount];
                                }
                                // Set the rest of the current ones to the default values.
                                for( int i = 0; i < deltaCount; i++ )
                                {
                                    _Configuration.AnalogOut[endIndex + i].Mode = DeviceConfig.AnalogModes.Voltage_0_10;
                                    _Configuration.AnalogOut[endIndex + i].LowerScaleFactor = 0;
                                    _Configuration.AnalogOut[endIndex + i].UpperScaleFactor = 4096;
                                }
                            }
                            break;
                            case DITypes.HSC:
                            {
                                int endIndex = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType];
                                for( int i = _Configuration.HSC.Length - 1; i >= endIndex + deltaCount; i-- )
                                {
                                    // Counter settings are copied value by value into the existing
                                    // target object.
                                    _Configuration.HSC[ i - deltaCount ].CopyTo( _Configuration.HSC[i] );
                                }
                                // Set the rest of the current ones to the default values.
                                for( int i = 0; i < deltaCount; i++ )
                                {
                                    _Configuration.HSC[endIndex + i].Mode = DeviceConfig.HSCModes.Disabled;
                                    _Configuration.HSC[endIndex + i].Match = DeviceConfig.HSCMatches.StopDisable;
                                    _Configuration.HSC[endIndex + i].Output = DeviceConfig.HSCOutputs.None;
                                }
                            }
                            break;
                            default:
                                break;
                        }
                    }
                    // Update the Module Configuration
                    moduleCfg.Count[diType] = newModuleConfig.Count[diType];
                }
                else if( deltaCount < 0 )
                {
                    // If the DI Type was in a module that had some existing DI Types after it, then move them 
                    // before removing some of the current ones....assume that although DI Type order is different, the types are 
                    // sequentially numbered by index.
                    DataItemOffsetObject.OffsetItem diItem = offsetObject.OffsetItems[diType];
                    diItem.FirstItemIndex = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType];
                    diItem.LastItemIndex = 0xFFFFFF;
                    diItem.Offset = deltaCount;
                    // When shrinking, references to the removed range are deleted instead of being
                    // offset.
                    diItem.DeleteOverlap = true;
                    AppUtilities.DITypes deleteType;
                    switch( diType )
                    {
                        // Sequence messages are stored as flags, so flags are deleted. PtpRegister
                        // rows were created with the Register type, so registers are deleted.
                        case DITypes.SeqMessage:
                            deleteType = DITypes.Flag;
                            break;
                        case DITypes.PtpRegister:
                            deleteType = DITypes.Register;
                            break;
                        default:
                            // In the default case, rows are deleted by the offset item's Type,
                            // which is expected to match diType.
                            deleteType = diItem.Type;
                            break;
                    }
                    DataRow[] deleteRows = _ProjectDS.DataItem.Select(
                        String.Format( "DataType_ID={0}", (int)deleteType ), string.Empty, DataViewRowState.CurrentRows );
                    // Lower is the first index to delete. Example: old end 24 with delta -4
                    // deletes indexes 20 through 23.
                    int Lower = diItem.FirstItemIndex + deltaCount;
                    
                    foreach( DataAccessLayer.ProjectDataSet.DataItemRow row in deleteRows )
                    {
                        DataItem delItem = new DataItem( row );
                        if( delItem.LogicalIndex >= Lower && delItem.LogicalIndex < diItem.FirstItemIndex )
                            row.Delete();
                    }
                    // Adjust the existing references
                    #region Version 2.4.1.1 
                    RenameDefaultDataItems( diItem );
                    #endregion

                    // Adjust the internal hardware configuration
                    switch( diType )
                    {
                        // Entries move left from the module's new end by the number removed.
                        // Slots that have no source past the end of the array are reset to
                        // defaults.
                        case DITypes.AnalogDI:
                        {
                            int endIndex = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType] + deltaCount;
                            for( int i = endIndex; i < _Configuration.AnalogIn.Length; i++ )
                            {
                                if( i - deltaCount < _Configuration.AnalogIn.Length )
                                    _Configuration.AnalogIn[i] = _Configuration.AnalogIn[i - deltaCount];
                                else
                                {
                                    _Configuration.AnalogIn[i].Mode = DeviceConfig.AnalogModes.Voltage_0_10;
                                    _Configuration.AnalogIn[i].LowerScaleFactor = 0;
                                    _Configuration.AnalogIn[i].UpperScaleFactor = 4095;
                                }
                            }
                        }
                        break;
                        case DITypes.AnalogDO:
                        {
                            int index = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType] + deltaCount;
                            for( int i = index; i < _Configuration.AnalogOut.Length; i++ )
                            {
                                if( i - deltaCount < _Configuration.AnalogOut.Length )
                                    _Configuration.AnalogOut[i] = _Configuration.AnalogOut[i - deltaCount];
                                else
                                {
                                    _Configuration.AnalogOut[i].Mode = DeviceConfig.AnalogModes.Voltage_0_10;
                                    _Configuration.AnalogOut[i].LowerScaleFactor = 0;
                                    _Configuration.AnalogOut[i].UpperScaleFactor = 4095;
                                }
                            }
                        }
                        break;
                        case DITypes.HSC:
                        {
                            int index = moduleCfg.FirstIndex[diType] + moduleCfg.Count[diType] + deltaCount;
                            for( int i = index; i < _Configuration.HSC.Length; i++ )
                            {
                                if( i - deltaCount < _Configuration.HSC.Length )
                                    _Configuration.HSC[i - deltaCount].CopyTo( _Configuration.HSC[i] );
                                else
                                {
                                    _Configuration.HSC[i].Mode = DeviceConfig.HSCModes.Disabled;
                                    _Configuration.HSC[i].Match = DeviceConfig.HSCMatches.StopDisable;
                                    _Configuration.HSC[i].Output = DeviceConfig.HSCOutputs.None;
                                }
                            }
                        }
                        break;
                        default:
                            break;
                    }
                    // Update the Module Configuration
                    moduleCfg.Count[diType] = newModuleConfig.Count[diType];
                }
            }
            // Update ALL the Data Item references
            OffsetAllDataItemReferences( offsetObject );
            // Update first index of the modules
            foreach( AppUtilities.DITypes diType in DeviceConfig.ModuleConfig.DITypeList )
            {
                for( int i = 0; i < modules.Length; i++ )
                {
                    // Module 0 starts at 0, except for system types, which start at the system
                    // flag or register base that was adjusted by the deltas above.
                    if( i == 0 )
                    {
                        switch( diType )
                        {
                            case DITypes.SeqMessage:
                                modules[0].FirstIndex[diType] = _FirstSystemFlagIndex;
                                break;
                            case DITypes.PtpRegister:
                                modules[0].FirstIndex[diType] = _FirstSystemRegisterIndex;
                                break;
                            default:
                                modules[0].FirstIndex[diType] = 0;
                                break;
                        }
                    }
                    else
                        modules[i].FirstIndex[diType] = modules[i - 1].FirstIndex[diType] + modules[i - 1].Count[diType];
                }
            }                       // Notify all the subscribers
            // Subscribers are notified only after all indexes are final.
            foreach( HardwareConfigurationChanged callback in _HardwareConfigurationChanged )
                callback();
            DataItemColumnEventsEnable = true;
        }
        /// <summary>
        /// Sets up the data item row object by computing a default name and 
        /// description, and by overriding those values using the definitions
        /// in the Configuration dataset.
        /// </summary>
        private void SetDefaultOrOverrideProperties( DataAccessLayer.ProjectDataSet.DataItemRow pdiRow, AppUtilities.DITypes diType, int insertLogicalIndex, bool sysType, int offset )
        {
            // Builds a data item row with a logical ID and a default tag name. If the
            // configuration dataset has a matching entry, that entry's name, description, subtype,
            // default value and attribute flags are used instead. For system types, the lookup
            // index is relative to the given offset. Example: index 105 with offset 100 looks up
            // index 5.
            pdiRow.DataType_ID = (long)diType;
            pdiRow.Logical_ID = DataItem.MakeLogicalID( diType, insertLogicalIndex );
            string whereClause = String.Format( "HardwareID={0} AND Type={1} AND Index={2} AND SystemDI={3}", 
                Convert.ToString( _Configuration.BaseID ), Convert.ToString( (int)diType),
                Convert.ToString( insertLogicalIndex - offset ),Convert.ToString(sysType) );                                                                               
            DataRow[] part = _ConfigDS.DataItem.Select( whereClause );
            if( part.Length == 0 )
            {
                pdiRow.Tag_Name = DataItem.MakeDefaultTagName( diType, insertLogicalIndex );
            }
            else
            {
                // Over-ride with information from the Config spreadsheet (XML converted to DataSet).
                pdiRow.SubType_ID = Convert.ToInt64( part[0]["SubType"] );
                pdiRow.Tag_Name = Convert.ToString( part[0]["TagName"] );
                pdiRow.Description = Convert.ToString( part[0]["Description"] );
                if( AppUtilities.App.IsBooleanType( diType ) )
                {
                    pdiRow.Initial_Value = String.Empty;
                    pdiRow.Initial_Bool_Value = Convert.ToBoolean( part[0]["DefaultValue"] );
                }
                else
                {
                    pdiRow.Initial_Value = Convert.ToString( part[0]["DefaultValue"] );
                    pdiRow.Initial_Bool_Value = false;
                }
                pdiRow.Retentive = false;
                // Attribute bits: ReadOnly is 0x4, SystemDI is 0x8, Unavailable is 0x10,
                // NotEditable is 0x20 and Reserved is 0x40. They are added together, so each flag
                // contributes its bit once.
                uint attributes = (uint)( ( Convert.ToBoolean( part[0]["ReadOnly"] ) ? 0x4 : 0 ) +
                                         ( Convert.ToBoolean( part[0]["SystemDI"] ) ? 0x8 : 0 ) +
                                         ( Convert.ToBoolean( part[0]["Reserved"] ) ? 0x40 : 0 ) +
                                         ( Convert.ToBoolean( part[0]["Unavailable"] ) ? 0x10 : 0 )
                                         + ( Convert.ToBoolean( part[0]["NotEditable"] ) ? 0x20 : 0 ) );
                pdiRow.Attributes = attributes;
            }
        }
        /// <summary>
        /// Shifts the logical index of every item of this type from FirstItemIndex up to
        /// LastItemIndex by the offset. Items that still carry their default tag name get a new
        /// default name that is not in use.
        /// </summary>
        private void RenameDefaultDataItems( DataItemOffsetObject.OffsetItem offsetItem )
        {
            // Sort order depends on direction. Moving up, rows go from highest to lowest index;
            // moving down, from lowest to highest. This way an item never moves onto an index that
            // has not been vacated yet.
            string sortStr = offsetItem.Offset > 0 ? "Logical_ID DESC" : "Logical_ID";
            // Maps the type the same way as the delete step: sequence messages select Flag rows,
            // and PtpRegister selects Register rows.
            int sysType = ( offsetItem.Type == AppUtilities.DITypes.SeqMessage ) ? 
                (int)DITypes.Flag : ( offsetItem.Type == AppUtilities.DITypes.PtpRegister )? 
                (int)DITypes.Register : (int)offsetItem.Type;
            DataRow[] existingPoints = _ProjectDS.DataItem.Select( String.Format( "DataType_ID={0}", sysType ), 
                sortStr, DataViewRowState.CurrentRows );
            // Process each of the data items since they may be sorted in any order...iterate
            // forward or backward as appropriate.  There are two conditions that need checking.
            // 1) DI is within the configuration being ADDED, in which case no adjustment should
            // be made to name, since there are no referenced 
            foreach( DataAccessLayer.ProjectDataSet.DataItemRow row in existingPoints )
            {
                DataItem diObj = new DataItem( row );
                // Don't do anything if the DI type is below the first index of the changing module
                if( diObj.LogicalIndex < offsetItem.FirstItemIndex )
                    continue;
                // If within the configuration being ADDED, then don't do anything
                if( diObj.LogicalIndex > offsetItem.LastItemIndex )
                    continue;
                // Determine if the default tag name is currently being used.
                bool isDefaultTagName = diObj.TagName == diObj.GetDefaultTagName();
                // Remember, sorting will protect against overriding an unchanged tag name that is not the default
                diObj.LogicalIndex += offsetItem.Offset;
                // This actually gives the tag name a chance to change to a new unused default tag name.
                if( isDefaultTagName )
                    diObj.TagName = GetUniqueifiedDefaultTagName( diObj.Type, diObj.LogicalIndex );
            }
        }
        /// <summary>
        /// Returns the default tag name, or that name with "-1", "-2" and so on appended, choosing
        /// the first one that no current row of the same type uses.
        /// </summary>
        private string GetUniqueifiedDefaultTagName( DITypes type, int logicalIndex )
        {
            string defaultTagName = DataItem.MakeDefaultTagName( type, logicalIndex );
            string specificDefaultTagName = defaultTagName;
            int uniqueCounter = 1;
            bool isNameInUse = true;
            while( isNameInUse )
            {
                // Single quotes are doubled so the name is escaped in the Select filter
                // expression.
                DataRow[] existingPoints = _ProjectDS.DataItem.Select( "Tag_Name=\'" + specificDefaultTagName.Replace( "'", "''" ) + "\' AND DataType_ID=" + ( (int)type ), string.Empty, DataViewRowState.CurrentRows );
                if( existingPoints.GetUpperBound( 0 ) == -1 )
                    isNameInUse = false;
                else
                {
                    specificDefaultTagName = defaultTagName + "-" + uniqueCounter;
                    uniqueCounter += 1;
                }
            }
            return specificDefaultTagName;
        }
        /// <summary>
        /// The flowchart list holds only logic charts; the object charts are visited from their
        /// own list.
        /// </summary>
        private void OffsetAllDataItemReferences( DataItemOffsetObject dioo )
        {
            // Changes all references to DataItemTags by calling
            // a 'OffsetDataItems' function on ALL blocks within each Flowchart and Message,
            // regardless of flowchart type.
            foreach( FlowChart flowchart in _FlowCharts )
                flowchart.OffsetDataItems( dioo );
            foreach( FlowChart flowchart in _ObjectCharts )
                flowchart.OffsetDataItems( dioo );
            foreach( Message mesg in _Messages )
                mesg.OffsetDataItems( dioo );
        }
        /// <summary>
        /// Adds one system flag per sequence message on the main module, starting at the first
        /// system flag index.
        /// </summary>
        private void AddSystemFlags()
        {
            for( int i = 0; i < _Configuration.ModuleConfigList[ModuleTypes.Main].Count[DITypes.SeqMessage]; i++ )
            {
                int index = _FirstSystemFlagIndex + i;
                ProjectDataSet.DataItemRow pdiRow = _ProjectDS.DataItem.NewDataItemRow();
                SetDefaultOrOverrideProperties( pdiRow, DITypes.Flag, index, true, _FirstSystemFlagIndex );
                pdiRow.SubType_ID = (int)DISubTypes.BooleanUnused;
                _ProjectDS.DataItem.Rows.Add( pdiRow );
            }
        }
        /// <summary>
        /// Deletes every flag at or above the system flag base. This covers all system flags,
        /// whatever their count.
        /// </summary>
        private void RemoveSystemFlags()
        {
            DataRow[] existingFlags = _ProjectDS.DataItem.Select(
                String.Format( "DataType_ID={0}", (int)DITypes.Flag ), string.Empty, DataViewRowState.CurrentRows );
            foreach( DataAccessLayer.ProjectDataSet.DataItemRow row in existingFlags )
            {
                DataItem diObj = new DataItem( row );
                if( diObj.LogicalIndex >= _FirstSystemFlagIndex )
                    row.Delete();
            }
        }
        private void AddSystemRegisters()
        {
            for( int i = 0; i < _Configuration.ModuleConfigList[ModuleTypes.Main].Count[DITypes.PtpRegister]; i++ )
            {
                int index = _FirstSystemRegisterIndex + i;
                ProjectDataSet.DataItemRow pdiRow = _ProjectDS.DataItem.NewDataItemRow();
                SetDefaultOrOverrideProperties( pdiRow, DITypes.Register, index, true, _FirstSystemRegisterIndex );
                _ProjectDS.DataItem.Rows.Add( pdiRow );
            }
        }
        private void RemoveSystemRegisters()
        {
            DataRow[] existingRegisters = _ProjectDS.DataItem.Select(
                String.Format( "DataType_ID={0}", (int)DITypes.Register ), string.Empty, DataViewRowState.CurrentRows );
            foreach( DataAccessLayer.ProjectDataSet.DataItemRow row in existingRegisters )
            {
                DataItem diObj = new DataItem( row );
                if( diObj.LogicalIndex >= _FirstSystemRegisterIndex )
                    row.Delete();
            }
        }
        /// <summary>
        /// Deletes rows whose parent no longer exists. Blocks and connectors are checked before
        /// connections and points, so children of rows deleted in this call are also caught. This
        /// assumes FindByID does not return rows that are marked deleted. Returns a summary only
        /// when the list received errors.
        /// </summary>
        public string RemoveOrphanPoints( ErrorList orphanList )
        {
            // The number of orphans removed.
            int blocks = 0;
            int connectors = 0;
            int notes = 0;
            int connections = 0;
            int points = 0;
            foreach( DataAccessLayer.ProjectDataSet.BlockRow row in _ProjectDS.Block )
            {
                DataAccessLayer.ProjectDataSet.FlowChartRow parentRow = _ProjectDS.FlowChart.FindByID( row.FlowChart_ID );
                if( parentRow == null )
                {
                    // orphanList may be null. The rows are still deleted, but the returned summary
                    // is empty.
                    if( orphanList != null )
                        orphanList.Add( String.Format( "Removing Block ID={0} which references non-existent Flowchart ID={1}",
                                                   row.ID, row.FlowChart_ID ) );
                    row.Delete();
                    blocks++;
                }
            }
            foreach( DataAccessLayer.ProjectDataSet.ConnectorRow row in _ProjectDS.Connector )
            {
                DataAccessLayer.ProjectDataSet.FlowChartRow parentRow = _ProjectDS.FlowChart.FindByID( row.FlowChart_ID );
                if( parentRow == null )
                {
                    if( orphanList != null )
                        orphanList.Add( String.Format( "Removing Connector ID={0} which references non-existent Flowchart ID={1}",
                                                    row.ID, row.FlowChart_ID ) );
                    row.Delete();
                    connectors++;
                }
            }
            foreach( DataAccessLayer.ProjectDataSet.FlowChart_NotesRow row in _ProjectDS.FlowChart_Notes )
            {
                DataAccessLayer.ProjectDataSet.FlowChartRow parentRow = _ProjectDS.FlowChart.FindByID( row.FlowChart_ID );
                if( parentRow == null )
                {
                    if( orphanList != null )
                        orphanList.Add( String.Format( "Removing Note ID={0} which references non-existent Flowchart ID={1}",
                                                   row.ID, row.FlowChart_ID ) );
                    row.Delete();
                    notes++;
                }
            }
            foreach( DataAccessLayer.ProjectDataSet.ConnectionRow row in _ProjectDS.Connection )
            {
                DataAccessLayer.ProjectDataSet.BlockRow parentRow = _ProjectDS.Block.FindByID( row.Block_ID );
                if( parentRow == null )
                {
                    if( orphanList != null )
                        orphanList.Add( String.Format( "Removing Connection ID={0} which references non-existent Block ID={1}",
                                                    row.ID, row.Block_ID ) );
                    row.Delete();
                    connections++;
                }
            }
            foreach( DataAccessLayer.ProjectDataSet.PointRow row in _ProjectDS.Point )
            {
                DataAccessLayer.ProjectDataSet.ConnectorRow parentRow = _ProjectDS.Connector.FindByID( row.Connector_ID );
                if( parentRow == null )
                {
                    if( orphanList != null )
                        orphanList.Add( String.Format( "Removing Point ID={0} which references non-existent Connector ID={1}",
                                                    row.ID, row.Connector_ID ) );
                    row.Delete();
                    points++;
                }
            }
            StringBuilder sb = new StringBuilder();
            if( orphanList != null && orphanList.HasErrors )
            {
                sb.Append( "Orphan dataset entities found and removed from project." );
                sb.AppendFormat( "\n   - Blocks = {0}", blocks );
                sb.AppendFormat( "\n   - Connectors = {0}", connectors );
                sb.AppendFormat( "\n   - Notes = {0}", notes );
                sb.AppendFormat( "\n   - Connections = {0}", connections );
                sb.AppendFormat( "\n   - Points = {0}", points );
            }
            return sb.ToString();
        }
        /// <summary>
        /// Adds a Flowchart to the Flowchart Collection and returns the appropriate Flowchart reference.
        /// </summary>
        /// <set>Flowchart references are REMOVED using the RemoveFlowchart method.</set>
        public FlowChart AddFlowChart( string name, ChartTypes chartType, bool addInitialLogic )
        {
            //
            // Two primary steps.  1)  Find the next logic ID, which is not used by any of the logic types.
            // Do NOT look at the 'list' of flow charts in the XRef, since this does not catch the deleted
            // cases.  Instead look at the FlowChartCollection's FlowcharRefForExecutionID assuming this is
            // quickly implementable. 2) Find the next 'execution order', which is max + 1 for flowcharts.
            //
            int nextExecOrder;
            short nextExecutionID;
            // Logic charts are appended to the logic execution order. Object charts get order -1
            // and an execution ID that is not used by any chart or by any cross-reference.
            if( FlowChart.IsLogicType( chartType ) )
            {
                nextExecOrder = _FlowCharts.Count;
                // 1) Find the first execution ID not referenced by any of the flowcharts and increment as a test.
                for( nextExecutionID = 0; nextExecutionID < App.Product.MaxNumberFlowcharts; nextExecutionID++ )
                    if( FlowchartRefForExecutionID( nextExecutionID, chartType ) == null )
                        break;
                // If every ID is taken, the loop ends at the maximum. In debug builds the assert
                // warns that the limit has been exceeded.
                Debug.Assert( nextExecutionID + XRef.GetObjectReferenceCount( ChartTypes.FP_TaskObj ) < App.Product.MaxNumberFlowcharts,
                    "(nextExecutionID + XRef.GetObjectReferenceCount(ChartTypes.FP_TaskObj)) < App.Product.MaxNumberFlowcharts" );
            }
            else
            {
                nextExecOrder = -1;
                _ObjectCharts.Sort( FlowChart.CompareByExecutionID );
                // All of the Logic Types have preference since the local Xref includes them in the object chart list
                for( nextExecutionID = 0; nextExecutionID < App.Product.MaxNumberFlowcharts; nextExecutionID++ )
                    if( FlowchartRefForExecutionID( nextExecutionID, ChartTypes.Object_Chart ) == null && XRef.GetObjectReferences( nextExecutionID ).Length == 0 )
                        break;
            }
            // 2) Assume a new flowchart (i.e., not a load), and add one to the count.  Execution Order has to
            // be adjusted at save time based upon connections to TaskCombo, TimerCombo, or NumberCombo.  
            // By convention, the Fixed_Scan task is executed at task priority 0, and the 1ms scan   is executed first.
            FlowChart flowchart = new FlowChart( name, chartType, this );
            flowchart.ExecutionOrder = nextExecOrder;
            flowchart.SetExecutionID( nextExecutionID );
            // The logic chart counter is kept in step with the logic list. Chart types not listed
            // here are created but never added to either list.
            switch( chartType )
            {
                case ChartTypes.Logic_Chart:
                case ChartTypes.Null_CallBack_Logic_Chart:
                    _FlowCharts.Add( flowchart );
                    flowchart.New( addInitialLogic );
                    _FlowChartCount++;
                    break;
                case ChartTypes.Event_Chart:
                case ChartTypes.FP_Setup:
                case ChartTypes.FP_TaskObj:
                    _ObjectCharts.Add( flowchart );
                    flowchart.New( addInitialLogic );
                    break;
            }
            _ChangesMade = true;
            return flowchart;
        }
        /// <summary>
        /// Removes the flowchart and all associated blocks, connectors, connections and points.
        /// </summary>
        public void RemoveFlowChart( FlowChart flowchart )
        {
            //
            // 1) For all blocks that reference task ids, task priorities, or flowcharts (e.g, in macros) fix these
            // references (adjusting execution orders as appropriate).
            _XRef.RemoveChartXRefItems( flowchart );
            // 
            // 2) Cascade delete all of the flowchart's sub-objects, using straight dal calls and
            // NOT the dataset Rows Remove commands, because then events will be called.  The Remove
            // commands should only be called by dataset events.
            flowchart.DeleteAllBlocks();
            // The row is deleted after its blocks, and AcceptChanges commits the removal from the
            // FlowChart table at once.
            DataRow[] targetRows = _ProjectDS.FlowChart.Select( "ID=" + Convert.ToString( flowchart.DAL_ID ) );
            Debug.Assert( targetRows.Length == 0 || targetRows.Length == 1, "targetRows.Length == 0 || targetRows.Length == 1" );
            if( targetRows.Length == 1 )
            {
                targetRows[0].Delete();
                if( flowchart.IsLogicChart )
                {
                    _FlowCharts.Remove( flowchart );
                    _FlowChartCount--;
                }
                else
                    _ObjectCharts.Remove( flowchart );
            }
            _ProjectDS.FlowChart.AcceptChanges();
            // Don't REALLY do anything with ExecutionIDs, it will be reserialized when the project is saved.
        }
        /// <summary>
        /// Provides an index accessor to the list of flowcharts based on unique logical id.
        /// </summary>
        public FlowChart FlowchartRefForDalID( long dalID )
        {
            foreach( FlowChart fc in _FlowCharts )
                if( fc.DAL_ID == dalID ) return fc;
            foreach( FlowChart fc in _ObjectCharts )
                if( fc.DAL_ID == dalID ) return fc;
            return null;
        }
        /// <summary>
        /// Provides an index accessor to the list of flowcharts based on execution sequence.
        /// </summary>
        public FlowChart FlowchartRefForExecutionOrder( int executionOrder )
        {
            foreach( FlowChart fc in _FlowCharts )
                if( fc.ExecutionOrder == executionOrder ) return fc;
            foreach( FlowChart fc in _ObjectCharts )
                if( fc.ExecutionOrder == executionOrder ) return fc;
            return null;
        }
        /// <summary>
        /// Object_Chart is a wildcard that matches any object chart type. All logic types search
        /// the logic list without checking the type.
        /// </summary>
        public FlowChart FlowchartRefForExecutionID( int executionID, ChartTypes chartType )
        {
            switch( chartType )
            {
                case ChartTypes.Object_Chart:
                case ChartTypes.Event_Chart:
                case ChartTypes.FP_Setup:
                case ChartTypes.FP_TaskObj:
                    foreach( FlowChart fc in _ObjectCharts )
                        if( fc.ExecutionID == executionID &&
                            ( fc.Type == chartType || chartType == ChartTypes.Object_Chart ) )
                            return fc;
                    break;
                case ChartTypes.LogicChart:
                case ChartTypes.Logic_Chart:
                case ChartTypes.Null_CallBack_Logic_Chart:
                    foreach( FlowChart fc in _FlowCharts )
                        if( fc.ExecutionID == executionID )
                            return fc;
                    break;
                default:
                    break;
            }
            return null;
        }
        public FlowChart FlowchartRefForName( string chartName )
        {
            foreach( FlowChart fc in _FlowCharts )
                if( fc.Name == chartName ) return fc;
            foreach( FlowChart fc in _ObjectCharts )
                if( fc.Name == chartName ) return fc;
            return null;
        }
        public Message MessageRefForID( long messageID )
        {
            for( int i = 0; i < _Messages.Count; i++ )
                if( _Messages[i].MessageID == messageID ) return _Messages[i];
            return null;
        }
        public int MessageIndexForID( long messageID )
        {
            for( int i = 0; i < _Messages.Count; i++ )
                if( _Messages[i].MessageID == messageID ) return i;
            return -1;
        }
        /// <summary>
        /// Renders the message as 80 cells. An '&amp;' starts an entity that runs through the next
        /// ';' and takes up one cell. Data fields are padded with '_' up to their reserved length.
        /// Empty cells become spaces.
        /// </summary>
        public string[] GetMessageText( int messageIndex )
        {
            Message mesg = _Messages[messageIndex];
            string[] Screen = new string[80];
            foreach( MessageField mf in mesg.MessageFields )
            {
                switch( mf.Type )
                {
                    case MessageField.Types.StaticText:
                        int j = 0;
                        int k = mf.StartCell;
                        while( j < mf.Text.Length )
                        {
                            if( mf.Text[j] != '&' )
                            {
                                Screen[k] = mf.Text.Substring( j, 1 );
                                k++;
                                j++;
                            }
                            else
                            {
                                // If there is no ';' after the '&', the symbol runs to the end
                                // of the text.
                                int semi = mf.Text.IndexOf( ';', j );
                                int sublen = ( semi < 0 ? mf.Text.Length - 1 : semi ) - j + 1;
                                Screen[k] = mf.Text.Substring( j, sublen );
                                k++;
                                j += sublen;
                            }
                        }
                        break;
                    case MessageField.Types.DataEntry:
                        DataRow row = MessageField.DataEntryTokensDT.Rows.Find( (int)mf.DataEntryType );
                        string dispValue = Convert.ToString( row["Display"] );
                        int resLen = Convert.ToInt32( row["Length"] );
                        for( int i = 0; i < resLen; i++ )
                            if( i < dispValue.Length )
                                Screen[mf.StartCell + i] = dispValue.Substring( i, 1 );
                            else
                                Screen[mf.StartCell + i] = "_";
                        break;
                    case MessageField.Types.DataDisplay:
                        DITypes ddType = mf.GetDDType();
                        DataRow ddRow = MessageField.DataDisplayTokensDT_Invariant.Rows.Find( (int)ddType );
                        string ddDispValue;
                        int ddResLen;
                        // A deleted reference shows '!' characters, 4 wide for Expander and
                        // AnalogDINoUI and 8 wide otherwise.
                        if( mf.IsDeleted() )
                        {
                            ddDispValue = "!!!!!!!!";
                            if( ddType == DITypes.Expander || ddType == DITypes.AnalogDINoUI )
                                ddResLen = 4;
                            else
                                ddResLen = 8;
                        }
                        else
                        {
                            DataItem di = new DataItem( this, mf.DataDisplayLID );
                            // The display pattern is formatted with the item's logical index.
                            ddDispValue = String.Format( Convert.ToString( ddRow["Display"] ), di.LogicalIndex );
                            ddResLen = Convert.ToInt32( ddRow["Length"] );
                        }
                        for( int i = 0; i < ddResLen; i++ )
                            if( i < ddDispValue.Length )
                                Screen[mf.StartCell + i] = ddDispValue.Substring( i, 1 );
                            else
                                Screen[mf.StartCell + i] = "_";
                        break;
                }
            }
            for( int i = 0; i < 80; i++ )
                if( Screen[i] == null )
                    Screen[i] = " ";
            return Screen;
        }
        [Browsable( false )]
        public void RegisterDICallBackSubscriber( DataItemDescriptorCallBack address )
        {
            _DataItemDescriptor.Add( address );
        }
        [Browsable( false )]
        public void RemoveDICallBackSubscriber( DataItemDescriptorCallBack address )
        {
            if( _DataItemDescriptor != null )
                _DataItemDescriptor.Remove( address );
        }
        [Browsable( false )]
        public void RegisterHSCCallBackSubscriber( HighSpeedCounterChanged address )
        {
            _HighSpeedCounterChanged.Add( address );
        }
        [Browsable( false )]
        public void RemoveHSCCallBackSubscriber( HighSpeedCounterChanged address )
        {
            // This can result in an error sometimes, out of range during document disposal.
            _HighSpeedCounterChanged.Remove( address );
        }
        [Browsable( false )]
        public void RegisterHardwareConfigurationCallBackSubscriber( HardwareConfigurationChanged address )
        {
            _HardwareConfigurationChanged.Add( address );
        }
        [Browsable( false )]
        public void RemoveHardwareConfigurationCallBackSubscriber( HardwareConfigurationChanged address )
        {
            // This can result in an error sometimes, out of range during document disposal.
            _HardwareConfigurationChanged.Remove( address );
        }
    }
}
