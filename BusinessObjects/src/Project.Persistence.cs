using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Xml;
using AppUtilities;
using DataAccessLayer;

namespace BusinessObjects
{
    /// <summary>
    /// A Project is a collection of flowcharts that contains all of the configuration information for a target device
    /// as well as the 'data items' which include flags, registers, messages, and counter control blocks.
    /// </summary>
    public sealed partial class Project : ProjectPropertyType, IDisposable
    {
        public static event LoadProgressEventHandler LoadProgressEvent;

        #region "Public Methods"

        /// <summary>
        /// Adds a DI to the project list of DIs to import, keeping the list sorted.
        /// </summary>
        /// <param name="operand">Operand of the DI to import</param>
        public void ImportDataItem(Project sourceProject, bool overwriteTagName, ExpressionOperand operand, ErrorList importMessages)
        {
            // Operands that are not real data items, such as constants, have nothing to import.
            if (!operand.IsRealDI())
            {
                return;
            }

            DataItem add = new DataItem(sourceProject, operand.Logical_ID);
            DataItem item = GetDataItem(operand.Logical_ID);

            /*
             * Want to import the DI and add to the sorted list if
             * NOT overwriting DI name and all below are true:
             * - DI does not exist and is not used for cross-reference
             * - DI's default name
             * - DI name is same as tag name but they are not default name 
             * - and if subtype differs or is modified initial value differs from the current, indicate conflict.
             * 
             * Want to always overwrite the DI if overwriting DI name is true.
             */
            bool addToImportList = true;
            // A target item counts as free when it has no subtype or nothing refers to it in the
            // cross reference. Without a target item all the comparisons below are false.
            bool localDINoRef = item != null && ((item.SubType == DISubTypes.ds_NONE) || (XRef.GetReferences(item).Length == 0));
            bool isSameSubType = item != null && item.SubType == add.SubType;
            bool isItemTagNameDefault = item != null && (item.TagName == DataItem.MakeDefaultTagName(item.Type, item.LogicalIndex));
            bool isAddTagNameDefault = (add.TagName == DataItem.MakeDefaultTagName(add.Type, add.LogicalIndex));
            bool isSameTagName = item != null && item.TagName == add.TagName;
            bool isSameInitValue = item != null && item.InitialValue == add.InitialValue;

            if (overwriteTagName == false)
            {
                if (item == null)
                {
                    AddDItoImport(add);
                    return;
                }

                if (localDINoRef == false || isItemTagNameDefault == false)
                {
                    if ((isSameSubType == true) && (isSameInitValue == true))
                    {
                        if ((isSameTagName == true) || (isItemTagNameDefault == true))
                            addToImportList = false;
                    }
                    if (addToImportList == true)
                    {
                        AddDItoImport(add);
                    }
                }
            }
            else
            {
                // Overwrite tag name means for each operand in the object chart message block,
                // Check if the DI to be copied to the target project is already in the current project.
                // If it is, and either subtype or initial value is different, offer to overwrite it.
                DataItemColumnEventsEnable = false;
                int elementIndex = GetDItoImport(add),
                    iStartIndex;

                // Note that FindDItoImport is only done on operands 1 - to - n
                // and FindDISeqtoImport should only be done on operands 2 - to - (n-1)
                if (elementIndex >= 0)
                {
                    if (_ImportDIAction[elementIndex] == (int)ImportDI_Action.CreateNew)
                    {
                        // 4.3.4 Block Message Operand Tag
                        item.TagName = add.TagName;
                        item.SetSubType(add.SubType);
                        item.InitialValue = add.InitialValue;
                        item.InitialBoolValue = add.InitialBoolValue;
                        item.Description = add.Description;
                    }
                    else if (_ImportDIAction[elementIndex] == (int)ImportDI_Action.UseExisting)
                    {
                        // OK to update Tag Name, SubType, Initial Value and Description. go ahead.
                        DataItem dataItem = GetDataItem(add.Type, _ImportDIActNum[elementIndex]);
                        // A default source tag name is not copied, so the existing item keeps its
                        // own name.
                        if (isAddTagNameDefault == false)
                        {
                            dataItem.TagName = add.TagName;
                        }
                        dataItem.SetSubType(add.SubType);
                        dataItem.InitialValue = add.InitialValue;
                        dataItem.InitialBoolValue = add.InitialBoolValue;
                        dataItem.Description = add.Description;

                        // need to replace logical index with the one to be used here
                        operand.LogicalIndex = _ImportDIActNum[elementIndex];
                        operand.DiSubType = add.SubType;
                    }
                }
                else
                {
                    //if DI start or end of Existing or New DI sequence
                    iStartIndex = GetDISeqtoImportAll(add);
                    if (iStartIndex >= 0 && iStartIndex < MaxImportDI)
                    {
                        // Need to recalculate using difference of LI with requested operand.
                        if (_ImportDISeqAction[iStartIndex] == (int)ImportDI_Action.UseExisting)
                        {
                            // The operand keeps its offset inside the source sequence; for example
                            // a source sequence starting at 10 mapped onto existing items starting
                            // at 40 turns operand 13 into 43.
                            int iDiff = add.LogicalIndex - ImportDISeqLo[iStartIndex].LogicalIndex;
                            operand.LogicalIndex = _ImportDISeqActNum[iStartIndex] + iDiff;
                        }
                    }
                    else
                    {
                        // OK to update Tag Name, SubType, Initial Value and Description. go ahead.
                        if (localDINoRef && isItemTagNameDefault ||
                            isSameSubType && isSameInitValue && isItemTagNameDefault)
                        {
                            item.TagName = add.TagName;
                            item.SetSubType(add.SubType);
                            item.InitialValue = add.InitialValue;
                            item.InitialBoolValue = add.InitialBoolValue;
                            item.Description = add.Description;
                        }
                    }
                }
                DataItemColumnEventsEnable = true;
            }
        }
        
