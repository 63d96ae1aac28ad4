namespace TELRITRO.Brarara
{
    /// <summary>
    /// Masks into the editor's BitVector32 _KeyDown, one per key it tracks; each is made with
    /// BitVector32.CreateMask when the editor starts.
    /// </summary>
    internal struct KeyBits
    {
        public int Alt;
        public int BackSpace;
        public int Control;
        public int Delete;
        public int DownArrow;
        public int Escape;
        public int LeftArrow;
        public int RightArrow;
        public int Shift;
        public int UpArrow;
        public int ShiftToggle;
        public int Home;
        public int End;
        public int PageUp;
        public int PageDown;
    }
}
