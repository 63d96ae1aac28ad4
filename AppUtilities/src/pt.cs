namespace AppUtilities {
    /// <summary>
    /// User is 0 and Project is 1. Their order sets these values.
    /// </summary>
    public enum pt {
        // <summary>
        // User level properties
        // </summary>
        User,


        // <summary>
        // Project level properties
        // </summary>
        Project,

        // Other names callers use for the two slots above (same values; PreferencesManager holds
        // only User and Project). User.* paths are in the user file, Nano.* paths in the project's.
        Application = User,
        UserSettings = User,
        MRUUser = User,
        ptVisible = User,
        Current = Project,
        IMDB = Project,
        ProjectSettings = Project,
        Nano = Project,
        Nano_FlowChart = Project,
        AppUI = Project,
        Forms = Project,
        InUse = Project,
        Advanced = Project,
        UserPrefs = Project,
        WinPositions = Project,
        ptUser = Project,
        Sites = Project,
        Colors = Project,
        Settings = Project
    }
}