        /// <summary>
        ///  This is used to check if the start/end of the sequence of DIs matches with 
        ///  existing DIs in the target project.
        /// </summary>
        public bool ImportDISeqCheck(Project sourceProject, ExpressionOperand operand)
        {
            // data for DI
            bool addToImportList = true;
            DataItem add = new DataItem(sourceProject, DataItem.MakeLogicalID(operand.DiType, operand.LogicalIndex));

            DataItem item = GetDataItem(DataItem.MakeLogicalID(operand.DiType, operand.LogicalIndex));
            if (item == null)
            {
                return false;
            }
            bool localDINoRef = (item.SubType == DISubTypes.ds_NONE) || (XRef.GetReferences(item).Length == 0);
            bool isSameSubType = item.SubType == add.SubType;
            bool isItemTagNameDefault = item.TagName == DataItem.MakeDefaultTagName(item.Type, item.LogicalIndex);
            bool isAddTagNameDefault = add.TagName == DataItem.MakeDefaultTagName(add.Type, add.LogicalIndex);
            bool isSameTagName = item.TagName == add.TagName;
            bool isSameInitValue = item.InitialValue == add.InitialValue;

            if (localDINoRef == false || isItemTagNameDefault == false)
            {
                if ((isSameSubType == true) && (isSameInitValue == true))
                {
                    if ((isSameTagName == true) || (isItemTagNameDefault == true))
                        addToImportList = false;
                }

                if (addToImportList == true)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Adds a DI Sequence to the project list of DIs to import, keeping the list sorted.
        /// </summary>
        /// <param name="operStart">First DI to import</param>
        /// <param name="operEnd">Last DI to import</param>
        public void ImportDataItemSeq(Project sourceProject, bool overwriteTagName, ExpressionOperand operStart, ExpressionOperand operEnd, ErrorList importMessages)
        {
            DataItem addStart = new DataItem(sourceProject, operStart.Logical_ID);
            DataItem addEnd = new DataItem(sourceProject, operEnd.Logical_ID);
            if (overwriteTagName == false)
            {
                //
                // 1. check sequence with target project flags/registers
                // 2. decide whether continue importing DI sequence
                // 3. each operand needs to be decreasing or increasing
                //
                bool addToImportList = true;
                // The whole sequence counts as importable only if every single item in it passes
                // the check.
                addToImportList &= ImportDISeqCheck(sourceProject, operStart);

                ExpressionOperand operLast = new ExpressionOperand(operStart);
                // Steps towards operEnd one index at a time in either direction, so a start above
                // the end walks downwards; when start equals end only the start is checked.
                int ipn = (operStart.LogicalIndex < operEnd.LogicalIndex) ? 1 : -1;
                while (operLast.LogicalIndex != operEnd.LogicalIndex)
                {
                    operLast.LogicalIndex += ipn;
                    addToImportList &= ImportDISeqCheck(sourceProject, operLast);
                }
                // Passes -2 when every item in the range can be imported as is and -1 when any of
                // them conflicts with the target project.
                if (addToImportList)
                    AddDISeqtoImport(addStart, addEnd, -2);
                else
                    AddDISeqtoImport(addStart, addEnd, -1);
            }
            else
            {
                DataItemColumnEventsEnable = false;
                //if DI start or end of Existing or New DI sequence
                int iStartIndex = GetDISeqtoImport(addStart);
                if (iStartIndex >= 0)
                {
                    //re-adjust logical index of start/end if 
                    //the operand resides within a DI sequence
                    //range < 0 ... go other operands
                    // range >= 0 ... re-adjust logical index
                    if (_ImportDISeqAction[iStartIndex] == (int)ImportDI_Action.UseExisting)
                    {
                        // Start and end are shifted by the same mapping, keeping the sequence
                        // length; for example a sequence 5..8 mapped to 20 becomes 20..23.
                        int iDiff = addStart.LogicalIndex - ImportDISeqLo[iStartIndex].LogicalIndex;
                        operStart.LogicalIndex = _ImportDISeqActNum[iStartIndex] + iDiff;

                        iDiff = addEnd.LogicalIndex - ImportDISeqLo[iStartIndex].LogicalIndex;
                        operEnd.LogicalIndex = _ImportDISeqActNum[iStartIndex] + iDiff;
                    }
                }
                DataItemColumnEventsEnable = true;
            }
        }

        #region "New, Load, Save"

        
        /// <summary>
        /// Override to initialise objects for new project
        /// </summary>
        /// <returns>bool indicating whether the new project was created</returns>
        public bool New()
        {
            //Create a new configuration for the project
            _Configuration = new DeviceConfig();
            _ErrorList = new ErrorList();

            OpenConfigurationDS();

            if (_ErrorList.HasErrors)
            {
                return false;
            }
            else
            {
                //Create a new project record in the project dataset
                _ProjectGUID = Guid.NewGuid();
                ProjectDataSet.ProjectRow newRow = this._ProjectDS.Project.NewProjectRow();
                newRow.Schema = LatestProjectSchema;
                newRow.BinarySchema = 0;
                newRow.Name = "None";
                newRow.GUID = _ProjectGUID.ToString();
                newRow.Create_Date = DateTime.Now;
                newRow.Last_Edit_Date = DateTime.Now;
                newRow.Version = "1.0";
                newRow.ConfigurationXML = GetConfigurationXMLString();
                _ProjectDS.Project.Rows.Add(newRow);
                
                //Set the Project ID to be the added project
                _ProjectID = (Int64)_ProjectDS.Project.Rows[_ProjectDS.Project.Rows.Count - 1]["ID"];

                //Set the changes made flags
                _ChangesMade = true;

                return true;
            }
        }

        private void ProcessLoadProgressEvent(string msg)
        {
            if (LoadProgressEvent != null)
            {
                LoadProgressEvent(msg);
            }
        }

        /// <summary>
        /// This method should synchronize the disk 'project file version' with the database connection version.
        /// </summary>
        public void Load()
        {
            _ErrorList = new ErrorList();
            FileInfo projectFile = new FileInfo(_FilePath);
            if (projectFile.IsReadOnly)
            {
                _ErrorList.Add(Project_Resources.ProjectFile_ReadOnly_Open);
                return;
            }

            _DAL[_XML].Load(_FilePath);

            if (_DAL[_XML].Errors)
            {
                _ErrorList.AddRange(_DAL[_XML].ErrorList);
                return;
            }

            // Files from a newer schema than this build knows are refused rather than loaded with
            // unknown fields.
            if (Convert.ToInt16(_ProjectDS.Project.Rows[0]["Schema"]) > LatestProjectSchema)
            {
                ErrorList.Add(App.RichTextFormat(Project_Resources.InvalidProjectSchema));
                return;
            }

            // The following fields are added with schema 3: BinarySchema
            // For schema 0, 1, the binary schema set to 2
            //               2, the binary schema set to the latest binary schema
            //               3, the binary schema is left as is with value 0
            switch (Convert.ToInt16(_ProjectDS.Project.Rows[0]["Schema"]))
            {
                case 0:
                case 1:
                    _ProjectDS.Project.Rows[0]["BinarySchema"] = 2;
                    break;
                case 2:
                    UInt16 binarySchema = Project.LatestBinarySchema;
                    _ProjectDS.Project.Rows[0]["BinarySchema"] = binarySchema;
                    break;
                case 3:
                    break;
            }

            OpenConfigurationDS();

            if (_ErrorList.HasErrors)
            {
                return;
            }

            // Rows 0 to 8 of the SubType table are assumed to be in this fixed order, so the
            // localized names land on the matching subtypes only if the file keeps that row order;
            // adding or reordering subtype rows means updating these indexes.
            _ProjectDS.SubType.Rows[0][1] = App.SubTypeNameLocalized[DISubTypes.Unconfigured];
            _ProjectDS.SubType.Rows[1][1] = App.SubTypeNameLocalized[DISubTypes.ds_NONE];
            _ProjectDS.SubType.Rows[2][1] = App.SubTypeNameLocalized[DISubTypes.ds_INTEGER];
            _ProjectDS.SubType.Rows[3][1] = App.SubTypeNameLocalized[DISubTypes.ds_STATUS];
            _ProjectDS.SubType.Rows[4][1] = App.SubTypeNameLocalized[DISubTypes.Time];
            _ProjectDS.SubType.Rows[5][1] = App.SubTypeNameLocalized[DISubTypes.Date];
            _ProjectDS.SubType.Rows[6][1] = App.SubTypeNameLocalized[DISubTypes.DayOfWeek];
            _ProjectDS.SubType.Rows[7][1] = App.SubTypeNameLocalized[DISubTypes.HrsMinSec];
            _ProjectDS.SubType.Rows[8][1] = App.SubTypeNameLocalized[DISubTypes.MSec];

            // Ensure that there is an entry in the BlockType table for each of these block types
            List<object[]> block = new List<object[]>
            {
                new object[] {BlockTypes.Math, "Math"},
                new object[] {BlockTypes.NoOp, "NoOp"},
                new object[] {BlockTypes.RungEnd, "RungEnd"},
                new object[] {BlockTypes.Begin, "Begin"},
                new object[] {BlockTypes.Return, "Return"},
                new object[] {BlockTypes.ExAction, "ExAction"},
                new object[] {BlockTypes.ExStart, "ExStart"},
                new object[] {BlockTypes.ExRestart, "ExRestart"},
                new object[] {BlockTypes.ExTest, "ExTest"},
                new object[] {BlockTypes.ExStop, "ExStop"},
                new object[] {BlockTypes.ExAbort, "ExAbort"}
            };
            foreach (object[] blk in block) 
            {
                DataRow[] result = _ProjectDS.BlockType.Select(String.Format("ID={0}", (int)blk[0]));
                if (result.Length == 0)
                {
                    _ProjectDS.BlockType.Rows.Add((int)blk[0], blk[1]);
                }
            }

            // Obtain the project record from the db connection
            _ProjectID = (Int64)_ProjectDS.Project.Rows[0]["ID"];
            _ProjectGUID = new Guid(Convert.ToString(_ProjectDS.Project.Rows[0]["GUID"]));

            // Load the project configuration.
            LoadProjectConfiguration();

            // Check if this is a nano10 project
            if (_Configuration.ModuleConfigList[ModuleTypes.Base].HardwareID == 9800000)
            {
                DataRow[] dataItemRows = _ProjectDS.DataItem.Select(String.Format("DataType_ID={0}", 96));
                foreach (DataRow row in dataItemRows)
                {
                    row.Delete();
                }
            }

            _Configuration.InitializeIOStats(ConfigurationDS);

            // Set up the data item views. Used throughout the project to locate data items
            SetupDataItemViews();

            /**
             * For old files with STATUS subtype, change them to INTEGER type.
             */
            foreach (DataRowView drv in _DataItemViews[DITypes.IR])
            {
                if (Convert.ToInt64(drv["SubType_ID"]) == (int)DISubTypes.ds_STATUS)
                    drv["SubType_ID"] = (int)DISubTypes.ds_INTEGER;
            }

            LocalizeLogicalID(true);
            if (LIDCleanUpNeeded())
            {
                System.Diagnostics.Debug.Assert(false, "Cleaning up Logical ID!");
                CleanUpLIDs();
            }

            // System flags and registers are appended after the stored ones, so their first index
            // equals the number of stored items; Save removes them before writing.
            _FirstSystemFlagIndex = _DataItemViews[DITypes.DIFLAG].Count;
            _FirstSystemRegisterIndex = _DataItemViews[DITypes.DIREGISTER].Count;
            AddSystemFlags();
            AddSystemRegisters();

            ErrorList checkList = new ErrorList();
            // Validation runs after system items and localized IDs are in place, so it sees the
            // project as it will be edited.
            Validate(checkList);
            Debug.Assert(!checkList.HasErrors, App.ErrorListToMsgBox(checkList));
            if (checkList.HasErrors)
            {
                this._ErrorList.Add("This project cannot be opened because it was created with");
                this._ErrorList.Add("a internal pre-Release version of Brarara.");
                this._ErrorList.Add(System.Environment.NewLine);
                this._ErrorList.Add("Details:");
                this._ErrorList.Add("");
                foreach (string err in checkList)
                    this._ErrorList.Add(err);
                return;
            }

            // Get all the flowcharts
            // 1. Create the flowcharts
            ProjectDataSet.FlowChartRow[] flowChartRows = (ProjectDataSet.FlowChartRow[])_ProjectDS.FlowChart.Select("Project_ID=" + Convert.ToString(_ProjectID));
            for (int i = 0; i < flowChartRows.Length; ++i)
            {
                FlowChart chart = new FlowChart(this, flowChartRows[i].ID, flowChartRows[i].Name, (ChartTypes)flowChartRows[i].Type, flowChartRows[i].Execution_Order, flowChartRows[i].Execution_ID,
                                        flowChartRows[i].Version, flowChartRows[i].Create_Date, flowChartRows[i].Last_Edit_Date, flowChartRows[i].Last_Compile_Date, flowChartRows[i].Zoom_Factor, flowChartRows[i].AutoRouteOnOpen);
                if (chart.Type == ChartTypes.Flowchart || chart.Type == ChartTypes.Subchart)
                {
                    _FlowCharts.Add(chart);
                }
                else if (chart.Type == ChartTypes.ActionObj || chart.Type == ChartTypes.TestObj || chart.Type == ChartTypes.TaskChart)
                {
                    _ObjectCharts.Add(chart);
                }
            }

            // 2.Load flow chart params
            foreach (FlowChart chart in _ObjectCharts)
            {
                chart.LoadParams(_ProjectDS);
            }

            // 3. Load flow chart blocks
            foreach (FlowChart chart in _ObjectCharts)
            {
                ProcessLoadProgressEvent(string.Format("Loading Object Chart: '{0}'!", chart.Name));
                chart.Load(_ProjectDS);
            }
            foreach (FlowChart chart in _FlowCharts)
            {
                ProcessLoadProgressEvent(string.Format("Loading Flowchart: '{0}'!", chart.Name));
                chart.Load(_ProjectDS);
            }

            // Need to load DI first before messages, since message constructor 
            // requires the DI to locate the message.
            DataRow[] msgDataItemRows =
                    _ProjectDS.DataItem.Select("DataType_ID=" + Convert.ToString((int)DITypes.DIMESSAGE), "Logical_ID");

            for (int index = 0; index < msgDataItemRows.Length; ++index)
            {
                Message newMessage =
                    new Message(this,
                                Convert.ToInt64(msgDataItemRows[index]["ID"]),
                                Convert.ToString(msgDataItemRows[index]["Logical_ID"]));
                _Messages.Add(newMessage);
            }

            DataRow[] messageFieldRows = ProjectDS.MessageField.Select(null, "DataItem_ID, Cell");
            for (int index = 0; index < messageFieldRows.Length; ++index) 
            {
                DataItem dataItem = new DataItem(this._ProjectDS.DataItem.Rows.Find(messageFieldRows[index]["DataItem_ID"]));
                // Fields are read sorted by data item and cell, so each message receives its cells
                // in order.
                _Messages[dataItem.LogicalIndex].AddMessageField(Convert.ToInt32(messageFieldRows[index]["Cell"]), Convert.ToString(messageFieldRows[index]["Text"]));
            }
            for (int index = 0; index < _Messages.Count; ++index) 
            {
                this._ProjectDS.DataItem.Rows.Find(this._Messages[index].MessageID)["SubType_ID"] = this._Messages[index].DataEntryType;
                _Messages[index].UpdateXRef();
            }

            DataItemColumnEventsEnable = true;

            // DO THIS! Otherwise the row state will be "updated" and will accept changes will not work!
            ProjectDS.AcceptChanges();

            // Update internal counters
            _FlowChartCount = _ProjectDS.FlowChart.Rows.Count;
            _BlockCount = _ProjectDS.Block.Rows.Count;

            foreach (FlowChart chart in _FlowCharts)
            {
                ProcessLoadProgressEvent(string.Format("Cross referencing Flowchart: '{0}!'", chart.Name));
                chart.UpdateBlockInfo();
            }
            foreach (FlowChart chart in _ObjectCharts)
            {
                ProcessLoadProgressEvent(string.Format("Cross referencing Object Chart: '{0}'!", chart.Name));
                chart.UpdateBlockInfo();
            }

            // We should do this after all flowcharts are loaded.
            foreach (Message message in _Messages)
            {
                message.UpdateXRef();
            }
        }

        /// <summary>
        /// This should synchronize the current project with the database connection.
        /// </summary>
        public void Save()
        {
            // The read-only check applies only in Normal mode; in other modes the file is written
            // without it.
            _ErrorList.Clear();

            if (_Mode == Modes.Normal)
            {
                FileInfo projectFile = new FileInfo(_FilePath);
                if (projectFile.IsReadOnly)
                {
                    _ErrorList.Add(Project_Resources.ProjectFile_ReadOnly_Save);
                    return;
                }
            }

            // Clear the compile buffer
            _CompileBuffer.CompileOK = false;

            //Persist the current project schema values
            _ProjectDS.Project.Rows[0]["Schema"] = LatestProjectSchema;

            //Save the messages
            foreach (Message message in _Messages)
            {
                if (message.ChangesMade)
                {
                    message.Save();
                }
            }

            // Need to remove system register and flag
            // before save
            this.DataItemColumnEventsEnable = false;
            RemoveSystemFlags();
            RemoveSystemRegisters();
            LocalizeLogicalID(false);

            SaveInProcess = true;

            /**
             * Registers with INTEGER subtype are persisted with the STATUS subtype.
             */
            foreach (DataRowView drv in _DataItemViews[DITypes.IR])
            {
                if (Convert.ToInt64(drv["SubType_ID"]) == (int)DISubTypes.ds_INTEGER)
                    drv["SubType_ID"] = (int)DISubTypes.ds_STATUS;
            }

            //Save the flowcharts.
            foreach (FlowChart chart in _FlowCharts)
            {
                if (chart.ChangesMade)
                {
                    chart.Save(false);
                }
            }
            foreach (FlowChart chart in _ObjectCharts)
            {
                if (chart.ChangesMade)
                {
                    chart.Save(false);
                }
            }

            //Save the project configuration.
            EditedBy = App.UserName;
            EditDate = DateTime.Now;
            // The project configuration is expected in the row with ID 1.
            ProjectDataSet.ProjectRow project = _ProjectDS.Project.FindByID(1);
            project.ConfigurationXML = GetConfigurationXMLString();
            // Accepting here keeps this row from being counted as a pending change once the
            // project is saved.
            project.AcceptChanges();

            // Save the database connection for project
            // This saves data item, date/flowchart/objectchart, messages and their corresponding 
            // actions and conditions, xref tables are not saved.            
            _DAL[_XML].Save(_FilePath);

            foreach (DataRowView drv in _DataItemViews[DITypes.IR])
            {
                if (Convert.ToInt64(drv["SubType_ID"]) == (int)DISubTypes.ds_STATUS)
                    drv["SubType_ID"] = (int)DISubTypes.ds_INTEGER;
            }

            SaveInProcess = false;
            LocalizeLogicalID(true);
            AddSystemFlags();
            AddSystemRegisters();
            // The cross reference is not stored in the file, so it is rebuilt once the system
            // items are back.
            RegenerateXRef();
            DataItemColumnEventsEnable = true;

            // On a failed write the system items, localized IDs and column events are back as
            // before, but the changes flags stay set.
            if (_DAL[_XML].Errors)
            {
                _ErrorList.AddRange(_DAL[_XML].ErrorList);
                return;
            }

            ProjectDS.AcceptChanges();
            _Mode = Modes.Normal;

            // Clean up the changes made for project, configuration
            _ConfigChangesMade = false;
            _ChangesMade = false;
        }

        #endregion

        /// <summary>
        /// Reconstruct the cross reference table
        /// </summary>
        public void RegenerateXRef()
        {
            _XRef.ClearAllDataItems();
            foreach (FlowChart chart in _FlowCharts)
            {
                chart.UpdateXRef();
            }
            foreach (FlowChart chart in _ObjectCharts)
            {
                chart.UpdateXRef();
            }
            foreach (Message message in Messages)
            {
                message.UpdateXRef();
            }
        }

        /// <summary>
        /// Converts the DI type prefix of every Logical_ID between the invariant form used in the
        /// file and the localized form shown while editing. Load passes true after reading, and
        /// Save passes false before writing and true again afterwards, so the file always holds
        /// invariant prefixes.
        /// </summary>
        private void LocalizeLogicalID(bool localize)
        {
            string replace;
            string old;
            string newpref;
            foreach (DataRow dataItem in _ProjectDS.DataItem)
            {
                if (dataItem.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                replace = (string)dataItem["Logical_ID"];
                // Each Logical_ID is expected to hold a '-' after its prefix; the text before the
                // last '-' is the prefix that gets swapped (an invariant prefix may hold one, F-KEY).
                old = replace.Substring(0, replace.LastIndexOf('-'));
                // Need to look up invariant or localized prefix
                DITypes diType;
                int idx;
                if (localize)
                {
                    // The invariant and localized prefix lists are keyed by the same DI types, so
                    // the position found in one list selects the matching type in the other.
                    idx = App.DIPrefixInvariant.IndexOfValue(old);
                    diType = App.DIPrefixLocalized.Keys[idx];
                    newpref = App.DIPrefixLocalized[diType];
                }
                else
                {
                    idx = App.DIPrefixLocalized.IndexOfValue(old);
                    diType = App.DIPrefixInvariant.Keys[idx];
                    newpref = App.DIPrefixInvariant[diType];
                }
                // String.Replace swaps every occurrence of the old prefix, not only the leading
                // one, so the rest of the ID must not repeat the prefix text.
                replace = replace.Replace(old, newpref);
                dataItem["Logical_ID"] = replace;
            }
            foreach (DataRow message in ProjectDS.MessageField)
            {
                if (message.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                replace = (string)message["Text"];
                // Message text refers to data items through "&dd" followed by a prefix; every
                // prefix pair is applied in turn, relying on both prefix lists sharing the same
                // order of values.
                for (int idx = 0; idx < App.DIPrefixInvariant.Count; ++idx)
                {
                    if (localize)
                    {
                        old = App.DIPrefixInvariant.Values[idx];
                        newpref = App.DIPrefixLocalized.Values[idx];
                    }
                    else
                    {
                        old = App.DIPrefixLocalized.Values[idx];
                        newpref = App.DIPrefixInvariant.Values[idx];
                    }
                    // Each pass works on the already replaced text, so if one localized prefix
                    // equals another invariant prefix, a later pass can rewrite an earlier result.
                    replace = replace.Replace("&dd" + old, "&dd" + newpref);
                    // At this point replace contains match with prefix applied from start
                    message["Text"] = replace;
                }
            }
        }

        /// <summary>
        /// Initialises this.dataItemViews based on data types in the project database.
        /// </summary>
        private void SetupDataItemViews()
        {
            _DataItemViews = new SortedList<DITypes, DataView>();
            IEnumerator rowEnumerator = ProjectDS.DataType.Rows.GetEnumerator();
            while (rowEnumerator.MoveNext())
            {
                int id = Convert.ToInt32(((DataRow)rowEnumerator.Current)["ID"]);
                _DataItemViews.Add((DITypes)id,
                                  new DataView(_ProjectDS.DataItem,
                                               "DataType_ID=" + Convert.ToString(id),
                                               "Logical_ID",
                                               DataViewRowState.CurrentRows));
            }
        }

        /// <summary>
        /// Converts the configuration of the project to an XML string.
        /// </summary>
        private string GetConfigurationXMLString()
        {
            // Create the XML document as a string.
            System.IO.MemoryStream newStream = new System.IO.MemoryStream();
            string configurationXML;
            using (XmlTextWriter writer = new XmlTextWriter(newStream, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.WriteStartDocument(true);
                writer.WriteStartElement("nano");
                System.Text.StringBuilder versionNumberBuilder = new System.Text.StringBuilder();
                System.Version appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                versionNumberBuilder.Append(appVersion.Major);
                versionNumberBuilder.Append(".");
                versionNumberBuilder.Append(appVersion.Minor);
                versionNumberBuilder.Append(".");
                versionNumberBuilder.Append(appVersion.Build);
                versionNumberBuilder.Append(".");
                versionNumberBuilder.Append(appVersion.Revision);
                writer.WriteAttributeString("Version", versionNumberBuilder.ToString());

                writer.WriteStartElement("Base");
                writer.WriteAttributeString("ID", Convert.ToString(_Configuration.BaseID));
                writer.WriteElementString("AllowTransitions", Convert.ToString(_Configuration.BaseAllowsTransitionsEx));
                writer.WriteEndElement(); // "Base"

                // The modules fitted beside the base, by slot; Load checks the data items against them.
                writer.WriteStartElement("Modules");
                foreach (ModuleTypes type in DeviceConfig.ModuleTypeList)
                {
                    if (type == ModuleTypes.BaseType || _Configuration.ModuleConfigList[type].HardwareID == 0)
                        continue;
                    writer.WriteStartElement("Module");
                    writer.WriteAttributeString("Type", Convert.ToString((int)type));
                    writer.WriteAttributeString("ID", Convert.ToString(_Configuration.ModuleConfigList[type].HardwareID));
                    writer.WriteEndElement(); // "Module"
                }
                writer.WriteEndElement(); // "Modules"

                // The Faults element is always written, and always empty.
                writer.WriteStartElement("Faults");
                writer.WriteEndElement(); // "Faults"

                writer.WriteStartElement("HighSpeedCounters");
                for (int i = 0; i < App.Max_HSCs; ++i)
                {
                    writer.WriteStartElement("HSC");
                    writer.WriteAttributeString("Number", i.ToString());
                    writer.WriteElementString("Mode", Convert.ToString(Convert.ToInt32(_Configuration.HSC[i].Mode)));
                    writer.WriteElementString("Match", Convert.ToString(Convert.ToInt32(_Configuration.HSC[i].Match)));
                    writer.WriteElementString("Output", Convert.ToString(Convert.ToInt32(_Configuration.HSC[i].Output)));
                    writer.WriteEndElement(); // "HSC"
                }
                writer.WriteEndElement(); // "HighSpeedCounters"

                writer.WriteStartElement("AnalogInputs");
                for (int i = 0; i < App.Max_AnalogIns; ++i)
                {
                    writer.WriteStartElement("AnalogInput");
                    writer.WriteAttributeString("Number", i.ToString());
                    writer.WriteAttributeString("Config", Convert.ToString(Convert.ToInt32(_Configuration.AnalogIn[i].Mode)));
                    writer.WriteElementString("LowerScale", Convert.ToString(_Configuration.AnalogIn[i].LowerScaleFactor));
                    writer.WriteElementString("UpperScale", Convert.ToString(_Configuration.AnalogIn[i].UpperScaleFactor));
                    writer.WriteEndElement(); // "AnalogInput"
                }
                writer.WriteEndElement(); // "AnalogInputs"

                writer.WriteStartElement("AnalogOutputs");
                for (int i = 0; i < App.Max_AnalogOuts; ++i)
                {
                    writer.WriteStartElement("AnalogOutput");
                    writer.WriteAttributeString("Number", i.ToString());
                    writer.WriteAttributeString("Config", Convert.ToString(Convert.ToInt32(_Configuration.AnalogOut[i].Mode)));
                    writer.WriteElementString("LowerScale", Convert.ToString(_Configuration.AnalogOut[i].LowerScaleFactor));
                    writer.WriteElementString("UpperScale", Convert.ToString(_Configuration.AnalogOut[i].UpperScaleFactor));
                    writer.WriteEndElement(); // "AnalogOutput"
                }
                writer.WriteEndElement(); // "AnalogOutputs"

                if (_Configuration.LocalDIO.Available == true)
                {
                    writer.WriteStartElement("LocalDIO");
                    writer.WriteElementString("Enabled", Convert.ToString(_Configuration.LocalDIO.Enabled));
                    writer.WriteElementString("SpiEnabled", Convert.ToString(_Configuration.LocalDIO.SpiEnabled));
                    writer.WriteElementString("SpiType", Convert.ToString(_Configuration.LocalDIO.SpiType));
                    writer.WriteElementString("ByteCount", Convert.ToString(Convert.ToByte(_Configuration.LocalDIO.Count)));
                    writer.WriteElementString("Direction", Convert.ToString(Convert.ToUInt64(_Configuration.LocalDIO.Direction)));
                    writer.WriteEndElement(); // "LocalDIO"
                }

                if (_Configuration.RealTimeClock.Available == true)
                {
                    writer.WriteStartElement("RealTimeClock");
                    writer.WriteElementString("Locale", Convert.ToString(Convert.ToInt32(_Configuration.RealTimeClock.Locale)));
                    writer.WriteElementString("DaylightSavings", Convert.ToString(Convert.ToInt32(_Configuration.RealTimeClock.DaylightSavings)));
                    writer.WriteElementString("TimeZone", Convert.ToString(_Configuration.RealTimeClock.TimeZone));
                    writer.WriteElementString("FaultAction", Convert.ToString(Convert.ToInt32(_Configuration.RealTimeClock.FaultAction)));
                    writer.WriteEndElement(); // "RealTimeClock"
                }

                if (_Configuration.Modbus.Available == true)
                {
                    writer.WriteStartElement("ModbusSetup");
                    writer.WriteElementString("Node", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.Node)));
                    writer.WriteElementString("BaudRate", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.BaudRate)));
                    writer.WriteElementString("StopBits", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.StopBits)));
                    writer.WriteElementString("Parity", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.Parity)));
                    writer.WriteElementString("WriteMode", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.WriteMode)));
                    writer.WriteElementString("WatchDog", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.WatchDog)));
                    writer.WriteElementString("FaultAction", Convert.ToString(Convert.ToInt32(_Configuration.Modbus.FaultAction)));
                    writer.WriteEndElement(); // "ModbusSetup"
                }

                if (_Configuration.Ethernet.Available == true)
                {
                    writer.WriteStartElement("EthernetSetup");
                    writer.WriteElementString("IPMode", Convert.ToString(Convert.ToInt32(_Configuration.Ethernet.IPMode)));
                    writer.WriteElementString("IPAddress", Convert.ToString(_Configuration.Ethernet.IPAddress));
                    writer.WriteElementString("SubnetMask", Convert.ToString(_Configuration.Ethernet.SubnetMask));
                    writer.WriteElementString("Gateway", Convert.ToString(_Configuration.Ethernet.Gateway));
                    writer.WriteElementString("WriteMode", Convert.ToString(Convert.ToInt32(_Configuration.Ethernet.ModbusWriteMode)));
                    writer.WriteElementString("WatchDog", Convert.ToString(Convert.ToInt32(_Configuration.Ethernet.WatchDog)));
                    writer.WriteElementString("FaultAction", Convert.ToString(Convert.ToInt32(_Configuration.Ethernet.FaultAction)));
                    writer.WriteEndElement(); // "EthernetSetup"
                }

                writer.WriteEndElement(); // "nano"

                writer.Flush();
                writer.Close();
            }

            // The stream bytes are decoded as UTF-8 to match the writer encoding, so the returned
            // string also carries the XML declaration.
            configurationXML = System.Text.Encoding.UTF8.GetString(newStream.ToArray());
            newStream.Dispose();

            return configurationXML;
        }
        #endregion
    }
}
