/*
 * Holds one note placed on a chart: its text, font, alignment, border, layout rectangle and cell,
 * plus Deleted and ChangesMade flags that start false in both filling constructors.
 */
using System;
using System.Drawing;

namespace BusinessObjects
{
    public class Note
    {
        public bool Deleted;
        public bool ChangesMade;

        public bool Border;
        public Int64 DAL_ID;
        public int ID;
        public string Text;
        public BlockAddress Address;
        public NoteAlignments NoteAlignment;
        public Font Font;
        public RectangleF LayoutRect;

        public int Row { get { return Address.Row; } }
        public int Col { get { return Address.Col; } }


        public Note(bool border, Int64 dalID, int id, string text, NoteAlignments notealignment,
                Font font, BlockAddress address, RectangleF layoutrect)
        {
            Deleted = false;
            ChangesMade = false;
            Border = border;
            DAL_ID = dalID;
            Text = text;
            NoteAlignment = notealignment;
            Font = font;
            Address = address;
            LayoutRect = layoutrect;
            ID = id;
        }
        public Note(Note orgNote)
        {
            // A copy is never marked deleted or changed, even when the original is.
            Deleted = false;
            ChangesMade = false;
            Border = orgNote.Border;
            DAL_ID = orgNote.DAL_ID;
            ID = orgNote.ID;
            Text = orgNote.Text;
            NoteAlignment = orgNote.NoteAlignment;
            // Makes a new Font from the family and size only, so the copy gets regular style in
            // points whatever style the original had; the original must have a Font or this
            // throws.
            Font = new Font(orgNote.Font.FontFamily, orgNote.Font.Size);
            Address = new BlockAddress(orgNote.Address.Row, orgNote.Address.Col);
            LayoutRect = new RectangleF(orgNote.LayoutRect.X, orgNote.LayoutRect.Y,
                                        orgNote.LayoutRect.Width, orgNote.LayoutRect.Height);
        }

        /// <summary>
        /// Leaves every field at its default: null Text and Font, zero IDs, and Address (0,0)
        /// rather than None.
        /// </summary>
        public Note()
        {

        }

        public override string ToString()
        {
            if (Deleted)
                return string.Format("Note ID-{0} at {1} ***Deleted***", ID, Address);
            else
                return string.Format("Note ID-{0} at {1}", ID, Address);
        }
    } // end class Note
} // end namespace BusinessObjects
