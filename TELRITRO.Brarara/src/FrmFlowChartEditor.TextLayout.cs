/*
 * Builds the text shown in one flow-chart cell. Layout_CellText picks a layout routine from the
 * block's destination class and type. Each routine replaces the cell's InsideText and OutsideText
 * lists. In description mode the text comes from the block comments; in normal mode it comes from
 * the operator, operand and outside lists. Text is measured with a Graphics object created from
 * the flow-chart control's handle, and positions come from fixed block coordinates, DrawingMetrics
 * values and _DrawingCache fonts. Callers often lay a string out into a zero-height rectangle,
 * then read back the rectangle's Height as the room the text needs before placing it.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;
using TELRITRO.Brarara;

namespace TELRITRO.Brarara
{
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region  Layout_CellText +++++++++++++++++++++++++++++++++++++++++++++++
        /// <summary>
        /// Dispatches on the block's destination class: no-destination blocks, diamond-shaped
        /// WaitDelay blocks, A2LGoTo blocks and two-destination blocks each go to their own
        /// routine, and the rest of the one-destination blocks use the one-destination routine.
        /// </summary>
        internal override void Layout_CellText(Cell targetCell)
        {
            // A cell without a block returns here and keeps its existing InsideText and
            // OutsideText, since every branch below dereferences Block.
            if (targetCell.Block == null) return;

            // Custom layout code for specific blocks
            if (targetCell.Block is NoDestinationBlock)
            {
                Layout_NoDestinationBlockText(targetCell);
            }
            else if (targetCell.Block is OneDestinationBlock)
            {
                // WaitDelay is a one-destination block, but when _Draw.DiamondShapeWaitBlock is
                // set it takes the two-destination layout, which has a WaitDelay case; otherwise
                // it falls to the one-destination default layout.
                if (targetCell.Block.Type == BlockTypes.WaitDelay && _Draw.DiamondShapeWaitBlock)
                {
                    Layout_TwoDestinationBlockText(targetCell);
                }
                else if (targetCell.Block.Type == BlockTypes.A2LGoTo)
                {
                    // A2LGoTo is a one-destination block but uses the no-destination routine,
                    // which is the only routine with an A2LGoTo case.
                    Layout_NoDestinationBlockText(targetCell);
                }
                else
                {
                    Layout_OneDestinationBlockText(targetCell);
                }
            }
            else if (targetCell.Block is TwoDestinationBlock)
            {
                // Diamond blocks go to the two-destination routine; a type it has no case for
                // throws there if the block has operators.
                Layout_TwoDestinationBlockText(targetCell);
            }

            // This runs after the layout so that the metrics use InsideText.TextHeight from the
            // text just built; a block in none of the three classes reaches here with its previous
            // InsideText.
            if ((targetCell.Block.Type == BlockTypes.EnableExpression || targetCell.Block.Type == BlockTypes.JmpLableExpression)
                || targetCell.Block.Type == BlockTypes.A2LGoTo
               )
            {
                // SizeEnableToFit is passed along, so the enable metrics can differ between
                // fit-to-text and fixed sizing.
                DrawingMetrics.CalculateEnableBlockMetrics(targetCell.InsideText.TextHeight, _Draw.SizeEnableToFit);
            }
        }
        #endregion

        #region  Layout_NoDestinationBlockText ++++++++++++++++++++++++++++++++++
        /// <summary>
        /// Handles blocks with no outgoing path, and also A2LGoTo. In description mode the comments
        /// fill one centred rectangle. In normal mode a block without operators gets only its
        /// title, A2LGoTo gets two stacked lines, and any other type with operators ends with empty
        /// lists.
        /// </summary>
        private void Layout_NoDestinationBlockText(Cell targetCell)
        {
            // Contains code for blocks with no paths out of the block
            System.Drawing.Graphics gr = Graphics.FromHwnd(FlowChartContainer.FlowChart.Handle);
            // Both lists are replaced rather than cleared, so text from a previous layout is
            // dropped; this routine never adds to OutsideText.
            targetCell.InsideText = new BlockTextList();       // Initialise the display text for the block
            targetCell.OutsideText = new BlockTextList();      // Initialise the display text for the block

            // Description Mode -------------------------
            if (_DescriptionMode)
            {
                // An empty comment string is replaced by the BlockNoComment resource in the italic
                // description font.
                if (targetCell.Block.Comments.Length == 0)
                {
                    // The rectangle starts at (35, 35) and is BlockDescTextWidth wide; its height
                    // is 232 per block row, so a two-row block gets 464.
                    RectangleF paintBlockRect = new RectangleF(35f, 35f, DrawingMetrics.BlockDescTextWidth, 232 * targetCell.Block.Height); // Rectangle where the block description will be placed
                    targetCell.InsideText.AddRange(
                        Layout_InsideBlockTextEx(
                            gr,
                            FlowChart_Resources.BlockNoComment,
                            _DrawingCache.BlockDescItalicFont,
                            ref paintBlockRect,
                            TextAlignments.Center)
                    );
                    // The Graphics object is created for each call from the control's handle, and
                    // this branch disposes it once its measuring is done.
                    gr.Dispose();
                }
                else
                {
                    // Same geometry as the empty-comment case; only the text and the font
                    // (BlockTitleDescFont) change.
                    RectangleF paintBlockRect = new RectangleF(35f, 35f, DrawingMetrics.BlockDescTextWidth, 232 * targetCell.Block.Height); // Rectangle where the block description will be placed
                    targetCell.InsideText.AddRange(
                        Layout_InsideBlockTextEx(
                            gr,
                            targetCell.Block.Comments,
                            _DrawingCache.BlockTitleDescFont,
                            ref paintBlockRect,
                            TextAlignments.Center)
                    );
                    // Disposes the Graphics object for the commented-block branch.
                    gr.Dispose();
                }
            }
            else // -------------------------- Normal Mode
            {
                // If no expression; just print straight into the chart
                if (targetCell.Block.InsideBlockOperatorList.Count == 0)
                {
                    // With no operators the block shows only its type name, which Layout_Title
                    // places into the freshly reset InsideText.
                    Layout_Title(gr, targetCell);
                    // Layout_Title has finished measuring, so the Graphics object can be released.
                    gr.Dispose();
                }
                else // Print out expressions - non-diamond
                {
                    // Custom layouts (one case for each different block)
                    BlockTypes type = targetCell.Block.Type;
                    // Only A2LGoTo has a case here; any other type with operators gets no inside
                    // text from this switch.
                    switch (type)
                    {
                        case BlockTypes.A2LGoTo: // ------------------------ Jump/Label
                            // One line height is measured from the second operator string and
                            // padded by 10%. It sizes both rectangles below, so
                            // InsideBlockOperatorList must hold at least two entries.
                            float textXHeight = gr.MeasureString(targetCell.Block.InsideBlockOperatorList[1], _DrawingCache.BlockInsideTextFont).Height * 1.1f;
                            // This rectangle is two lines tall and ends exactly at y 150, and its
                            // text is bottom-aligned. With a 20-unit line it spans y 110 to 150,
                            // so the first operator sits just above that line.
                            RectangleF destinationPaintRect = new RectangleF(40.0f, (150) - 2 * textXHeight, 200.0f, textXHeight * 2); // Rectangle where the block destination will be placed
                            // This rectangle starts 10 units below y 150 and is one line tall.
                            // With a 20-unit line it covers 160 to 180, which centres the second
                            // operator under the first.
                            RectangleF labelPaintRect = new RectangleF(40.0f, (150) + 10, 200.0f, textXHeight); // Rectangle where the label will be placed
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperatorList[0],
                                    _DrawingCache.BlockInsideTextFont,
                                    ref destinationPaintRect,
                                    TextAlignments.BottomCenter)
                            );
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperatorList[1],
                                    _DrawingCache.BlockInsideTextFont,
                                    ref labelPaintRect,
                                    TextAlignments.Center)
                            );
                            break;
                    }   // <---- End of custom layouts
                    // Shared dispose for the operator path, reached whether or not the switch
                    // matched.
                    gr.Dispose();
                }       // <--- End of no diamond
            }           // <--- End of normal mode
        } // <--- End of Layout_NoDestinationBlockText
        #endregion

        #region  Layout_OneDestinationBlockText +++++++++++++++++++++++++++++++
        /// <summary>
        /// Handles one-destination blocks. Description mode uses the same geometry as the
        /// no-destination routine. In normal mode, blocks with operators use one of three layouts:
        /// a centred stack with outside text beside each line for enable, timer and similar types;
        /// a title, character grid and expression for Message; or a default table with an operator
        /// column and an operand column.
        /// </summary>
        void Layout_OneDestinationBlockText(Cell targetCell)
        {
            System.Drawing.Graphics gr = Graphics.FromHwnd(FlowChartContainer.FlowChart.Handle);
            targetCell.InsideText = new BlockTextList();       // Initialise the display text for the block
            // OutsideText starts empty here and is filled only by the stacked layout and the
            // default layout.
            targetCell.OutsideText = new BlockTextList();      // Initialise the display text for the block

            // Description Mode -------------------------
            if (_DescriptionMode)
            {
                if (targetCell.Block.Comments.Length == 0)
                {
                    // Same (35, 35) origin, width and 232-per-row height as the no-destination
                    // description rectangle.
                    RectangleF paintBlockRect = new RectangleF(35f, 35f, DrawingMetrics.BlockDescTextWidth, 232 * targetCell.Block.Height); // Rectangle where the block description will be placed
                    targetCell.InsideText.AddRange(
                        Layout_InsideBlockTextEx(
                            gr,
                            FlowChart_Resources.BlockNoComment,
                            _DrawingCache.BlockDescItalicFont,
                            ref paintBlockRect,
                            TextAlignments.Center)
                    );
                    // Releases the Graphics object after the placeholder text has been measured.
                    gr.Dispose();
                }
                else
                {
                    RectangleF paintBlockRect = new RectangleF(35f, 35f, DrawingMetrics.BlockDescTextWidth, 232 * targetCell.Block.Height); // Rectangle where the block description will be placed
                    targetCell.InsideText.AddRange(
                        Layout_InsideBlockTextEx(
                            gr,
                            targetCell.Block.Comments,
                            _DrawingCache.BlockTitleDescFont,
                            ref paintBlockRect,
                            TextAlignments.Center)
                    );
                    // Releases the Graphics object after the comments have been measured.
                    gr.Dispose();
                }
            }
            else // -------------------------- Normal Mode
            {
                // If no expression; just print straight into the chart
                if (targetCell.Block.InsideBlockOperatorList.Count == 0)
                {
                    // A block without operators shows only its title.
                    Layout_Title(gr, targetCell);
                    gr.Dispose();
                }
                else // Print out expressions - non-diamond
                {
                    // Custom layouts (one case for each different block)
                    switch (targetCell.Block.Type)
                    {
                        // -------------------------
                        // For Timers and alarms; each expression is centered, then the outside text is placed beside it.
                        case BlockTypes.EnableExpression:
                        // All these types share the stacked layout: each expression is centred on
                        // its own line, and its outside string is placed beside it.
                        case BlockTypes.JmpLableExpression:
                        case BlockTypes.StartTimer:
                        case BlockTypes.ExRestart:
                        case BlockTypes.ExAction:
                        case BlockTypes.LoadOpcodeStati:
                        case BlockTypes.ReadResourceInfo:
                            // y holds the total height of the expressions placed so far, starting
                            // at 0; the final vertical position is set afterwards by
                            // AlignTextVertically.
                            float y = 0.0f;
                            int count = targetCell.Block.InsideBlockOperatorList.Count;
                            for (int expressionIndex = 0; expressionIndex < count; expressionIndex++)
                            {
                                // An empty operator string falls back to the operand at the same
                                // index, so the operand list must be at least as long as the
                                // operator list.
                                string curExp = ((targetCell.Block.InsideBlockOperatorList[expressionIndex].Length == 0) ? targetCell.Block.InsideBlockOperandList[expressionIndex] : targetCell.Block.InsideBlockOperatorList[expressionIndex]);
                                // The expression is first laid out into a zero-height rectangle,
                                // EnableExprTextWidth wide, only to learn how tall it is.
                                RectangleF dummyPaintRect = new RectangleF(0.0f, 0.0f, DrawingMetrics.EnableExprTextWidth, 0.0f);
                                List<BlockText> dummyInsideTextList = Layout_InsideBlockTextEx(gr, curExp, _DrawingCache.BlockInsideTextFont, ref dummyPaintRect, TextAlignments.Left);
                                // That height sizes the real rectangle at x 35 and the current y.
                                RectangleF paintRect = new RectangleF(35.0f, y, DrawingMetrics.EnableExprTextWidth, dummyPaintRect.Height);
                                y += dummyPaintRect.Height;
                                // The check runs after adding the new height, so the expression
                                // that pushes the total past 267 is left out along with all later
                                // ones. With three 100-unit expressions, y becomes 100 and 200
                                // (both added), then 300, which stops the loop.
                                if (y > 267.0f) { break; }
                                targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, curExp, _DrawingCache.BlockInsideTextFont, ref paintRect, TextAlignments.Center));
                            }
                            // With SizeEnableToFit the stack is bottom-aligned on the block
                            // centre's y; otherwise it is middle-aligned on it.
                            if (_Draw.SizeEnableToFit)
                            {
                                // StartTimer adds half of the absolute Offset3D.Y to the alignment
                                // line, so an Offset3D.Y of -20 adds 10; every other type adds 0.
                                float offsetY = targetCell.Block.Type == BlockTypes.StartTimer ? Math.Abs(DrawingMetrics.Offset3D.Y / 2) : 0f; // move the text up a bit to fit in banner
                                targetCell.InsideText.AlignTextVertically(TextAlignments.BottomCenter, DrawingMetrics.BlockCenter.Y + offsetY);
                            }
                            else
                            {
                                // Without fit-to-size, the stack's middle is placed on the block
                                // centre line.
                                targetCell.InsideText.AlignTextVertically(TextAlignments.MiddleCenter, DrawingMetrics.BlockCenter.Y);
                            }
                            count = targetCell.Block.OutsideBlockDiList.Count;
                            for (int OperandIndex = 0; OperandIndex < count; OperandIndex++)
                            {
                                // Pairing is by index: outside string i is placed at x 270 on the
                                // y of InsideText entry i. InsideText therefore needs at least as
                                // many entries as OutsideBlockDiList.
                                targetCell.OutsideText.Add(new BlockText(targetCell.Block.OutsideBlockDiList[OperandIndex], new PointF(270, targetCell.InsideText[OperandIndex].Address.Y)));
                            }
                            break;

                        // -------------------------
                        case BlockTypes.Message:
                            // Adds the title first, then 80 message characters in a grid, then the
                            // second operand as the expression.
                            Layout_Title(gr, targetCell);
                            RectangleF titleRect = DrawingMetrics.BlockRect;
                            // The title line starts just inside the block's top edge, at the block
                            // top plus the edge pen width.
                            float messageBlockTitleY = titleRect.Top + _DrawingCache.BlockEdgePen.Width;

                            SizeF messageBlockTitleSize = gr.MeasureString(FCEUtil.BlockName(BlockTypes.Message), _DrawingCache.BlockTitleDescFont);
                            // The expression starts one padded title line lower. With a top of 10,
                            // a 2-unit pen and a 20-unit title height, it starts at 12 + 22 = 34.
                            float messageBlockExpressionY = messageBlockTitleY + messageBlockTitleSize.Height * 1.1f;
                            RectangleF messageBlockExpressionRect = new RectangleF(0.0f, 0.0f, DrawingMetrics.BlockExprTextWidth, 0.0f);

                            // A zero-height trial layout of the second operand gives the height
                            // the expression needs; InsideBlockOperandList must have an entry at
                            // index 1.
                            List<BlockText> messageBlockExpressionList = Layout_InsideBlockTextEx(gr, targetCell.Block.InsideBlockOperandList[1], _DrawingCache.BlockTitleDescFont, ref messageBlockExpressionRect, TextAlignments.Left);

                            // The message text is fetched from the project by the logical index of
                            // the MessageBlock operand. The loop below reads 80 entries from it,
                            // so the array must hold at least 80.
                            string[] MessageText = _Project.GetMessageText(((MessageBlock)targetCell.Block).Expression.Operand.LogicalIndex);
                            // AverageCharacterSize gives one character cell in the message font at
                            // the current zoom factors, and the grid below steps by this size.
                            SizeF messageBlockTextSize = FCEUtil.AverageCharacterSize(_DrawingCache.BlockMessageTextFont, FlowChartContainer.FlowChart.Handle, FlowChartContainer.Zoom.sx, FlowChartContainer.Zoom.sy);
                            // Starting x is the middle of the rect, minus the width of the text to center it; message letters are zoomed
                            float messageBlockTextStartX = DrawingMetrics.BlockRect.Left + (DrawingMetrics.BlockRect.Width - _DrawingCache.BlockEdgePen.Width * 2f - messageBlockTextSize.Width * 20.0f) / 2.0f;
                            // offset the text centering 
                            messageBlockTextStartX -= messageBlockTextSize.Width / 2;
                            // Starting y leaves room for 6 lines
                            PointF destinationTextPoint = new PointF(messageBlockTextStartX, DrawingMetrics.BlockRect.Top + DrawingMetrics.BlockRect.Width - _DrawingCache.BlockEdgePen.Width - (messageBlockTextSize.Height * 1.1f * 6.0f));
                            // Used to reset the x value each row
                            float messageBlockTextStartX2 = destinationTextPoint.X;
                            // Add the message characters to the block
                            for (int expIndex = 0; expIndex < 80; expIndex++)
                            {
                                // Every 20 characters x goes back to the row start and y moves
                                // down one padded character height, so the 80 characters form four
                                // rows of 20.
                                if ((expIndex % 20) == 0 && expIndex != 0)
                                {
                                    destinationTextPoint.X = messageBlockTextStartX2;
                                    // The row step is the character height plus 10%, the same
                                    // spacing used when reserving six rows for the grid's starting
                                    // y.
                                    destinationTextPoint.Y = destinationTextPoint.Y + messageBlockTextSize.Height * 1.1f;
                                }
                                // x advances before each character is added, so each row's first
                                // character sits one character width right of the start. With a
                                // 7-unit width and a start of 50, characters land at 57, 64, 71
                                // and so on.
                                destinationTextPoint.X = destinationTextPoint.X + messageBlockTextSize.Width;
                                // Each character becomes its own BlockText at its own point,
                                // instead of one wrapped string.
                                targetCell.InsideText.Add(new BlockText(MessageText[expIndex], destinationTextPoint));
                            }

                            // The real expression rectangle sits at x 35 on
                            // messageBlockExpressionY, with the height found by the trial layout
                            // above.
                            RectangleF messageBlockExpressionPaintRect = new RectangleF(35.0f, messageBlockExpressionY, DrawingMetrics.BlockExprTextWidth, messageBlockExpressionRect.Height); // Rectangle where the block expression will be placed
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperandList[1],
                                    _DrawingCache.BlockTitleDescFont,
                                    ref messageBlockExpressionPaintRect,
                                    TextAlignments.Center)
                            );

                            // The Message case adds nothing to OutsideText.
                            break;
                        // -------------------------
                        default:
                            // Find max expresson size
                            SizeF textWidthTest = new SizeF();
                            // Finds the widest and the tallest operator string, so that all
                            // operators share one column width.
                            foreach (string expression in targetCell.Block.InsideBlockOperatorList)
                            {
                                // Every operator is measured in the inside-text font, including
                                // empty strings.
                                SizeF textSize = gr.MeasureString(expression, _DrawingCache.BlockInsideTextFont);
                                if (textSize.Height > textWidthTest.Height) textWidthTest.Height = textSize.Height;
                                if (textSize.Width > textWidthTest.Width) textWidthTest.Width = textSize.Width;
                            }
                            // The column is widened by the width of "WW" as a gap. A widest
                            // operator of 60 and a "WW" width of 24 give an 84-unit operator
                            // column.
                            textWidthTest.Width = textWidthTest.Width + gr.MeasureString("WW", _DrawingCache.BlockInsideTextFont).Width;
                            textWidthTest.Height = textWidthTest.Height * 1.1f;
                            // Operators start 2 units inside the block's top-left corner; for an
                            // ExObjectExpression this start moves down by the absolute Offset3D.Y.
                            PointF operatorTextblockExpressionRect = new PointF(DrawingMetrics.BlockRect.Left + 2, DrawingMetrics.BlockRect.Top + 2);
                            // 3D DO Loops should have the operator rect moved down to string good layout
                            if (targetCell.Block.ExpressionObj is ExObjectExpression) operatorTextblockExpressionRect.Y += Math.Abs(DrawingMetrics.Offset3D.Y);
                            // Operands start at an x equal to the operator column width, on the
                            // same y as the operators.
                            PointF blockExpressionTextTopLeftPoint = new PointF(textWidthTest.Width, operatorTextblockExpressionRect.Y);
                            // spaceToPrint is computed after each row and decides whether the next
                            // row is drawn, so the first row is always drawn.
                            bool spaceToPrint = true;

                            for (int expressionIndex = 0; expressionIndex < targetCell.Block.InsideBlockOperatorList.Count; expressionIndex++)
                            {
                                // Each operand gets the width left over, BlockExprTextWidth minus
                                // the operator column, and starts at zero height. The height read
                                // back after its layout sets both the operator's rectangle and the
                                // row step.
                                SizeF dummyPaintSize = new SizeF(DrawingMetrics.BlockExprTextWidth - textWidthTest.Width, 0);
                                RectangleF dummyPaintRect = new RectangleF(blockExpressionTextTopLeftPoint, dummyPaintSize);
                                if (spaceToPrint)
                                {
                                    // The operand is laid out before the operator so that its
                                    // height is known, and a multi-line operand makes the whole
                                    // row that tall.
                                    targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, targetCell.Block.InsideBlockOperandList[expressionIndex], _DrawingCache.BlockInsideTextFont, ref dummyPaintRect, TextAlignments.Left));
                                    RectangleF operatorPaintRect = new RectangleF(operatorTextblockExpressionRect, new SizeF(textWidthTest.Width, dummyPaintRect.Height));
                                    // The operator is left-aligned in a rectangle as tall as the
                                    // operand's text, at the operator column's current y.
                                    targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, targetCell.Block.InsideBlockOperatorList[expressionIndex], _DrawingCache.BlockInsideTextFont, ref operatorPaintRect, TextAlignments.Left));

                                }
                                // Limit by block visibility
                                spaceToPrint = (operatorTextblockExpressionRect.Y + dummyPaintRect.Height) < 267.0f;
                                if (targetCell.Block.OutsideBlockDiList.Count > 0)
                                {
                                    // Outside text is indexed by row, so OutsideBlockDiList needs
                                    // an entry for each operator. It is added even for rows that
                                    // are not drawn, and it takes the y of the most recently added
                                    // inside entry.
                                    targetCell.OutsideText.Add(new BlockText(targetCell.Block.OutsideBlockDiList[expressionIndex], new PointF(270, targetCell.InsideText[targetCell.InsideText.Count - 1].Address.Y)));
                                }
                                // move YX down 1 line
                                operatorTextblockExpressionRect.Y = operatorTextblockExpressionRect.Y + dummyPaintRect.Height;
                                // Both y positions advance by the row height. A row that is not
                                // drawn keeps a height of 0, so after the first skipped row y
                                // stops moving and spaceToPrint stays false for all later rows.
                                blockExpressionTextTopLeftPoint.Y = blockExpressionTextTopLeftPoint.Y + dummyPaintRect.Height;
                            }
                            break;
                    }   // <---- End of custom layouts
                    gr.Dispose();
                }       // <--- End of no diamond
            }           // <--- End of normal mode
        } // <--- End of Layout_OneDestinationBlockText
        #endregion

        #region  Layout_TwoDestinationBlockText ++++++++++++++++++++++++++++++++++
        /// <summary>
        /// Handles diamond blocks: two-destination blocks and WaitDelay when it is diamond-shaped.
        /// Description mode uses a narrower rectangle. Normal mode has cases for WaitDelay,
        /// Compare, Decision and ExTest, each placing text between the IS and Question resource
        /// strings. Outside strings are then stacked near the bottom right.
        /// </summary>
        void Layout_TwoDestinationBlockText(Cell targetCell)
        {
            // Contains code for blocks with 2 paths out of the block
            System.Drawing.Graphics gr = Graphics.FromHwnd(FlowChartContainer.FlowChart.Handle);
            // blockRows scales only the height of the description rectangle.
            int blockRows = targetCell.Block.Height;
            targetCell.InsideText = new BlockTextList();       // Initialise the display text for the block
            targetCell.OutsideText = new BlockTextList();      // Initialise the display text for the block

            // Description Mode -------------------------
            if (_DescriptionMode)
            {
                if (targetCell.Block.Comments.Length == 0)
                {
                    // The rectangle starts at (82, 80) and is 135 wide, with 139 of height per
                    // row, so a one-row block gets 139.
                    RectangleF paintBlockRect = new RectangleF(82.0f, 80.0f, 135.0f, 139 * blockRows); // Rectangle where the block description will be placed
                    targetCell.InsideText.AddRange(
                        Layout_InsideBlockTextEx(
                            gr,
                            FlowChart_Resources.BlockNoComment,
                            _DrawingCache.BlockDescItalicFont,
                            ref paintBlockRect,
                            TextAlignments.Center)
                    );
                    gr.Dispose();
                }
                else
                {
                    RectangleF paintBlockRect = new RectangleF(82.0f, 80.0f, 135.0f, 139 * blockRows); // Rectangle where the block description will be placed
                    targetCell.InsideText.AddRange(
                        Layout_InsideBlockTextEx(
                            gr,
                            targetCell.Block.Comments,
                            _DrawingCache.BlockTitleDescFont,
                            ref paintBlockRect,
                            TextAlignments.Center)
                    );
                    gr.Dispose();
                }
            }
            else // -------------------------- Normal Mode
            {
                // If no expression; just print straight into the chart
                if (targetCell.Block.InsideBlockOperatorList.Count == 0)
                {
                    Layout_Title(gr, targetCell);
                    gr.Dispose();
                }
                else // Print out expressions onto diamond
                {
                    // Custom layouts (one case for each different block)
                    switch (targetCell.Block.Type)
                    {
                        // -------------------------
                        case BlockTypes.WaitDelay:
                            // One padded line height from the first operator sizes three bands
                            // around y 150. With a 20-unit line, the destination band is 140 to
                            // 160, the yes band is 80 to 140, and the no band starts at 160 with
                            // the same 60-unit height.
                            SizeF textWidthTest = gr.MeasureString(targetCell.Block.InsideBlockOperatorList[0], _DrawingCache.BlockInsideTextFont);
                            float textXHeight = textWidthTest.Height * 1.1f;
                            // destination
                            RectangleF destinationPaintRect = new RectangleF(40.0f, (150) - textXHeight / 2, 220.0f, textXHeight); // Rectangle where the block destination will be placed
                            // yes
                            RectangleF yesPaintBlockRect = new RectangleF(82.0f, 80.0f, 135.0f, (destinationPaintRect.Y - 80)); // Rectangle where the block expression will be placed
                            // no
                            RectangleF noPaintBlockRect = new RectangleF(40.0f, (150) + textXHeight / 2, 220.0f, (destinationPaintRect.Y - 80)); // Rectangle where the block expression will be placed

                            // IS and Question are fixed points above and below the text bands, at
                            // (140, 53) and (140, 237).
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_IS, new PointF(140.0f, 53.0f))); // is...
                            // The first operand goes bottom-aligned in the middle band, the first
                            // operator is centred above it, and the Done resource is centred
                            // below.
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperandList[0],
                                    _DrawingCache.BlockInsideTextFont,
                                    ref destinationPaintRect,
                                    TextAlignments.BottomCenter)
                            );
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperatorList[0],
                                    _DrawingCache.BlockInsideTextFont,
                                    ref yesPaintBlockRect,
                                    TextAlignments.Center)
                            );
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    FlowChart_Resources.Compare_Decision_Done,
                                    _DrawingCache.BlockInsideTextFont,
                                    ref noPaintBlockRect,
                                    TextAlignments.Center)
                            );
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_Question, new PointF(140.0f, 237.0f)));  // ...?
                            break;
                        // -------------------------
                        case BlockTypes.Compare:
                            // Compare places IS and Question at the same fixed points as
                            // WaitDelay.
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_IS, new PointF(140.0f, 53.0f)));			// is...
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_Question, new PointF(140.0f, 237.0f)));	// ...?

                            // Here the line height comes from the second operator. Operator 1 and
                            // operands 0 and 2 must exist.
                            textWidthTest = gr.MeasureString(targetCell.Block.InsideBlockOperatorList[1], _DrawingCache.BlockInsideTextFont);
                            textXHeight = textWidthTest.Height * 1.1f;
                            // destination
                            RectangleF compare1paintBlockDestinationRect = new RectangleF(40, (150) - textXHeight / 2, 220, textXHeight); // Rectangle where the block Destination will be placed
                            // The upper band runs from y 80 down to the middle band; with a
                            // 20-unit line the middle band is 140 to 160 and the upper band is 80
                            // to 140.
                            RectangleF compare2paintBlockDestinationRect = new RectangleF(82, 80, 135, (compare1paintBlockDestinationRect.Y - 80)); // Rectangle where the yes expression will be placed
                            // The lower band runs from the bottom of the middle band to y 219,
                            // which is 160 to 219 with a 20-unit line.
                            RectangleF compare3paintBlockDestinationRect = new RectangleF(82, compare1paintBlockDestinationRect.Y + compare1paintBlockDestinationRect.Height, 135, 219 - (compare1paintBlockDestinationRect.Y + compare1paintBlockDestinationRect.Height)); // Rectangle where the no expression will be placed

                            // Operand 0 sits bottom-aligned in the upper band, operator 1 is
                            // centred in the middle band, and operand 2 sits top-aligned in the
                            // lower band.
                            targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, targetCell.Block.InsideBlockOperandList[0], _DrawingCache.BlockInsideTextFont, ref compare2paintBlockDestinationRect, TextAlignments.BottomCenter));
                            targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, targetCell.Block.InsideBlockOperatorList[1], _DrawingCache.BlockInsideTextFont, ref compare1paintBlockDestinationRect, TextAlignments.Center));
                            targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, targetCell.Block.InsideBlockOperandList[2], _DrawingCache.BlockInsideTextFont, ref compare3paintBlockDestinationRect, TextAlignments.TopCenter));
                            break;
                        // -------------------------
                        case BlockTypes.Decision:

                            // Decision uses the same IS and Question points as Compare.
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_IS, new PointF(140.0f, 53.0f)));			// is...
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_Question, new PointF(140.0f, 237.0f)));	// ...?

                            // Expressions are stacked from y 80 in a column 135 wide at x 80. The
                            // running bottom is kept in currentBlockStart.
                            float currentBlockStart = 80.0f; // Used to track the height into the block
                            int count = targetCell.Block.InsideBlockOperatorList.Count;
                            for (int expressionIndex = 0; expressionIndex < count; expressionIndex++)
                            {
                                // Decision block have some Op as a operand
                                string curExp = ((targetCell.Block.InsideBlockOperatorList[expressionIndex].Length == 0) ? targetCell.Block.InsideBlockOperandList[expressionIndex] : targetCell.Block.InsideBlockOperatorList[expressionIndex]);

                                RectangleF dummyPaintRect = new RectangleF(0.0f, 0.0f, 135.0f, 0.0f);
                                List<BlockText> dummyInsideTextList = Layout_InsideBlockTextEx(gr, curExp, _DrawingCache.BlockInsideTextFont, ref dummyPaintRect, TextAlignments.Left);
                                // The trial layout's height sizes the real rectangle at the
                                // current y.
                                RectangleF paintRect = new RectangleF(80.0f, currentBlockStart, 135.0f, dummyPaintRect.Height);
                                currentBlockStart += dummyPaintRect.Height;
                                // The check runs after adding the height, so the expression that
                                // crosses 267 is not added. Starting at 80 with 100-unit
                                // expressions, the totals are 180 (added) and then 280, which
                                // stops the loop.
                                if (currentBlockStart > 267.0f) { break; }
                                targetCell.InsideText.AddRange(Layout_InsideBlockTextEx(gr, curExp, _DrawingCache.BlockInsideTextFont, ref paintRect, TextAlignments.Center));
                            }
                            break;
                        // -------------------------
                        case BlockTypes.ExTest:
                            // ExTest uses the same two-rectangle geometry as A2LGoTo in the
                            // no-destination routine, but its line height comes from operand 0,
                            // and it places operands 0 and 1.
                            textWidthTest = gr.MeasureString(targetCell.Block.InsideBlockOperandList[0], _DrawingCache.BlockInsideTextFont);
                            textXHeight = textWidthTest.Height * 1.1f;
                            // destination
                            destinationPaintRect = new RectangleF(40.0f, (150) - 2 * textXHeight, 200.0f, textXHeight * 2); // Rectangle where the block destination will be placed
                            RectangleF calledPaintBlockRect = new RectangleF(40.0f, (150) + 10, 200.0f, textXHeight); // Rectangle where the called expression will be placed

                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperandList[0],
                                    _DrawingCache.BlockInsideTextFont,
                                    ref destinationPaintRect,
                                    TextAlignments.BottomCenter));
                            targetCell.InsideText.AddRange(
                                Layout_InsideBlockTextEx(
                                    gr,
                                    targetCell.Block.InsideBlockOperandList[1],
                                    _DrawingCache.BlockInsideTextFont,
                                    ref calledPaintBlockRect,
                                    TextAlignments.Center));
                            // IS and Question move left by half the absolute Offset3D.X, and IS
                            // also moves down by the absolute Offset3D.Y. An Offset3D of (-20,
                            // -10) puts IS at (130, 63) and Question at (130, 237).
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_IS, new PointF((140.0f - System.Math.Abs(DrawingMetrics.Offset3D.X / 2)), (53.0f + System.Math.Abs(DrawingMetrics.Offset3D.Y))))); // is...
                            targetCell.InsideText.Add(new BlockText(FlowChart_Resources.Compare_Decision_Question, new PointF((140.0f - System.Math.Abs(DrawingMetrics.Offset3D.X / 2)), 237.0f))); // ...?

                            break;
                        // -------------------------
                        default:
                            // Any other two-destination type with operators ends the layout with
                            // this exception, so each such type needs its own case.
                            throw new Exception("FrmFlowChartEditor.DrawTwoDestinationBlockText - no handler for block type " + targetCell.Block.Type.ToString());
                    }   // <---- End of custom layouts

                    // Outside strings are stacked for every diamond case that returned normally.
                    int OutsideCount = targetCell.Block.OutsideBlockDiList.Count;
                    if (OutsideCount > 0)
                    {
                        // The stack starts at x 250, one font height per string above y 270, so
                        // three strings with a 15-unit font height start at 225.
                        PointF yexpOutTextPoint = new PointF(250.0f, 270 - targetCell.Block.OutsideBlockDiList.Count * _DrawingCache.BlockOutsideTextFont.Height);
                        SizeF outsideTextSize = gr.MeasureString(targetCell.Block.OutsideBlockDiList[0], _DrawingCache.BlockOutsideTextFont);
                        float yexpOutTextPointDeltaY = outsideTextSize.Height;
                        // The step between strings is the measured height of the first outside
                        // string plus 10%, which can differ slightly from the font height used to
                        // choose the start.
                        yexpOutTextPointDeltaY = yexpOutTextPointDeltaY * 1.1f;
                        for (int expressionIndex = 0; expressionIndex < OutsideCount; expressionIndex++)
                        {
                            targetCell.OutsideText.Add(new BlockText(targetCell.Block.OutsideBlockDiList[expressionIndex], yexpOutTextPoint));
                            // Each string is placed one step below the one before it.
                            yexpOutTextPoint.Y = yexpOutTextPoint.Y + yexpOutTextPointDeltaY;
                        }
                    }
                    gr.Dispose();
                }
            }           // <--- End of normal mode
        } // <--- End of Layout_TwoDestinationBlockText
        #endregion


        #region  Layout_Title +++++++++++++++++++++++++++++
        //-----------------------------------------------------------------------------------
        // Paints the title onto the chart; also called when a normal block has no expression
        //-----------------------------------------------------------------------------------
        void Layout_Title(System.Drawing.Graphics g, Cell targetCell)
        {
            // Calculate the title spot
            RectangleF titleRect = new RectangleF();
            // The title is the block type's display name from FCEUtil.BlockName, measured in the
            // title font; the rectangle is one padded line tall.
            SizeF titleSize = g.MeasureString(FCEUtil.BlockName(targetCell.Block.Type), _DrawingCache.BlockTitleDescFont);
            // 3D blocks (ExpressionObj is ExObjectExpression) are checked first, so their
            // placement wins over the destination-class placements below. LoadOpcodeStati and
            // ReadResourceInfo put the title near the top, lowered by the absolute Offset3D.Y, and
            // other 3D types put it around the block centre.
            if (targetCell.Block.ExpressionObj is ExObjectExpression)
            {
                // 3D block
                if (targetCell.Block.Type == BlockTypes.LoadOpcodeStati || targetCell.Block.Type == BlockTypes.ReadResourceInfo)
                {
                    //	Bottom
                    titleRect = new RectangleF(DrawingMetrics.BlockRect.Left + _DrawingCache.BlockEdgePen.Width,
                                                DrawingMetrics.BlockRect.Top + Math.Abs((DrawingMetrics.Offset3D.Y)) + _DrawingCache.BlockEdgePen.Width,
                                                DrawingMetrics.BlockRect.Width - (_DrawingCache.BlockEdgePen.Width * 2),
                                                titleSize.Height * 1.1f);
                }
                else
                {
                    //	Center
                    titleRect = new RectangleF(DrawingMetrics.BlockRect.Left + _DrawingCache.BlockEdgePen.Width,
                                                DrawingMetrics.BlockCenter.Y + Math.Abs((DrawingMetrics.Offset3D.Y)) - titleSize.Height,
                                                DrawingMetrics.BlockRect.Width - (_DrawingCache.BlockEdgePen.Width * 2),
                                                titleSize.Height * 1.1f);
                }
            }
            else if (targetCell.Block is NoDestinationBlock || targetCell.Block is OneDestinationBlock)
            {
                // 2D no or one destinations
                titleRect = new RectangleF(DrawingMetrics.BlockRect.Left + _DrawingCache.BlockEdgePen.Width,
                                            DrawingMetrics.BlockRect.Top + _DrawingCache.BlockEdgePen.Width,
                                            DrawingMetrics.BlockRect.Width - (_DrawingCache.BlockEdgePen.Width * 2),
                                            titleSize.Height * 1.1f);
            }
            else if (targetCell.Block is TwoDestinationBlock)
            {
                // 2D diamond
                titleRect = new RectangleF(DrawingMetrics.DiamondTitleRectStart.X,
                                            DrawingMetrics.DiamondTextRectStart.Y,
                                            DrawingMetrics.BlockRect.Width - (_DrawingCache.BlockEdgePen.Width * 2),
                                            titleSize.Height * 1.1f);
            }

            // The title is appended to InsideText without clearing it, so callers reset the list
            // first. The Message case then adds more text after the title. A block that is not 3D
            // and in none of the three classes gets an empty rectangle at the origin.
            targetCell.InsideText.AddRange(
                Layout_InsideBlockTextEx(
                    g,
                    FCEUtil.BlockName(targetCell.Block.Type),
                    _DrawingCache.BlockTitleDescFont,
                    ref titleRect,
                    TextAlignments.Center)
            );
        } // <---- End of Layout_Title
        #endregion

        #region  Current Block Menu code

        private void Block_OpenSubChart(object sender, EventArgs e)
        {
        }

        private void Block_ChangeDoLoopTerminator(object sender, EventArgs e)
        {
        }

        private void FCE_CreateThumbnail()
        {
        }

        #endregion

        #region  Block menu functions

        private void Block_MoveBlock(uint blockOID, double newRow, double newCol)
        {
        }

        #endregion


        #region  Loop and Call methods
        internal override void Block_MakeLoopConnection(uint flowchartOID, uint doLoopOID, uint terminatorBlockOID, bool connectionsSwapped, out bool success)
        {
            success = false;
        }
        #endregion

        #region  New flow chart block connection methods

        // ------------------------------------------------------------------

        internal override void SetBlockConnection(uint BlockObjectIdentifier, uint DestinationBlockObjectIdentifier)
        {
        }

        // ------------------------------------------------------------------

        internal override void SetBlockConnection(uint BlockObjectIdentifier, uint YesDestinationBlockObjectIdentifier, uint NoDestinationBlockObjectIdentifier)
        {
        }
        // ------------------------------------------------------------------

        internal override void SetBlockConnection(uint BlockObjectIdentifier, uint DestinationBlockObjectIdentifier, bool waitOneScan)
        {
        }

        // ------------------------------------------------------------------

        internal override void SetBlockConnection(uint BlockObjectIdentifier, uint YesDestinationBlockObjectIdentifier, uint NoDestinationBlockObjectIdentifier, bool yesWaitOneScan, bool noWaitOneScan)
        {
        }

        public void SetNumberOfColumns(int numberOfColumns)
        {
        }

        // ------------------------------------------------------------------
        #endregion

        internal override void EasyTracStart()
        {
            // Starting the trace sets the cell focus address to BlockAddress.None, so no cell is
            // focused.
            _DebugCellFocusAddress = BlockAddress.None;
        }

        internal override void EasyTracStop()
        {
        }

    }
}
