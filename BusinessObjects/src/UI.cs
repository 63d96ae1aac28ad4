namespace BusinessObjects
{
    /// <summary>
    /// Values the controller link shares with the user interface.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// An EasyTrac slot's flowchart execution order; Off marks a free slot.
        /// </summary>
        public enum EasyTracChart
        {
            Off = -1
        }
    }
}
