using System;
using System.Drawing;
using System.Collections.Generic;
using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Struct to hold text for a block.
    /// </summary>
    internal struct BlockText
    {
        public string Text;                     // text to display.
        public PointF Address;                  // Upper left corner of the first character in this string.
        public RectangleF TextRect;             // Rectangle that encloses the string.

        public BlockText(string text, PointF address)
        {
            Text = text;
            Address = address;
            // A zero size marks text placed by point only. ToString checks for that zero size to
            // print just the address.
            TextRect = new RectangleF(address, new SizeF(0, 0));
        }

        public BlockText(string text, RectangleF textRect)
        {
            Text = text;
            TextRect = textRect;
            // Address always follows the rectangle's corner, so both describe the same spot.
            Address = TextRect.Location;
        }

        //! ApplyVerticalOffset - Used to change the vertical position of the text in the cell.
        //! This is used to adjust the text during initial placement in a block when it is supposed to be 
        //! centered vertically.   This method changes the vertical location of the block's text.
        public void ApplyVerticalOffset(float offset)
        {
            // Changes only this instance. A BlockText read from a list is a copy, so the changed
            // value has to be stored back into the list, as AlignTextVertically does.
            TextRect.Y += offset;       // Note: structs have to be treated carefully.
        }

        public override string ToString()
        {
            if  (TextRect.Size == new Size(0, 0))
                return String.Format("[{0,6:F2},{1,6:F2}], {2}", Address.X, Address.Y, Text);
            else
                return String.Format("pt=[{0,6:F2},{1,6:F2}] sz=[{2,6:F2},{3,6:F2}], {4}",
                                     TextRect.Left, TextRect.Top, TextRect.Width, TextRect.Height, Text);
        }
    }

    /// <summary>
    /// This class is private to Cell.  It is simply a generic list of struct BlockText with some properties and methods for
    /// lining up text and extracting block geometry out of the text block.
    /// </summary>
    internal class BlockTextList : List<BlockText>
    {
        public float TextHeight
        {
            get
            {
                if (Count == 0)
                {
                    return 0;
                }
                else
                {
                    // This assumes the lines are stored top to bottom. For example, a first top of
                    // 10 and a last bottom of 40 give a height of 30.
                    float topTextLine = this[0].TextRect.Top;
                    float bottomTextLine = this[Count - 1].TextRect.Bottom;

                    return bottomTextLine - topTextLine;
                } 
            }
        }
        
        //! AlignTextVertically
        public void AlignTextVertically(TextAlignments alignment, float center)
        {
            float offset;

            switch (alignment)
            {
                // For initial centering, we must use the true text height, not the occupied text height.
                // otherwise multi-line-text won't be correctly centered.
                case TextAlignments.Center:
                    if (Count == 0)
                        return;
                    // This needs at least one line. For example, center 50, height 30 and first
                    // top 10 give an offset of 25, so the lines span 35 to 65 around 50.
                    offset = center - TextHeight / 2 - this[0].TextRect.Top;
                    break;

                default:
                    // Every other alignment adds the block top plus 5 to each line, whatever its
                    // current position.
                    offset = DrawingMetrics.BlockRect.Top + 5f;
                    break;
            }

            for (int ix = 0; ix < Count; ++ix)
            {
                RectangleF r = this[ix].TextRect;
                r.Y += offset;
                // The element is rebuilt and written back because the indexer returns a copy of
                // the struct.
                this[ix] = new BlockText(this[ix].Text, r);
            }
        }

    }
}
