#region


#endregion

namespace AppUtilities {
    /// <summary>
    /// New is 0, Existing 1 and Uploaded 2. Reordering changes these values.
    /// </summary>
    public enum Modes {
        New,
        Existing,
        Uploaded,

        // Other names callers use for the members above (same values). Project and the chart
        // editor share this enum; Normal and Edit mean a saved (existing) project or chart.
        NewMode = New,
        Offline = New,              // a project built from a controller upload, not yet saved
        Normal = Existing,
        Edit = Existing,
        UploadMode = Uploaded
    }
}
