/*
 * Builds projects the way the program's forms would and checks what Project, FlowChart and
 * CompileBuffer make of them, with no form shown. NewProject picks the first base unit of the
 * catalogue, NewChart gives a chart its Enable block, and AddBlock, AddControl and Connect add
 * blocks, their expression text and drawn connectors. NewProjectWithProgram puts these together
 * into two small charts that most tests start from. Save and Open round-trip a project through
 * _File, Describe flattens a chart into comparable text, and the compile tests read the bytes of
 * CompileBuffer or feed them back through UnCompile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using AppUtilities;
using BusinessObjects;
using DataAccessLayer;
using Xunit;

namespace Brarara.Tests
{
    /// <summary>
    /// Project and FlowChart driven as the program drives them (FrmMain, DlgConfig,
    /// FrmFlowChartEditor and the block edit dialogs), without the forms.
    /// </summary>
    public class ProjectFlowChartTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own file name. Both
        /// saved projects and compile log files are written to this path.
        /// </summary>
        private readonly string _File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ztart");

        public ProjectFlowChartTests()
        {
            ShippedFiles.Use();
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file was never written, so tests that neither
            // save nor write a log end cleanly too.
            File.Delete(_File);
        }

        /// <summary>
        /// FrmMain.CreateNewProject: New, the user's names and preferences, DlgConfig OK on the
        /// first base unit of the catalogue.
        /// </summary>
        private static Project NewProject()
        {
            Project project = new Project(Modes.NewMode);
            project.New();
            // Joining the error list into the message shows every error if New reports any.
            Assert.False(project.ErrorList.HasErrors, string.Join("\n", project.ErrorList));
            project.CreatedBy = App.UserName;
            project.EditedBy = App.UserName;
            // The same preferences content is read again by Save just before the project is
            // written.
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            project.Description = string.Empty;

            Assert.True(project.OpenConfigurationDS());
            // No base unit is chosen until the loop below sets BaseID.
            Assert.Null(project.Configuration.BaseConfigRow);
            // Takes the first row whose type is Base and stops there. If the catalogue has no such
            // row, BaseID is left as it was.
            foreach (ConfigurationDataSet.BrararaModuleRow row in project.ConfigurationDS.BrararaModule.Rows)
            {
                if (row.TypeID != (int)ModuleTypes.Base)
                    continue;
                project.Configuration.BaseID = row.HardwareID;
                break;
            }
            // Called only after BaseID is set, in the same order as DlgConfig's OK.
            project.LoadBaseUnitConfiguration(true);
            return project;
        }

        /// <summary>A text of the project's own resources.</summary>
        private static string Text(string name)
        {
            // Reads a non-public static property of the resource class in Project's own assembly,
            // passing null as the target because it is static. Tests compare column errors with
            // these texts rather than with literals. A wrong name makes GetProperty return null,
            // and the call then throws.
            return (string)typeof(Project).Assembly.GetType("BusinessObjects.Project_Resources")
                .GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null, null);
        }

        /// <summary>
        /// FrmMain.ChartNew and FrmFlowChartEditor.New: the chart with its Enable block.
        /// </summary>
        private static FlowChart NewChart(Project project, string name)
        {
            // The chart's execution order follows the order of these calls: Main gets 0 and Second
            // gets 1, as the first test checks.
            FlowChart chart = project.AddFlowChart(name, ChartTypes.FlowChart, false);
            // The Enable block always sits at (0,0) with number 0, so Blocks[0] is the Enable
            // block that Connect starts from.
            EnableBlock enable = new EnableBlock(chart);
            enable.Row = 0;
            enable.Col = 0;
            enable.Number = 0;
            chart.AddBlock(enable, true);
            return chart;
        }

        /// <summary>
        /// FrmFlowChartEditor.CreateBlock, then the edit dialog's OK (the expression written back
        /// as text).
        /// </summary>
        private static T AddBlock<T>(FlowChart chart, T block, int row, int col, ExpressionBase expression) where T : BlockBase
        {
            // Row and column are set before AddBlock, and DAL_ID is a temporary ID from the chart,
            // as for a block the editor creates.
            block.Row = row;
            block.Col = col;
            block.DAL_ID = chart.NextTempBlockID();
            chart.AddBlock(block, true);
            // The expression must be valid before its text is stored. On failure, its errors
            // become the message.
            Assert.True(expression.IsValid(), string.Join("\n", expression.Errors));
            // Only the text is kept on the block; the expression object goes no further than this
            // method.
            block.ExpressionStr = expression.ExpressionToString();
            // Returning T lets callers keep the concrete block type, such as ControlBlock.
            return block;
        }

        /// <summary>A control block that turns flag index on or off.</summary>
        private static ControlBlock AddControl(FlowChart chart, int row, int col, ControlItem.ActionTypes action, int flag)
        {
            ControlBlock block = new ControlBlock(chart);
            ControlExpression expression = new ControlExpression(block);
            // Only the first control item is filled in, so each block has one action on one flag.
            expression.ControlItems[0].Operand.DiType = DITypes.Flag;
            expression.ControlItems[0].Operand.LogicalIndex = flag;
            // The operand's subtype is copied from the project's own flag item, so GetDataItem
            // must find that index.
            expression.ControlItems[0].Operand.DiSubType = chart.Project.GetDataItem(DITypes.Flag, flag).SubType;
            expression.ControlItems[0].Action = action;
            return AddBlock(chart, block, row, col, expression);
        }

        /// <summary>
        /// FrmFlowChartEditor.IPL_CompleteConnection: the block's connection and the drawn
        /// connector (straight down, or out of the right side, down and back in at the top).
        /// </summary>
        private static void Connect(FlowChart chart, BlockBase from, ConnectionTypes type, Anchors start, BlockBase to)
        {
            // The connection always ends at the destination's top, whatever the start anchor.
            from.UpdateConnection(type, to, start, Anchors.BlockTop);
            List<ConnectorPoint> points = new List<ConnectorPoint>();
            points.Add(new ConnectorPoint(from.Address, start, LineTypes.Normal));
            // Example: decision (1,0) No to turnOff (2,1) gives three points, (1,0) right side,
            // then (2,1) center, then (2,1) top, because the bend uses the destination's row and
            // the column right of the source.
            if (start == Anchors.BlockRightSide)
                points.Add(new ConnectorPoint(new BlockAddress(to.Row, from.Col + 1), Anchors.Center, LineTypes.Normal));
            points.Add(new ConnectorPoint(to.Address, Anchors.BlockTop, LineTypes.Normal));
            // The key is the current count, so connectors are numbered 0, 1, 2... in the order
            // they are drawn.
            chart.Connectors.Add(chart.Connectors.Count, points);
        }

        /// <summary>
        /// Two charts. "Main": Enable, a decision on flag 1, Yes turns flag 0 on, No turns it
        /// off, both back to the decision. "Second": Enable, then turn flag 2 on, looping.
        /// </summary>
        private static Project NewProjectWithProgram()
        {
            // Main's layout is Enable (0,0), decision (1,0), turnOn (2,0) and turnOff (2,1). Flags
            // 0 and 1 must exist in the new project.
            Project project = NewProject();

            FlowChart main = NewChart(project, "Main");
            DecisionBlock decision = new DecisionBlock(main);
            DecisionExpression test = new DecisionExpression(decision);
            test.DecisionItems[0].Operand.DiType = DITypes.Flag;
            test.DecisionItems[0].Operand.LogicalIndex = 1;
            test.DecisionItems[0].Operand.DiSubType = project.GetDataItem(DITypes.Flag, 1).SubType;
            test.DecisionItems[0].Condition = DecisionItem.TestCondition.ON;
            AddBlock(main, decision, 1, 0, test);
            ControlBlock turnOn = AddControl(main, 2, 0, ControlItem.ActionTypes.TurnOn, 0);
            ControlBlock turnOff = AddControl(main, 2, 1, ControlItem.ActionTypes.TurnOff, 0);
            Connect(main, main.Blocks[0], ConnectionTypes.Out, Anchors.BottomCenter, decision);
            Connect(main, decision, ConnectionTypes.Yes, Anchors.BottomCenter, turnOn);
            // The No branch uses the right-side anchor, so this connector gets the extra bend
            // point.
            Connect(main, decision, ConnectionTypes.No, Anchors.BlockRightSide, turnOff);
            Connect(main, turnOn, ConnectionTypes.Out, Anchors.BottomCenter, decision);
            Connect(main, turnOff, ConnectionTypes.Out, Anchors.BottomCenter, decision);

            FlowChart second = NewChart(project, "Second");
            ControlBlock flag2 = AddControl(second, 1, 0, ControlItem.ActionTypes.TurnOn, 2);
            Connect(second, second.Blocks[0], ConnectionTypes.Out, Anchors.BottomCenter, flag2);
            // The Out connection points back at its own block, so Second loops on flag 2.
            Connect(second, flag2, ConnectionTypes.Out, Anchors.BottomCenter, flag2);
            return project;
        }

        /// <summary>
        /// FrmFlowChartEditor.Save for each open chart, then FrmMain.mnuFileSave_Click.
        /// </summary>
        private void Save(Project project)
        {
            foreach (FlowChart chart in project.FlowCharts)
            {
                // Each chart is saved before the project, as each open editor saves before the
                // main window saves the file.
                chart.LastEditDate = DateTime.Now;
                chart.NumberOfCols = 10;
                chart.Save(true);
            }
            project.FileName = _File;
            // The preferences are read again just before the project is written.
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            project.Save();
            // Save must leave no errors, and the round-trip test then expects ChangesMade to be
            // None.
            Assert.False(project.Errors, string.Join("\n", project.ErrorList));
        }

        /// <summary>FrmMain.OpenProject.</summary>
        private Project Open()
        {
            Project project = new Project(Modes.Existing);
            project.FileName = _File;
            // Load reads _File, so Save must have run first in the same test.
            project.Load();
            Assert.False(project.Errors, string.Join("\n", project.ErrorList));
            // An empty string from RemoveOrphanPoints is required for a file this class saved.
            Assert.Equal(string.Empty, project.RemoveOrphanPoints(new ErrorList()));
            // Reset as the main window does after opening, so the reopened project starts with no
            // changes.
            project.ChangesMade = ChangeTypes.None;
            return project;
        }

        /// <summary>Each block as number, type, address and its destinations.</summary>
        private static List<string> Describe(FlowChart chart)
        {
            List<string> text = new List<string>();
            foreach (BlockBase block in chart.Blocks)
            {
                // Example line: "1 Decision <address> <expression>" followed by " Yes->..." and "
                // No->..." for each connection. A connection without a destination prints "none".
                string line = string.Format("{0} {1} {2} {3}", block.Number, block.Type, block.Address, block.ExpressionStr);
                foreach (Connection connection in block.Connections)
                    line += string.Format(" {0}->{1}", connection.Type, connection.DestBlock == null ? "none" : connection.DestBlock.Address.ToString());
                text.Add(line);
            }
            return text;
        }

        [Fact]
        public void NewProjectGetsAFlowchartWithBlocksAddedAndConnected()
        {
            Project project = NewProjectWithProgram();

            Assert.Equal(2, project.FlowChartCount);
            FlowChart main = project.FlowchartRefForName("Main");
            // FlowchartRefForName must return the same object that sits first in FlowCharts.
            Assert.Same(main, project.FlowCharts[0]);
            Assert.Equal(0, main.ExecutionOrder);
            Assert.Equal(1, project.FlowCharts[1].ExecutionOrder);
            // AddFlowChart has already given the chart an ID above zero.
            Assert.True(main.DAL_ID > 0);
            Assert.Equal(new[] { BlockTypes.Enable, BlockTypes.Decision, BlockTypes.Control, BlockTypes.Control },
                main.Blocks.ConvertAll(b => b.Type).ToArray());
            // Block numbers follow the order of adding, 0 to 3 here, with no gaps.
            for (int i = 0; i < main.BlockCount; i++)
                Assert.Equal(i, main.Blocks[i].Number);
            Assert.Same(main.Blocks[2], main.Blocks[1].FindConnection(ConnectionTypes.Yes).DestBlock);
            Assert.Same(main.Blocks[3], main.Blocks[1].FindConnection(ConnectionTypes.No).DestBlock);
            // The lookup by row 2, column 1 must find turnOff, the block placed there.
            Assert.Same(main.Blocks[3], main.BlockReferenceForAddress(2, 1));
            Assert.True(project.ChangesMade == ChangeTypes.Changes);
        }

        [Fact]
        public void SavedAndOpenedAgainItHasTheSameBlocksConnectionsAndDataItems()
        {
            Project project = NewProjectWithProgram();
            // FrmDataItemEditor: the grid writes the row.
            project.GetDataItem(DITypes.Flag, 1).TagName = "Start";
            Save(project);
            // Save itself clears the change flags.
            Assert.Equal(ChangeTypes.None, project.ChangesMade);

            Project opened = Open();
            Assert.Equal(project.FlowCharts.ConvertAll(c => c.Name), opened.FlowCharts.ConvertAll(c => c.Name));
            for (int i = 0; i < project.FlowCharts.Count; i++)
            {
                // Describe compares block order, numbers, addresses, expression text and
                // connection targets. The connector count is the only check on the drawn
                // connectors.
                Assert.Equal(Describe(project.FlowCharts[i]), Describe(opened.FlowCharts[i]));
                Assert.Equal(project.FlowCharts[i].Connectors.Count, opened.FlowCharts[i].Connectors.Count);
            }
            // Every data item of the file, by logical ID (the system items are added on opening).
            foreach (DITypes type in new[] { DITypes.Flag, DITypes.Register, DITypes.Timer, DITypes.KeyPad, DITypes.Message })
            {
                // The check needs at least one data item of each type in the original project.
                Assert.NotEqual(0, project.DataItemView(type).Count);
                foreach (DataRowView row in project.DataItemView(type))
                    Assert.Equal(row["Tag_Name"], opened.GetDataItem((string)row["Logical_ID"]).TagName);
            }
            Assert.Equal("Start", opened.GetDataItem(DITypes.Flag, 1).TagName);
            Assert.Equal(project.Description, opened.Description);
            Assert.Equal(ChangeTypes.None, opened.ChangesMade);
        }

        [Fact]
        public void VerifyCompilesARecordPerChartFromItsBlocks()
        {
            // FrmMain.ControllerMenus.cs VerifyProgram.
            Project project = NewProjectWithProgram();
            // Cleared before compiling, so only messages from this compile are in the table.
            project.CompileMsgTable.Clear();
            Assert.True(project.CompileAll(false));

            // The flowchart section: the chart count, then per chart the record of
            // FlowChart.Compile.cs (length, name, ID, version, block count, blocks, CRC).
            CompileBuffer buffer = project.CompileBuffer;
            // The buffer's first byte is the project's binary schema.
            Assert.Equal(project.BinarySchema, buffer[0]);
            int index = buffer.GetSectionStart(CompileBuffer.Sections.Flowcharts);
            // Two-byte counts are read low byte first: two charts are the bytes 2 and 0.
            Assert.Equal(project.FlowCharts.Count, buffer[index] + (buffer[index + 1] << 8));
            index += 2;
            foreach (FlowChart chart in project.FlowCharts)
            {
                int recordStart = index;
                int length = buffer[index] + (buffer[index + 1] << 8);
                index += 2;
                // The name fills a fixed field of Max_FlowchartNameLength bytes, padded with zero
                // bytes that TrimEnd strips.
                Assert.Equal(chart.Name, System.Text.Encoding.ASCII.GetString(buffer.ByteBuffer.GetRange(index, App.Max_FlowchartNameLength).ToArray()).TrimEnd('\0'));
                index += App.Max_FlowchartNameLength;
                Assert.Equal(chart.ExecutionID, buffer[index] + (buffer[index + 1] << 8));
                // Two bytes hold the execution ID, and a third byte after them is skipped unread.
                index += 3;
                Assert.Equal(chart.BlockCount, buffer[index] + (buffer[index + 1] << 8));
                index += 2;
                foreach (BlockBase block in chart.Blocks)
                {
                    Assert.Equal(block.Row, buffer[index]);
                    Assert.Equal(block.Col, buffer[index + 1]);
                    // Each block is row, column and a length byte for the rest. Example: at index
                    // 100 with length byte 6, the block ends at 109.
                    int blockEnd = index + 3 + buffer[index + 2];
                    List<BlockBase> destinations = block is TwoDestinationBlock
                        ? new List<BlockBase> { block.FindConnection(ConnectionTypes.Yes).DestBlock, block.FindConnection(ConnectionTypes.No).DestBlock }
                        : new List<BlockBase> { block.FindConnection(ConnectionTypes.Out).DestBlock };
                    // The destinations take the block's last bytes, two per destination, as row
                    // then column: Yes then No for a two-destination block, otherwise Out. In the
                    // example above they are at 105 and 107.
                    int at = blockEnd - 2 * destinations.Count;
                    foreach (BlockBase destination in destinations)
                    {
                        Assert.Equal(destination.Row, buffer[at++]);
                        Assert.Equal(destination.Col, buffer[at++]);
                    }
                    index = blockEnd;
                }
                // The record's length counts its own two length bytes but not the two CRC bytes
                // that follow.
                Assert.Equal(length, index - recordStart);
                index += 2;
                // A CRC over the whole record, its own CRC bytes included, comes out as 0.
                Assert.Equal(0, buffer.ComputeCRC(recordStart, index));
            }
            // The messages section begins right after the last chart record, so nothing lies
            // between them.
            Assert.Equal(buffer.GetSectionStart(CompileBuffer.Sections.Messages), index);
        }

        [Fact]
        public void DataItemValuesAreCheckedByTheSubtypeTheUserGivesAndVerifyCompilesThem()
        {
            // The data item editor's grid writes into the project's data-item views.
            Project project = NewProjectWithProgram();
            // Row 1 of the registers and row 0 of the timers are the items edited below.
            DataRowView register = project.DataItemView(DITypes.Register)[1];
            DataRowView timer = project.DataItemView(DITypes.Timer)[0];
            // New registers and timers wait for the user's subtype; bits have none.
            Assert.Equal((long)DISubTypes.Unconfigured, register["SubType_ID"]);
            Assert.Equal((long)DISubTypes.Unconfigured, timer["SubType_ID"]);
            Assert.Equal((long)DISubTypes.None, project.DataItemView(DITypes.Flag)[0]["SubType_ID"]);

            // Unconfigured, a value is refused with the code's message; an empty name too.
            register["Initial_Value"] = "abc";
            // With no subtype, the value is refused, the column gets this error, and the value is
            // left as an empty string.
            Assert.Equal(Text("DataItem_Number_SubTypeNotConfigured"), register.Row.GetColumnError("Initial_Value"));
            Assert.Equal(string.Empty, register["Initial_Value"]);
            register["Tag_Name"] = " ";
            // A name of one space counts as no name.
            Assert.Equal(Text("DataItem_Tag_Name_Required"), register.Row.GetColumnError("Tag_Name"));

            // An integer register refuses text and takes a number; a seconds timer a preset.
            register["SubType_ID"] = (long)DISubTypes.Integer;
            register["Initial_Value"] = "abc";
            // Once the subtype is Integer, the same text gets the non-numeric error in place of
            // the unconfigured one.
            Assert.Equal(Text("DataItem_Integer_InitialValue_NotNumeric"), register.Row.GetColumnError("Initial_Value"));
            register["Initial_Value"] = "42";
            // A valid number clears the column's error to an empty string.
            Assert.Equal(string.Empty, register.Row.GetColumnError("Initial_Value"));
            timer["SubType_ID"] = (long)DISubTypes.MSec;
            timer["Initial_Value"] = "2.5";

            // Verify: the initial values are compiled by their subtypes.
            project.CompileMsgTable.Clear();
            Assert.True(project.CompileAll(false));
            // Read after CompileAll: "42" gives 42 and the timer's "2.5" gives 2500, a thousand
            // times the text.
            Assert.Equal(42, project.GetDataItem(DITypes.Register, 1).ConvertDataItemValueStringToInt32());
            Assert.Equal(2500, project.GetDataItem(DITypes.Timer, 0).ConvertDataItemValueStringToInt32());
        }

        [Fact]
        public void VerifyCompilesARetentiveMarkOnTheLastTimer()
        {
            // The data item editor's Retentive column, on the last of the base unit's timers.
            Project project = NewProjectWithProgram();
            DataView timers = project.DataItemView(DITypes.Timer);
            // The view holds one row for each timer the chosen base unit has.
            Assert.Equal(project.Configuration.BaseConfigRow.TmrCntrCount, timers.Count);
            // The last row is the one at the top edge of the timer range.
            timers[timers.Count - 1]["Retentive"] = true;

            project.CompileMsgTable.Clear();
            Assert.True(project.CompileAll(false), string.Join("\n", project.ErrorList));
        }

        [Fact]
        public void AWaitOfAPlainMillisecondCountComesBackFromAnUpload()
        {
            // A wait stored as a count of milliseconds, "Wait(250)", looping on itself.
            Project project = NewProjectWithProgram();
            FlowChart waits = NewChart(project, "Waits");
            // Unlike AddBlock, no expression object is built here; the text is stored as written.
            WaitBlock wait = new WaitBlock(waits) { Row = 1, Col = 0, DAL_ID = waits.NextTempBlockID() };
            waits.AddBlock(wait, true);
            wait.ExpressionStr = "Wait(250)";
            Connect(waits, waits.Blocks[0], ConnectionTypes.Out, Anchors.BottomCenter, wait);
            Connect(waits, wait, ConnectionTypes.Out, Anchors.BottomCenter, wait);
            Assert.True(project.CompileAll(false), string.Join("\n", project.ErrorList));
            // The log file reuses _File, so Dispose removes it as well.
            project.CompileBuffer.WriteToLogFile(_File);

            // FrmMain.UploadProject from that file: the same wait, in seconds.
            Project uploaded = new Project(Modes.NewMode);
            uploaded.New();
            // The buffer is given 4000 and filled from the log file, not from the first project.
            CompileBuffer cb = new CompileBuffer(4000);
            cb.ReadFromLogFile(_File);
            Assert.True(uploaded.UnCompile(cb, true), string.Join("\n", uploaded.ErrorList));
            FlowChart uploadedWaits = uploaded.FlowchartRefForName("Waits");
            Assert.Equal(new[] { BlockTypes.Enable, BlockTypes.Wait }, uploadedWaits.Blocks.ConvertAll(b => b.Type).ToArray());
            // The 250 milliseconds come back as 0.250 seconds in the seconds form.
            Assert.Equal("Wait(Sec:0.250)", uploadedWaits.Blocks[1].ExpressionStr);
        }

        [Fact]
        public void UnCompileOfTheBufferGivesBackTheCharts()
        {
            // The image as FrmMain.ControllerMenus.cs writes it to a log file, with a chart that compares the
            // date with a date constant, then a timer's preset with a number.
            Project project = NewProjectWithProgram();
            FlowChart dates = NewChart(project, "Dates");
            // Timer 1 is given the Integer subtype before the second compare, which is on a timer
            // preset, is compiled.
            project.GetDataItem(DITypes.Timer, 1).SetSubType(DISubTypes.Integer);
            // Select's index puts the two compares at rows 1 and 2 of column 0.
            BlockBase[] compares = new[] { "= Date = Date:2024-05-01nnn", "= $37200001 > 5" }.Select((text, row) =>
            {
                CompareBlock block = new CompareBlock(dates) { Row = row + 1, Col = 0, DAL_ID = dates.NextTempBlockID() };
                dates.AddBlock(block, true);
                block.ExpressionStr = text;
                return (BlockBase)block;
            }).ToArray();
            Connect(dates, dates.Blocks[0], ConnectionTypes.Out, Anchors.BottomCenter, compares[0]);
            // Yes and No both lead from each compare to the other, so the chart loops between
            // them.
            Connect(dates, compares[0], ConnectionTypes.Yes, Anchors.BottomCenter, compares[1]);
            Connect(dates, compares[0], ConnectionTypes.No, Anchors.BlockRightSide, compares[1]);
            Connect(dates, compares[1], ConnectionTypes.Yes, Anchors.BottomCenter, compares[0]);
            Connect(dates, compares[1], ConnectionTypes.No, Anchors.BlockRightSide, compares[0]);
            Assert.True(project.CompileAll(false), string.Join("\n", project.ErrorList));
            project.CompileBuffer.WriteToLogFile(_File);

            // FrmMain.UploadProject from that file.
            Project uploaded = new Project(Modes.NewMode);
            uploaded.New();
            uploaded.CreatedBy = App.UserName;
            uploaded.EditedBy = App.UserName;
            // The uploaded project is set up like NewProject but gets no base unit before
            // UnCompile.
            uploaded.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            uploaded.Description = string.Empty;
            CompileBuffer cb = new CompileBuffer(4000);
            cb.ReadFromLogFile(_File);
            // Earlier errors are cleared, so a failure message shows only what UnCompile reported.
            uploaded.ErrorList.ResetErrors();
            Assert.True(uploaded.UnCompile(cb, true), string.Join("\n", uploaded.ErrorList));

            // Names must come back in the same order.
            Assert.Equal(project.FlowCharts.ConvertAll(c => c.Name), uploaded.FlowCharts.ConvertAll(c => c.Name));
            Assert.Equal(project.FlowChartCount, uploaded.FlowChartCount);
            for (int i = 0; i < project.FlowCharts.Count; i++)
                Assert.Equal(Describe(project.FlowCharts[i]), Describe(uploaded.FlowCharts[i]));
        }
    }
}
