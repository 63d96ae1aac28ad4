/*
 * Drives the program's flowchart editor from xUnit tests by reaching its non-public members
 * through reflection, so each test acts as a user would without a real mouse or keyboard. OnUi
 * builds the main window, a new project and its flowchart editor on a separate STA thread, runs
 * the test body there and reports the first exception from that thread or from
 * Application.ThreadException. Drop presses a block tool bar button and then clicks a cell through
 * Click, which turns a cell address and an in-cell point into zoomed surface pixels and raises the
 * mouse events in order. DropAndEdit adds a block dialog on top of that, with Pick and Enter
 * imitating list choices and typed entries before OK. Get and Call walk the type hierarchy, so
 * members declared on base types are found too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;
using DataAccessLayer;
using TELRITRO.Brarara;
using Xunit;

namespace Brarara.Tests
{
    /// <summary>
    /// Editing inside a flowchart as the program joins it: the block tool bar of the
    /// main window, the mouse events of the chart surface, the block dialogs' own Setup and
    /// handlers, under Xvfb with a new project.
    /// </summary>
    [Collection("FrmMain")]
    public class EditorJobsTests
    {
        /// <summary>
        /// One flag set that finds private instance fields and the static fields of DrawingMetrics
        /// alike; Get and Call add DeclaredOnly to it while they walk the base types.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// The program's assembly, used to look up types such as DrawingMetrics, RedrawModes and
        /// the dialog classes by their full names.
        /// </summary>
        private static readonly Assembly Program = typeof(FrmMain).Assembly;

        public EditorJobsTests()
        {
            // xUnit creates a new instance of the test class for each test, so this call runs once
            // before every test.
            ShippedFiles.Use();
        }

        [Fact]
        public void EveryBlockOfTheToolBarIsDroppedAndDrawn()
        {
            OnUi((main, project, editor) =>
            {
                // Each tuple holds the button name, the block type expected, and the row and
                // column of the target cell; the seven drops fill rows 1 and 2 without using any
                // cell twice.
                var drops = new[]
                {
                    Tuple.Create("tsbtnCompare", BlockTypes.Compare, 1, 0),
                    Tuple.Create("tsbtnControl", BlockTypes.Control, 1, 1),
                    Tuple.Create("tsbtnDecision", BlockTypes.Decision, 1, 2),
                    Tuple.Create("tsbtnMath", BlockTypes.Math, 1, 3),
                    Tuple.Create("tsbtnMessage", BlockTypes.Message, 2, 0),
                    Tuple.Create("tsbtnMove", BlockTypes.Move, 2, 1),
                    Tuple.Create("tsbtnWait", BlockTypes.Wait, 2, 2),
                };
                foreach (var drop in drops)
                {
                    // Item3 is the row and Item4 the column, the order that both Drop and
                    // BlockReferenceForAddress take.
                    Drop(main, editor, drop.Item1, drop.Item3, drop.Item4);
                    BlockBase block = Chart(project).BlockReferenceForAddress(drop.Item3, drop.Item4);
                    Assert.NotNull(block);
                    Assert.Equal(drop.Item2, block.Type);
                }
                // The status names the cell by column letter and row.
                Assert.EndsWith(" dropped at C2", main.Controls.OfType<StatusStrip>().Single().Items["General"].Text);

                // Every block drawn, the wait block among them.
                Call(editor, "Invalidate", Enum.Parse(Program.GetType("TELRITRO.Brarara.RedrawModes"), "All"));
                // Refresh makes the pending paint happen now, so drawing all the blocks runs
                // inside the test body while OnUi is still watching for faults.
                editor.Refresh();
            });
        }

        [Fact]
        public void BothExitsOfANewDecisionBlockAreConnected()
        {
            OnUi((main, project, editor) =>
            {
                Drop(main, editor, "tsbtnDecision", 1, 1);
                Drop(main, editor, "tsbtnControl", 2, 1);
                Drop(main, editor, "tsbtnControl", 2, 2);
                // The exit and entry areas are rectangles in unzoomed cell units, the same units
                // Click takes, so the clicks below follow any change to the block layout.
                Type metrics = Program.GetType("TELRITRO.Brarara.DrawingMetrics");
                RectangleF blockTop = (RectangleF)metrics.GetField("BlockTop", Any).GetValue(null);
                RectangleF blockBottom = (RectangleF)metrics.GetField("BlockBottom", Any).GetValue(null);
                RectangleF blockRightSide = (RectangleF)metrics.GetField("BlockRightSide", Any).GetValue(null);
                SizeF cell = (SizeF)metrics.GetField("CellSize", Any).GetValue(null);

                // A click inside the block, away from its exits, starts no line.
                Click(editor, 1, 1, new PointF(cell.Width / 2, cell.Height / 2));
                // The mode is compared through ToString, so the test needs no reference to the
                // mode's enum type.
                Assert.Equal("None", Get(editor, "_ConnectMode").ToString());

                // The bottom exit (No) to the block below, the right side (Yes) to the one beside it.
                Click(editor, 1, 1, Centre(blockBottom));
                // Clicking an exit leaves the editor in InProcess until an entry is clicked; the
                // next click, on the top of the block at row 2, column 1, completes the No
                // connector.
                Assert.Equal("InProcess", Get(editor, "_ConnectMode").ToString());
                Click(editor, 2, 1, Centre(blockTop));
                Click(editor, 1, 1, Centre(blockRightSide));
                Click(editor, 2, 2, Centre(blockTop));
                // Back to None after the second connector, so no line is left half drawn.
                Assert.Equal("None", Get(editor, "_ConnectMode").ToString());

                FlowChart chart = Chart(project);
                BlockBase decision = chart.BlockReferenceForAddress(1, 1);
                // Assert.Same checks identity: DestBlock must be the chart's own block object at
                // that address.
                Assert.Same(chart.BlockReferenceForAddress(2, 1), decision.FindConnection(ConnectionTypes.No).DestBlock);
                Assert.Same(chart.BlockReferenceForAddress(2, 2), decision.FindConnection(ConnectionTypes.Yes).DestBlock);
                editor.Refresh();
            });
        }

        [Fact]
        public void DeletingADecisionsConnectorWithAnotherLeavesBothBlocksLinkedButUndrawn()
        {
            OnUi((main, project, editor) =>
            {
                Drop(main, editor, "tsbtnDecision", 1, 1);
                Drop(main, editor, "tsbtnControl", 2, 1);
                Drop(main, editor, "tsbtnControl", 3, 1);
                Type metrics = Program.GetType("TELRITRO.Brarara.DrawingMetrics");
                RectangleF blockTop = (RectangleF)metrics.GetField("BlockTop", Any).GetValue(null);
                RectangleF blockBottom = (RectangleF)metrics.GetField("BlockBottom", Any).GetValue(null);
                // Two connectors are drawn: the decision's bottom exit to the block at row 2, then
                // that block's bottom exit to the block at row 3.
                Click(editor, 1, 1, Centre(blockBottom));
                Click(editor, 2, 1, Centre(blockTop));
                Click(editor, 2, 1, Centre(blockBottom));
                Click(editor, 3, 1, Centre(blockTop));

                // Both connectors selected, the decision's first, then Edit > Delete.
                IDictionary connectors = (IDictionary)Get(editor, "_FCEConnectors");
                // Filling the selection's ID list directly stands in for selecting the connectors
                // with the mouse; the order of the adds is the selection order.
                List<int> selected = (List<int>)Get(Get(editor, "_Selection"), "ConnectorIDs");
                foreach (int row in new[] { 1, 2 })
                    selected.Add(connectors.Keys.Cast<int>().Single(id => ((BlockAddress)Get(connectors[id], "StartCellAddress")).Row == row));
                // Call rethrows any exception from the handler, so a failure while deleting
                // surfaces here as the editor's own exception.
                Call(editor, "mnuEditDelete_Click", null, EventArgs.Empty);

                FlowChart chart = Chart(project);
                // The dictionary object read before the delete must now hold no connectors.
                Assert.Empty(connectors);
                Connection no = chart.BlockReferenceForAddress(1, 1).FindConnection(ConnectionTypes.No);
                Connection outConn = chart.BlockReferenceForAddress(2, 1).FindConnection(ConnectionTypes.Out);
                Assert.Same(chart.BlockReferenceForAddress(2, 1), no.DestBlock);
                Assert.Same(chart.BlockReferenceForAddress(3, 1), outConn.DestBlock);
                // Both connections keep their destination blocks while their anchors are None, the
                // state the test name calls linked but undrawn.
                Assert.Equal(Anchors.None, no.DestAnchor);
                Assert.Equal(Anchors.None, outConn.DestAnchor);
            });
        }

        [Fact]
        public void ACompareOnARegisterIsLaidOutInItsBlock()
        {
            OnUi((main, project, editor) =>
            {
                Drop(main, editor, "tsbtnCompare", 1, 1);
                BlockBase block = Chart(project).BlockReferenceForAddress(1, 1);

                // What DlgEditCompare's OK leaves (R-02 greater than 5), then BlockEdit's relayout.
                block.ExpressionStr = "= $36600002 > 5";
                // The string set above is parsed, then the block's text and cross-references are
                // updated, in the order the comment above gives.
                block.StringToExpression();
                block.UpdateBlockText();
                block.UpdateXRef();
                // GetCell takes row then column, so (1, 1) is cell B1, the cell the block was
                // dropped in.
                object cell = Call(Get(editor, "_Cells"), "GetCell", 1, 1);
                Call(editor, "Layout_CellText", cell);

                // Index 0 holds the register's tag name and index 2 the constant; the middle entry
                // is not checked.
                Assert.Equal(3, block.InsideBlockOperandList.Count);
                // The tag name is read from the project rather than written out, so the test holds
                // for whatever name register 2 carries.
                Assert.Equal(project.GetDataItem(DITypes.Register, 2).TagName, block.InsideBlockOperandList[0]);
                Assert.Equal("5", block.InsideBlockOperandList[2]);
                editor.Refresh();
            });
        }

        [Fact]
        public void TheControlDialogOffersFlagsOutputsRegistersAndTimers()
        {
            OnUi((main, project, editor) =>
            {
                Drop(main, editor, "tsbtnControl", 1, 1);
                BlockBase block = Chart(project).BlockReferenceForAddress(1, 1);
                // Passing true lets CreateInstance use a non-public parameterless constructor, and
                // the using block disposes the dialog even when an assertion fails.
                using (Form dialog = (Form)Activator.CreateInstance(Program.GetType("TELRITRO.Brarara.DlgEditControl"), true))
                {
                    // Setup gets the main window, the editor, the block and the tab to open,
                    // before any handler of the dialog runs.
                    Call(dialog, "Setup", main, editor, block, EditDialogTab.Expression);
                    ComboBox types = (ComboBox)dialog.Controls.Find("cboType0", true).Single();
                    // The items are read only after OnDropDown has run, the point at which a user
                    // would first see the list.
                    typeof(ComboBox).GetMethod("OnDropDown", Any).Invoke(types, new object[] { EventArgs.Empty });
                    // GetItemText yields the text the list shows for each item, whatever object
                    // type the items are.
                    Assert.Equal(new[] { "Flag", "Output", "Register", "Timer/Counter" }, types.Items.Cast<object>().Select(types.GetItemText).ToArray());
                }
            });
        }

        [Fact]
        public void TheMathDialogTakesTheRegisterAndConstantPickedFromItsLists()
        {
            OnUi((main, project, editor) =>
            {
                // R-01 an integer register, as the dialog's subtype prompt leaves a new one.
                project.GetDataItem(DITypes.Register, 1).SetSubType(DISubTypes.Integer);
                BlockBase block = DropAndEdit(main, editor, project, "tsbtnMath", "DlgEditMath", dialog =>
                {
                    Pick(dialog, "cboFirstOperandType", "Register");
                    // Only the data-item number is typed, 1 for register 1, not its tag name.
                    Enter(dialog, "diEntryFirstOperand", "txtDataItem", "1");
                    Pick(dialog, "cboOperator", "Plus");
                    Pick(dialog, "cboSecondOperandType", "Constant");
                    Enter(dialog, "pnlConstantSecondOperand", "txtValue", "1");
                    Pick(dialog, "cboResultType", "Register");
                    Enter(dialog, "diEntryResult", "txtDataItem", "1");
                });
                // The register appears on both sides because the first operand and the result were
                // both set to register 1.
                Assert.Equal("$36600001 = $36600001 + 1", block.ExpressionStr);
            });
        }

        [Fact]
        public void TheCompareDialogTakesTheRegisterAndConstantPickedFromItsLists()
        {
            OnUi((main, project, editor) =>
            {
                project.GetDataItem(DITypes.Register, 1).SetSubType(DISubTypes.Integer);
                BlockBase block = DropAndEdit(main, editor, project, "tsbtnCompare", "DlgEditCompare", dialog =>
                {
                    // Nothing can be typed into the data-item box before its type is picked.
                    Assert.False(((Control)Get(dialog.Controls.Find("diEntryFirstOperand", true).Single(), "txtDataItem")).Enabled);
                    Pick(dialog, "cboFirstOperandType", "Register");
                    Enter(dialog, "diEntryFirstOperand", "txtDataItem", "1");
                    Pick(dialog, "cboSecondOperandType", "Constant");
                    // This dialog's constant panel is pnlConstantDataEntry, while the math
                    // dialog's is pnlConstantSecondOperand; Enter needs each dialog's exact
                    // control name.
                    Enter(dialog, "pnlConstantDataEntry", "txtValue", "5");
                });
                // Unlike the math expression, this one begins with "= ", as the string set by hand
                // in ACompareOnARegisterIsLaidOutInItsBlock does.
                Assert.Equal("= $36600001 = 5", block.ExpressionStr);
            });
        }

        [Fact]
        public void TheDecisionDialogTakesAFlagWithoutAskingForASubtype()
        {
            OnUi((main, project, editor) =>
            {
                BlockBase block = DropAndEdit(main, editor, project, "tsbtnDecision", "DlgEditDecision", dialog =>
                {
                    Pick(dialog, "cboType1", "Flag");
                    Enter(dialog, "diEntry1", "txtDataItem", "1");
                    Pick(dialog, "cboCondition1", "ON");
                });
                // Flag 1 is given no subtype before the dialog, and it must still be None after
                // OK.
                Assert.Equal(DISubTypes.None, project.GetDataItem(DITypes.Flag, 1).SubType);
                // Contains rather than Equal, so only the flag's reference is checked, not the
                // whole expression.
                Assert.Contains("$30200001", block.ExpressionStr);
            });
        }

        [Fact]
        public void TheMoveDialogTakesTheConstantAndRegisterPickedFromItsLists()
        {
            OnUi((main, project, editor) =>
            {
                // Register 2 is made an integer beforehand, as register 1 is in the math and
                // compare tests.
                project.GetDataItem(DITypes.Register, 2).SetSubType(DISubTypes.Integer);
                BlockBase block = DropAndEdit(main, editor, project, "tsbtnMove", "DlgEditMove", dialog =>
                {
                    // The destination waits for the source.
                    Assert.False(dialog.Controls.Find("grpOperandTo", true).Single().Enabled);
                    Pick(dialog, "cboFromType", "Constant");
                    // The constant's subtype is picked in its own list before its value is typed.
                    Pick(dialog, "cboFromSubType", "Integer");
                    Enter(dialog, "pnlConstantEntry", "txtValue", "7");
                    // The register the destination list then shows is the one it takes.
                    Assert.Equal("Register", dialog.Controls.Find("cboToType", true).Single().Text);
                    // Only the number is typed here, since cboToType already reads Register and is
                    // not picked.
                    Enter(dialog, "diEntryToStart", "txtDataItem", "2");
                });
                // The constant source comes first and the destination register second in the
                // expression.
                Assert.Equal("MoveOneToOne(7,$36600002)", block.ExpressionStr);
            });
        }

        [Fact]
        public void TheControlDialogTurnsOnAFlagAndStartsATimerPickedFromItsLists()
        {
            OnUi((main, project, editor) =>
            {
                // TC-00 a timer (M Seconds), as the dialog's subtype prompt leaves a new one.
                project.GetDataItem(DITypes.Timer, 0).SetSubType(DISubTypes.MSec);
                BlockBase block = DropAndEdit(main, editor, project, "tsbtnControl", "DlgEditControl", dialog =>
                {
                    Pick(dialog, "cboType0", "Flag");
                    // Row 0 of the dialog gets flag 2 and row 1 timer 0; each row has its own
                    // type, entry and action controls numbered alike.
                    Enter(dialog, "diEntry0", "txtDataItem", "2");
                    Pick(dialog, "cboAction0", "Turn On");
                    Pick(dialog, "cboType1", "Timer/Counter");
                    Enter(dialog, "diEntry1", "txtDataItem", "0");
                    Pick(dialog, "cboAction1", "Start");
                });
                // The two actions appear inside ActionList in the dialog's row order.
                Assert.Equal("ActionList(Action(TurnOn,$30200002),Action(Start,$37300000))", block.ExpressionStr);
            });
        }

        [Fact]
        public void TheBeginDialogListsTheItemsItsObjectChartUsesAndKeepsThem()
        {
            OnUi((main, project, editor) =>
            {
                // File > New > Action object.
                ((ToolStripMenuItem)Get(main, "mnuFileNewActionOb")).PerformClick();
                // The main window now has two MDI children, so the new object editor is taken as
                // the active one rather than with Single.
                Form objectEditor = main.ActiveMdiChild;
                Assert.NotSame(editor, objectEditor);
                // The object chart is read from this editor, since Chart(project) returns only the
                // project's first flowchart.
                FlowChart chart = (FlowChart)Get(objectEditor, "_Flowchart");
                // Drop and Click work on any editor form that has a FlowChartContainer, not only
                // the one OnUi made.
                Drop(main, objectEditor, "tsbtnControl", 1, 1);
                BlockBase control = chart.BlockReferenceForAddress(1, 1);
                // What DlgEditControl's OK leaves (increment R-03).
                control.ExpressionStr = "ActionList(Action(Incr,$36600003))";
                control.StringToExpression();
                control.UpdateBlockText();
                control.UpdateXRef();

                // The Begin block is read from row 0, column 0 of the new object chart; the test
                // puts nothing there itself.
                BlockBase begin = chart.BlockReferenceForAddress(0, 0);
                using (Form dialog = (Form)Activator.CreateInstance(Program.GetType("TELRITRO.Brarara.DlgEditBegin"), true))
                {
                    // Setup gets the object editor, not the one from OnUi, so the dialog works on
                    // this chart.
                    Call(dialog, "Setup", main, objectEditor, begin, EditDialogTab.Expression);
                    dialog.Show();
                    DataGridView grid = (DataGridView)dialog.Controls.Find("dgvParams", true).Single();
                    // Assert.Single fails unless the grid has exactly one row, and that row's
                    // column 1 must show R-03, the register the control block increments.
                    Assert.Equal("R-03", Assert.Single(grid.Rows.Cast<DataGridViewRow>()).Cells[1].Value);
                    ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
                    // The dialog's Result member is checked, not the form's DialogResult property.
                    Assert.Equal(DialogResult.OK, Get(dialog, "Result"));
                }
                // After OK the Begin block's expression refers to the same register.
                Assert.Contains("$36600003", begin.ExpressionStr);
            });
        }

        [Fact]
        public void TheOffsetDialogShowsTheTypesTheProjectHas()
        {
            OnUi((main, project, editor) =>
            {
                using (Form dialog = (Form)Activator.CreateInstance(Program.GetType("TELRITRO.Brarara.DlgOffsetDataItems"), true))
                {
                    // This Setup takes only the main window and the project, with no editor or
                    // block.
                    Call(dialog, "Setup", main, project);
                    dialog.Show();
                    DataGridView grid = (DataGridView)dialog.Controls.Find("dgvOffsetGrid", true).Single();
                    // A new project has flags, registers and timers, but no inputs, outputs or analog items.
                    Assert.Equal(new[] { "Flag", "Register", "Timer/Counter" },
                        grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible && !r.IsNewRow).Select(r => (string)r.HeaderCell.Value).ToArray());
                    // Closed explicitly after Show, then disposed when the using block ends.
                    dialog.Close();
                }
            });
        }

        /// <summary>A block tool bar button, then a click in the cell, as FrmMain and the editor take them.</summary>
        private static void Drop(FrmMain main, Form editor, string button, int row, int col)
        {
            // The sender is the button itself, read by name from the main window, the same sender
            // a real click on it would give the shared handler.
            Call(main, "tbBlockInLine_Click", Get(main, button), EventArgs.Empty);
            SizeF cell = (SizeF)Program.GetType("TELRITRO.Brarara.DrawingMetrics").GetField("CellSize", Any).GetValue(null);
            // The centre of the cell, the same point the decision test uses to show that a click
            // inside a block starts no line.
            Click(editor, row, col, new PointF(cell.Width / 2, cell.Height / 2));
        }

        /// <summary>The mouse moved onto a point of a cell (in unzoomed cell units) and clicked there.</summary>
        private static void Click(Form editor, int row, int col, PointF inCell)
        {
            object container = Get(editor, "FlowChartContainer");
            Control surface = (Control)Get(container, "FlowChart");
            object zoom = Get(container, "Zoom");
            SizeF cell = (SizeF)Program.GetType("TELRITRO.Brarara.DrawingMetrics").GetField("CellSize", Any).GetValue(null);
            // Cell units become pixels: column times cell width plus the in-cell offset, scaled by
            // the zoom and truncated; if a cell were 100 units wide, column 2 with offset 50 at sx
            // 1.5 gives (2 * 100 + 50) * 1.5 = 375.
            int x = (int)((col * cell.Width + inCell.X) * (float)Get(zoom, "sx"));
            int y = (int)((row * cell.Height + inCell.Y) * (float)Get(zoom, "sy"));
            // The pointer first moves to one pixel above and left of the point and then onto it,
            // so the surface sees a real movement to the click position before any button event.
            Raise(surface, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x - 1, y - 1, 0));
            Raise(surface, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            // Down, up, then click, each with the same arguments, in the order Windows Forms
            // raises them for a left click.
            Raise(surface, "OnMouseDown", click);
            Raise(surface, "OnMouseUp", click);
            Raise(surface, "OnMouseClick", click);
        }

        private static PointF Centre(RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            try
            {
                // Looking the method up on Control finds the protected On method, and Invoke
                // dispatches to the surface's override if it has one.
                typeof(Control).GetMethod(method, Any).Invoke(control, new object[] { e });
            }
            catch (TargetInvocationException ex)
            {
                // The inner exception is rethrown so the test reports the editor's exception
                // rather than the reflection wrapper.
                throw ex.InnerException;
            }
        }

        private static FlowChart Chart(Project project)
        {
            // Tests that open another chart read it from its editor instead, as the Begin dialog
            // test does.
            return project.FlowCharts[0];
        }

        private static object Get(object owner, string name)
        {
            // GetField on a derived type does not return a base type's private fields, so each
            // level is searched with DeclaredOnly; at each level a field is tried before a
            // property, and a member on a derived type hides one further up.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(owner);
                PropertyInfo property = type.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property.GetValue(owner, null);
            }
            // Reaching the top of the hierarchy without a match fails the test with the member's
            // name.
            throw new MissingMemberException(owner.GetType().Name, name);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                // Methods are matched by name and argument count only, so among overloads with the
                // same count the first one reflection returns is taken.
                MethodInfo method = type.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                if (method == null)
                    continue;
                try
                {
                    // Static methods match too, since Any includes Static.
                    return method.Invoke(owner, args);
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        /// <summary>
        /// A block dropped at B1 and edited in its dialog, as a double-click opens it; OK at the
        /// end.
        /// </summary>
        internal static BlockBase DropAndEdit(FrmMain main, Form editor, Project project, string button, string dialogType, Action<Form> edit)
        {
            // Always B1: row 1, column 1.
            Drop(main, editor, button, 1, 1);
            BlockBase block = Chart(project).BlockReferenceForAddress(1, 1);
            using (Form dialog = (Form)Activator.CreateInstance(Program.GetType("TELRITRO.Brarara." + dialogType), true))
            {
                // Setup opens the dialog on its Expression tab before the form is shown.
                Call(dialog, "Setup", main, editor, block, EditDialogTab.Expression);
                // Show is modeless, so this thread keeps control and can fill the dialog;
                // ShowDialog would block it.
                dialog.Show();
                edit(dialog);
                ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
                // The dialog's own Result must be OK after the button's click.
                Assert.Equal(DialogResult.OK, Get(dialog, "Result"));
            }
            // The same block object is returned, so callers read the expression OK left in it.
            return block;
        }

        /// <summary>
        /// A pick from a list as the user makes it: the list opens showing what the operand holds,
        /// then a row is clicked, which Mono commits only when it changes the selection.
        /// </summary>
        internal static void Pick(Form dialog, string combo, string text)
        {
            // Find searches nested containers as well, and Single fails if the name is missing or
            // repeated.
            ComboBox box = (ComboBox)dialog.Controls.Find(combo, true).Single();
            typeof(ComboBox).GetMethod("OnDropDown", Any).Invoke(box, new object[] { EventArgs.Empty });
            // The index shown once the list has opened, before the pick.
            int shown = box.SelectedIndex;
            // IndexOf gives -1 for text not in the list, and setting SelectedIndex to -1 clears
            // the selection.
            box.SelectedIndex = box.Items.Cast<object>().Select(box.GetItemText).ToList().IndexOf(text);
            // If the list already shows Register and Register is picked, the index is unchanged
            // and no commit is raised, just as clicking the shown row would raise none.
            if (box.SelectedIndex != shown)
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>Text typed into a data-item or constant entry, which then loses the focus
        /// (to no other control of the dialog).</summary>
        internal static void Enter(Form dialog, string entry, string textBox, string text)
        {
            Control control = dialog.Controls.Find(entry, true).Single();
            TextBox box = (TextBox)Get(control, textBox);
            // Making the box the dialog's active control gives it the focus before the text is
            // set.
            dialog.ActiveControl = box;
            box.Text = text;
            // OnLeave is called directly, with no other control taking the focus, and raises the
            // box's Leave event where the entry's own handling runs.
            box.GetType().GetMethod("OnLeave", Any).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// The main window with a new project and its flowchart editor, as FrmMainTests makes
        /// them, on an STA thread; a fault on the thread or in a window message fails the test.
        /// </summary>
        private static void OnUi(Action<FrmMain, Project, Form> body)
        {
            // Set on the window thread and read here only after Join has returned.
            Exception failure = null;
            Thread ui = new Thread(() =>
            {
                // Only the first fault is kept; ?? leaves an earlier one in place.
                ThreadExceptionEventHandler handler = (sender, e) => failure = failure ?? e.Exception;
                Application.ThreadException += handler;
                // The user Prefix preference is saved so the finally block can restore it whatever
                // the test did to it.
                string prefix = App.Preferences[pt.User].Prefix;
                try
                {
                    // The using block disposes the main window when the body ends or throws.
                    using (FrmMain main = new FrmMain(null))
                    {
                        main.Show();
                        Project project = NewProject();
                        // The new project is put into the window's private field directly, not
                        // through the window's own new-project command.
                        typeof(FrmMain).GetField("_Project", Any).SetValue(main, project);
                        // ChartNew opens the flowchart editor, so MdiChildren must hold exactly
                        // one form when the body starts, or Single fails.
                        Call(main, "ChartNew", ChartTypes.FlowChart);
                        body(main, project, main.MdiChildren.Single());
                    }
                }
                catch (Exception e)
                {
                    failure = failure ?? e;
                }
                finally
                {
                    // Removed in finally, whether the body passed or threw.
                    Application.ThreadException -= handler;
                    App.Preferences[pt.User].Prefix = prefix;
                }
            });
            // Windows Forms windows need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if it hangs past the timeout.
            ui.IsBackground = true;
            ui.Start();

            // If the thread is still running after two minutes the test fails, and the message
            // names a modal dialog as one thing that would block it.
            Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "The window thread did not end (a modal dialog open?).");
            // The message is the whole exception text with its stack trace.
            Assert.True(failure == null, failure?.ToString());
        }

        /// <summary>CreateNewProject with DlgConfig's OK on the first controller, as in FrmMainTests.</summary>
        private static Project NewProject()
        {
            Project project = new Project(Modes.NewMode);
            project.New();
            project.CreatedBy = App.UserName;
            project.EditedBy = App.UserName;
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            // A fresh Current entry is made for the new project and loaded from the preferences
            // content just set on it.
            App.Preferences[pt.Current] = new Preferences(App.Preferences, pt.Current.ToString());
            App.Preferences[pt.Current].Load(project.Preferences);
            project.Description = string.Empty;

            // Setup stops here with a failed assertion if the configuration data set cannot be
            // opened.
            Assert.True(project.OpenConfigurationDS());
            foreach (ConfigurationDataSet.BrararaModuleRow row in project.ConfigurationDS.BrararaModule.Rows)
            {
                // The first row of the base module type supplies BaseID, and break ignores any
                // later ones; with no such row BaseID keeps the value New left.
                if (row.TypeID != (int)ModuleTypes.Base)
                    continue;
                project.Configuration.BaseID = row.HardwareID;
                break;
            }
            // Called after BaseID is set, so it loads the configuration for the base unit chosen
            // above.
            project.LoadBaseUnitConfiguration(true);
            return project;
        }
    }
}
