#region


#endregion

namespace AppUtilities {
    /// <summary>
    /// New is 0, Existing 1 and Uploaded 2. Reordering changes these values.
    /// </summary>
    public enum Modes {
        New,
        Existing,
        Uploaded
    }
}
